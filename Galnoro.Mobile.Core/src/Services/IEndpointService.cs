/*
 * Supplies the website and API base URLs and lets the host name change.
 */
namespace Galnoro.Mobile.Core.Services
{
    public interface IEndpointService
    {
        void Initialize();
        void ChangeHostName(string hostname);
        string GetWebSiteUrl();
        string GetApiUrl();
    }
}
