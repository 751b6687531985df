namespace Ixdalor.Core.Base.Ui
{
    using System;
    using System.Collections.Generic;
    using Ixdalor.Core.SDK;
    using Util;

    /// <summary>
    /// Full-screen web dialog for platform pages. SetDefaultEventHandler wires the back button,
    /// the page's /dismiss_window and /out commands and the load-error alert.
    /// </summary>
    public class DashboardDialog : WebViewDialog
    {
        public delegate void LeaveApplicationDelegate(DashboardDialog dialog);

        public event LeaveApplicationDelegate OnLeaveApplication;

        public DashboardDialog(string gameObjName = "DashboardDialog") : base(gameObjName)
        {
            this.SetSize(UiSize.MATCH_SCREEN, UiSize.MATCH_SCREEN);
        }

        public void SetDefaultEventHandler()
        {
            this.OnBackPressed += (dialog) =>
            {
                // Back goes through the page history first. Only when no history is left does it
                // close the dialog.
                if (this.CanBack())
                {
                    this.GoBack();
                }
                else
                {
                    this.Dismiss();
                }
            };
            this.OnShouldOverrideUrl += (view, uri) =>
            {
                // Only core commands are handled here. Any other URL returns without a command
                // running.
                if (!NgCommand.isNgCoreCmd(uri))
                {
                    return;
                }
                NgCommand.Dispose(uri, new Dictionary<string, Action<Dictionary<string, string>>>
                {
                    { NgCommand.dismiss_window_ngcmd, (param) => this.Dismiss() },
                    { NgCommand.out_ngcmd, (param) =>
                        {
                            string url = DicUtil.GetStr(param, "url", string.Empty);
                            // An out command without a url does nothing: no leave event fires and
                            // no URL is opened.
                            if (string.IsNullOrEmpty(url))
                            {
                                return;
                            }
                            // Listeners hear of the leave before the URL is opened.
                            if (this.OnLeaveApplication != null)
                            {
                                this.OnLeaveApplication(this);
                            }
                            UnityEngine.Application.OpenURL(url);
                        }
                    },
                });
            };
            // Every load error shows the same generic alert. The error code, description and
            // failing URL are not shown.
            this.OnReceivedError += (view, errorCode, description, failingUrl) =>
            {
                var strings = SDKStringResources.GetInstance();
                AlertDialog.GetInstance()
                    .SetTitle(strings.dashboardDefaultErrorTitle)
                    .SetMessage(strings.dashboardDefaultErrorMessage)
                    .ShowAlert();
            };
        }
    }
}
