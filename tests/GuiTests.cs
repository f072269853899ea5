/*
 * Tests GUI model classes and BsonObjectId from the aliased Game assembly. These touch no engine
 * state, so the class does not derive from EngineTest.
 */
extern alias Game;

using System;
using System.Collections.Generic;
using Imagine.Common;
using Imagine.Interface.Manager;
using Xunit;
using BsonObjectId = Game::Newtonsoft.Json.Bson.BsonObjectId;

namespace Uniject.Tests
{
    public class GuiTests
    {
        [Fact]
        public void CloseButtonSitsBottomRightAndFollowsAResize()
        {
            IWindow window = new Window();
            var pressed = 0;
            window.CloseButton.Pressed += (sender, args) => pressed++;

            // For a 400 x 300 window the 100 x 50 close button must sit at (400 - 100, 300 - 50) =
            // (300, 250), so it follows a change of Rect.
            window.Rect = new Rect(0, 0, 400, 300);
            window.CloseButton.FirePressed(window, new PopupWindowButtonClickEventArgs());

            Assert.Equal(new Rect(300, 250, 100, 50), window.CloseButton.Rect);
            Assert.Equal("Close", window.CloseButton.Content.Text);
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void SelectionListRaisesOnlyOnAChange()
        {
            var list = new SelectionList(new List<Tuple<object, string>>());
            var changes = new List<int>();
            list.SelectionChanged += (sender, args) => changes.Add(args.SelectedIndex);

            // The index starts at 0, so setting 0 raises nothing, and setting 2 twice raises only
            // once.
            list.SelectedIndex = 0;
            list.SelectedIndex = 2;
            list.SelectedIndex = 2;

            Assert.Equal(new[] { 2 }, changes);
        }

        [Fact]
        public void InputFieldsRaiseChangedAndPasswordsMask()
        {
            var field = new TextField();
            object changedBy = null;
            field.Changed += (sender, args) => changedBy = sender;

            field.FireChanged(this, new PopupWindowButtonInputEventArgs());

            Assert.Same(this, changedBy);
            // PasswordField masks with '*'.
            Assert.Equal('*', new PasswordField().MaskChar);
        }

        [Fact]
        public void ObjectIdTakesExactlyTwelveBytes()
        {
            var bytes = new byte[12];

            Assert.Same(bytes, new BsonObjectId(bytes).Value);
            // Assert.Throws matches the exact type, so 11 bytes must throw a plain Exception while
            // null must throw ArgumentNullException.
            Assert.Throws<Exception>(() => new BsonObjectId(new byte[11]));
            Assert.Throws<ArgumentNullException>(() => new BsonObjectId(null));
        }
    }
}
