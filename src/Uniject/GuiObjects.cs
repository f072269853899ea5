/*
 * Holds the state of GUI elements as plain data objects, and each constructor stamps a
 * GuiObjectType so consumers can tell the kinds apart. Windows and scroll views hold child lists.
 * Input fields carry text and raise Changed only when something calls FireChanged, and buttons
 * raise Pressed only through FirePressed. SelectionList raises SelectionChanged itself whenever
 * its index really changes. A Window creates a CloseButton anchored to its bottom-right corner,
 * and through IGUIButton.ResizeToWindow it moves that button each time the window's Rect is
 * assigned.
 */
using System;
using System.Collections.Generic;
using Imagine.Common;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

namespace Uniject
{
	public abstract class GuiObjectWithContent : GuiObject
	{
		protected GuiObjectWithContent() {}

		/// <summary>
		/// Gets or sets the content.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		public GuiContent Content { get; set; }
	}

	public class Window : GuiObjectWithContent, IWindow
	{
		public Window()
		{
			GuiObjectType = GuiObjectType.Window;
			// The button is positioned from whatever Rect the window holds at construction;
			// assigning Rect later re-anchors it through the setter below.
			CloseButton = new CloseButton(Rect.Width, Rect.Height);
			Children = new List<GuiObject>();
		}

		#region Properties

		public int ID { get; set; }
		public List<GuiObject> Children { get; set; }
		public IGUIButton CloseButton { get; set; }

		public override Rect Rect
		{
			set
			{
				base.Rect = value;
				// CloseButton is publicly settable and may be null, so the guard keeps a Rect
				// assignment from throwing; the button keeps its own size and only moves to the
				// new corner.
				if (CloseButton != null)
					CloseButton.ResizeToWindow(Rect.Width, Rect.Height);
			}
		}

		public bool IsPasswordInfoWindow { get; set; }

		/// <summary>
		/// Explicit interface members forward to the class's own Content and GuiObjectType, so
		/// IWindow callers read and write the same values.
		/// </summary>
		GuiContent IWindow.Content
		{
			get { return Content; }
			set { Content = value; }
		}

		GuiObjectType IWindow.GuiObjectType
		{
			get { return GuiObjectType; }
		}

		#endregion
	}

	public class Label : GuiObjectWithContent
	{
		public Label()
		{
			GuiObjectType = GuiObjectType.Label;
		}
	}

	public abstract class InputField : GuiObject
	{
		#region Fields

		/// <summary>
		/// Text starts as the empty string rather than null; MaxLength is only stored, and nothing
		/// in these classes compares Text against it.
		/// </summary>
		public string Text;
		public int MaxLength;

		#endregion

		#region Constructors and Destructors

		protected InputField()
		{
			Text = string.Empty;
		}

		#endregion

		#region Public Events

		public event EventHandler<PopupWindowButtonInputEventArgs> Changed;

		#endregion

		#region Public Methods and Operators

		public void FireChanged(object sender, PopupWindowButtonInputEventArgs e)
		{
			// Copying the delegate into a local first means a handler removed between the null
			// check and the call cannot make the invocation hit null.
			EventHandler<PopupWindowButtonInputEventArgs> handler = Changed;
			if (handler != null) handler(sender, e);
		}

		#endregion
	}

	public class TextField : InputField
	{
		public TextField()
		{
			GuiObjectType = GuiObjectType.TextField;
		}
	}

	public class CheckBox : GuiObjectWithContent
	{
		#region Fields

		public bool Checked;

		#endregion

		#region Constructors and Destructors

		public CheckBox(string label)
		{
			GuiObjectType = GuiObjectType.CheckBox;
			Label = label;
		}

		#endregion

		#region Public Properties

		public string Label { get; set; }

		#endregion
	}

	public class SelectionList : GuiObjectWithContent
	{
		#region Fields

		private int _selectedIndex;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Options pairs a value with its display string, and the list is kept by reference.
		/// _selectedIndex starts at 0, so setting SelectedIndex to 0 first raises no event.
		/// </summary>
		public SelectionList(List<Tuple<object, string>> options)
		{
			GuiObjectType = GuiObjectType.SelectionList;
			Options = options;
			Columns = 1;
		}

		#endregion

		#region Public Events

		public event EventHandler<PopupWindowSelectionChangedEventArgs> SelectionChanged;

		#endregion

		#region Public Properties

