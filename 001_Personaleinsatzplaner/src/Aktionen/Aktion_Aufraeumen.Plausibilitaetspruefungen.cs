/*
 * Defines the German labels for a set of data checks as string constants, with no logic of its
 * own. Each group starts with a category label carrying a numbered prefix such as "1." or "3.1",
 * followed by the titles of the checks in that category. Because these are public const fields, C#
 * copies their values into any code that uses them at compile time, so changing a text means
 * recompiling that code too.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Tools;


namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Nested inside the partial class Aktion_Aufraeumen, so it is referenced as
        /// Aktion_Aufraeumen.Plausibilitaetspruefungen. Being static, it cannot be instantiated and
        /// only holds these constants.
        /// </summary>
        public static class Plausibilitaetspruefungen
        {
            /// <summary>
            /// The category texts carry their own numbering, and that numbering is the only
            /// ordering the strings themselves express. Declaration order is not that order: "6.1."
            /// is declared after "7.".
            /// </summary>
            public const string KategorieFehlerInDatenbank = "1. Fehler in Datenbank";
            public const string GetStammdatenInvalide = "Fehlerhafte Stammdaten";
            public const string FixTageseinteilungenAnrechnung = "Tageseinteilungen nachrechnen";
            public const string FixStundeneinteilungenAnrechnung = "Stundeneinteilungen nachrechnen";
            public const string GetEinteilungenKonfliktaer = "Konfliktäre Einteilungen";

            /// <summary>
            /// The Fix-prefixed names in this group share the same constant form as the
            /// Get-prefixed names elsewhere. Nothing in this class gives the prefixes different
            /// behaviour.
            /// </summary>
            public const string KategorieAufraeumen = "2. Aufräumen";
            public const string FixAufgabenBereinigen = "Aufgaben bereinigen";
            public const string FixEinteilungenKomprimieren = "Einteilungen verschmelzen";
            public const string FixUnbenutzteStammdaten = "Stammdaten bereinigen";
            public const string FixVerbesserungsvorschlaege = "Verbesserungsvorschläge";

            /// <summary>
            /// Two category labels, "3.1" and "3.2", are declared here before their titles. The
            /// titles that follow are not split between them by anything in this class.
            /// </summary>
            public const string KategorieKontrollierenGesetzArbeitsrecht = "3.1 Kontrollieren Arbeitsrecht";
            public const string KategorieKontrollierenGesetzAbgabenrecht = "3.2 Kontrollieren Abgabenrecht";
            public const string GetSuperLangeWochenenden = "Super lange Wochenenden";
            public const string GetKrankmeldungenOffen = "Offene Krankmeldungen";
            public const string GetPausenFehlend = "Fehlende Pausen";
            public const string GetNachtarbeitUnerlaubt = "Unerlaubte Nachtarbeit";
            public const string GetWochenstundenUnerlaubt = "Unerlaubte Wochenstunden";
            public const string GetMonatsJahresStundenUnerlaubt = "Unerlaubte Monats-/Jahresstunden";
            public const string GetTagstundenUnerlaubt = "Unerlaubte Tagstunden";
            public const string GetFeiertageFehlend = "Fehlende Feiertagseinteilungen";
            public const string GetRegionFehlend = "Fehlende Regioninformation";
            public const string GetRuhezeitZuKurz = "Zu kurze Ruhezeiten";

            /// <summary>
            /// Category "3.3" has a single title, declared directly after it.
            /// </summary>
            public const string KategorieKontrollierenGesetzDatenschutz = "3.3 Kontrollieren Datenschutz";
            public const string GetDatenschutzAusgeschiedeneMitarbeiter = "Inaktive Mitarbeiter";
            
            /// <summary>
            /// The titles in this group are user-facing German texts, so a changed spelling here
            /// changes the displayed text.
            /// </summary>
            public const string KategorieKontrollieren = "4. Kontrollieren";
            public const string GetZeitabweichungenUngeklaert = "Ungeklärte Zeitabweichungen";
            public const string GetWochenstundenZuschlagspflichtig = "Zuschlagspflichtige Wochenstunden";
            public const string GetTagstundenZuschlagspflichtig = "Zuschlagspflichtige Tagstunden";
            public const string GetTageseinteilungenUnbestaetigt = "Unbestätigte Tageseinteilungen";
            public const string GetStundeneinteilungenUnbestaetigt = "Unbestätigte Stundeneinteilungen";
            public const string GetSchulungseinteilungenUndeffiniert = "Unbestimmte Schulungseinteilungen";

            /// <summary>
            /// Category "5." starts here.
            /// </summary>
            public const string KategoriePlausibilitaet = "5. Plausibilität";
            public const string GetEinteilungenHauptstatusOhneUmsatz = "Umsatzlose Verkaufseinteilungen";
            public const string GetUmsaetzeFehlen = "Fehlende Umsätze";
            public const string GetEinteilungenFehlen = "Fehlende Einteilungen";
            public const string GetNormalstundenUnpassend = "Unstimmige Arbeitsvereinbarungen";
            public const string GetAnrechnungSchulungen = "Anrechnung Schulungen";
            public const string GetVeraenderungUrlaubsanspruch = "Veränderung Urlaubsanspruch";

            /// <summary>
            /// Compared as text, "6. Auswertungen" comes before "6.1. Auswertungen /
            /// Krankenstände", because a space sorts before the digit 1.
            /// </summary>
            public const string KategorieAuswertungen = "6. Auswertungen";
            public const string GetSaldenHoch = "Hohe Salden";
            public const string GetTageinteilungenMitStundeneinteilungen = "Tageinteilung & Stundeneinteilung";
            public const string GetVergesseneStempelungen = "Vergessene Stempelungen";
            public const string GetGeaenderteArbeitsvereinbarungenHinweise = "Geänderte Arbeitsvereinbarungen";

            /// <summary>
            /// Category "7." is declared before the "6.1." group below it.
            /// </summary>
            public const string KategorieOesterreich = "7. Österreich";
            public const string GetErweiterteOeffnungszeitenFreizeit = "Erweiterte Öffnungszeiten Freizeit";
            public const string GetUebertragDurchrechnungszeitraum = "Ende Durchrechnungszeitraum";

            /// <summary>
            /// The label repeats "Auswertungen" from category "6." and adds a sub-number, marking
            /// this as a subgroup only through its text.
            /// </summary>
            public const string KategorieKrankenstaende = "6.1. Auswertungen / Krankenstände";
            public const string GetKrankenstaendeMinAnzahlTage = "Kranktage gesamt min.";
            public const string GetKrankenstaendeMindestDauerEinzeln = "Kranktage einzeln min.";
        }
    }
}
