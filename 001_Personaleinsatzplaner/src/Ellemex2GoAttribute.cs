namespace Personaleinsatzplaner
{
    using System;

    /// <summary>
    /// Marker for properties that belong to the Ellemex2Go feature.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class Ellemex2GoAttribute : Attribute
    {
    }
}
