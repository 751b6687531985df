/*
 * Drives a native web view through a WebViewObj bridge object, sending each operation as a command
 * whose callMethod parameter names the native method. SetSize, SetMargins, SetGravity and
 * SetLayoutBackgroundColor only store values locally. Those values reach the native side through
 * AddCommonParam, so they take effect with the next LoadUrl or SetVisible call. Events from the
 * bridge object are raised again with this WebView as sender, and finished pages are counted so
 * CanBack can answer for the first page without a native call.
 */
namespace Ixdalor.Core.Base.Ui
{
    using System.Collections.Generic;

    using Ixdalor.Core.Base.Bridge;
    using Ixdalor.Core.Base.Common;
    using Ixdalor.Core.Base.Util;

    public class WebView
    {
        public delegate void PageFinishedDelegate(WebView webView, System.Uri uri);

        public delegate void PageStartedDelegate(WebView webView, System.Uri uri);

        public delegate void ReceivedErrorDelegate(WebView webView, int errorCode, string description, System.Uri failingUrl);

        public delegate void ShouldOverrideUrlDelegate(WebView webView, System.Uri uri);

        /// <summary>
        /// Obtained in the constructor; every command and the Visible flag go through it.
        /// </summary>
        public WebViewObj viewObj;

        public string loadUrl;

        protected string gameObjName;

        protected Dictionary<string, int> margins;

        protected Dictionary<string, int> size;

        protected string layoutBackgroundColor;

        protected int gravity = 17;

        /// <summary>
        /// Counts OnPageFinished events since creation or the last Destroy.
        /// </summary>
        private int pageCount = 0;

        /// <summary>
        /// The constructor also attaches event forwarding, so a subclass's setEventHandler override
        /// runs before the subclass constructor body.
        /// </summary>
        public WebView(string gameObjName = "WebView")
        {
            this.CreateGameObj(gameObjName);
        }

        public event PageFinishedDelegate OnPageStarted;

        public event ShouldOverrideUrlDelegate OnShouldOverrideUrl;

        public event PageFinishedDelegate OnPageFinished;

        public event ReceivedErrorDelegate OnReceivedError;

        public bool StartVisible { get; set; }
        public bool ShowSpinner { get; set; }

        /// <summary>
        /// Only logs the object name when the wrapper is finalized.
        /// </summary>
        ~WebView()
        {
            MLog.d("WebView Descriptor: gameObjName=" + this.gameObjName);
        }

        /// <summary>
        /// Looks up the bridge object by the CmdWebView command name and this object name, then
        /// wires its events.
        /// </summary>
        protected virtual void CreateGameObj(string gameObjName)
        {
            this.gameObjName = gameObjName;
            this.viewObj = WebViewObj.GetWebViewObj(Name.CmdWebView, gameObjName);
            this.setEventHandler(this.viewObj);
        }

        /// <summary>
        /// Replaces any earlier size; it is sent with later LoadUrl and SetVisible commands.
        /// </summary>
        public void SetSize(int width, int height)
        {
            var sizeDic = new Dictionary<string, int>();
            sizeDic.Add(Name.width, width);
            sizeDic.Add(Name.height, height);
            this.size = sizeDic;
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
            var margin = new Dictionary<string, int>();
            margin.Add(Name.left, left);
            margin.Add(Name.top, top);
            margin.Add(Name.right, right);
            margin.Add(Name.bottom, bottom);
            this.margins = margin;
        }

        public void SetGravity(int gravity)
        {
            this.gravity = gravity;
        }

        public void SetLayoutBackgroundColor(string rgba)
        {
            this.layoutBackgroundColor = rgba;
        }

        public void LoadUrl(string loadUrl, bool startVisible = true, bool showSpinner = true)
        {
            // Set first because AddCommonParam sends these properties again, with the same values.
            this.StartVisible = startVisible;
            this.ShowSpinner = showSpinner;

            // A null or empty URL loads about:blank.
            this.loadUrl =  string.IsNullOrEmpty(loadUrl) ? "about:blank" : loadUrl;
            // Visible is set locally before the command, so IsVisible reports the requested state
            // right away.
            this.viewObj.Visible = startVisible;
            this.viewObj.ExecuteCommand(
                (cmd) => 
                {
                    cmd.AddParam(Name.callMethod, Name.LoadUrl);
                    cmd.AddParam(Name.url, this.loadUrl);
                    cmd.AddParam(Name.startVisible, startVisible);
                    cmd.AddParam(Name.showSpinner, showSpinner);
                    AddCommonParam(cmd);
                    // This handler sets the view visible, passes the URL to SendBridgeObj under
                    // HandleOnPageFinished, and returns Command.DEFAULT_SUCCESS.
                    cmd.ExecuteInEditor = (jsonString) => 
                    {
                        this.viewObj.Visible = true;
                        this.viewObj.SendBridgeObj("HandleOnPageFinished", this.loadUrl);
                        return Command.DEFAULT_SUCCESS;
                    };
                });
        }

