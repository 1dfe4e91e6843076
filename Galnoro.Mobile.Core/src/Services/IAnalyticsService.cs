/*
 * Records named events, optionally with string key-value parameters attached.
 */
using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Services
{
    public interface IAnalyticsService
    {
        void Track(string key);
        void Track(string key, IDictionary<string, string> parameters);
    }
}
