/*
 * Sends an ad click to the platform's promotion.fireClick JSON-RPC method and hands back the URL
 * it answers with, or opens a URL in the system browser. The request carries the app and device
 * ids, the ad's own id, campaign and tracking ids taken from its response data, the frame number
 * and analytics fields, plus two more on iOS. Both callbacks may be null, in which case that
 * outcome is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.SDK;

namespace Ixdalor.Ad
{
    /// <summary>
    /// Reports ad events to the platform and opens the URLs it answers with.
    /// </summary>
    public class AdEventReporter
    {
        /// <summary>
        /// Calls promotion.fireClick and hands the URL of the result to onSuccess.
        /// </summary>
        public void SendClickEvent(ClickEvent evt, Action<string> onSuccess, Action<AdError> onError)
        {
            IDictionary entry = evt.Data.responseData;
            // Ids missing from the response data are sent as empty strings, and the frame goes as
            // its number, so Frame2 becomes "2".
            SortedDictionary<string, object> param = new SortedDictionary<string, object>()
            {
                {AdStrConst.appId, Platform.Instance.AppId},
                {AdStrConst.duid, Platform.Instance.DUID},
                {AdStrConst.deviceType, Platform.Instance.DeviceType},
                {AdStrConst.adId, DicUtil.GetStr(entry, AdStrConst.id, string.Empty)},
                {AdStrConst.campaignId, DicUtil.GetStr(entry, AdStrConst.campaignId, string.Empty)},
                {AdStrConst.trackingId, DicUtil.GetStr(entry, AdStrConst.trackingId, string.Empty)},
                {AdStrConst.frameId, ((int)evt.Data.FrameId).ToString() },
                {AdStrConst.analytics, AnalyticsEvent.GetDefaultAnalyticsFields() }
            };
            if (Runtime.IsIOS())
            {
                param.Add(AdStrConst.idfa, Platform.Instance.IDFA);
                param.Add(AdStrConst.bundleVersion, Platform.Instance.BundleVersion);
            }
            // A result without "url" hands onSuccess an empty string; client errors reach onError
            // wrapped by AdError.CreateAdError.
            IxdalorJsonRpcClient client = new IxdalorJsonRpcClient();
            client.OnSuccess += (Dictionary<string, object> response) =>
            {
                IDictionary result = DicUtil.GetDic(response, AdStrConst.result);
                if (onSuccess != null)
                {
                    onSuccess(DicUtil.GetStr(result, "url", string.Empty));
                }
            };
            client.OnError += (error) =>
            {
                if (onError != null)
                {
                    onError(AdError.CreateAdError(error));
                }
            };
            client.CallMethod(URLConfig.PF_API_DOMAIN_SSL_URL_v203, AdStrConst.promotion_fireClick, param);
        }

        public void LaunchExternalBrowser(string url)
        {
            UnityEngine.Application.OpenURL(url);
        }
    }
}
