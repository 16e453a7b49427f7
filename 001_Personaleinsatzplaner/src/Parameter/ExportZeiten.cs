/*
 * Collects the settings for an export of employee time data: the export kind, a date range, the
 * employees and statuses, and flags that choose which data blocks to include. The attributes sort
 * these into "Wann", "Wer", "Was" and "Darstellung" groups and attach custom editors and
 * converters to the list properties. isValid requires an ordered date range and at least one
 * employee. It returns the first failing message, or an empty string when every check passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    public class ExportZeiten : IParameterValidierung
    {
        /// <summary>
        /// Marked not browsable, so only code sets it; the user never sees it in the grid.
        /// </summary>
        [Browsable(false)]
        public FileInfo Speicherpfad { get; set; }

        /// <summary>
        /// The description covers only Datawarehouse and BMD, the two Auswahl members that are not
        /// marked Browsable(false).
        /// </summary>
        [DisplayName("Exportiere")]
        [Description("Datawarehouse: Exportiert diverse Bewegungsdaten von Mitarbeitern auf einmal. Ideal für Pivot Auswertungen (zB mit Excel).\n" +
            "BMD: Export von Einteilungen, deren Status eine übergeordnete Statusgruppe hat. Beim Export werden in der selben Filiale aneinanderstoßende Einteilungen mit der selben Statusgruppe gruppiert.")]
        public Auswahl ExportAuswahl { get; set; }

        [Category("Wann")]
        [DisplayName("Start Datum")]
        [TypeConverter(typeof(DateConverter))]
        public DateTime StartDatum { get; set; }

        [Category("Wann")]
        [DisplayName("Stop Datum")]
        [TypeConverter(typeof(DateConverter))]
        public DateTime StopDatum { get; set; }

        [Category("Wer")]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(MitarbeiterListConverter))]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        /// <summary>
        /// The description says an empty list means all statuses. isValid accepts null or empty
        /// here, unlike Mitarbeiter.
        /// </summary>
        [Description("Wenn leer = Alle")]
        [Category("Was")]
        [Editor(typeof(StatusAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(StatusListConverter))]
        public List<BOEinteilungStatus> Statusse { get; set; }

        [Category("Darstellung")]
        [DisplayName("Einteilungen - Stunden")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowEinteilungStunden { get; set; }

        [Category("Darstellung")]
        [DisplayName("Einteilungen - Tage")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowEinteilungTage { get; set; }

        [Category("Darstellung")]
        [DisplayName("Anwesenheiten")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowAnwesenheiten { get; set; }

        [Category("Darstellung")]
        [DisplayName("Zeitstempel")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowZeitstempel { get; set; }

        [Category("Darstellung")]
        [DisplayName("Tages-Kommentare für Mitarbeiter")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowMitarbeiterTagesKommentare { get; set; }

        [Category("Darstellung")]
        [DisplayName("Einteilungen - Aufgaben")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowAufgaben { get; set; }

        [Category("Darstellung")]
        [DisplayName("Umsätze")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowUmsaetze { get; set; }

        [Category("Darstellung")]
        [DisplayName("Normalstunden anteilig Abteilung/Tag")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool ShowNormalstundenAnteiligAbteilungTag { get; set; }

        /// <summary>
        /// Datawarehouse and BMD are the only members without Browsable(false); the other four
        /// members carry that attribute.
        /// </summary>
        public enum Auswahl
        {
            [Browsable(false)]
            Stundeneinteilungen,
            [Browsable(false)]
            Tageinteilungen,
            [Browsable(false)]
            Anwesendzeiten,
            Datawarehouse,
            BMD,
            [Browsable(false)]
            Stempelzeiten
        }

        /// <summary>
        /// The checks run in order and stop at the first failure. A reversed date range is reported
        /// even when no employee is chosen either.
        /// </summary>
        public string isValid()
        {
            // Equal start and stop dates pass, so a single-day export is allowed.
            if (this.StartDatum > this.StopDatum)
                return "Startdatum muss kleiner gleich Stopdatum sein";
            if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
                return "Es muss mindestens ein Mitarbeiter ausgewählt sein";

            return string.Empty;

        }
    }
}
