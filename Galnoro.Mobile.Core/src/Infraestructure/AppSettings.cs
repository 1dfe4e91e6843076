namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// Where a Service finds its server.
    /// </summary>
    public class AppSettings
    {
        public string ServiceEndpoint { get; set; }

        public string ApiVersion { get; set; }
    }
}
