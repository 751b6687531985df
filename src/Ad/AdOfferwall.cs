/*
 * Opens a web offerwall for one frame and asks the server how many offerwall ads that frame has.
 * Show builds a page URL from the inherited frame_id and tracking_id query keys and loads it into
 * the dashboard dialog that the getWebView override supplies during base construction.
 * GetNumberOfAds sends a JSON-RPC promotionCount.get request carrying platform identifiers and
 * analytics fields. It reports either the count or a converted AdError through the caller's
 * optional callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;
using System;

namespace Ixdalor.Ad {

    public class AdOfferwall : AdWebViewDialog {

        private const string ENDPOINT_PATH = "_xpromo_show_offerwall";

        public AdOfferwall(FrameId frameID) : base(frameID){}

        public String TrackingId {
            get;
            set;
        }

        public void Show() {

            // frameId and trackingId are the inherited snake_case URL keys, not the AdStrConst
            // names; TrackingId goes in as is, so it is null if never set.
            Dictionary<string, String> param = new Dictionary<string, string>()
            {
                {frameId, ((int) FrameId).ToString()},
                {trackingId, TrackingId},
            };
            String url = getAdUrl(ENDPOINT_PATH, param);
            webView.LoadUrl(url, true, true);
        }

        public void GetNumberOfAds(Action<int> onSuccess, Action<AdError> onError)
        {
            SortedDictionary<string, object> analyticsParams = AnalyticsEvent.GetDefaultAnalyticsFields();
            SortedDictionary<string, object> reqParams = new SortedDictionary<string, object>()
            {
                {AdStrConst.appId, Platform.Instance.AppId},
                {AdStrConst.duid, Platform.Instance.DUID},
                {AdStrConst.deviceType, Platform.Instance.DeviceType},
                {AdStrConst.frameId, ((int)FrameId).ToString() },
                {AdStrConst.adType, AdStrConst.offerWall },
                {AdStrConst.analytics, analyticsParams }
            };
            // Only iOS requests also carry the IDFA and the bundle version.
            if (Runtime.IsIOS())
            {
                reqParams.Add(AdStrConst.idfa, Platform.Instance.IDFA);
                reqParams.Add(AdStrConst.bundleVersion, Platform.Instance.BundleVersion);
            }
            IxdalorJsonRpcClient client = new IxdalorJsonRpcClient();
            client.OnSuccess += (Dictionary<string, object> response) =>
            {
                IDictionary result = DicUtil.GetDic(response, AdStrConst.result);
                // A missing count falls back to 0, so a reply without it still reaches onSuccess
                // as 0 rather than as an error.
                int count = DicUtil.GetInt(result, AdStrConst.count, defaultVal: 0);

                if (onSuccess != null)
                {
                    onSuccess(count);
                }
            };
            client.OnError += (error) =>
            {
                if (onError != null)
                {
                    onError(AdError.CreateAdError(error));
                }
            };
            client.CallMethod(URLConfig.PF_API_DOMAIN_SSL_URL_v203, AdStrConst.promotionCount_get, reqParams);
        }

        /// <summary>
        /// Called from the AdWebView constructor before this class's constructor body runs, so the
        /// offerwall lives in a dashboard dialog.
        /// </summary>
        protected override WebView getWebView()
        {
            return new DashboardDialog(this.GetType().Name);
        }
    }
}
