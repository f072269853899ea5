/*
 * Drives Unity's on-screen touch keyboard and turns its state into input events, polled once per
 * Update. PrepareForKeyboardInput opens the keyboard and must run before Update does anything;
 * SetInactive and Reset also need an opened keyboard. Update raises InputComplete once per opening
 * when the keyboard finishes or is cancelled. Otherwise it raises InputChanged when the text
 * length changes, then checks whether the keyboard was hidden without finishing.
 */
using System;
using UnityEngine;
using Imagine.Common;
using Imagine.Common.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityTabletKeyboard : ComponentBase, IKeyboard, IOnScreenKeyboard
    {
        public event EventHandler<InputArgs> InputComplete;
        public event EventHandler<InputArgs> InputChanged;
        public event EventHandler<InputArgs> NextInput;
        public event EventHandler<EventArgs> OnScreenKeyboardShown;
        public event EventHandler<EventArgs> OnScreenKeyboardHidden;

        private readonly ILogger _logger;
        private TouchScreenKeyboard _keyboard;
        /// <summary>
        /// Text length at the last InputChanged. Edits that keep the length the same, such as
        /// replacing one character, raise no event.
        /// </summary>
        private int _inputStringLength = 0;
        private bool _doneCalled;
        private bool _enabled;
        /// <summary>
        /// Number of consecutive updates the keyboard has been inactive without finishing.
        /// </summary>
        private int _inactiveCount;

        public UnityTabletKeyboard(GameObjectBase parent, GameObject gameObject, ILogger logger)
            : base(parent)
        {
            _logger = logger;
        }

        public void Enable()
        {
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }

        public void SetInactive()
        {
            _keyboard.active = false;
        }

        public void Reset(string text)
        {
            _keyboard.text = text;
        }

        protected override void Update()
        {
            // Both Enable and an opened keyboard are required; otherwise nothing is polled.
            if( !_enabled || _keyboard == null )
                return;

            // The last typed character, or the default key code when the text is empty, is sent
            // with each event.
            var lastChar = _keyboard.text.Length > 0 ? _keyboard.text[_keyboard.text.Length - 1].ToImagineKeyCode() : default(Imagine.Common.KeyCode);

            // _doneCalled stops completion from firing again on later updates until the keyboard
            // is reopened.
            if( !_doneCalled && ( _keyboard.done || _keyboard.wasCanceled ) )
            {
                _doneCalled = true;
                InputComplete.RaiseEvent(this, new InputArgs(_keyboard.text, lastChar, false));
                OnScreenKeyboardHidden.RaiseEvent(this, new EventArgs());
            }
            else if( _inputStringLength != _keyboard.text.Length )
            {
                InputChanged.RaiseEvent(this, new InputArgs(_keyboard.text, lastChar, false));
                _inputStringLength = _keyboard.text.Length;
            }
            
            CheckForKeyboardHidden();
        }

        private void CheckForKeyboardHidden()
        {
            // Reports the keyboard hidden after more than 60 inactive updates without completion.
            // Because the counter keeps rising, the event is raised again on each later inactive
            // update.
            if (!_doneCalled && _inactiveCount > 60 && !_keyboard.active)
                OnScreenKeyboardHidden.RaiseEvent(this, new EventArgs());

            // Any active update resets the count, so only an unbroken run of inactive updates
            // counts. After completion the count stops growing.
            if (_keyboard.active)
                _inactiveCount = 0;
            else if (!_doneCalled)
                _inactiveCount++;
        }

        public void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText)
        {
            TouchScreenKeyboardType type;

            switch (keyboardType)
            {
                case KeyboardType.Email:
                    type = TouchScreenKeyboardType.EmailAddress;
                    break;
                case KeyboardType.Numbers:
                    type = TouchScreenKeyboardType.NumbersAndPunctuation;
                    break;
                case KeyboardType.Url:
                    type = TouchScreenKeyboardType.URL;
                    break;
                default:
                    type = TouchScreenKeyboardType.Default;
                    break;
            }

            // hideInput false keeps the keyboard's own input field visible.
            TouchScreenKeyboard.hideInput = false;
            // Arguments mean no autocorrection and single-line input, with secure text entry only
            // for password input.
            _keyboard = TouchScreenKeyboard.Open(startingText, type, false, false, keyboardType == KeyboardType.Password);
            OnScreenKeyboardShown.RaiseEvent(this, new EventArgs());
            // Clearing the flag after opening re-arms the single InputComplete for the new
            // session.
            _doneCalled = false;
        }

        protected void RaiseChangedEvent(object o, InputArgs args)
        {
            InputChanged.RaiseEvent(o, args);
        }

        protected void RaiseCompleteEvent(object o, InputArgs args)
        {
            InputComplete.RaiseEvent(o, args);
        }

        protected void RaiseNextInputEvent(object o, InputArgs args)
        {
            NextInput.RaiseEvent(o, args);
        }
    }
}
