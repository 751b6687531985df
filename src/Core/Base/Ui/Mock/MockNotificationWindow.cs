namespace Ixdalor.Core.Base.Ui.Mock
{
    /// <summary>
    /// Editor stand-in for a banner: a box with the message at the top (gravity 48) or the bottom
    /// (gravity 80) of the screen.
    /// </summary>
    public class MockNotificationWindow : UnityEngine.MonoBehaviour
    {
        private const int GRAVITY_TOP = 48;

        private const float HEIGHT = 48f;

        private static MockNotificationWindow window;

        private string message;

        private int gravity;

        public static void Show(string message, int gravity)
        {
            if (window == null)
            {
                window = new UnityEngine.GameObject("MockNotificationWindow").AddComponent<MockNotificationWindow>();
            }
            window.message = message;
            window.gravity = gravity;
        }

        public static void Hide()
        {
            if (window != null)
            {
                Destroy(window.gameObject);
                window = null;
            }
        }

        private void OnGUI()
        {
            float y = this.gravity == GRAVITY_TOP ? 0f : UnityEngine.Screen.height - HEIGHT;
            UnityEngine.GUI.Box(new UnityEngine.Rect(0f, y, UnityEngine.Screen.width, HEIGHT), this.message, UnityEngine.GUI.skin.box);
        }
    }
}
