/*
 * Checks the Core rules without the phone screen. GenericRepository is tested against a
 * one-request HttpListener on loopback that records what was sent; WorkContext and SettingsService
 * are tested over the process-wide CrossSettings store, which SignedIn and the session test clear
 * first. The App Center test loads private copies of Core and App Center into their own
 * AssemblyLoadContext, so disabling them cannot reach the other tests. A MessagingCenter
 * subscription is removed in finally so its callback does not outlast the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Loader;
using System.Text;
using System.Threading.Tasks;
using Galnoro.Mobile.Core;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Infraestructure.Interfaces;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the repository's requests and failures, the stored session and
    /// settings, and App Center's switches.
    /// </summary>
    public class CoreRulesTests
    {
        [Fact]
        public async Task RepositorySendsFilterAsQueryStringWithTheBearerToken()
        {
            // The fake API answers one page with hasNextPage true; filter values are expected in
            // the query string, with false lowercased and the unset pageSize left out.
            var (url, requests) = Listen(_ => (200, "{\"results\":[],\"meta\":{\"hasNextPage\":true}}"));
            var repository = new GenericRepository(SignedIn("abc"));

            var page = await repository.GetAsync<PaginationResponseModel<GroupModel>, GroupFilterModel>(url + "api/v1/groups/", new GroupFilterModel { Page = 2, Active = false });

            // The listener task finishes with the request it served, so awaiting it after GetAsync
            // gives the exact URL and headers the repository sent.
            var request = await requests;
            Assert.True(page.Meta.HasNextPage);
            Assert.Contains("page=2", request.Url.Query);
            Assert.Contains("active=false", request.Url.Query);
            Assert.DoesNotContain("pageSize", request.Url.Query);
            Assert.Equal("Bearer abc", request.Headers["Authorization"]);
        }

        [Fact]
        public async Task RepositoryTurnsRefusalsIntoCodesAndAnnouncesA401()
        {
            // A 400 with a JSON body becomes BadRequestException with that body's code and message
            // in ApiError; the 500 below has a non-JSON body and becomes RequestException with
            // ApiError null.
            var (badUrl, _) = Listen(_ => (400, "{\"code\":\"MaxLimitChangesRewardsDate\",\"message\":\"Ya no se puede\"}"));
            var repository = new GenericRepository(SignedIn("abc"));
            var bad = await Assert.ThrowsAsync<GalnoroException>(() => repository.GetAsync<GroupModel>(badUrl));
            Assert.Equal(GalnoroExceptionCode.BadRequestException, bad.Code);
            Assert.Equal("MaxLimitChangesRewardsDate", bad.ApiError.Code);
            Assert.Equal("Ya no se puede", bad.ApiError.Message);

            var (failUrl, _) = Listen(_ => (500, "oops"));
            var fail = await Assert.ThrowsAsync<GalnoroException>(() => repository.PostAsync<InsertedModel, object>(failUrl, new { }));
            Assert.Equal(GalnoroExceptionCode.RequestException, fail.Code);
            Assert.Null(fail.ApiError);

            HttpResponseMessage announced = null;
            var subscriber = new object();
            // MessagingCenter.Send calls subscribers synchronously, so announced is already set
            // when the 401 exception reaches the assert.
            MessagingCenter.Subscribe<GenericRepository, HttpResponseMessage>(subscriber, MessagingConstants.RequestUnauthorized, (_, response) => announced = response);
            try
            {
                var (unauthorizedUrl, _) = Listen(_ => (401, ""));
                var unauthorized = await Assert.ThrowsAsync<GalnoroException>(() => repository.DeleteAsync(unauthorizedUrl));
                Assert.Equal(GalnoroExceptionCode.UnauthorizedException, unauthorized.Code);
                Assert.Equal(HttpStatusCode.Unauthorized, announced.StatusCode);
            }
            finally
            {
                // MessagingCenter is static, so the callback is removed even when an assert throws
                // and can't fire during later tests.
                MessagingCenter.Unsubscribe<GenericRepository, HttpResponseMessage>(subscriber, MessagingConstants.RequestUnauthorized);
            }
        }

        [Fact]
        public void SessionAndSettingsAreKeptTyped()
        {
            // The store is shared by the whole process, so it is emptied first to start with no
            // token or user.
            CrossSettings.Current.Clear();
            var settings = new SettingsService();
            var workContext = new WorkContext(settings);
            Assert.False(workContext.IsAuthenticated);

            workContext.SetNewToken(new TokenModel { AccessToken = "t1" });
            // A token alone does not count as signed in; IsAuthenticated turns true only once a
            // current user is set too.
            Assert.False(workContext.IsAuthenticated);
            workContext.SetCurrentUser(new UserModel { Id = 7, Email = "ana@example.com" });
            Assert.True(workContext.IsAuthenticated);
            // A fresh WorkContext over a fresh SettingsService still reads user 7, so the user is
            // kept in the settings store and not in the instance.
            Assert.Equal(7, new WorkContext(new SettingsService()).CurrentUser.Id);
            workContext.UnsetCurrentUser();
            Assert.False(workContext.IsAuthenticated);
            // UnsetCurrentUser clears the token as well as the user.
            Assert.Null(workContext.Token);

            var when = new DateTime(2026, 6, 1, 10, 30, 0, DateTimeKind.Utc);
            settings.AddDateTime("d", when);
            settings.AddItem("n", "12");
            settings.AddItem("b", "True");
            Assert.Equal(when, settings.GetDateTime("d"));
            // The date comes back equal and still marked Utc, and a missing key gives null rather
            // than a default date.
            Assert.Equal(DateTimeKind.Utc, settings.GetDateTime("d").Value.Kind);
            Assert.Null(settings.GetDateTime("missing"));
            // "12" reads as 12 both as Int32 and Int16; "True" is not a number and reads as 0, yet
            // GetBoolean gives true for it and false for a missing key.
            Assert.Equal(12, settings.GetInt32("n"));
            Assert.Equal((short)12, settings.GetInt16("n"));
            Assert.Equal(0, settings.GetInt32("b"));
            Assert.True(settings.GetBoolean("b"));
            Assert.False(settings.GetBoolean("missing"));
        }

        /// <summary>
        /// A disable lasts for the process, so this runs in an assembly context of its own, with
        /// its own copy of the Core and of App Center.
        /// </summary>
        [Fact]
        public void AppCenterReceivesEventsAndErrorsOnlyWhileEnabled()
        {
            var context = new IsolatedContext();
            var core = context.LoadFromAssemblyName(typeof(App).Assembly.GetName());
            var appCenter = context.LoadFromAssemblyName(typeof(Microsoft.AppCenter.AppCenter).Assembly.GetName());
            var config = core.GetType("Galnoro.Mobile.Core.Constants.ConfigConstants");
            // The objects are dynamic because their types come from the isolated copy of Core, not
            // from the Core this test compiles against.
            dynamic analyticsService = Activator.CreateInstance(core.GetType("Galnoro.Mobile.Core.Services.AnalyticsService"));
            dynamic loggerService = Activator.CreateInstance(core.GetType("Galnoro.Mobile.Core.Services.LoggerService"));
            // Events and Errors are read by reflection from the isolated App Center copy. The cast
            // to IReadOnlyList works because System types are not isolated and so are shared with
            // the test.
            Func<int> events = () => ((IReadOnlyList<string>)appCenter.GetType("Microsoft.AppCenter.Analytics.Analytics").GetProperty("Events").GetValue(null)).Count;
            Func<int> errors = () => ((IReadOnlyList<Exception>)appCenter.GetType("Microsoft.AppCenter.Crashes.Crashes").GetProperty("Errors").GetValue(null)).Count;

            analyticsService.Track("BidSaved");
            loggerService.TrackError(new InvalidOperationException());
            Assert.Equal(1, events());
            Assert.Equal(1, errors());

            config.GetMethod("DisableAnalytics").Invoke(null, null);
            config.GetMethod("DisableCrashes").Invoke(null, null);
            // After both disables, the counts stay at 1 even for an event that has properties.
            analyticsService.Track("BidSaved", new Dictionary<string, string>());
            loggerService.TrackError(new InvalidOperationException());
            Assert.Equal(1, events());
            Assert.Equal(1, errors());
            // The test's own ConfigConstants still reports analytics on, which shows the disable
            // stayed inside the isolated context.
            Assert.True(ConfigConstants.AnalyticsEnabled);
        }

        [Fact]
        public async Task EquipmentServiceAsksTheSelectedSiteThroughTheRepository()
        {
            var (url, requests) = Listen(_ => (200, "[{\"id\":4,\"name\":\"Balón\"}]"));
            // With endpoint url, ApiVersion "v2" and site 3, the request path is expected to be
            // /v2/site/3/catalogs/EQUIPMENTS/items.
            var service = new EquipmentService(new Core.Infraestructure.AppSettings { ServiceEndpoint = url, ApiVersion = "v2" }, new SelectedSite(), new GenericRepository(SignedIn("abc")));

            var items = await service.GetByEquipments();

            Assert.Equal("Balón", items.Single().Name);
            Assert.Equal("/v2/site/3/catalogs/EQUIPMENTS/items", (await requests).Url.AbsolutePath);
        }

        private class SelectedSite : ISecurityService
        {
            /// <summary>
            /// Fixed site id that the expected path checks.
            /// </summary>
            public int IdSelectedSite => 3;
        }

        private class IsolatedContext : AssemblyLoadContext
        {
            private static readonly string[] isolated = { typeof(App).Assembly.GetName().Name, typeof(Microsoft.AppCenter.AppCenter).Assembly.GetName().Name };

            /// <summary>
            /// Only Core and App Center are loaded again from the test's base directory; returning
            /// null for every other name lets those resolve from the default context.
            /// </summary>
            protected override System.Reflection.Assembly Load(System.Reflection.AssemblyName name)
                => isolated.Contains(name.Name) ? LoadFromAssemblyPath(System.IO.Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        private static IWorkContext SignedIn(string token)
        {
            // Clearing first leaves the token set here as the only session state the repository
            // can see.
            CrossSettings.Current.Clear();
            var workContext = new WorkContext(new SettingsService());
            workContext.SetNewToken(new TokenModel { AccessToken = token });
            return workContext;
        }

        /// <summary>
        /// A one-request HTTP listener of the test's own on a free loopback port.
        /// </summary>
        private static (string, Task<HttpListenerRequest>) Listen(Func<HttpListenerRequest, (int, string)> answer)
        {
            // HttpListener prefixes must end with a slash, which the URL also gives to callers
            // that append a path.
            var url = $"http://127.0.0.1:{TestApp.FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serves exactly one request: it writes the chosen status and UTF-8 body, closes the
            // response, stops the listener, and then completes with the request. An empty body, as
            // in the 401 case, writes zero bytes.
            var request = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var (status, body) = answer(context.Request);
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Stop();
                return context.Request;
            });
            return (url, request);
        }
    }
}
