/*
 * Gives derived services their endpoint, API version and selected site, read from the objects
 * handed to the constructor at each access. It also gives two shortcuts that send catalog reads
 * and list creation through the injected HTTP client.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Infraestructure.Interfaces;
using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// Base of the services a library caller builds with its own settings, security service and
    /// HTTP client.
    /// </summary>
    public abstract class Service
    {
        private readonly AppSettings appSettings;
        private readonly ISecurityService securityService;
        private readonly IHttpClient client;

        protected Service(AppSettings appSettings, ISecurityService securityService, IHttpClient client)
        {
            this.appSettings = appSettings;
            this.securityService = securityService;
            this.client = client;
        }

        /// <summary>
        /// A trailing slash is removed so that a derived service can append "/path" without
        /// doubling it.
        /// </summary>
        protected string ServiceEndpoint => appSettings.ServiceEndpoint.TrimEnd('/');

        protected string ApiVersion => appSettings.ApiVersion;

        /// <summary>
        /// Read from the security service each time, so it follows a change of site.
        /// </summary>
        protected int IdSelectedSite => securityService.IdSelectedSite;

        protected Task<List<CatalogItem>> GetCatalogItems(string url) => client.GetAsync<List<CatalogItem>>(url);

        /// <summary>
        /// The response is parsed as a plain object and discarded; only completion or an exception
        /// matters.
        /// </summary>
        protected Task CreateList<T>(string url, List<T> items) => client.PostAsync<object, List<T>>(url, items);
    }
}
