/*
 * Shows an icon-list ad in a web view placed at the top or bottom of the screen. LoadAd builds the
 * ad URL and starts loading. Readiness is then reported through OnReceiveAd or
 * OnFailedToReceiveAd, triggered by a command from the loaded page, by the timeout, or in the
 * editor and PC player by the page-finished event. Show, Hide and Destroy act on the same view,
 * and in the editor they also drive a mock window standing in for the banner.
 */
using System;
using System.Collections.Generic;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.Base.Ui.Mock;

namespace Ixdalor.Ad
{
    public class AdIconListView : AdWebView
    {
        private const string ENDPOINT_PATH = "_xpromo_show_iconlist";

        /// <summary>
        /// This height is used for the banner view in both positions.
        /// </summary>
        private const int BANNER_HEIGHT = 48;

        public enum BannerPosition
        {
            Top = 0,
            Bottom = 1
        };

        public event ReceiveAd OnReceiveAd;
        public delegate void ReceiveAd(AdUi ad);

        public event FailedToReceiveAd OnFailedToReceiveAd;
        public delegate void FailedToReceiveAd(AdUi ad, AdError error);

        public AdIconListView (FrameId frameID) : base(frameID)
        {
            // This hook comes in addition to the command handler, so on these runtimes a finished
            // page alone counts as a received ad.
            if (Runtime.IsUnityEditorOrPCPlayer())
            {
                webView.OnPageFinished += delegate(WebView view, Uri uri)
                {
                    // Unity Editor or PCPlayerでは、PageFinishedを検知して
                    // OnReceiveAdを呼び出す
                    if (OnReceiveAd != null)
                        OnReceiveAd(this);
                };
            }

            TimeOutInterval = 3; // NGのデフォルト値は60秒だが、長いのでAdサイズでは3秒にしておく。
            // Makes the view wait for a command from the page. The handler added in
            // addHandleNGCommand and the timeout override respond to that command or its absence.
            ShouldWaitForNGCommand = true;

        }

        protected override void addHandleNGCommand(Dictionary<string, Action<Dictionary<string,string>>> handleActions)
        {
            base.addHandleNGCommand(handleActions);
            
            // Dictionary.Add throws on a duplicate key, so the base call must not have registered
            // this path already. A should_open_dialog value of "1" reports an ad. Any other
            // non-empty value reports NO_FILL and hides the view. An empty or missing value does
            // nothing.
            handleActions.Add("/promotion_did_finish_loading", delegate(Dictionary<string, string> param)
            {
                var shouldOpenDialog = DicUtil.GetStr(param, "should_open_dialog", string.Empty);
                if(!string.IsNullOrEmpty(shouldOpenDialog)){
                    if("1" == shouldOpenDialog){
                        if (OnReceiveAd != null)
                            OnReceiveAd(this);
                    } else {
                        if (OnFailedToReceiveAd != null)
                            OnFailedToReceiveAd(this, new AdError(){ErrorType=ErrorType.NO_FILL});
                        webView.SetVisible(false);
                    }
                }
            });
        }

        protected override void HandleNGCommandTimeOut()
        {
            base.HandleNGCommandTimeOut();
            if (OnFailedToReceiveAd != null)
                OnFailedToReceiveAd(this, new AdError(){Code=408, ErrorType = ErrorType.NETWORK_ERROR, Description="Request Timeout"});
        }

        public BannerPosition Position { get; set; }
        /// <summary>
        /// アフィリエイト広告をロードするメソッド。
        /// </summary>
        public void LoadAd()
        {

            // The FrameId's integer value is passed as a string under the key held in frameId. For
            // example, a frame whose value is 3 adds "3".
            Dictionary<string, string> additionalParams = new Dictionary<string, string> {
                { frameId, ((int)FrameId).ToString() }
            };

            string url = getAdUrl(ENDPOINT_PATH, additionalParams);

            webView.LoadUrl(url, false, false);
        }

        /// <summary>
        /// AdIconListView を表示するメソッド。
        /// </summary>
        public void Show(BannerPosition bannerPosition)
        {
            // A null loadUrl is treated as no ad loaded. The user sees the could-not-obtain dialog
            // with an empty callback, and the view is never made visible.
            if (webView.loadUrl == null)
            {
                ShowCouldNotObtainAdDialog(delegate()
                {
                });
                return;
            }

            // Position is stored before layout so that the editor mock below can read it.
            Position = bannerPosition;

            if (bannerPosition == BannerPosition.Top)
            {
                webView.SetSize(UiSize.MATCH_SCREEN, BANNER_HEIGHT);
                webView.SetGravity(BANNER_HEIGHT);
            }
            else
            {
                // Both positions use the same full-width size; only the SetGravity argument
                // differs.
                webView.SetSize(UiSize.MATCH_SCREEN, BANNER_HEIGHT);
                webView.SetGravity(80);
            }
            webView.SetVisible(true);

            // エディター上で、Bannerが表示されたことを表現するためのダミーを表示する
            if (Runtime.IsUnityEditorOrPCPlayer())
            {
                // The mock receives BANNER_HEIGHT for Top and 80 otherwise, which are the same
                // values passed to SetGravity above.
                MockNotificationWindow.Show (GetType () + " appeared.", Position == BannerPosition.Top ? BANNER_HEIGHT : 80);
            }
        }

        /// <summary>
        /// AdIconListViewを非表示にするメソッド。
        /// </summary>
        public void Hide()
        {
            webView.SetVisible(false);
            // エディター上で、Bannerが表示されたことを表現するためのダミーを非表示にする
            if (Runtime.IsUnityEditorOrPCPlayer())
            {
                // This keeps the editor mock in step with the hidden view.
                MockNotificationWindow.Hide ();
            }
        }

        /// <summary>
        /// アドの動作テスト（iosではアプリ監視ページ、andoroidではアドマネビューがロードしているURLを開く）
        /// のためにDontDestroyを設定する。
        /// 画面上に複数のアドを表示するためには、AdIconListViewインスタンスを複数作成し、
        /// DontDestroyを設定する必要があります。
        /// </summary>
        public void DontDestroyOnLoad()
        {
            webView.viewObj.DontDestroyOnLoad();
        }

        /// <summary>
        /// AdIconListViewを破棄するメソッド。
        /// </summary>
        public void Destroy()
        {
            webView.Destroy();

            if (Runtime.IsUnityEditorOrPCPlayer())
            {
                // Destroy also hides the mock, since it can be called without a prior Hide.
                MockNotificationWindow.Hide ();
            }
        }
    }
}
