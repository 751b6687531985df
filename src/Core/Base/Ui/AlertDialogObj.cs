namespace Ixdalor.Core.Base.Ui
{
    using Util;

    /// <summary>
    /// The alert's bridge object: the native side sends HandleOnAppear and HandleOnDismiss (with
    /// the pressed button's label) to it; in the editor it draws the alert.
    /// </summary>
    public class AlertDialogObj : UnityEngine.MonoBehaviour
    {
        internal AlertDialog dialog;

        public bool Visible { get; set; }

        private void OnGUI()
        {
            if (this.Visible && Runtime.IsUnityEditorOrPCPlayer())
            {
                this.dialog.Draw();
            }
        }

        private void HandleOnAppear(string arg)
        {
            this.dialog.Appeared();
        }

        private void HandleOnDismiss(string label)
        {
            this.dialog.Dismissed(label);
        }
    }
}
