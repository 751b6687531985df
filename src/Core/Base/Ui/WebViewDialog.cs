/*
 * Extends WebView as a modal-by-default dialog, forwards OnDismiss and OnBackPressed from the
 * bridge object, and adds the modal flag to every LoadUrl and SetVisible command.
 */
namespace Ixdalor.Core.Base.Ui
{
    using Bridge;

    public class WebViewDialog : WebView
    {
        public WebViewDialog(string gameObjName = "WebViewDialog") : base(gameObjName)
        {
            this.ModalWindow = true;
            this.SetLayoutBackgroundColor("#99000000");
        }

        public delegate void BackPressedDelegate(WebViewDialog webView);

        public delegate void DismissDelegate(WebViewDialog webView);

        public event BackPressedDelegate OnBackPressed;

        public event DismissDelegate OnDismiss;

        public bool ModalWindow { get; set; }

        /// <summary>
        /// Raises OnDismiss before hiding, so handlers still see the view marked visible.
        /// </summary>
        public void Dismiss()
        {
            if (this.OnDismiss != null)
            {
                this.OnDismiss(this);
            }
            this.SetVisible(false);
        }

        /// <summary>
        /// Runs from the base constructor, before ModalWindow is set; the handlers only read the
        /// events when they fire.
        /// </summary>
        protected override void setEventHandler(WebViewObj viewObj)
        {
            base.setEventHandler(viewObj);
            viewObj.OnDismiss += () =>
            {
                if (this.OnDismiss != null)
                {
                    this.OnDismiss(this);
                }
            };
            viewObj.OnBackPressed += () =>
            {
                if (this.OnBackPressed != null)
                {
                    this.OnBackPressed(this);
                }
            };
        }

        protected override void AddCommonParam(Ixdalor.Core.Base.Bridge.Command cmd)
        {
            base.AddCommonParam(cmd);
            cmd.AddParam(Name.isModalWindow, this.ModalWindow);
        }
    }
}
