/*
 * Shows the ad wall page in a dashboard dialog and passes only the frame number as frame_id;
 * unlike the offerwall and popup, it sends no tracking id.
 */
using UnityEngine;
using Ixdalor.Core.Base.Ui;
using System;
using System.Collections.Generic;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.Base.Net;

namespace Ixdalor.Ad
{
    public class AdWall : AdWebViewDialog
    {
        private const String ENDPOINT_PATH = "_xpromo_show_wall";

        public AdWall(FrameId frameID) : base(frameID){}

        public void Show()
        {
            Dictionary<string, String> param = new Dictionary<string, string>()
            {
                {frameId, ((int) FrameId).ToString()}
            };
            String url = getAdUrl(ENDPOINT_PATH, param);
            webView.LoadUrl(url, true, true);
        }

        /// <summary>
        /// Runs from the base constructor, so the wall uses a dashboard dialog.
        /// </summary>
        protected override WebView getWebView()
        {
            return new DashboardDialog(this.GetType().Name);
        }
    }
}
