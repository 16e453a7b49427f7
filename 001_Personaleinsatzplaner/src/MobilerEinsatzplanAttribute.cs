using System;

namespace Personaleinsatzplaner
{

   /// <summary>
   /// Attribute einer Entität, deren Daten aus dem eingeschränkten 
   /// Webfrontend per JSON geschickt werden dürfen.
   /// Zur Verarbeitung von der ObjFactory.fillObject verwendet.
   /// </summary>
   [System.AttributeUsage(AttributeTargets.Property)]
   public sealed class MobilerEinsatzplanAttribute : Attribute
   {
      /// <summary>
      /// Marker only, with no data; its presence on a property is the whole meaning.
      /// </summary>
      public MobilerEinsatzplanAttribute()
      {
      }
   }
}
