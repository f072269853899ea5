// Stand-in for Json.NET's ValidationUtils, which the served package keeps internal.
using System;

namespace Newtonsoft.Json.Utilities
{
    public static class ValidationUtils
    {
        public static void ArgumentNotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }
    }
}
