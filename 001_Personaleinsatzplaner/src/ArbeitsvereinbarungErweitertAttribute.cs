/*
 * Marker attribute for properties only; it has no data.
 */
using System;

namespace Personaleinsatzplaner
{
   [System.AttributeUsage(AttributeTargets.Property)]
   public sealed class ArbeitsvereinbarungErweitertAttribute : Attribute
   {
      public ArbeitsvereinbarungErweitertAttribute()
      {
      }
   }
}
