/*
 * Builds a plain-text data report for one employee. It starts with a header naming the employee
 * and the current user, then lists every browsable property of the employee object, and then adds
 * one section per table holding records that point to the employee. The header uses
 * null-conditional access, so the user name is simply empty when there is no logged-in user or
 * that user has no employee.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Auskunft über alle zu einem Mitarbeiter gespeicherten Daten (Art. 15 DSGVO) als Text: die
    /// Stammdaten Feld für Feld, danach jeder Datensatz, der auf den Mitarbeiter verweist.
    /// </summary>
    public static class DSGVO_Auskunft_Mitarbeiter
    {
        public static string GetAuskunft(BOMitarbeiter m)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Auskunft über gespeicherte personenbezogene Daten: {m.VornameNachname} (Nr. {m.ID})");
            sb.AppendLine($"Erstellt am {DateTime.Now:g} von {Program.BenutzerAktuell?.Mitarbeiter?.VornameNachname}");

            sb.AppendLine().AppendLine("Stammdaten");
            // TypeDescriptor applies the Browsable attribute, so properties hidden from property
            // grids are left out. Ordering by Category and then DisplayName groups the fields the
            // way a categorized grid shows them.
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(m).Cast<PropertyDescriptor>().Where(x => x.IsBrowsable).OrderBy(x => x.Category).ThenBy(x => x.DisplayName))
            {
                string wert;
                // A getter or converter that throws does not abort the report; its message is
                // written in place of the value.
                try
                {
                    // The property's TypeConverter formats the value the same way a property grid
                    // would. If there is no converter, or it returns null, the value's ToString is
                    // used, and a null value gives an empty text.
                    wert = p.Converter?.ConvertToString(p.GetValue(m)) ?? p.GetValue(m)?.ToString();
                }
                catch (Exception ex)
                {
                    wert = "(nicht lesbar: " + ex.Message + ")";
                }
                sb.AppendLine($"  {p.DisplayName}: {wert}");
            }

            // Benutzer matches on object equality with m. Every other section queries its table
            // through SelectE with the same arguments.
            Abschnitt(sb, "Benutzerkonten", Program.Stamm.Benutzer.Values.Where(x => x.Mitarbeiter == m));
            Abschnitt(sb, "Arbeitsvereinbarungen", Program.Stamm.Normalstunden.SelectE(m, true, false));
            Abschnitt(sb, "Zusätzliche Abteilungen", Program.Stamm.MitarbeiterZusatzabteilungen.SelectE(m, true, false));
            Abschnitt(sb, "Fotos", Program.Stamm.MitarbeiterFotos.SelectE(m, true, false));
            Abschnitt(sb, "Stundenüberträge", Program.Stamm.Uebertrag.SelectE(m, true, false));
            Abschnitt(sb, "Korrekturen Stundenübertrag", Program.Stamm.UebertragKorrekturen.SelectE(m, true, false));
            Abschnitt(sb, "Tageseinteilungen", Program.Stamm.EinteilungMitarbeiterTag.SelectE(m, true, false));
            Abschnitt(sb, "Stundeneinteilungen", Program.Stamm.EinteilungMitarbeiterStunde.SelectE(m, true, false));
            Abschnitt(sb, "Aufgaben", Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(m, true, false));
            Abschnitt(sb, "Beschreibungen", Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(m, true, false));
            Abschnitt(sb, "Schulungen", Program.Stamm.EinteilungMitarbeiterTraining.SelectE(m, true, false));
            Abschnitt(sb, "Einteilungsvorlagen", Program.Stamm.EinteilungsVorlagen.SelectE(m, true, false));
            Abschnitt(sb, "Minimalvorlagen", Program.Stamm.Minimalvorlage.SelectE(m, true, false));
            Abschnitt(sb, "Zeitstempel", Program.Stamm.Zeitstempel.SelectE(m, true, false));
            Abschnitt(sb, "Zeitaufzeichnungen", Program.Stamm.Zeitaufzeichnung.SelectE(m, true, false));
            Abschnitt(sb, "Abgeschlossene Zeitabgleiche", Program.Stamm.ZeitvergleicheAbgeschlossen.SelectE(m, true, false));
            Abschnitt(sb, "Umsätze", Program.Stamm.Mitarbeiterumsaetze.SelectE(m, true, false));
            Abschnitt(sb, "Sitzungen (Anmeldungen)", Program.Stamm.SitzungsLog.SelectE(m, true, false));
            return sb.ToString();
        }

        /// <summary>
        /// The data are materialised once so that the count in the heading and the printed lines
        /// come from the same evaluation. An empty source still produces a heading with "(0)". The
        /// datenbankKlasse constraint supplies ToStringUserReadable.
        /// </summary>
        private static void Abschnitt<T>(StringBuilder sb, string titel, IEnumerable<T> daten) where T : datenbankKlasse
        {
            var liste = daten.ToList();
            sb.AppendLine().AppendLine($"{titel} ({liste.Count})");
            foreach (var d in liste)
            {
                sb.AppendLine("  " + d.ToStringUserReadable());
            }
        }
    }
}
