/*
 * Records exceptions, optionally with string parameters, and plain messages with optional extra
 * info.
 */
using System;
using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Services
{
    public interface ILoggerService
    {
        void TrackError(Exception e);
        void TrackError(Exception e, IDictionary<string, string> parameters);
        void TrackMessage(string message, string additionalInfo = null);
    }
}
