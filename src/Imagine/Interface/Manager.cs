/*
 * A model for popup GUI windows: a GuiObject base carries a type tag and a rectangle, a window
 * holds child objects and a close button, and buttons raise Pressed with their own argument type.
 * The remaining argument classes carry selection changes and input for the popup.
 */
using System;
using System.Collections.Generic;
using Imagine.Common;

namespace Imagine.Interface.Manager
{
    public enum GuiObjectType
    {
        Window,
        Label,
        TextField,
        CheckBox,
        SelectionList,
        TextArea,
        PasswordField,
        Button,
        SubmitButton,
        CloseButton,
        ScrollView
    }

    public abstract class GuiObject
    {
        /// <summary>
        /// Only subclasses can set the tag, so each kind of object fixes its own type.
        /// </summary>
        public GuiObjectType GuiObjectType { get; protected set; }

        /// <summary>
        /// Virtual so a subclass can react to or compute its rectangle.
        /// </summary>
        public virtual Rect Rect { get; set; }
    }

    public class GuiContent
    {
        public string Text { get; set; }
    }

    public interface IWindow
    {
        int ID { get; set; }
        List<GuiObject> Children { get; set; }
        IGUIButton CloseButton { get; set; }
        Rect Rect { get; set; }
        bool IsPasswordInfoWindow { get; set; }
        GuiContent Content { get; set; }
        /// <summary>
        /// Read-only here, so a window's type cannot be changed through this interface.
        /// </summary>
        GuiObjectType GuiObjectType { get; }
    }

    public interface IGUIButton
    {
        GuiContent Content { get; set; }
        Rect Rect { get; set; }
        GuiObjectType GuiObjectType { get; }
        event EventHandler<PopupWindowButtonClickEventArgs> Pressed;
        /// <summary>
        /// Lets code outside the button raise Pressed, such as the code that draws the window.
        /// </summary>
        void FirePressed(object sender, PopupWindowButtonClickEventArgs e);
        void ResizeToWindow(double windowWidth, double windowHeight);
    }

    public class PopupWindowButtonClickEventArgs : EventArgs
    {
    }

    public class PopupWindowButtonInputEventArgs : EventArgs
    {
    }

    public class PopupWindowSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Settable, so the raiser fills in the chosen index after construction.
        /// </summary>
        public int SelectedIndex { get; set; }
    }
}
