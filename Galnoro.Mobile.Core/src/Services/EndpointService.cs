/*
 * Works out the server host from stored settings and writes the derived API and website URLs into
 * ApiConstants. Initialize has to run before those URLs are read; when no host is stored it falls
 * back to the default and saves it. ChangeHostName saves a new host and then reruns Initialize.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Plugin.Settings.Abstractions;

namespace Galnoro.Mobile.Core.Services {
    public class EndpointService : IEndpointService {

        private readonly ISettingsService settingsService;
        private readonly IRepository repository;

        private const string settingHost = "core.endpoint.url";
        private const string settingSiteCheck = "core.sitecheck.url";
        private const string baseApiUrl = "{0}api/v1/";

        private const string defaultHost = "https://game.example/";

        public string Host { get; set; }

        public EndpointService(
            ISettingsService settingsService,
            IRepository repository
        ){
            this.settingsService = settingsService;
            this.repository = repository;
        }

        public void Initialize(){
            var hostname = settingsService.GetItem(settingHost);
            if (string.IsNullOrEmpty(hostname)){
                    hostname = defaultHost;
                    settingsService.AddItem(settingHost, hostname);
            }

            this.Host = hostname;
            ApiConstants.BaseApiUrl = GetApiUrl();
            ApiConstants.WebsiteUrl = GetWebSiteUrl();

            var siteCheckUrl = settingsService.GetItem(settingSiteCheck);
            // The site-check URL is overwritten only when a setting exists; otherwise ApiConstants
            // keeps its current value.
            if (!string.IsNullOrEmpty(siteCheckUrl))
                ApiConstants.SiteCheckUrl = siteCheckUrl;
        }

        public string GetApiUrl() {
            return string.Format(baseApiUrl, Host);
        }

        public string GetWebSiteUrl() {
            return Host;
        }

        public void ChangeHostName(string hostname) {
            settingsService.AddItem(settingHost, hostname);
            Initialize();
        }
    }
}
