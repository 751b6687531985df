/*
 * Drives a small TestUi subclass through simulated frames in editor mode. The tests check that its
 * label, text field and action buttons are drawn, that typed text and a click reach the action,
 * and that toasts expire after their display time.
 */
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Util;
using UnityEngine;
using Xunit;

namespace Ixdalor.Tests
{
    public class SampleUi : TestUi
    {
        public int clicks;

        /// <summary>
        /// Controls are registered in Awake, so they already exist on the first frame the test
        /// advances. The test expects the label to be drawn with a leading space.
        /// </summary>
        private void Awake()
        {
            AddLabel("Section");
            AddTextField("frame");
            AddAction("Go", () =>
            {
                clicks++;
                // The message reads the field's stored value by its "frame" key, so after typing
                // "3" the first click produces "went 1 to 3".
                showMessage("went {0} to {1}", clicks, DicUtil.GetStr(textValues, "frame"));
            });
            AddAction(Other);
        }

        private void Other()
        {
        }
    }

    public class UiTests
    {
        public UiTests()
        {
            Engine.Editor();
        }

        [Fact]
        public void TestUiLaysOutItsControlsAndAClickRunsTheAction()
        {
            var ui = new GameObject("ui").AddComponent<SampleUi>();
            Engine.Frames(1);
            Assert.Contains(" Section", Host.Texts);
            Assert.Contains("Go", Host.Texts);
            Assert.Contains("Other", Host.Texts);
            Assert.Contains(Host.Texts, t => t.Contains("AppID:2481"));

            Host.Type("Section", "3");
            Engine.Frames(1);
            Assert.Contains("3", Host.Texts);
            Host.Click("Go");
            Engine.Frames(1);
            Assert.Equal(1, ui.clicks);
            // the message is toasted on the next pass
            Engine.Frames(1);
            Assert.Contains("went 1 to 3", Host.Texts);
            UnityEngine.Object.Destroy(ui.gameObject);
            Engine.Frames(1);
        }

        [Fact]
        public void AToastShowsForFiveSeconds()
        {
            // At one simulated second per frame, "first" is five seconds old after frame five and
            // gone. "second" was shown one frame later, so it is gone one frame later.
            Toast.Show("first");
            Engine.Frames(1, 1f);
            Toast.Show("second");
            Engine.Frames(1, 1f);
            Assert.Contains("first", Host.Texts);
            Assert.Contains("second", Host.Texts);
            Engine.Frames(3, 1f);
            Assert.DoesNotContain("first", Host.Texts);
            Assert.Contains("second", Host.Texts);
            Engine.Frames(1, 1f);
            Assert.DoesNotContain("second", Host.Texts);
        }
    }
}
