/*
 * Declares the data access contract that the services below rely on: get, put, post, delete and
 * patch calls addressed by a URI string, with the request and response types chosen by the caller.
 */
using Galnoro.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Galnoro.Mobile.Core.Infraestructure
{
    public interface IRepository
    {
        Task<TResponse> GetAsync<TResponse>(string uri);
        Task<TResponse> GetAsync<TResponse, TRequest>(string uri, TRequest data);
        /// <summary>
        /// Returns the typed response paired with a string-to-string header map.
        /// </summary>
        Task<(TResponse, IDictionary<string, string>)> GetAsyncWithHeaders<TResponse, TRequest>(string uri, TRequest data);
        Task<TResponse> PutAsync<TResponse, TRequest>(string uri, TRequest data);
        Task DeleteAsync(string uri, string authToken = null);
        Task<TResponse> PostAsync<TResponse, TRequest>(string uri, TRequest data);
        Task<TResponse> PostUrlEncoded<TResponse>(string url, IEnumerable<KeyValuePair<string, string>> content);
        /// <summary>
        /// Takes an array of JsonPatchProperty entries instead of a generic request, and yields no
        /// response body.
        /// </summary>
        Task PatchAsync(string url, JsonPatchProperty[] jsonPatch);
    }
}
