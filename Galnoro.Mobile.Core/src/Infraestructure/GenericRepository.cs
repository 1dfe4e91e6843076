/*
 * Sends JSON requests and reads JSON responses for the app's services, all through one shared
 * HttpClient. Every public call goes through SendAsync, which attaches the bearer token, turns
 * transport failures and non-success statuses into GalnoroException, and hands back a successful
 * response unread. ReadAsync then parses that response body. A filter object passed to GET becomes
 * a query string through ToQueryString and Format. A 401 is published on MessagingCenter before
 * the exception is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure.Interfaces;
using Galnoro.Mobile.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// JSON over HTTP with the signed-in user's bearer token. A refused request throws a
    /// GalnoroException with the server's error body; a 401 is announced first.
    /// </summary>
    public class GenericRepository : IRepository, IHttpClient
    {
        /// <summary>
        /// Shared by every instance. It has no BaseAddress, so each uri passed in must be absolute.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Used for request bodies and successful responses: property names go out camelCased, and
        /// null properties are left out of request bodies.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly IWorkContext workContext;

        public GenericRepository(IWorkContext workContext)
        {
            this.workContext = workContext;
        }

        public async Task<TResponse> GetAsync<TResponse>(string uri)
            => await ReadAsync<TResponse>(await SendAsync(HttpMethod.Get, uri, null));

        public async Task<TResponse> GetAsync<TResponse, TRequest>(string uri, TRequest data)
            => await ReadAsync<TResponse>(await SendAsync(HttpMethod.Get, uri + ToQueryString(data), null));

        /// <summary>
        /// Response headers and content headers are merged with case-insensitive names. Each name
        /// keeps only the first value of its first occurrence, so a response header wins over a
        /// content header of the same name.
        /// </summary>
        public async Task<(TResponse, IDictionary<string, string>)> GetAsyncWithHeaders<TResponse, TRequest>(string uri, TRequest data)
        {
            var response = await SendAsync(HttpMethod.Get, uri + ToQueryString(data), null);
            var headers = response.Headers.Concat(response.Content.Headers)
                .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(h => h.Key, h => h.First().Value.FirstOrDefault(), StringComparer.OrdinalIgnoreCase);
            return (await ReadAsync<TResponse>(response), headers);
        }

        public async Task<TResponse> PutAsync<TResponse, TRequest>(string uri, TRequest data)
            => await ReadAsync<TResponse>(await SendAsync(HttpMethod.Put, uri, ToJson(data)));

        /// <summary>
        /// An explicit authToken overrides the stored session token. The response body is ignored.
        /// </summary>
        public async Task DeleteAsync(string uri, string authToken = null)
            => await SendAsync(HttpMethod.Delete, uri, null, authToken);

        public async Task<TResponse> PostAsync<TResponse, TRequest>(string uri, TRequest data)
            => await ReadAsync<TResponse>(await SendAsync(HttpMethod.Post, uri, ToJson(data)));

        /// <summary>
        /// Sends the pairs as a form-encoded body instead of JSON.
        /// </summary>
        public async Task<TResponse> PostUrlEncoded<TResponse>(string url, IEnumerable<KeyValuePair<string, string>> content)
            => await ReadAsync<TResponse>(await SendAsync(HttpMethod.Post, url, new FormUrlEncodedContent(content)));

        public async Task PatchAsync(string url, JsonPatchProperty[] jsonPatch)
        {
            // The op travels by its name (add, replace, remove), as JSON Patch wants.
            var operations = jsonPatch.Select(p => new { op = p.Op.ToString(), path = p.Path, value = p.Value });
            await SendAsync(new HttpMethod("PATCH"), url, ToJson(operations));
        }

        /// <summary>
        /// The filter's non-null properties as "?name=value&amp;...", a list as its repeated name.
        /// </summary>
        private static string ToQueryString(object filter)
        {
            // A null filter adds nothing to the uri.
            if (filter == null)
                return string.Empty;

            var pairs = new List<string>();
            // Every public readable property without index parameters becomes a query parameter.
            foreach (var property in filter.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(filter);
                // Strings are enumerable too, so they are excluded here to stop them splitting
                // into characters. A list like Ids = {1, 2} becomes "ids=1&ids=2".
                var values = value is IEnumerable list && !(value is string) ? list.Cast<object>() : new[] { value };
                // The first letter is lowercased to match the camelCase names used for JSON
                // bodies.
                var name = char.ToLowerInvariant(property.Name[0]) + property.Name.Substring(1);
                pairs.AddRange(values.Where(v => v != null).Select(v => $"{name}={Uri.EscapeDataString(Format(v))}"));
            }
            // For example, a GroupFilterModel with Page 1, PageSize null and Active true gives
            // "?page=1&active=true". With no pairs, no "?" is added.
            return pairs.Count == 0 ? string.Empty : "?" + string.Join("&", pairs);
        }

        private static string Format(object value)
        {
            // DateTime and bool are matched before IFormattable. A DateTime gets the round-trip
            // "o" form, and bool gets lowercase text, where ToString would give "True".
            switch (value)
            {
                case DateTime date:
                    return date.ToString("o", CultureInfo.InvariantCulture);
                case bool flag:
                    return flag ? "true" : "false";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        private static HttpContent ToJson(object data)
            => new StringContent(JsonConvert.SerializeObject(data, jsonSettings), Encoding.UTF8, "application/json");

        /// <summary>
        /// An empty or whitespace body gives default(TResponse), null for reference types, instead
        /// of a JSON error.
        /// </summary>
        private static async Task<TResponse> ReadAsync<TResponse>(HttpResponseMessage response)
        {
            var body = await response.Content.ReadAsStringAsync();
            return string.IsNullOrWhiteSpace(body) ? default(TResponse) : JsonConvert.DeserializeObject<TResponse>(body, jsonSettings);
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string uri, HttpContent content, string authToken = null)
        {
            var request = new HttpRequestMessage(method, uri) { Content = content };
            // An explicit token wins over the session token. When both are empty, the request goes
            // out without an Authorization header.
            var token = authToken ?? workContext.Token;
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            HttpResponseMessage response;
            try
            {
                // Only HttpRequestException is wrapped; other exceptions from the send, such as
                // cancellation, pass through unchanged.
                response = await httpClient.SendAsync(request);
            }
            catch (HttpRequestException e)
            {
                throw new GalnoroException(GalnoroExceptionCode.RequestException, e.Message, null, e);
            }

            if (response.IsSuccessStatusCode)
                return response;

            // Listeners are told before the exception is thrown. They receive this repository as
            // sender and the failed response as argument.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                MessagingCenter.Send(this, MessagingConstants.RequestUnauthorized, response);

            // With no message passed, the exception's message comes from the error body's Message,
            // or else the code's name.
            throw new GalnoroException(CodeOf(response.StatusCode), null, await ReadErrorAsync(response));
        }

        /// <summary>
        /// Only 400, 401 and 403 get their own codes; every other failing status, such as 404 or
        /// 500, maps to RequestException.
        /// </summary>
        private static GalnoroExceptionCode CodeOf(HttpStatusCode status)
        {
            switch (status)
            {
                case HttpStatusCode.BadRequest:
                    return GalnoroExceptionCode.BadRequestException;
                case HttpStatusCode.Unauthorized:
                    return GalnoroExceptionCode.UnauthorizedException;
                case HttpStatusCode.Forbidden:
                    return GalnoroExceptionCode.ForbiddenException;
                default:
                    return GalnoroExceptionCode.RequestException;
            }
        }

        /// <summary>
        /// A body that is not a JSON object gives null instead of throwing; an empty body gives
        /// null as well.
        /// </summary>
        private static async Task<ApiError> ReadErrorAsync(HttpResponseMessage response)
        {
            try
            {
                return JsonConvert.DeserializeObject<ApiError>(await response.Content.ReadAsStringAsync());
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
