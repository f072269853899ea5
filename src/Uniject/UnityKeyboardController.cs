/*
 * Wraps a keyboard component taken from its own GUI-enabled game object and re-exposes that
 * keyboard's events as its own. SetFocus(true) enables the keyboard and subscribes to its five
 * events once, and SetFocus(false) disables it and unsubscribes. Each private handler re-raises
 * the matching public event with the keyboard's sender and args. The Visible setter is pushed to
 * optional press-area and text sprite controllers. Dispose unhooks from the keyboard, clears all
 * subscribers and then disposes the base.
 */
using System;
using Imagine.Common;
using Imagine.Common.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.ActivityFramework;

namespace Uniject
{
	public class UnityKeyboardController : UnitySpriteController, IKeyboardController
	{
		#region Fields

		protected readonly IOnScreenKeyboard Keyboard;
		private ISpriteController _pressAreaController;
		private ISpriteController _textController;
		private bool _alreadyAcceptingInput;
		private bool _visible;

		#endregion

		#region Constructors and Destructors

		public UnityKeyboardController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
			: base(gameObjectFactory.Create(true), tween, logger)
		{
			// Keyboard is set only when the component is an IOnScreenKeyboard; otherwise it stays
			// null, and among the members here only Dispose checks for that.
			var onScreenKeyboard = GameObject.Component<IKeyboard>() as IOnScreenKeyboard;
			
			if (onScreenKeyboard != null)
			{
				Keyboard = onScreenKeyboard;
			}
		}

		#endregion

		#region Public Events

		public event EventHandler<InputArgs> InputComplete;
		public event EventHandler<InputArgs> InputChanged;
		public event EventHandler<InputArgs> NextInput;
		public event EventHandler<EventArgs> OnScreenKeyboardShown;
		public event EventHandler<EventArgs> OnScreenKeyboardHidden;

		#endregion

		#region Public Methods and Operators

		public void SetPressAreaController(ISpriteController pressAreaController)
		{
			_pressAreaController = pressAreaController;
		}

		public void SetTextController(ISpriteController textController)
		{
			_textController = textController;
		}

		public virtual void SetFocus(bool hasFocus)
		{
			if (hasFocus)
			{
				Enable();

				// The flag stops a second SetFocus(true) from adding every handler again, which
				// would make each keyboard event reach subscribers twice.
				if (!_alreadyAcceptingInput)
				{
					Keyboard.InputChanged += KeyboardInputChanged;
					Keyboard.InputComplete += KeyboardInputComplete;
					Keyboard.NextInput += KeyboardNextInput;
					Keyboard.OnScreenKeyboardShown += KeyboardOnScreenKeyboardShown;
					Keyboard.OnScreenKeyboardHidden += KeyboardOnScreenKeyboardHidden;
					_alreadyAcceptingInput = true;
				}
			}
			else
			{
				Disable();

				Keyboard.InputChanged -= KeyboardInputChanged;
				Keyboard.InputComplete -= KeyboardInputComplete;
				Keyboard.NextInput -= KeyboardNextInput;
				Keyboard.OnScreenKeyboardShown -= KeyboardOnScreenKeyboardShown;
				Keyboard.OnScreenKeyboardHidden -= KeyboardOnScreenKeyboardHidden;
				// Clearing the flag lets a later SetFocus(true) subscribe again.
				_alreadyAcceptingInput = false;
			}
		}

		public void Reset(string text)
		{
			Keyboard.Reset(text);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Width and height are reported as zero whatever the game object holds.
		/// </summary>
		public override float ActualWidth
		{
			get { return 0; }
		}

		public override float ActualHeight
		{
			get { return 0; }
		}

		public virtual void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText)
		{
			Keyboard.PrepareForKeyboardInput(keyboardType, startingText);
		}

		/// <summary>
		/// Keyboard is already typed IOnScreenKeyboard, so this is true exactly when Keyboard is
		/// not null.
		/// </summary>
		public bool IsOnScreenKeyboard { get { return Keyboard is IOnScreenKeyboard; } }

		#endregion

		#region Public Methods and Operators

		public void Enable()
		{
			Keyboard.Enable();
		}

		public void Disable()
		{
			Keyboard.Disable();
		}

		public override bool Visible
		{
			// The flag is stored and pushed to each sprite controller that has been set; the
			// getter returns the stored flag, and the keyboard itself is not touched.
			set
			{
				_visible = value;
				if (_pressAreaController != null)
				{
					_pressAreaController.Visible = value;
				}

				if (_textController != null)
				{
					_textController.Visible = value;
				}
			}
			get { return _visible; }
		}

		public override void Dispose()
		{
			// Unhooking first stops the keyboard from calling into this controller after disposal.
			if (Keyboard != null)
			{
				Keyboard.InputChanged -= KeyboardInputChanged;
				Keyboard.InputComplete -= KeyboardInputComplete;
				Keyboard.NextInput -= KeyboardNextInput;
				Keyboard.OnScreenKeyboardShown -= KeyboardOnScreenKeyboardShown;
				Keyboard.OnScreenKeyboardHidden -= KeyboardOnScreenKeyboardHidden;
			}

			// Clearing the public events drops references to outside subscribers before the base
			// is disposed.
			InputChanged = InputComplete = NextInput = null;
			OnScreenKeyboardShown = OnScreenKeyboardHidden = null;

			base.Dispose();
		}

		#endregion

		#region Methods

		void KeyboardInputChanged(object sender, InputArgs args)
		{
			// The keyboard's sender is passed on unchanged, so subscribers see the keyboard rather
			// than this controller as the source.
			InputChanged.RaiseEvent(sender, args);
		}

		void KeyboardInputComplete(object sender, InputArgs args)
		{
			InputComplete.RaiseEvent(sender, args);
		}

		void KeyboardNextInput(object sender, InputArgs args)
		{
			NextInput.RaiseEvent(sender, args);
		}

		void KeyboardOnScreenKeyboardShown(object sender, EventArgs args)
		{
			OnScreenKeyboardShown.RaiseEvent(sender, args);
		}

		void KeyboardOnScreenKeyboardHidden(object sender, EventArgs args)
		{
			OnScreenKeyboardHidden.RaiseEvent(sender, args);
		}

		#endregion
	}
}
