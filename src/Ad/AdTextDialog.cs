/*
 * Fetches a text ad over JSON-RPC and shows it as a native alert with a title, a message and two
 * buttons. LoadAd clears any earlier entry, sends a promotion.get request and keeps the first
 * valid entry, raising OnReceiveAd or OnFailedToReceiveAd. Show reads that stored entry, so it
 * should follow a successful load. Pressing the proceed button reports a click through
 * AdEventReporter, which returns the URL to open in an external browser. If the report fails, the
 * error is logged and the network-error alert is shown.
 */
using Ixdalor.Core.Base.Ui;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Ad
{
    public class AdTextDialog: AdUi
    {

        public delegate void ReceiveAd(AdUi ad);
        public delegate void FailedToReceiveAd(AdUi ad, AdError error);
        public delegate void DismissScreen(AdUi adui);
        public delegate void LeaveApplication(AdUi adui);

        public event ReceiveAd OnReceiveAd;
        public event FailedToReceiveAd OnFailedToReceiveAd;
        public event DismissScreen OnDismissScreen;
        /// <summary>
        /// This is a public delegate field rather than an event, so callers can also overwrite or
        /// invoke it directly.
        /// </summary>
        public LeaveApplication OnLeaveApplication;

        /// <summary>
        /// Holds whatever AlertDialog.GetInstance returned in Show, so that IsShowing can check its
        /// visibility.
        /// </summary>
        private AlertDialog textDialog;
        /// <summary>
        /// The first valid entry of the last promotion.get reply. It is null until a load succeeds
        /// and is reset at the start of each LoadAd.
        /// </summary>
        private IDictionary entryData;

        public AdTextDialog(FrameId frameID) : base(frameID)
        {
        }

        public void LoadAd()
        {
            // Cleared first so that a Show during a pending or failed request gives the
            // could-not-obtain alert rather than an older ad.
            entryData = null;
            SortedDictionary<string, object> analyticsParams = AnalyticsEvent.GetDefaultAnalyticsFields();
            SortedDictionary<string, object> param = new SortedDictionary<string, object>()
            {
                {AdStrConst.appId, Platform.Instance.AppId},
                {AdStrConst.duid, Platform.Instance.DUID},
                {AdStrConst.deviceType, Platform.Instance.DeviceType},
                {AdStrConst.adType, AdStrConst.textDialog},
                {AdStrConst.frameId, ((int)FrameId).ToString() },
                {AdStrConst.analytics, analyticsParams }
            };
            if (Runtime.IsIOS())
            {
                param.Add(AdStrConst.idfa, Platform.Instance.IDFA);
                param.Add(AdStrConst.bundleVersion, Platform.Instance.BundleVersion);
            }
            IxdalorJsonRpcClient client = new IxdalorJsonRpcClient();
            client.OnSuccess += (Dictionary<string, object> response) =>
            {
                // Overwritten even on no fill, so a reply without a usable entry leaves the field
                // null.
                entryData = GetEntryData(response);
                if (entryData == null)
                {
                    if (OnFailedToReceiveAd != null)
                    {
                        OnFailedToReceiveAd(this, new AdError() { ErrorType = ErrorType.NO_FILL });
                    }
                }
                else if (OnReceiveAd != null)
                {
                    OnReceiveAd(this);
                }
            };
            client.OnError += (error) =>
            {
                if (OnFailedToReceiveAd != null)
                {
                    OnFailedToReceiveAd(this, AdError.CreateAdError(error));
                }
            };
            client.CallMethod(URLConfig.PF_API_DOMAIN_SSL_URL_v203, AdStrConst.promotion_get, param);
        }

        public void Show()
        {
            if(entryData == null)
            {
                // With no entry, the dismiss listener runs straight away, before the alert
                // appears; see ShowCouldNotObtainAdDialog.
                ShowCouldNotObtainAdDialog(() =>
                {
                    if (OnDismissScreen != null)
                    {
                        OnDismissScreen(this);
                    }
                });
            }
            else
            {
                textDialog = AlertDialog.GetInstance();
                textDialog.SetTitle(DicUtil.GetStr(entryData, AdStrConst.title, string.Empty));
                textDialog.SetMessage(DicUtil.GetStr(entryData, AdStrConst.description, string.Empty));
                // The proceed label is kept because the dismiss handler compares the dismiss
                // message with it. For example, with the label "Install", only a message of
                // "Install" counts as a click.
                string ok = DicUtil.GetStr(entryData, AdStrConst.proceedButtonLabel, "OK");
                textDialog.SetOkLabel(ok);
                textDialog.SetCancelLabel(DicUtil.GetStr(entryData, AdStrConst.cancelButtonLabel, "Cancel"));
                // This handler runs for either button. OnDismissScreen is raised first, and only
                // the proceed message goes on to report a click.
                textDialog.SetOnDismiss((dialog, aMessage) =>
                {
                    if (OnDismissScreen != null)
                    {
                        OnDismissScreen(this);
                    }
                    if (string.Equals(aMessage, ok))
                    {
                        AdEventReporter reporter = new AdEventReporter();
                        // entryData is read when the button is pressed, not when Show ran, so a
                        // LoadAd in between changes or clears it.
                        ClickEvent evt = new ClickEvent(new AdData(entryData));
                        reporter.SendClickEvent(evt, (url) =>
                        {
                            // OnLeaveApplication fires only after the click report succeeds, and
                            // before the browser opens.
                            if (OnLeaveApplication != null)
                            {
                                OnLeaveApplication(this);
                            }
                            reporter.LaunchExternalBrowser(url);
                        }, (error) =>
                        {
                            MLog.e(error.ToString());
                            ShowNetworkErrorDialog();
                        });
                    }
                });
                textDialog.ShowAlert();
            }
        }

        public bool IsShowing()
        {
            // Returns false until Show has stored a dialog; after that it reflects the dialog
            // object's visibility.
            return textDialog != null && textDialog.dialogObj.Visible;
        }

        /// <summary>
        /// Takes the first element of result.entry only if it is a dictionary with a non-empty id.
        /// An empty list, a first element that is not a dictionary, or a missing id all give null,
        /// which LoadAd treats as no fill. Later entries are ignored.
        /// </summary>
        private IDictionary GetEntryData(Dictionary<string, object> response)
        {
            IDictionary result = DicUtil.GetDic(response, AdStrConst.result);
            IList entries = DicUtil.GetList(result, AdStrConst.entry);
            if (entries != null && entries.Count != 0 && entries[0] is IDictionary)
            {
                IDictionary entry = entries[0] as IDictionary;
                if (!string.IsNullOrEmpty(DicUtil.GetStr(entry, AdStrConst.id, string.Empty)))
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
