using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Tools.Enums
{
    public static class EnumHelper
    {
        /// <summary>
        /// All constants of the enum T in declaration order.
        /// </summary>
        public static IEnumerable<T> Get<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The EnumConstantDisplayName of the constant, or null when it has none (also for values
        /// that are no declared constant).
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field?.GetCustomAttribute<EnumConstantDisplayNameAttribute>()?.DisplayName;
        }
    }
}
