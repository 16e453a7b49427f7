using System.ComponentModel;
using System.Reflection;

namespace Tools
{
    /// <summary>The caption a property shows in the property grid.</summary>
    public static class GetPropertyDisplayName
    {
        public static string GetNiceDisplayName(PropertyInfo property)
        {
            var displayName = property?.GetCustomAttribute<DisplayNameAttribute>();
            return string.IsNullOrEmpty(displayName?.DisplayName) ? property?.Name : displayName.DisplayName;
        }
    }
}
