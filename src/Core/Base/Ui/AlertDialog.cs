/*
 * Shows a single reused alert through a chain of setters followed by ShowAlert. ShowAlert sends
 * the settings as an AlertDialog command naming the dialog's GameObject, and in the editor the
 * command's hook reports the alert as appeared at once. Appeared and Dismissed are the callbacks
 * into the dialog, Draw lays out the editor buttons, and Dismissed resets the settings.
 */
namespace Ixdalor.Core.Base.Ui
{
    using System;
    using Bridge;
    using Util;

    /// <summary>
    /// One shared alert. On a device ShowAlert is a command and the native side answers with
    /// appear and dismiss messages; in the editor the dialog draws itself with GUI. The settings
    /// hold until the alert is dismissed, so the next user starts from a blank alert.
    /// </summary>
    public class AlertDialog
    {
        private const string DEFAULT_OK_LABEL = "OK";

        /// <summary>
        /// Shared by every caller, so settings made by one caller apply to whoever shows the alert
        /// next, until it is dismissed.
        /// </summary>
        private static AlertDialog instance;

        public AlertDialogObj dialogObj;

        private string title;
        private string message;
        private string okLabel;
        private string cancelLabel;
        private Action<AlertDialog> onAppear;
        private Action<AlertDialog, string> onDismiss;

        private AlertDialog()
        {
        }

        public static AlertDialog GetInstance()
        {
            // The GameObject is gone after a scene load without DontDestroyOnLoad.
            if (instance == null || instance.dialogObj == null)
            {
                instance = new AlertDialog();
                instance.dialogObj = new UnityEngine.GameObject("AlertDialog").AddComponent<AlertDialogObj>();
                instance.dialogObj.dialog = instance;
            }
            return instance;
        }

        public AlertDialog SetTitle(string title)
        {
            this.title = title;
            return this;
        }

        public AlertDialog SetMessage(string message)
        {
            this.message = message;
            return this;
        }

        public AlertDialog SetOkLabel(string okLabel)
        {
            this.okLabel = okLabel;
            return this;
        }

        public AlertDialog SetCancelLabel(string cancelLabel)
        {
            this.cancelLabel = cancelLabel;
            return this;
        }

        public AlertDialog SetOnAppear(Action<AlertDialog> onAppear)
        {
            this.onAppear = onAppear;
            return this;
        }

        public AlertDialog SetOnDismiss(Action<AlertDialog, string> onDismiss)
        {
            this.onDismiss = onDismiss;
            return this;
        }

        public void ShowAlert()
        {
            // Marked visible before the command runs, since in the editor onAppear fires inside
            // Execute.
            this.dialogObj.Visible = true;
            var cmd = new Command(Name.CmdAlertDialog);
            cmd.AddParam(Name.gameObjName, this.dialogObj.name);
            cmd.AddParam(Name.title, this.title);
            cmd.AddParam(Name.message, this.message);
            // okLabel falls back to OK; title, message and cancelLabel go as set, null included.
            cmd.AddParam(Name.okLabel, this.okLabel ?? DEFAULT_OK_LABEL);
            cmd.AddParam(Name.cancelLabel, this.cancelLabel);
            cmd.ExecuteInEditor = (jsonString) =>
            {
                this.Appeared();
                return Command.DEFAULT_SUCCESS;
            };
            cmd.Execute(Name.ShowAlert);
        }

        internal void Appeared()
        {
            if (this.onAppear != null)
            {
                this.onAppear(this);
            }
        }

        /// <summary>
        /// Hides the alert, clears its settings and raises OnDismiss with the pressed label.
        /// </summary>
        internal void Dismissed(string label)
        {
            // The handler is taken before the fields are cleared, so it can set up and show the
            // next alert without its new settings being wiped.
            var handler = this.onDismiss;
            this.dialogObj.Visible = false;
            this.title = this.message = this.okLabel = this.cancelLabel = null;
            this.onAppear = null;
            this.onDismiss = null;
            if (handler != null)
            {
                handler(this, label);
            }
        }

        /// <summary>
        /// Editor drawing: title, message and buttons; a pressed button dismisses.
        /// </summary>
        internal void Draw()
        {
            // With a 1000 by 500 screen the box is 600 by 200 at (200, 150), each button is (600 -
            // 30) / 2 = 285 wide, OK sits at (210, 300) and cancel 295 further right at x 505.
            var area = new UnityEngine.Rect(UnityEngine.Screen.width * 0.2f, UnityEngine.Screen.height * 0.3f,
                UnityEngine.Screen.width * 0.6f, UnityEngine.Screen.height * 0.4f);
            UnityEngine.GUI.Box(area, this.title ?? string.Empty, UnityEngine.GUI.skin.box);
            UnityEngine.GUI.Label(new UnityEngine.Rect(area.x + 10, area.y + 30, area.width - 20, area.height - 90), this.message ?? string.Empty);
            string ok = this.okLabel ?? DEFAULT_OK_LABEL;
            float buttonW = (area.width - 30) / 2;
            var okRect = new UnityEngine.Rect(area.x + 10, area.y + area.height - 50, buttonW, 40);
            if (UnityEngine.GUI.Button(okRect, ok))
            {
                this.Dismissed(ok);
            }
            else if (!string.IsNullOrEmpty(this.cancelLabel))
            {
                // Cancel is drawn only when a cancel label is set and OK was not pressed in this
                // pass, since dismissing through OK has already cleared the label.
                okRect.x += buttonW + 10;
                if (UnityEngine.GUI.Button(okRect, this.cancelLabel))
                {
                    this.Dismissed(this.cancelLabel);
                }
            }
        }
    }
}
