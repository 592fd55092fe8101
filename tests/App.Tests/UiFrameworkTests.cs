/*
 * Exercises the UI layer after Engine.Reset. Views open and close by module type through
 * EventMachine events. The select prompt runs only its confirm callback when confirm is clicked
 * and then goes away. TextLanguages fills a Text from its key and updates it when the language
 * changes.
 */
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class UiFrameworkTests
    {
        [Fact]
        public void ViewOpensByItsModuleTypeAndClosesAgain()
        {
            Engine.Reset();
            UI.UIViewRoot root = UI.UIViewRoot.Instance;

            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Account);
            Assert.NotNull(Engine.FindPath("UIViewRoot/ViewAccount"));
            Assert.True(root.ViewIsExist(ModuleType.MT_Account));

            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Account);
            // A frame must run before the view is checked as gone, whereas the opened view was
            // found straight after its event.
            Engine.RunFrame();
            Assert.Null(Engine.FindPath("UIViewRoot/ViewAccount"));
        }

        [Fact]
        public void SelectPromptRunsTheConfirmActionAndCloses()
        {
            Engine.Reset();
            FrameLoop loop = new FrameLoop(new System.IO.StringWriter());
            int confirmed = 0;
            int cancelled = 0;

            InfoShow.ShowSelectPrompt("Leave?", () => confirmed++, () => cancelled++);
            // The prompt is given a short wait to appear before its confirm button is clicked, and
            // another afterwards so it can close.
            loop.Execute("wait 0.1");
            loop.Execute("click UIViewRoot/ViewInfoShow/ButtonConfirm");
            loop.Execute("wait 0.1");

            Assert.Equal(1, confirmed);
            Assert.Equal(0, cancelled);
            Assert.Null(Engine.FindPath("UIViewRoot/ViewInfoShow"));
        }

        [Fact]
        public void TextLanguagesShowsTheKeysTextAndFollowsALanguageChange()
        {
            Engine.Reset();
            // The current language is saved and restored at the end so that later tests keep it.
            BRIRERELLanguageType before = Languages.CurrentLanguageType;
            Languages.SetCurrentLanguageType(BRIRERELLanguageType.en);
            GameObject label = new GameObject("Label");
            Text text = label.AddComponent<Text>();
            label.AddComponent<TextLanguages>().Key = "common_cancel";
            // One frame runs before the first check so the component can fill the text. After
            // that, a language change updates the text without any frame.
            Engine.RunFrame();
            Assert.Equal("Cancel", text.text);

            Languages.SetCurrentLanguageType(BRIRERELLanguageType.zh);
            Assert.Equal("取消", text.text);
            Languages.SetCurrentLanguageType(before);
        }
    }
}
