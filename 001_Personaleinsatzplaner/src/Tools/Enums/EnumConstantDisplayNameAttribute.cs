using System;

namespace Tools.Enums
{
    /// <summary>
    /// The caption a property grid (through EnumTypeConverter) shows for an enum constant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumConstantDisplayNameAttribute : Attribute
    {
        public EnumConstantDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }
}
