/*
 * Builds a two-page tutorial in code, lets TutorialViewMultiItems drive it through FrameLoop
 * commands, and counts close events. The handler is unregistered at the end so later tests that
 * share EventMachine do not add to the count.
 */
using System.IO;
using COMMON;
using Module.Tutorial;
using Module.Tutorial.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class TutorialViewTests
    {
        [Fact]
        public void ClickingThroughThePagesShowsEachInTurnThenClosesTheTutorial()
        {
            Engine.Reset();
            GameObject root = new GameObject("Tutorial");
            GameObject first = new GameObject("Page1");
            GameObject second = new GameObject("Page2");
            first.transform.SetParent(root.transform);
            second.transform.SetParent(root.transform);
            first.AddComponent<Button>();
            second.AddComponent<Button>();
            TutorialViewMultiItems view = root.AddComponent<TutorialViewMultiItems>();
            view.items = new[] { first.transform, second.transform };
            int closed = 0;
            // Kept in a variable so the same delegate instance can be passed to Unregister.
            BRIREREL.Foundations.BaseEventMachine.OnEvent onClose = args => closed++;
            EventMachine.Register(TutorialEventID.CloseButtonClick, onClose);
            // The StringWriter takes the loop's output, which this test does not read.
            FrameLoop loop = new FrameLoop(new StringWriter());

            // After a short wait only the first page is active. Each click on the current page
            // hides it and shows the next, and a click on the last page deactivates the root and
            // raises the close event once.
            loop.Execute("wait 0.1");
            Assert.True(first.activeSelf);
            Assert.False(second.activeSelf);

            loop.Execute("click Tutorial/Page1");
            Assert.False(first.activeSelf);
            Assert.True(second.activeSelf);

            loop.Execute("click Tutorial/Page2");
            Assert.False(root.activeSelf);
            Assert.Equal(1, closed);
            EventMachine.Unregister(TutorialEventID.CloseButtonClick, onClose);
        }
    }
}
