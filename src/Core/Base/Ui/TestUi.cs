/*
 * Draws a menu of test buttons with Unity's immediate-mode GUI, rebuilt on every OnGUI call from
 * the actions list that subclasses fill through AddAction, AddLabel, AddTextField and
 * AddNextScene. CreateGUI walks that list in order. It draws a button for each ordinary entry and
 * runs its action when clicked, while entries named LABEL or CLEAR_LINE run their action directly
 * to draw other content. Buttons and text fields share the createdBtnCnt counter and the
 * isHorizontal flag, which open and close horizontal groups so that buttonsOnRow controls fit per
 * row. Messages queued with showMessage are shown as toasts at the end of the same pass.
 */
namespace Ixdalor.Core.Base.Ui
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using Common;
    using Util;
    using Ixdalor.Core.SDK;

    public abstract class TestUi : UnityEngine.MonoBehaviour
    {
        protected TestUi()
        {
        }

        protected const string CLEAR_LINE = "CLEAR_LINE";

        protected const string LABEL = "LABEL";

        /// <summary>
        /// Separates queued messages inside lastMessage; each showMessage call appends one after
        /// its text.
        /// </summary>
        private const char MESSAGE_SEP = '\0';

        protected int top_mergin = 50;

        protected int buttonsOnRow = 3;

        protected int buttonH = 60;

        protected UnityEngine.Texture2D labelBackColor;

        protected int layoutW;

        protected int layoutH;

        protected int buttonW;

        protected int createdBtnCnt;

        protected bool isHorizontal;

        protected StringBuilder lastMessage = new StringBuilder();

        protected static UnityEngine.GUIStyle defaultStyle;

        /// <summary>
        /// Entries are drawn in insertion order, and the name is the button caption unless it is
        /// LABEL or CLEAR_LINE.
        /// </summary>
        protected List<TestCase> actions = new List<TestCase>();

        /// <summary>
        /// Holds the current text of each field added by AddTextField, keyed by its id, so typed
        /// text survives between GUI passes.
        /// </summary>
        protected Hashtable textValues = new Hashtable();

        protected bool showFotter = true;

        protected virtual void OnGUI()
        {
            this.CreateGUI();
            // The footer is drawn while showFotter is true; an empty AppId clears the flag, so the
            // footer still appears on this pass but not on later ones.
            if (this.showFotter)
            {
                var appId = Platform.Instance.AppId;
                if (string.IsNullOrEmpty(appId))
                {
                    this.showFotter = false;
                }
                var idfa = Platform.Instance.IDFA;
                if (!string.IsNullOrEmpty(idfa))
                {
                    // Only the first five characters of the IDFA are shown, followed by dots.
                    idfa = idfa.Substring(0, 5) + "....";
                }
                UnityEngine.GUILayout.Space(20);
                string footer = string.Format(" AppID:{0}, Screen:{1}*{2}, IDFA:{3}", appId, UnityEngine.Screen.width, UnityEngine.Screen.height, idfa);
                UnityEngine.GUILayout.TextArea(footer, 300);
                UnityEngine.GUILayout.Space(10);
            }
        }

        protected virtual void CreateGUI()
        {
            // A zero buttonsOnRow is replaced by 2 because the row logic in MakeButton and
            // MakeTextField takes the counter modulo this value.
            this.buttonsOnRow = this.buttonsOnRow == 0 ? 2 : this.buttonsOnRow;
            this.layoutW = (int)(UnityEngine.Screen.width * 0.9);
            this.layoutH = (int)(UnityEngine.Screen.height * 0.9);
            // Example: a 1000-pixel-wide screen gives layoutW 900; with 3 buttons per row, 900 / 3
            // = 300 in integer division, times 0.9 gives buttonW 270, and buttonH becomes 81.
            this.buttonW = (int)((this.layoutW / this.buttonsOnRow) * 0.9);
            this.buttonH = (int)(this.buttonW * 0.3);
            // The style is static, so it is created once, on the first pass, and shared by every
            // TestUi instance.
            if (TestUi.defaultStyle == null)
            {
                TestUi.defaultStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.button);
                TestUi.defaultStyle.fontSize = 21;
            }

            UnityEngine.GUILayout.Space(this.top_mergin);

            // make buttons
            foreach (TestCase testCase in this.actions)
            {
                // An exception from one entry is logged and the loop goes on, so one failing test
                // does not hide the rest of the menu.
                try
                {
                    switch (testCase.name)
                    {
                        case LABEL:
                        case CLEAR_LINE:
                            testCase.action();
                            break;
                        default:
                            if (MakeButton(testCase.name))
                            {
                                testCase.action();
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    MLog.e(e.ToString());
                }
            }
            // Closes a row left partly filled by the last buttons, e.g. the fourth and fifth of
            // five buttons with three per row.
            ClearButtonLine();

            // draw last messages
            var messages = this.lastMessage.ToString();
            if (!string.IsNullOrEmpty(messages))
            {
                // Each message ends with MESSAGE_SEP, so the split also yields a trailing empty
                // token, which Toast.Show skips.
                var myTokens = messages.Split(MESSAGE_SEP);
                foreach (var message in myTokens)
                {
                    Toast.Show(message);
                }
            }
            // A fresh builder on each pass means each queued message is toasted once.
            this.lastMessage = new StringBuilder();
        }

        /// <summary>
        /// Draws a button captioned TopMenu that loads the scene of that name when clicked.
        /// </summary>
        private void BackButton()
        {
            if (this.MakeButton("TopMenu"))
            {
                UnityEngine.Application.LoadLevel("TopMenu");
            }
        }

        /// <summary>
        /// Returns true on the pass in which the button was clicked; any exception is logged and
        /// yields false.
        /// </summary>
        protected bool MakeButton(string label)
        {
            try
            {
                this.createdBtnCnt++;
                // With buttonsOnRow 3, count 1 opens a horizontal group and count 3 closes it and
                // resets the counter to 0; with buttonsOnRow 1 the count is never 1 modulo 1, so
                // no group opens and each button sits on its own line.
                if (this.createdBtnCnt % this.buttonsOnRow == 1)
                {
                    UnityEngine.GUILayout.BeginHorizontal();
                    this.isHorizontal = true;
                }
                UnityEngine.GUILayout.Space(15);
                UnityEngine.GUI.depth = 5;
                bool clicked = UnityEngine.GUILayout.Button(
                    label,
                    TestUi.defaultStyle,
                    UnityEngine.GUILayout.MinWidth(this.buttonW),
                    UnityEngine.GUILayout.MaxWidth(this.buttonW),
                    UnityEngine.GUILayout.MaxHeight(this.buttonH));
                if (clicked)
                {
                    MLog.d("Cliecked " + label);
                }

                // The isHorizontal check keeps EndHorizontal from running without a matching
                // BeginHorizontal.
                if (this.createdBtnCnt % this.buttonsOnRow == 0
                    && this.isHorizontal)
                {
                    UnityEngine.GUILayout.EndHorizontal();
                    this.isHorizontal = false;
                    this.createdBtnCnt = 0;
                }
                return clicked;
            }
            catch (Exception e)
            {
                MLog.ex(e);
                return false;
            }
        }

        /// <summary>
        /// Shares the row counter with MakeButton, so text fields and buttons fill the same rows.
        /// </summary>
        protected void MakeTextField(string id)
        {
            this.createdBtnCnt++;
            if (this.createdBtnCnt % this.buttonsOnRow == 1)
            {
                UnityEngine.GUILayout.BeginHorizontal();
                this.isHorizontal = true;
            }
            UnityEngine.GUILayout.Space(15);
            UnityEngine.GUI.depth = 5;
            // Reads the stored text, lets the user edit it, and writes the result back under the
            // same id; an unknown id starts as an empty string.
            string text = DicUtil.GetStr(this.textValues, id);
            text = UnityEngine.GUILayout.TextField(
                text,
                UnityEngine.GUILayout.MinWidth(this.buttonW),
                UnityEngine.GUILayout.MaxWidth(this.buttonW),
                UnityEngine.GUILayout.MaxHeight(this.buttonH));
            DicUtil.AddStr(this.textValues, id, text);
            UnityEngine.GUILayout.Space(5);

            if (this.createdBtnCnt % this.buttonsOnRow == 0
                && this.isHorizontal)
            {
                UnityEngine.GUILayout.EndHorizontal();
                this.isHorizontal = false;
                this.createdBtnCnt = 0;
            }
        }

        /// <summary>
        /// Closes any open button row first so the label spans a line of its own.
        /// </summary>
        protected void MakeLabel(string label)
        {
            this.ClearButtonLine();
            UnityEngine.GUILayout.Space(20);
            var labelStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box);
            labelStyle.fontSize = 20;
            labelStyle.alignment = UnityEngine.TextAnchor.MiddleLeft;
            labelStyle.normal.background = this.GetLableColor();
            UnityEngine.GUILayout.Box(
                " " + label,
                labelStyle);
            UnityEngine.GUILayout.Space(5);
        }

        /// <summary>
        /// Resets the counter so the next button opens a new row, and ends the group only if one is
        /// open.
        /// </summary>
        protected void ClearButtonLine()
        {
            this.createdBtnCnt = 0;
            if (this.isHorizontal)
            {
                UnityEngine.GUILayout.EndHorizontal();
                this.isHorizontal = false;
            }
        }

        /// <summary>
        /// Queues the text for a toast at the end of the current CreateGUI pass and logs it at info
        /// level.
        /// </summary>
        protected void showMessage(string message)
        {
            this.lastMessage.Append(message + TestUi.MESSAGE_SEP);
            MLog.i(message);
        }

        /// <summary>
        /// Formats the text twice: once for the toast queue and once for the debug log.
        /// </summary>
        protected void showMessage(string message, params object[] args)
        {
            this.lastMessage.Append(string.Format(message, args) + TestUi.MESSAGE_SEP);
            MLog.d(string.Format(message, args));
        }

        protected void AddAction(System.Action action)
        {
            // The button caption is the name of the delegate's target method.
            this.actions.Add(new TestCase(action.Method.Name, action));
        }

        protected void AddAction(string name, System.Action action)
        {
            this.actions.Add(new TestCase(name, action));
        }

        protected void AddNextScene(string name)
        {
            // The lambda captures name, so the button loads the scene it is captioned with.
            this.actions.Add(new TestCase(name, () => UnityEngine.Application.LoadLevel(name)));
        }

        protected void AddLabel(string name)
        {
            // The LABEL name makes CreateGUI run the action without a button, and the action draws
            // the label.
            this.actions.Add(new TestCase(TestUi.LABEL, () => this.MakeLabel(name)));
        }

        protected void AddTextField(string id)
        {
            // Also registered under LABEL, so CreateGUI calls MakeTextField directly instead of
            // drawing a button.
            this.actions.Add(new TestCase(TestUi.LABEL, () => this.MakeTextField(id)));
        }

        /// <summary>
        /// Creates the one-pixel label background on first use and reuses it for this instance
        /// afterwards.
        /// </summary>
        protected UnityEngine.Texture2D GetLableColor()
        {
            if (this.labelBackColor == null)
            {
                this.labelBackColor = new UnityEngine.Texture2D(1, 1);
                this.labelBackColor.SetPixel(1, 1, UnityEngine.Color.black);
                this.labelBackColor.Apply();
            }

            return this.labelBackColor;
        }

        /// <summary>
        /// Pairs a caption or marker name with the action CreateGUI runs for it.
        /// </summary>
        protected class TestCase
        {
            public string name;
            public System.Action action;
            public TestCase(string name, System.Action action)
            {
                this.name = name;
                this.action = action;
            }
        }
    }
}
