using System;

namespace Imagine.Common.Extensions
{
    public static class EventExtensions
    {
        /// <summary>
        /// Raises the event; nothing happens when it has no listeners.
        /// </summary>
        public static void RaiseEvent(this EventHandler handler, object sender, EventArgs args)
        {
            if (handler != null)
                handler(sender, args);
        }

        public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T args)
        {
            if (handler != null)
                handler(sender, args);
        }
    }

    public static class StringExtensions
    {
        /// <summary>
        /// True and the member for a member's name; false for anything else, numbers included.
        /// </summary>
        public static bool ToEnum<T>(this string value, out T result) where T : struct
        {
            if (value != null && Enum.IsDefined(typeof(T), value))
            {
                result = (T)Enum.Parse(typeof(T), value);
                return true;
            }
            result = default(T);
            return false;
        }
    }

    public static class CharExtensions
    {
        public static KeyCode ToImagineKeyCode(this char value)
        {
            return (KeyCode)char.ToLowerInvariant(value);
        }
    }
}
