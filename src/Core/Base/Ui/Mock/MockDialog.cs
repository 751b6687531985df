namespace Ixdalor.Core.Base.Ui.Mock
{
    /// <summary>
    /// Editor window with a message and a close button, used where the SDK cannot start.
    /// </summary>
    public class MockDialog : UnityEngine.MonoBehaviour
    {
        private const string CLOSE_LABEL = "Close";

        private string message;

        private UnityEngine.Rect rect;

        private UnityEngine.GUIStyle style;

        private static MockDialog dialog;

        /// <summary>
        /// One window at a time: a new message replaces the one shown.
        /// </summary>
        public static void ShowDialog(string message, int width, int height, UnityEngine.Color color)
        {
            if (dialog == null)
            {
                dialog = new UnityEngine.GameObject("MockDialog").AddComponent<MockDialog>();
            }
            dialog.message = message;
            dialog.rect = new UnityEngine.Rect((UnityEngine.Screen.width - width) / 2f, (UnityEngine.Screen.height - height) / 2f, width, height);
            dialog.style = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box);
            dialog.style.normal.textColor = color;
            dialog.style.wordWrap = true;
        }

        private void OnGUI()
        {
            UnityEngine.GUI.Box(this.rect, this.message, this.style);
            var button = new UnityEngine.Rect(this.rect.x + this.rect.width - 90, this.rect.y + this.rect.height - 30, 80, 25);
            if (UnityEngine.GUI.Button(button, CLOSE_LABEL))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
