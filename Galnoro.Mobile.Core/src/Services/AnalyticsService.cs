/*
 * Forwards named analytics events, optionally with string properties, to App Center Analytics, but
 * only while ConfigConstants.AnalyticsEnabled is set; otherwise each call does nothing.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Galnoro.Mobile.Core.Constants;

namespace Galnoro.Mobile.Core.Services {
    public class AnalyticsService : IAnalyticsService {

        public AnalyticsService() {
        }

        public void Track(string key) {
            if (ConfigConstants.AnalyticsEnabled) Analytics.TrackEvent(key);
        }

        public void Track(string key, IDictionary<string, string> parameters) {
            if (ConfigConstants.AnalyticsEnabled) Analytics.TrackEvent(key, parameters);
        }
    }
}