		public List<Tuple<object, string>> Options { get; set; }

		public int Columns { get; set; }

		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}

			set
			{
				// The event fires only on a real change: setting 2 when the index is already 2
				// does nothing, while setting 3 stores 3 and raises with SelectedIndex = 3. The
				// value is stored before raising, so handlers reading SelectedIndex see the new
				// one. No range check is made against Options.
				if (_selectedIndex != value)
				{
					_selectedIndex = value;
					
					if (SelectionChanged != null)
					{
						SelectionChanged(this, new PopupWindowSelectionChangedEventArgs
						{
							SelectedIndex = value
						});
					}
				}
			}
		}

		#endregion
	}

	public class TextArea : InputField
	{
		public TextArea()
		{
			GuiObjectType = GuiObjectType.TextArea;
		}
	}

	public class PasswordField : InputField
	{
		#region Fields

		public char MaskChar;

		#endregion

		#region Constructors and Destructors

		public PasswordField()
		{
			GuiObjectType = GuiObjectType.PasswordField;
			// Only the display character is set here; Text still holds the unmasked input.
			MaskChar = '*';
		}

		#endregion
	}

	public class Button : GuiObjectWithContent
	{
		public Button()
		{
			GuiObjectType = GuiObjectType.Button;
		}

		#region Public Events

		public event EventHandler<PopupWindowButtonClickEventArgs> Pressed;

		public void FirePressed(object sender, PopupWindowButtonClickEventArgs e)
		{
			if (Pressed != null) Pressed(sender, e);
		}

		#endregion
	}

	public class SubmitButton : Button
	{
		#region Fields

		/// <summary>
		/// Not set by the constructor, so it stays null until assigned.
		/// </summary>
		public InputField FieldToSubmit;

		#endregion

		#region Constructors and Destructors

		public SubmitButton()
		{
			GuiObjectType = GuiObjectType.SubmitButton;
		}

		#endregion
	}

	public class CloseButton : Button, IGUIButton
	{
		#region Fields

		private const int DefaultCloseButtonWidth = 100;
		private const int DefaultCloseButtonHeight = 50;
		private const string DefaultText = "Close";

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// The default 100x50 button is placed so its bottom-right corner meets the window's: a
		/// 400x300 window gives Rect (300, 250, 100, 50).
		/// </summary>
		public CloseButton(double windowWidth, double windowHeight) :
			this(DefaultText, new Rect(windowWidth - DefaultCloseButtonWidth, windowHeight - DefaultCloseButtonHeight,
				DefaultCloseButtonWidth, DefaultCloseButtonHeight))
		{
		}

		public CloseButton(string text, Rect rect)
		{
			GuiObjectType = GuiObjectType.CloseButton;
			Content = new GuiContent {Text = text};
			Rect = rect;
		}

		#endregion

		#region Implementation of IGUIButton

		/// <summary>
		/// Keeps the current width and height and moves only the origin; a 100x50 button in an
		/// 800x600 window lands at (700, 550).
		/// </summary>
		public void ResizeToWindow(double windowWidth, double windowHeight)
		{
			Rect = new Rect(windowWidth - Rect.Width, windowHeight - Rect.Height, Rect.Width, Rect.Height);
		}

		GuiContent IGUIButton.Content
		{
			get { return Content; }
			set { Content = value; }
		}

		/// <summary>
		/// Add and remove forward to the class's Pressed, so handlers attached through IGUIButton
		/// are the ones FirePressed invokes.
		/// </summary>
		event EventHandler<PopupWindowButtonClickEventArgs> IGUIButton.Pressed
		{
			add { Pressed += value; }
			remove { Pressed -= value; }
		}

		GuiObjectType IGUIButton.GuiObjectType
		{
			get { return GuiObjectType; }
		}

		void IGUIButton.FirePressed(object sender, PopupWindowButtonClickEventArgs e)
		{
			FirePressed(sender, e);
		}

		#endregion
	}

	public class ScrollView : GuiObject
	{
		public List<GuiObject> Children;
		public Point ScrollPosition;
		public Rect ChildrenContainerViewRect;

		public ScrollView()
		{
			GuiObjectType = GuiObjectType.ScrollView;
			// Scrolling starts at the origin with no children; ChildrenContainerViewRect keeps its
			// default until assigned.
			ScrollPosition = new Point(0d, 0d);
			Children = new List<GuiObject>();
		}
	}
}
