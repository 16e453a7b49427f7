using System;

namespace Tools.Enums
{
   /// <summary>
   /// Labels for overtime categories shown to the user.
   /// </summary>
   public static class UeberstundenTypExtension
   {
      /// <summary>
      /// Converts the overtime type to a friendly string.
      /// </summary>
      /// <returns>The friendly text.</returns>
      /// <param name="me">The overtime type.</param>
      public static String ToFriendlyString(this UeberstundenTyp me, Boolean ShowUeberstundePraefix)
      {
         switch (me)
         {
            // If a case is missing an error is thrown at runtime to make
            // sure new supported types will be implemented
            case UeberstundenTyp.Tag:
               return ShowUeberstundePraefix ? "Überstunde (Tag)" : "Tag-Grenze";
            case UeberstundenTyp.Woche:
               return ShowUeberstundePraefix ? "Überstunde (Woche)" : "Wochen-Grenze";
            case UeberstundenTyp.DZ:
               return ShowUeberstundePraefix ? "Überstunde (DZ)" : "DZ-Grenze";
            case UeberstundenTyp.ArtLage:
               return ShowUeberstundePraefix ? "Überstunde (Art)" : "Art/Lage";
            case UeberstundenTyp.Normalstunde:
               return "Normalstunde";
            case UeberstundenTyp.Gemischt:
               return "Gemischt (Empfehlung: Aufteilen)";
            case UeberstundenTyp.Unbekannt:
               return "Unbekannt (Sollte nicht passieren)";
            default:
               // Any enum value without a case, including a cast number outside the defined
               // values, throws here rather than returning a label.
               throw new NotImplementedException();
         }
      }
   }
}
