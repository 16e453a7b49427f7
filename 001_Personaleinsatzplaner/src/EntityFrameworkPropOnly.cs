/*
 * Data-free marker attribute that AttributeUsage limits to properties.
 */
namespace Personaleinsatzplaner
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EntityFrameworkPropOnly : Attribute
    {
    }
}
