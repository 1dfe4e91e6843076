using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using Galnoro.Launcher;
using Galnoro.Stubs.GameServer;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The game-server stand-in on a free loopback port and the app started on the phone
    /// stand-in, pointed at it, as the launcher does.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public const string Password = "Clave123";

        private readonly WebApplication server;
        private readonly Phone phone = new Phone();

        private TestApp(string url)
        {
            Url = url;
            server = GameServerHost.Start(url);
        }

        public string Url { get; }

        /// <summary>
        /// signedInAs stores that seed account's token and user, as a finished sign-in does.
        /// </summary>
        public static TestApp Start(string signedInAs = null, bool seenHelp = true, params string[] settings)
        {
            var app = new TestApp($"http://127.0.0.1:{FreePort()}/");
            CrossSettings.Current.Clear();
            var seeded = new List<string>
            {
                $"core.endpoint.url={app.Url}",
                $"core.sitecheck.url={app.Url}api/ValidateLogin/",
                $"core.login.seenhelp={seenHelp}"
            };
            if (signedInAs != null)
            {
                using var client = app.SignIn(signedInAs, out var token);
                seeded.Add("core.session.token=" + token);
                seeded.Add("core.session.user=" + client.GetStringAsync(app.Url + "api/v1/auth/current").Result);
            }
            seeded.AddRange(settings);
            app.phone.Start(seeded.ToArray());
            return app;
        }

        public string Screen => phone.Screen();

        /// <summary>
        /// A client with the seed account's bearer token; token is the server's whole answer.
        /// </summary>
        public HttpClient SignIn(string email, out string token)
        {
            var client = new HttpClient();
            token = client.PostAsync(Url + "api/v1/auth/", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["username"] = email,
                ["password"] = Password,
                ["grant_type"] = "password"
            })).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            var accessToken = Newtonsoft.Json.Linq.JObject.Parse(token)["access_token"].ToString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            return client;
        }

        public string Do(string command) => phone.Do(command);

        /// <summary>
        /// Taps the row of My groups that shows the group's name.
        /// </summary>
        public string OpenGroup(string group)
        {
            var row = Screen.Split('\n').First(l => l.StartsWith("#") && l.Contains(group));
            return Do("item " + row.Substring(1, row.IndexOf(' ') - 1));
        }

        /// <summary>
        /// A stored setting as text, empty when unset.
        /// </summary>
        public static string Setting(string key) => CrossSettings.Current.GetValueOrDefault(key, string.Empty);

        public void Dispose()
        {
            phone.Dispose();
            server.DisposeAsync().AsTask().Wait();
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
