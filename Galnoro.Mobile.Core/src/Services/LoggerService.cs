/*
 * Sends exceptions, optionally with string properties, to App Center Crashes only when both
 * ConfigConstants.CrashesEnabled and the SDK's own enabled state are true; TrackMessage does
 * nothing.
 */
using System;
using System.Collections.Generic;
using Galnoro.Mobile.Core.Constants;
using Microsoft.AppCenter.Crashes;

namespace Galnoro.Mobile.Core.Services {

    public class LoggerService : ILoggerService {

        /// <summary>
        /// With async void, callers cannot await this; when the flag is false the SDK check is
        /// skipped by short-circuiting.
        /// </summary>
        public async void TrackError(Exception e) {
            var enabled = ConfigConstants.CrashesEnabled && await Crashes.IsEnabledAsync();
            if (enabled) Crashes.TrackError(e);
        }

        public async void TrackError(Exception e, IDictionary<string, string> parameters) {
            var enabled = ConfigConstants.CrashesEnabled && await Crashes.IsEnabledAsync();
            if (enabled) Crashes.TrackError(e, parameters);
        }

        public void TrackMessage(string message, string additionalInfo = null) {
        }
    }
}