        public void SetVisible(bool visible = true)
        {
            this.viewObj.Visible = visible;
            this.viewObj.ExecuteCommand(
                (cmd) => 
                {
                    cmd.AddParam(Name.callMethod, Name.SetVisible);
                    cmd.AddParam(Name.visible, visible);
                    AddCommonParam(cmd);
                });
        }

        /// <summary>
        /// Margins, size and background color are added only when set; gravity, StartVisible and
        /// ShowSpinner are always sent, with gravity defaulting to 17.
        /// </summary>
        protected virtual void AddCommonParam(Command cmd)
        {
            if (this.margins != null)
            {
                cmd.AddParam(Name.margins, this.margins);
            }

            if (this.size != null)
            {
                cmd.AddParam(Name.size, this.size);
            }

            if (!string.IsNullOrEmpty(this.layoutBackgroundColor))
            {
                cmd.AddParam(Name.layoutBackgroundColor, this.layoutBackgroundColor);
            }

            cmd.AddParam(Name.gravity, this.gravity);
            cmd.AddParam(Name.startVisible, this.StartVisible);
            cmd.AddParam(Name.showSpinner, this.ShowSpinner);
        }

        /// <summary>
        /// Reports the locally tracked flag, not a value read back from the native view.
        /// </summary>
        public bool IsVisible()
        {
            return this.viewObj.Visible;
        }

        /// <summary>
        /// Does nothing while the view is hidden.
        /// </summary>
        public void Reload()
        {
            if (this.IsVisible())
            {
                this.viewObj.ExecuteCommand(
                    (cmd) => 
                    {
                        cmd.AddParam(Name.callMethod, Name.Reload);
                    });
            }
        }

        /// <summary>
        /// Example: after one finished page, pageCount is 1 and this returns false without asking;
        /// after a second page it sends a CanBack command marked to sync on the UI thread and
        /// returns true only when the reply equals Name.trueString.
        /// </summary>
        public bool CanBack()
        {
            if (!this.IsVisible())
            {
                return false;
            }

            // if it's the 1st page, return false
            if (this.pageCount <= 1)
            {
                return false;
            }

            // ask
            var result = this.viewObj.ExecuteCommand(
                (cmd) => 
                {
                    cmd.AddParam(Name.callMethod, Name.CanBack);
                    cmd.AddParam(Name.isSyncUiThread, Name.trueString);
                });

            return Name.trueString == result.retValue;
        }

        public void GoBack()
        {
            this.viewObj.ExecuteCommand(
                (cmd) => 
                {
                    cmd.AddParam(Name.callMethod, Name.GoBack);
                });
        }

        public void GoForward()
        {
            this.viewObj.ExecuteCommand(
                (cmd) => 
                {
                    cmd.AddParam(Name.callMethod, Name.GoForward);
                });
        }

        /// <summary>
        /// Sent only on Android; on other platforms the call does nothing.
        /// </summary>
        public void OnPause()
        {
            if (Runtime.IsAndroid())
            {
                this.viewObj.ExecuteCommand(
                    (cmd) => 
                    {
                        cmd.AddParam(Name.callMethod, Name.OnPause);
                    });
            }
        }

        public void OnResume()
        {
            if (Runtime.IsAndroid())
            {
                this.viewObj.ExecuteCommand(
                    (cmd) => 
                    {
                        cmd.AddParam(Name.callMethod, Name.OnResume);
                    });
            }
        }

        /// <summary>
        /// Resetting pageCount makes CanBack return false until pages finish loading again.
        /// </summary>
        public void Destroy()
        {
            this.viewObj.Visible = false;
            this.pageCount = 0;
            this.viewObj.DestroyView();
        }

        /// <summary>
        /// Each forwarder reads the public event when it fires, so handlers attached later are
        /// still called; OnPageFinished also counts the page before notifying.
        /// </summary>
        protected virtual void setEventHandler(WebViewObj viewObj)
        {
            viewObj.OnPageStarted += (uri) => 
            {
                if(this.OnPageStarted != null)
                {
                    this.OnPageStarted(this, uri);
                }
            };
            viewObj.OnShouldOverrideUrl += (uri) => 
            {
                if(this.OnShouldOverrideUrl != null)
                {
                    this.OnShouldOverrideUrl(this, uri);
                }
            };
            viewObj.OnPageFinished += (uri) => 
            {
                this.pageCount++;
                if(this.OnPageFinished != null)
                {
                    this.OnPageFinished(this, uri);
                }
            };
            viewObj.OnReceivedError += (errorCode, description, uri) =>
            {
                if(this.OnReceivedError != null)
                {
                    this.OnReceivedError(this, errorCode, description, uri);
                }
            };
        }
    }
}
