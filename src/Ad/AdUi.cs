/*
 * Base for every ad UI: it holds the target frame and the two failure alerts that subclasses
 * share. The constructor initializes Platform so that its identifiers are ready for analytics and
 * request fields before any load.
 */
using UnityEngine;
using Ixdalor.Core.Base.Ui;
using System;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Common;

namespace Ixdalor.Ad
{
    public abstract class AdUi
    {
        public AdUi(FrameId frameID) {
            this.FrameId = frameID;
            // initialize Platform, the reason that we need to initialize Platform is to use Platform info for analytics events
            Platform.Initialize();
        }

        public FrameId FrameId{
            get;
            set;
        }

        /// <summary>
        /// Query key for web ad URLs; the JSON-RPC requests use AdStrConst.frameId instead.
        /// </summary>
        protected const string frameId = "frame_id";


        protected void ShowNetworkErrorDialog()
        {
            String title = SDKStringResources.GetInstance().ngcommandTimeoutAlertTitle;
            String message = SDKStringResources.GetInstance().ngcommandTimeoutAlertMessage;
            String ok = SDKStringResources.GetInstance().ngcommandTimeoutAlertOkLabel;
            // Shown only when title, message and OK label are all non-empty; if any string
            // resource is missing, nothing appears.
            if (!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(message) && !String.IsNullOrEmpty(ok))
            {
                AlertDialog.GetInstance()
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetOkLabel(ok)
                    .SetOnAppear(dialog =>
                    {
                        MLog.d("NetworkErrorAlert has appeared");
                    })
                        .SetOnDismiss((dialog, aMessage) =>
                        {
                            if (String.Equals(aMessage, ok))
                            {
                                MLog.d("NetworkErrorAlert is dismissed with ok button");
                            }
                        })
                        .ShowAlert();
            }
        }

        protected void ShowCouldNotObtainAdDialog(Action dismissAction)
        {
            string message = SDKStringResources.GetInstance().adGetErrorTitle;
            AlertDialog couldNotObtainAd = AlertDialog.GetInstance();
            // dismissAction runs before the alert is displayed, so callers' dismiss listeners fire
            // immediately rather than when the user closes the alert.
            if(dismissAction != null)
            {
                dismissAction();
            }
            couldNotObtainAd.SetMessage(message);
            couldNotObtainAd.ShowAlert();
        }
    }
}
