// Stand-in for the Unity engine's device bridges (TouchScreenKeyboard, AndroidJavaObject,
// AndroidJavaClass): the engine and the device are not rebuilt here. The host part plays the user
// and the device: it types into the keyboard last opened and sets the Java side's answers.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        public static bool hideInput;

        /// <summary>
        /// Host part: the keyboard last opened, which a user types into.
        /// </summary>
        public static TouchScreenKeyboard lastOpened;

        public string text;
        public bool done;
        public bool wasCanceled;
        public bool active;

        public TouchScreenKeyboardType type { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            lastOpened = new TouchScreenKeyboard { text = text ?? string.Empty, type = keyboardType, active = true };
            return lastOpened;
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        NumbersAndPunctuation,
        URL,
        EmailAddress
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Host part: every call made on any Java object, in order, as "Method(arg, ...)".
        /// </summary>
        public static readonly List<string> calls = new List<string>();

        /// <summary>
        /// Host part: the device's answer to Call&lt;T&gt; per method name.
        /// </summary>
        public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            object answer;
            return answers.TryGetValue(methodName, out answer) ? (T)answer : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
