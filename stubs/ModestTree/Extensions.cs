// Stand-in for the ModestTree helpers that ship with Zenject (NuGet does not serve Zenject).
using System;
using System.Linq;

namespace ModestTree
{
    public static class MiscExtensions
    {
        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }

    public static class TypeExtensions
    {
        /// <summary>
        /// The type's name as written in code: List&lt;String&gt; rather than List`1.
        /// </summary>
        public static string Name(this Type type)
        {
            var tick = type.Name.IndexOf('`');
            if (!type.IsGenericType || tick < 0)
                return type.Name;
            return type.Name.Substring(0, tick) + "<" + string.Join(", ", type.GetGenericArguments().Select(argument => argument.Name())) + ">";
        }
    }
}
