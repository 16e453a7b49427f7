/*
 * Marks classes with an attribute; Check reports whether an object's runtime type carries it, and
 * returns false for null.
 */
using System;

namespace Personaleinsatzplaner
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BeiProgrammstartLaden : Attribute
    {
        public static bool Check(object o)
        {
            if (o == null)
                return false;

            return Attribute.GetCustomAttribute(o.GetType(), typeof(BeiProgrammstartLaden)) != null;
        }
    }
}
