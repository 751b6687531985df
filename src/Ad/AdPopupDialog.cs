/*
 * Loads a 250x250 popup ad into a web view dialog in the background and reveals it on demand.
 * LoadAd requests the popup page, which answers with a /promotion_did_finish_loading command; its
 * should_open_dialog flag raises either OnReceiveAd or OnFailedToReceiveAd with a no-fill error.
 * The constructor turns on waiting for page commands with a 3F timeout. A page that loads but
 * never sends a command therefore ends in HandleNGCommandTimeOut, which reports a 408 network
 * error. Show is meant to follow LoadAd.
 */
using Ixdalor.Core.Base.Ui;
using System;
using System.Collections.Generic;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Ad
{
    public class AdPopupDialog : AdWebViewDialog
    {
        public delegate void ReceiveAd(AdUi ad);
        public delegate void FailedToReceiveAd(AdUi ad, AdError error);

        public event ReceiveAd OnReceiveAd;
        public event FailedToReceiveAd OnFailedToReceiveAd;

        private const string ENDPOINT_PATH = "_xpromo_show_popup";

        public AdPopupDialog(FrameId frameID) : base(frameID)
        {
            TimeOutInterval = 3F;
            ShouldWaitForNGCommand = true;
        }

        public String TrackingId
        {
            get;
            set;
        }

        public void LoadAd()
        {
            Dictionary<string, String> param = new Dictionary<string, string>()
            {
                {frameId, ((int) FrameId).ToString()},
                {trackingId, TrackingId},
            };
            String url = getAdUrl(ENDPOINT_PATH, param);
            webView.SetSize(250, 250);
            // Unlike the wall and offerwall, both flags are false here; the view is made visible
            // only later, by Show.
            webView.LoadUrl(url, false, false);
        }

        public void Show()
        {
            // With no loaded URL recorded, the could-not-obtain alert appears and OnDismissScreen
            // fires instead of showing anything.
            if (webView.loadUrl == null)
            {
                ShowCouldNotObtainAdDialog(() => { 
                    if (OnDismissScreen != null)
                    {
                        OnDismissScreen(this);
                    }
                });
            }else
            {
                webView.SetVisible(true);
            }
        }

        protected override void addHandleNGCommand(Dictionary<string, Action<Dictionary<string, string>>> handleActions)
        {
            base.addHandleNGCommand(handleActions);
            handleActions.Add("/promotion_did_finish_loading", param => {
                string shouldOpenDialog = DicUtil.GetStr(param, "should_open_dialog", string.Empty);
                // An absent or empty flag raises neither event. Only "1" counts as a fill; any
                // other value reports no fill and hides the view.
                if (!string.IsNullOrEmpty(shouldOpenDialog))
                {
                    if ("1" == shouldOpenDialog)
                    {
                        if (OnReceiveAd != null)
                        {
                            OnReceiveAd(this);
                        }
                    }
                    else
                    {
                        if (OnFailedToReceiveAd != null)
                        {
                            OnFailedToReceiveAd(this, new AdError() { ErrorType = ErrorType.NO_FILL });
                        }
                        webView.SetVisible(false);
                    }
                }
            });
        }

        protected override void HandleNGCommandTimeOut()
        {
            // The base call first shows the network-error alert if a load error hid the view;
            // listeners then get the timeout error.
            base.HandleNGCommandTimeOut();
            if (OnFailedToReceiveAd != null)
            {
                OnFailedToReceiveAd(this, new AdError() { Code = 408, ErrorType = ErrorType.NETWORK_ERROR, Description = "Request Timeout" });
            }
        }
    }
}
