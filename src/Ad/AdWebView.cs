/*
 * Wraps a web view for ads and watches for page commands, the special URLs that NgCommand
 * recognises, with an optional timeout. Each ordinary page finish or load error restarts the
 * timer. A command URL stops the timer, gathers handlers through the virtual addHandleNGCommand
 * chain and passes the URL to NgCommand.Dispose. If the timer fires first, HandleNGCommandTimeOut
 * shows the network-error alert when a load error had hidden the view. Subclasses pick the view
 * type through getWebView, which runs inside this constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Util;
using System;
using Ixdalor.Core.SDK;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Net;

namespace Ixdalor.Ad
{
    public abstract class AdWebView : AdUi
    {
        public delegate void LeaveApplication(AdUi ad);
        public LeaveApplication OnLeaveApplication;

        protected WebView webView;

        /// <summary>
        /// Created lazily and then reused, on the web view's game object. TimeOutInterval is read
        /// only when the timer is created, so it must be set in the subclass constructor before any
        /// page event.
        /// </summary>
        protected UnityTimer mNGTimer;
        protected UnityTimer GetNGTimer()
        {
            if (mNGTimer == null)
            {
                mNGTimer = UnityTimer.GetInstance(webView.viewObj.gameObject, () =>
                {
                    HandleNGCommandTimeOut();
                }, TimeOutInterval);
            }
            return mNGTimer;
        }

        protected void RestartNGTimer()
        {
            // Never restarted in the editor or PC player, and only restarted for subclasses that
            // set ShouldWaitForNGCommand.
            if (!Runtime.IsUnityEditorOrPCPlayer() && ShouldWaitForNGCommand)
            {
                MLog.d("Restart NGCommand Timer");
                GetNGTimer().ResetTimer();
            }
        }

        protected void StopNGTimer()
        {
            if (ShouldWaitForNGCommand)
            {
                MLog.d("Stop NGCommand Timer");
                GetNGTimer().StopTimer();
            }
        }

        protected float TimeOutInterval
        {
            get;
            set;
        }

        protected bool ShouldWaitForNGCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Set when a load error hid the view, so the next timeout shows the network-error alert
        /// once and then clears the flag.
        /// </summary>
        protected bool needToShowAlert;

        public AdWebView(FrameId frameID) : base(frameID)
        {
            // getWebView is virtual and runs before subclass constructor bodies, so overrides must
            // not rely on subclass fields.
            this.webView = getWebView();
            this.webView.OnPageFinished += (aWebView, uri) =>
            {
                // Command URLs are skipped here so that they don't restart the timer that their
                // own handling stops.
                if (NgCommand.isNgCoreCmd(uri))
                {
                    //NG Command
                    return;
                }
                RestartNGTimer();
            };
            this.webView.OnReceivedError += (WebView aWebView, int errorCode, string description, Uri failingUrl) =>
            {
                // Only a visible view that expects commands is hidden; the alert waits for the
                // timeout rather than appearing at once.
                if (ShouldWaitForNGCommand && webView.IsVisible())
                {
                    webView.SetVisible(false);
                    needToShowAlert = true;
                }
                RestartNGTimer();
            };
            this.webView.OnShouldOverrideUrl += (WebView view, Uri uri) =>
            {
                if (!NgCommand.isNgCoreCmd(uri))
                {
                    //non NG command
                    return;
                }
                StopNGTimer();
                // A fresh table is built for each command; each override calls base first and then
                // adds or replaces entries.
                Dictionary<string, Action<Dictionary<string, string>>> handleActions = new Dictionary<string, Action<Dictionary<string, string>>>();
                addHandleNGCommand(handleActions);
                NgCommand.Dispose(uri, handleActions);
            };
        }

        protected virtual void HandleNGCommandTimeOut()
        {
            if (needToShowAlert)
            {
                ShowNetworkErrorDialog();
                needToShowAlert = false;
            }
        }

        public bool IsShowing()
        {
            return webView.IsVisible();
        }

        public void RefreshAd()
        {
            webView.Reload();
        }

        public void OnPause()
        {
            // OnResume does not restart the timer; the next page finish or error does.
            webView.OnPause();
            StopNGTimer();
        }

        public void OnResume()
        {
            webView.OnResume();
        }

        protected virtual void addHandleNGCommand(Dictionary<string, Action<Dictionary<string, string>>> handleActions)
        {
            // /out opens the given url outside the app and raises OnLeaveApplication first; an
            // empty url does nothing.
            handleActions.Add("/out", param =>
            {
                String url = DicUtil.GetStr(param, "url", string.Empty);
                if(!string.IsNullOrEmpty(url))
                {
                    if(OnLeaveApplication != null)
                    {
                        OnLeaveApplication(this);
                    }
                    Application.OpenURL(url);
                }
            });
            handleActions.Add("/open_dashboard", param =>
            {
                String url = DicUtil.GetStr(param, "url", string.Empty);
                if (!string.IsNullOrEmpty(url))
                {
                    // /open_dashboard opens the url in a new nested dashboard and forwards that
                    // dashboard's leave event as this ad's OnLeaveApplication.
                    DashboardDialog innerWebView = new DashboardDialog("__DashboardDialog__");
                    innerWebView.SetDefaultEventHandler();
                    innerWebView.OnLeaveApplication += delegate(DashboardDialog dialog)
                    {
                        if (OnLeaveApplication != null)
                        {
                            OnLeaveApplication(this);
                        }
                    };
                    innerWebView.LoadUrl(url, true, true);
                }
            });
        }

        protected virtual WebView getWebView()
        {
            return new WebView(this.GetType().Name);
        }

        protected String getAdUrl(string endpointPath, Dictionary<string, String> param)
        {
            // Joins the web base URL, the endpoint path and the query pairs, such as frame_id with
            // the frame number.
            return HttpUtils.GetUrl(URLConfig.SP_WEB_BASE_URL, endpointPath, param);
        }
    }
}
