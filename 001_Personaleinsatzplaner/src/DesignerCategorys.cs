/*
 * String constants used as category names, so that members grouped under the same heading all use
 * identical text. Renaming a value moves every member that uses it to another heading.
 */
namespace Personaleinsatzplaner
{
    public class DesignerCategorys
    {
        /// <summary>
        /// Farben etc
        /// </summary>
        public const string Darstellung = "Darstellung";
        public const string Datenbankinfo = "X Datenbankinfo X"; // kann sich im Designer vor "Design" schieben
        public const string Eigenschaften = "Eigenschaften";
        public const string Eingabehilfe = "Eingabehilfe";
        public const string Planungshilfe = "Planungshilfe";
        public const string Wann = "Wann";
        public const string Was = "Was";
        public const string Wer = "Wer";
        public const string Wie = "Wie";
        public const string Wo = "Wo";
    }
}
