using System;

namespace Galnoro.Mobile.Core.Exceptions
{
    public class GalnoroException : Exception
    {
        public GalnoroException(GalnoroExceptionCode code, string message = null, ApiError apiError = null, Exception innerException = null)
            : base(message ?? apiError?.Message ?? code.ToString(), innerException)
        {
            Code = code;
            ApiError = apiError;
        }

        public GalnoroExceptionCode Code { get; }

        /// <summary>
        /// The server's error body; null when the failure has none.
        /// </summary>
        public ApiError ApiError { get; }
    }
}
