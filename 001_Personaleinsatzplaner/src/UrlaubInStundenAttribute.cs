/*
 * Property-only attribute holding one flag, UrlaubInStunden, set by its constructor and read-only
 * outside the class.
 */
namespace Personaleinsatzplaner
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UrlaubInStundenAttribute : Attribute
    {
        public UrlaubInStundenAttribute(bool _urlaubInStunden)
        {
            UrlaubInStunden = _urlaubInStunden;
        }
        public bool UrlaubInStunden { get; private set; }
    }

}
