/*
 * Tests the tablet keyboard component and the keyboard controller. Each test drives
 * TouchScreenKeyboard.lastOpened and runs frames, and each raised event is recorded as a line of
 * text in _events so that their order can be compared.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using UnityEngine;
using Xunit;
using KeyCode = Imagine.Common.KeyCode;

namespace Uniject.Tests
{
    public class KeyboardTests : EngineTest
    {
        private readonly List<string> _events = new List<string>();

        private void Listen(IKeyboard keyboard)
        {
            // LastKey is recorded so the test can see which key was taken from the last character
            // typed.
            keyboard.InputChanged += (sender, args) => _events.Add("changed " + args.Text + " " + args.LastKey);
            keyboard.InputComplete += (sender, args) => _events.Add("complete " + args.Text);
            var onScreen = keyboard as IOnScreenKeyboard;
            if (onScreen != null)
            {
                onScreen.OnScreenKeyboardShown += (sender, args) => _events.Add("shown");
                onScreen.OnScreenKeyboardHidden += (sender, args) => _events.Add("hidden");
            }
        }

        [Fact]
        public void TabletKeyboardTurnsTheEnginesKeyboardIntoEvents()
        {
            // The cast holds because the component on a fresh game object is the on-screen tablet
            // keyboard.
            var keyboard = (IOnScreenKeyboard)Container.Resolve<IGameObjectFactory>().Create().Component<IKeyboard>();
            Listen(keyboard);
            keyboard.Enable();

            // Email input must open the engine keyboard as EmailAddress. New text raises Changed
            // on the next frame, and done gives Complete and then Hidden over the following two
            // frames.
            keyboard.PrepareForKeyboardInput(KeyboardType.Email, "a");
            Assert.Equal(TouchScreenKeyboardType.EmailAddress, TouchScreenKeyboard.lastOpened.type);
            TouchScreenKeyboard.lastOpened.text = "ab";
            EngineHost.RunFrame();
            TouchScreenKeyboard.lastOpened.done = true;
            EngineHost.RunFrame();
            EngineHost.RunFrame();
            Assert.Equal(new[] { "shown", "changed ab " + KeyCode.B, "complete ab", "hidden" }, _events);

            _events.Clear();
            keyboard.PrepareForKeyboardInput(KeyboardType.Default, "");
            // Once disabled, the keyboard raises no Changed for new text, though the earlier
            // prepare still raised Shown.
            keyboard.Disable();
            TouchScreenKeyboard.lastOpened.text = "x";
            EngineHost.RunFrame();
            Assert.Equal(new[] { "shown" }, _events);

            keyboard.Enable();
            keyboard.SetInactive();
            // After SetInactive the pending text is reported and the keyboard hides within these
            // 62 frames.
            for (int frame = 0; frame < 62; frame++)
            {
                EngineHost.RunFrame();
            }
            Assert.Equal(new[] { "shown", "changed x " + KeyCode.X, "hidden" }, _events);
        }

        [Fact]
        public void ControllerForwardsItsTabletKeyboardsEventsOnlyWhileFocused()
        {
            // The controller needs an ITweener, which the harness does not bind.
            Container.Bind<ITweener>().ToInstance(new Tweener());
            var controller = Container.Resolve<IKeyboardController>();
            Listen(controller);
            controller.OnScreenKeyboardShown += (sender, args) => _events.Add("shown");
            Assert.True(controller.IsOnScreenKeyboard);

            // Two SetFocus(true) calls and a prepare must still record a single "shown".
            controller.SetFocus(true);
            controller.SetFocus(true);
            controller.PrepareForKeyboardInput(KeyboardType.Default, "");
            TouchScreenKeyboard.lastOpened.text = "q";
            EngineHost.RunFrame();
            Assert.Equal(new[] { "shown", "changed q " + KeyCode.Q }, _events);

            // With focus lost, a prepare records nothing, so the count stays at 2.
            controller.SetFocus(false);
            controller.SetFocus(true);
            controller.SetFocus(false);
            controller.PrepareForKeyboardInput(KeyboardType.Default, "");
            Assert.Equal(2, _events.Count);

            var pressArea = new Sprite();
            var text = new Sprite();
            controller.SetPressAreaController(pressArea);
            controller.SetTextController(text);
            // Setting Visible on the controller must also set it on both sprite controllers.
            controller.Visible = true;
            Assert.True(pressArea.Visible && text.Visible && controller.Visible);

            controller.SetFocus(true);
            // After Dispose a prepare records nothing, and no GameObject is left in the world.
            controller.Dispose();
            controller.PrepareForKeyboardInput(KeyboardType.Default, "");
            Assert.Equal(2, _events.Count);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)));
        }

        private class Tweener : ITweener
        {
        }

        private class Sprite : ISpriteController
        {
            public bool Visible { get; set; }
        }
    }
}
