/*
 * Turns the ad web view into a dismissible dialog. It requires the view to be a WebViewDialog and
 * tints the background. The back button goes back in history, or dismisses the dialog when there
 * is no history, and dismissal raises OnDismissScreen. It also replaces the /dismiss_window page
 * command, which may open an sdk_out link first. In the editor or PC player, a placeholder alert
 * appears on every page finish.
 */
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Common;
using System;
using System.Collections.Generic;

namespace Ixdalor.Ad
{
    public abstract class AdWebViewDialog: AdWebView
    {
        public DismissScreen OnDismissScreen;
        public delegate void DismissScreen(AdUi ad);
        protected const string trackingId = "tracking_id";


        public AdWebViewDialog(FrameId frameID) : base(frameID)
        {
            // The cast throws if a subclass's getWebView returns something that is not a
            // WebViewDialog.
            WebViewDialog webView = (WebViewDialog)this.webView;
            // Read as ARGB: black with 0x99 alpha, a partly transparent dimming layer.
            webView.SetLayoutBackgroundColor("#99000000");
            webView.OnBackPressed += webDialog =>
            {
                if(MLog.isDebugLogEnabled())
                {
                    MLog.d("AdWebViewDialog onBackPressed");
                }
                if (webDialog.CanBack())
                {
                    webDialog.GoBack();
                }else
                {
                    webDialog.Dismiss();
                }
            };
            webView.OnDismiss += sender =>
            {
                if(OnDismissScreen != null)
                {
                    OnDismissScreen(this);
                }
            };
            if(Core.Base.Util.Runtime.IsUnityEditorOrPCPlayer())
            {
                webView.OnPageFinished += (view, uri) =>
                {
                    ShowDialog(GetType() + " appeared.");
                };
            }
        }

        protected override void addHandleNGCommand(Dictionary<string, Action<Dictionary<string, string>>> handleActions)
        {
            base.addHandleNGCommand(handleActions);
            //override below dismiss window handler to add onDismiss functionality
            handleActions.Remove("/dismiss_window");
            handleActions.Add("/dismiss_window", param => {
                string url = string.Empty;
                // A present sdk_out value is opened outside the app, after OnLeaveApplication is
                // raised; dismissal follows in either case.
                if (param.TryGetValue("sdk_out", out url))
                {
                    if (OnLeaveApplication != null)
                    {
                        OnLeaveApplication(this);
                    }
                    UnityEngine.Application.OpenURL(url);
                }
                if(OnDismissScreen != null)
                {
                    OnDismissScreen(this);
                }
                // The view is hidden rather than dismissed, so OnDismissScreen comes from this
                // handler and not from the OnDismiss subscription.
                webView.SetVisible(false);
            });
        }

        protected override WebView getWebView()
        {
            return new WebViewDialog(this.GetType().Name);
        }

        protected void ShowDialog(String message)
        {
            if (Core.Base.Util.Runtime.IsUnityEditorOrPCPlayer())
            {
                AlertDialog.GetInstance()
                    .SetMessage(message)
                    .SetOkLabel("OK")
                    .SetCancelLabel("Cancel")
                    .ShowAlert();
            }
        }
    }
}
