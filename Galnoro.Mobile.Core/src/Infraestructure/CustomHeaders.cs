namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// Names of the server's own response headers.
    /// </summary>
    public static class CustomHeaders
    {
        public const string LastMatchUpdated = "LastMatchUpdated";
    }
}
