/*
 * Holds the options the user picks for a StundenuebertragNeu run (printing, mailing, saving new
 * balances, cleanup) as an object edited in a PropertyGrid. The System.ComponentModel attributes
 * give each property its group, label and help text, and BooleanconverterDE is the converter for
 * the yes/no flags. isValid checks the one rule that links two options and returns a message, or
 * an empty string when the combination is allowed.
 */
using System;
using System.ComponentModel;
using Personaleinsatzplaner.Forms;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Forms;

public partial class StundenuebertragNeu : StandardVorlage
{
    /// <summary>
    /// This text lives on the outer form and is not shown in the grid; as a public static field
    /// rather than a const, it can be reassigned at run time.
    /// </summary>
    public static string urlaubsberechnungrechtshinweis = "Tipp: Beachten Sie die aktuell für Sie gültige Rechtslage und holen Sie Sich bei Bedarf Hilfe vom Rechtsexperten. zB kann Zeitpunkt des Ein-/Austritts, Dauer und Art der Beschäftigung Einfluss auf den Urlaubsanspruch, wann dieser entsteht und wie er konsumiert werden kann haben.";
    public class ParameterEinspielen : IParameterValidierung
    {
        /// <summary>
        /// Browsable(false) hides this property from the grid, so it can only be set in code.
        /// </summary>
        [TypeConverter(typeof(PrinterSelection))]
        [Category("Vorbereitung")]
        [DisplayName("Drucker Vorauswahl")]
        [Description("Wenn Sie einen anderen als Ihren System-Standarddrucker vorausgewählt haben möchten")]
        [Browsable(false)]
        public string DruckerVorauswahl { get; set; }

        /// <summary>
        /// The 'x_' prefix sorts this group after the others when the grid orders categories
        /// alphabetically.
        /// </summary>
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("x_Bereinigung")]
        [DisplayName("Archiv bereinigen")]
        [Description("Stundenblätter werden einzeln und gesammelt als html abgespeichert. Die alten einzelnen Stundenblätter können ohne Bedenken gelöscht werden, solange es noch die gesammelte Version gibt.")]
        public bool ArchivBereinigen { get; set; }

        [Category("Stundenübertrag Filialweise")]
        [DisplayName("Mailen an")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool MF_AlsHTMLMailenProFiliale { get; set; }
        [Category("Stundenübertrag Filialweise")]
        [DisplayName("Drucken")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool MF_DruckenProFiliale { get; set; }
        /// <summary>
        /// Neither this property nor isValid checks the range, so zero or negative counts pass
        /// validation.
        /// </summary>
        [Category("Stundenübertrag Gesamt")]
        [DisplayName("Anzahl Druckaufträge")]
        public int MG_AnzahlDruckauftraege { get; set; }

        [Category("Speichern")]
        [Description("Streng Empfohlen - sonst werden neue Salden nicht gemerkt!\nNur ausschlaten, wenn sie etwa nur einen Nachdruck machen wollen")]
        [DisplayName("Neue Salden übernehmen")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool NeuenStandSpeichern { get; set; }

        [Category("x_Bereinigung")]
        [Description("Achtung! Es werden alle Einträge der Zeiterfassung / des Zeitstempels vor dem Stichtag des Stundenübertrags gelöscht.")]
        [DisplayName("Zeiterfassung & Stempel löschen")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ZeiterfassungInklStempelLoeschen { get; set; }

        [Category("Stundenblätter")]
        [DisplayName("Drucken")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool S_AnzahlDruckauftraege { get; set; }
        [Category("Leistungsentwicklungsblatt")]
        [DisplayName("LEB mitdrucken")]
        [Description("Info für Mitarbeiter über seine Leistungskennzahlen. Voraussetzung beim jeweiligen Mitarbeiter: Als Standardstatus ist ein Hauptstatus ausgewählt && es ist eine Sollstundenleistung hinterlegt ")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool S_LeistungsentwicklungsblattDruck { get; set; }
        /// <summary>
        /// This property is get-only and reads Program.ConfigServer on every access, so the grid
        /// shows it read-only with the current configured value.
        /// </summary>
        [Category("Leistungsentwicklungsblatt")]
        [DisplayName("LEB Soll-Teile/Bon")]
        [Description("Benchmark: Wie viele Teile soll Mitarbeiter je Bon im Durchschnitt verkaufen. (Einstellungen entnommen)")]
        public decimal S_LeistungsentwicklungsblattTeileProBon { get { return Program.ConfigServer.BenchmarkTeileProBon; } }
        [Category("Leistungsentwicklungsblatt")]
        [DisplayName("LEB mit Vorjahr")]
        [Description("Standard: Nur aktuelles Jahr")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool S_LeistungsentwicklungsblattVorjahresdaten { get; set; }
        /// <summary>
        /// Only the description states that this depends on mailing the sheet; isValid checks just
        /// the time-record rule.
        /// </summary>
        [Category("Leistungsentwicklungsblatt")]
        [DisplayName("LEB mitmailen")]
        [Description("Erfordert: Stundenblatt wird gemailt. (LEB wird dann als Bild angehängt)\nInfo für Mitarbeiter über seine Leistungskennzahlen. Voraussetzung beim jeweiligen Mitarbeiter: Als Standardstatus ist ein Hauptstatus ausgewählt && es ist eine Sollstundenleistung hinterlegt ")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool S_LeistungsentwicklungsblattMailenAnMa { get; set; }
        [Category("Stundenblätter")]
        [DisplayName("Mailen an Mitarbeiter (privat)")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool S_MailAnBetroffenen { get; set; }
        [Category("Stundenblätter")]
        [DisplayName("Ansicht-Modus")]
        public BOPlanansichtmodus S_PlanAnsichtModus { get; set; }

        [Category("Einteilungübersicht Gesamt")]
        [DisplayName("Anzahl Druckaufträge")]
        public int T_AnzahlDruckauftraege { get; set; }
        /// <summary>
        /// This stays DateTime.MinValue unless the code creating the object assigns a date.
        /// </summary>
        [Category("Einteilungübersicht Gesamt")]
        [DisplayName("Ab Datum")]
        public DateTime T_Startdatum { get; set; }

        /// <summary>
        /// Example: deleting time records with 'Neue Salden übernehmen' switched off returns the
        /// message; every other combination of flags returns an empty string.
        /// </summary>
        public string isValid()
        {
            if (ZeiterfassungInklStempelLoeschen == true && NeuenStandSpeichern == false)
            {
                return "'Zeiterfassung & Stempel löschen' ist nur möglich in Kombination mit 'Neue Salden übernehmen'";
            }
            return string.Empty;
        }
    }
}
