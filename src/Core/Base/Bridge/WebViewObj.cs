/*
 * Binds a native view to a Unity GameObject: GetWebViewObj creates the object and remembers the
 * command name, ExecuteCommand sends commands stamped with the object's name, and the private
 * Handle methods, reached by message name, turn native callbacks into C# events. DestroyView tears
 * down the native view first and then the object.
 */
using System;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Core.Base.Bridge
{
    /// <summary>
    /// The GameObject that a native view is bound to. Commands carry its name, and the native side
    /// answers with UnitySendMessage to the Handle* methods, which raise the events.
    /// </summary>
    public class WebViewObj : UnityEngine.MonoBehaviour
    {
        public event Action<Uri> OnPageStarted;

        public event Action<Uri> OnShouldOverrideUrl;

        public event Action<Uri> OnPageFinished;

        public event Action<int, string, Uri> OnReceivedError;

        public event Action OnDismiss;

        public event Action OnBackPressed;

        public bool Visible { get; set; }

        private string cmdName;

        /// <summary>
        /// Creates a new GameObject on every call; the gameObjName given becomes the name every
        /// command from it carries.
        /// </summary>
        public static WebViewObj GetWebViewObj(string cmdName, string gameObjName)
        {
            var viewObj = new UnityEngine.GameObject(gameObjName).AddComponent<WebViewObj>();
            viewObj.cmdName = cmdName;
            return viewObj;
        }

        public CommandResult ExecuteCommand(Action<Command> setup)
        {
            var cmd = new Command(this.cmdName);
            // Added before setup runs, so setup may overwrite it.
            cmd.AddParam(Name.gameObjName, this.name);
            setup(cmd);
            return cmd.Execute();
        }

        /// <summary>
        /// Delivers a message as the native side does.
        /// </summary>
        public void SendBridgeObj(string method, string arg)
        {
            // SendMessage finds a method by name, private ones included, so method should be one
            // of the Handle names and arg its string argument.
            this.gameObject.SendMessage(method, arg);
        }

        public void DestroyView()
        {
            // The native side is told to destroy while the object and its name still exist;
            // Destroy then removes the object.
            this.ExecuteCommand((cmd) => cmd.AddParam(Name.callMethod, Name.Destroy));
            Destroy(this.gameObject);
        }

        public void DontDestroyOnLoad()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        private void HandleOnPageStarted(string url)
        {
            if (this.OnPageStarted != null)
            {
                this.OnPageStarted(ToUri(url));
            }
        }

        private void HandleOnShouldOverrideUrl(string url)
        {
            if (this.OnShouldOverrideUrl != null)
            {
                this.OnShouldOverrideUrl(ToUri(url));
            }
        }

        private void HandleOnPageFinished(string url)
        {
            if (this.OnPageFinished != null)
            {
                this.OnPageFinished(ToUri(url));
            }
        }

        /// <summary>
        /// The argument is JSON with errorCode, description and failingUrl.
        /// </summary>
        private void HandleOnReceivedError(string json)
        {
            // Parsed even when nobody listens.
            var error = JSONUtil.Deserialize(json);
            if (this.OnReceivedError != null)
            {
                this.OnReceivedError(DicUtil.GetInt(error, Name.errorCode),
                    DicUtil.GetStr(error, Name.description), ToUri(DicUtil.GetStr(error, Name.failingUrl)));
            }
        }

        private void HandleOnDismiss(string arg)
        {
            // Cleared before the handlers run, so they already see the view as hidden.
            this.Visible = false;
            if (this.OnDismiss != null)
            {
                this.OnDismiss();
            }
        }

        private void HandleOnBackPressed(string arg)
        {
            if (this.OnBackPressed != null)
            {
                this.OnBackPressed();
            }
        }

        private static Uri ToUri(string url)
        {
            // Null or empty gives null; any other text must be an absolute URI for the Uri
            // constructor to accept it.
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }
    }
}
