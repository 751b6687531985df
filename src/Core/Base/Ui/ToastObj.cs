/*
 * Draws one toast label in OnGUI after ShowToast has been called, sizing the box from the measured
 * text and placing it from TextPosition. A style shared by all toasts is built on the first draw,
 * and the static displayingCount counts ShowToast calls across instances. The toast's object is
 * destroyed when the application pauses.
 */
namespace Ixdalor.Core.Base.Ui
{
    using Util;

    public class ToastObj : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Incremented by each ShowToast call; Toast reads it to decide whether to stack.
        /// </summary>
        public static int displayingCount = 0;
        
        public UnityEngine.Rect toastRect { get; private set; }

        private static UnityEngine.GUIStyle defaultStyle;

        public string Text { get; set; }
        public UnityEngine.GUIStyle TextGUIStyle { get; set; }
        public UnityEngine.Vector2 TextPosition { get; set; }

        private bool displayed = false;

        private void OnGUI()
        {
            if (ToastObj.defaultStyle == null) 
            {
                ToastObj.defaultStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box);
                ToastObj.defaultStyle.normal.textColor = UnityEngine.Color.white;
                ToastObj.defaultStyle.fontSize = 24;
                ToastObj.defaultStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
                // Word wrap is turned on everywhere except the Windows editor and the PC player.
                if(!Runtime.IsWindowsUnityEditorOrPCPlayer())
                {
                    ToastObj.defaultStyle.wordWrap = true;
                }
            }

            if(this.TextGUIStyle == null)
            {
                this.TextGUIStyle = ToastObj.defaultStyle;
            }

            // The size is written into the style object itself, so with the shared default style
            // each toast sets the size for the next one drawn.
            if(this.Text.Length > 100)
            {
                this.TextGUIStyle.fontSize = 16;
            }
            else
            {
                this.TextGUIStyle.fontSize = 24;
            }

            // Computed even before ShowToast, so Toast can read toastRect for stacking.
            this.toastRect = GetTextRect();
            if (displayed)
            {
                UnityEngine.GUI.Label(this.toastRect, new UnityEngine.GUIContent(this.Text), this.TextGUIStyle);
            }
        }

        private void OnDestroy()
        {
        }

        public void ShowToast()
        {
            this.displayed = true;
            ++ToastObj.displayingCount;
        }

        /// <summary>
        /// Example: text measuring 200 by 30 pixels on a 1080-pixel-wide screen gives a 260 by 54
        /// box at x (1080 - 260) / 2 = 410; with over 60 characters the height is 84 instead.
        /// </summary>
        protected UnityEngine.Rect GetTextRect()
        {
            UnityEngine.Rect rect = new UnityEngine.Rect();
            UnityEngine.Vector2 textSize = this.TextGUIStyle.CalcSize(new UnityEngine.GUIContent(this.Text));
            rect.width = (textSize.x * 1.3f);
            rect.height = (textSize.y * 1.8f);
            if(this.Text.Length > 60)
            {
                rect.height = (textSize.y * 2.8f);
            }
            if (rect.width > UnityEngine.Screen.width)
            {
                rect.width = UnityEngine.Screen.width;
            }
            if(rect.height > (UnityEngine.Screen.height * 0.8f))
            {
                rect.height = (UnityEngine.Screen.height * 0.8f);
            }
            
            float x = this.TextPosition.x;
            // A zero coordinate means default placement: centered horizontally, and 5 pixels from
            // the top.
            if (x == 0f)
            {
                x = (UnityEngine.Screen.width - rect.width) / 2f;
            }
            rect.x = x;
            float y = this.TextPosition.y;
            if (y == 0f)
            {
                y = 5f;
            }
            rect.y = y;
            return rect;
        }

        /// <summary>
        /// Pausing removes the toast at once rather than waiting for the timed destroy.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                UnityEngine.Object.DestroyObject(this.gameObject);
            }
        }
    }
}
