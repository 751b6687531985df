/*
 * Shows text messages by creating a GameObject with a ToastObj component for each one and
 * destroying it after a set time, stacking toasts below the most recent one.
 */
namespace Ixdalor.Core.Base.Ui
{
    using Util;

    public class Toast
    {
        public Toast()
        {
        }

        private static UnityEngine.Vector2 defaultPosition = UnityEngine.Vector2.zero;

        private static ToastObj lastToastObj;

        public static void Show(string text)
        {
            // Null or empty text shows nothing.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Toast.Show(text, defaultPosition, null);
        }

        public static void Show(string text, UnityEngine.Vector2 position, UnityEngine.GUIStyle style, float duration = 5f, bool overlapMode = true)
        {
            // Places the new toast 3 pixels below the previous toast's last computed rectangle, at
            // x 0, which ToastObj treats as centered.
            if (overlapMode && lastToastObj != null && ToastObj.displayingCount >= 1)
            {
                position = new UnityEngine.Vector2(0f, lastToastObj.toastRect.y + lastToastObj.toastRect.height + 3f);
            }

            ToastObj toastObj = new UnityEngine.GameObject().AddComponent<ToastObj>();
            toastObj.name = "Toast" + toastObj.GetHashCode();
            toastObj.Text = text;
            toastObj.TextGUIStyle = style;
            toastObj.TextPosition = position;
            toastObj.ShowToast();

            lastToastObj = toastObj;

            // Destroyed after duration seconds, 5 by default.
            UnityEngine.Object.DestroyObject(toastObj.gameObject, duration);
        }
    }
}
