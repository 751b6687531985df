using System.Collections.Generic;

namespace Ixdalor.Core.SDK
{
    /// <summary>
    /// The device fields that every ad request carries under "analytics".
    /// </summary>
    public class AnalyticsEvent
    {
        public static SortedDictionary<string, object> GetDefaultAnalyticsFields()
        {
            Platform platform = Platform.Instance;
            // A SortedDictionary, so the fields always come out in key order, whatever order they
            // are listed in here. The SDK version is a fixed string.
            return new SortedDictionary<string, object>
            {
                { "sdkType", platform.SDKType },
                { "sdkVersion", "0.6.0.1" },
                { "bundleId", platform.BundleId },
                { "bundleVersion", platform.BundleVersion },
                { "userAgent", platform.UserAgent },
                { "deviceModel", platform.DeviceModel },
                { "model", platform.Model },
                { "deviceFamily", platform.DeviceFamily },
                { "osVersion", platform.OSVer },
                { "carrier", platform.Carrier },
                { "locale", platform.Locale },
                { "timeZone", platform.TimeZone },
            };
        }
    }
}
