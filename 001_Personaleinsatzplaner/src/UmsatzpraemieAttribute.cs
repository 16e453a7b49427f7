/*
 * Marker attribute without data, allowed only on properties.
 */
namespace Personaleinsatzplaner
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UmsatzpraemieAttribute : Attribute
    {
    }
}
