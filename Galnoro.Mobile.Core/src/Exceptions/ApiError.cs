namespace Galnoro.Mobile.Core.Exceptions
{
    /// <summary>
    /// The error body the server sends with a refused request.
    /// </summary>
    public class ApiError
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }
}
