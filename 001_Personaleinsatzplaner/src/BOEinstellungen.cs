/*
 * Holds the program-wide settings record, stored in the table tbl_stamm2_einstellungen and edited
 * through a property grid, where the Category, DisplayName, Description, Browsable and ReadOnly
 * attributes decide how a value is shown. Many settings store only an integer ID. A NotMapped
 * companion property looks that ID up in the Program.Stamm dictionaries on every read and stores
 * value.ID on write, and the status setters silently ignore a status that lacks the required
 * flags. Other NotMapped properties are recomputed from Program.Stamm on each read: the country
 * detection from regions, and the searches for flagged statuses and employment types.
 * GUIErstelleStandardwerte saves a first record with defaults, including two generated HTML forms,
 * while isEigenschaftenKomplett refills empty forms and gathers validation messages into one
 * string.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using System.Xml.Serialization;
using static Tools.SqlConnnStringBuilder;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Personaleinsatzplaner.Presentation.Helper;
using System.Drawing.Design;
using Tools.Html;
using static Tools.Html.Templates;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// The TypeDescriptionProvider attribute makes component-model consumers such as the property
    /// grid get this type's property descriptors from the named provider rather than from plain
    /// reflection, so the display attributes below reach the editor through that provider.
    /// </summary>
    [BeiProgrammstartLaden]
    [TypeDescriptionProvider(typeof(Personaleinsatzplaner.Presentation.Helper.MyTypeDescriptionProvider))]
    public class BOEinstellungen
        : datenbankKlasse, 
        IStammdatenEintragPflicht
    {
        #region Public Constructor

        /// <summary>
        /// Does nothing itself. Strings stay null and numbers and flags stay zero or false until
        /// something assigns them, as GUIErstelleStandardwerte does for a new database. The three
        /// property initializers below also set false or 0, which are the defaults anyway.
        /// </summary>
        public BOEinstellungen()
        {

        }

        #endregion

        #region Properties

        //#####################################  Eigenschaften  Beginn   ####################################################

        [Category("Identifizierung")]
        [DisplayName("Lizenznummer")]
        [Browsable(false)]
        public int LizenzNummer { get; set; }


        /// <summary>
        /// Ratio of needed hours to employed hours. The description's example reads 80 needed hours
        /// as about 100 employed ones at 0.8 (80 / 0.8 = 100). GUIErstelleStandardwerte sets 0.8.
        /// No Range attribute guards it, so zero or negative values are not rejected by this class.
        /// </summary>
        [Category("Auswertungen")]
        [Description("Bei benötigten 80 Arbeitsstunden müssen Mitarbeiter für ca. 100 Arbeitsstunden angestellt werden. Der Anwesenheits Faktor berücksichtigt Stundenzuschläge, Feiertage, Urlaub, Krankenstände etc.\nStandard: 0,8")]
        [DisplayName("Anwesenheits Faktor")]
        public decimal BenchmarkAnwensenheitsFaktor { get; set; }

        /// <summary>
        /// Benchmark die anzeigt wie groß der prozentuelle Anteil ist, den Fremdmitarbeiter gearbeitet haben anhand Hauptstatus.
        /// </summary>
        [Category("Auswertungen")]
        [DisplayName("Benchmark Hauptstatus-Kostenanteil")]
        public decimal BenchmarkFremdMaKostenProzHauptstatus { get; set; }


        /// <summary>
        /// Benchmark die anzeigt wie groß der prozentuelle Anteil ist, den Fremdmitarbeiter gearbeitet haben.
        /// </summary>
        [Category("Auswertungen")]
        [DisplayName("Benchmark Nicht-Hauptstatus-Kostenanteil")]
        public decimal BenchmarkFremdMaKostenProzMiscstatus { get; set; }

        /// <summary>
        /// Benchmark die anzeigt, wieviel ein Mitarbeiter pro gearbeiteter Stunde umsetzen MUSS
        /// </summary>
        [Category("Auswertungen")]
        [DisplayName("Benchmark Stundenleistung")]
        [Range(0, int.MaxValue, ErrorMessage = "darf nicht negativ sein")]
        public int BenchmarkStundenleistung { get; set; }

        /// <summary>
        /// Benchmark die angibt, wieviele Teile minimum verkauft werden sollen
        /// </summary>
        [Category("Auswertungen")]
        [DisplayName("Benchmark Teile/Bon")]
        [Range(0, int.MaxValue, ErrorMessage = "darf nicht negativ sein")]
        public decimal BenchmarkTeileProBon { get; set; }

        /// <summary>
        /// Hidden from the grid. GUIErstelleStandardwerte fills in a default .bak file named after
        /// datenZentrum.DBName. By the description the path is read on the SQL host server, so it
        /// names a location on that server rather than on the client running this program.
        /// </summary>
        [Category("Sicherheit")]
        [DisplayName("Datenbank Backupfad")]
        [Description("[Empfehlung: Nicht ändern wenn Sie db.server.example verwenden] Geben " +
            "Sie Pfad zu einer '.bak' Datei auf dem sql Host Server an. Im selben Verzeichnis " +
            "werden dann auch zB vor Datenbankupdates Backups abgespeichert.zB d:\\sql-backup\\pep.bak")]
        [Browsable(false)]
        public string DatabaseBackupPfad { get; set; }

        /// <summary>
        /// Hidden and read-only in the grid. GUIErstelleStandardwerte starts it as true, with
        /// DatenbankzugriffZuletztGesperrt at statischeVariablen.SUPPORTED_DATETIME_MIN. No member
        /// of this class changes either value after those defaults.
        /// </summary>
        [Category("Sicherheit")]
        [DisplayName("Datenbankzugriff gestattet")]
        [Description("Während Updates wird Zugriff für andere Rechner gesperrt.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [ReadOnly(true)]
        [Browsable(false)]
        public bool DatenbankzugriffErlauben { get; set; }


        /// <summary>
        /// Wann wurde der Datenbankzugriff das letzte mal gesperrt?
        /// </summary>
        [Category("Sicherheit")]
        [Description("Wann war die letzte Sperre")]
        [DisplayName("Datenbankzugriff letzte Sperre")]
        [Browsable(false)]
        public DateTime DatenbankzugriffZuletztGesperrt { get; set; }

        /// <summary>
        /// Defaults to an empty string. The sales-import query descriptions further down say their
        /// files arrive through this folder, recognised by a file-name prefix.
        /// </summary>
        [Description("Beim Programmstart wird der Ordner auf neue Dateien zum verarbeiten überprüft.")]
        [DisplayName("Importordner")]
        [Category("Schnittstellen")]
        public string Importordner { get; set; }

        /// <summary>
        /// A decimal, so fractional weeks such as 1.5 can be entered. GUIErstelleStandardwerte sets
        /// it to 1.
        /// </summary>
        [Category("Kontrollfunktionen")]
        [Description("Warnen, wenn Überstunden x Wochen Zeitausgleich benötigen")]
        [DisplayName("Kritische Anzahl Überstundenwochen")]
        public decimal KritischeAnzahlAnUeberstundenwochen { get; set; }

        /// <summary>
        /// Defaults to an empty string in GUIErstelleStandardwerte, meaning no archive path is
        /// configured for a new database.
        /// </summary>
        [Description("Hier werden bestimmte Ausdrucke archiviert - zB beim Stundenübertrag (wenn erwünscht)")]
        [DisplayName("Datenarchiv")]
        [Category("Schnittstellen")]
        public string NetzwerkpfadDatenarchivierung { get; set; }

        /// <summary>
        /// GUIErstelleStandardwerte sets it to 38.5. By the description it serves to count pro-rata
        /// full-time staff. With that default, a person working 19.25 weekly hours would amount to
        /// 0.5 of a full-time worker.
        /// </summary>
        [Category("Auswertungen")]
        [Description("Wie viele Stunden arbeitet eine Vollzeitkraft? Dient der Ermittlung von aliquoten Vollzeitmitarbeitern")]
        [DisplayName("Wochenstunden normal")]
        public decimal NormaleWochenstundenanzahl { get; set; }

        /// <summary>
        /// GUIErstelleStandardwerte sets it to 0, so with the defaults the bonus share of turnover
        /// above the agreed amount comes out as zero.
        /// </summary>
        [Category("Auswertungen")]
        [Description("Anteil den Mitarbeiter für Umsatz über der Vereinbahrung erhält.")]
        [DisplayName("Prämienfaktor")]
        public decimal PraemienFaktor { get; set; }

        /// <summary>
        /// Defaults to false. By its description the bonus is then worked out once over the whole
        /// selected period rather than month by month.
        /// </summary>
        [Category("Auswertungen")]
        [Description("Wenn Nein: Prämie wird in Auswertung über gesamten ausgewählten Zeitraum errechnet")]
        [DisplayName("Prämie monatlich")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool PraemieMonatlich { get; set; }

        /// <summary>
        /// The stored key behind Personalverwalter. It is hidden so the grid edits the resolved
        /// employee object instead of a raw number.
        /// </summary>
        [Browsable(false)]
        public int PersonalverwalterID { get; set; }

        /// <summary>
        /// Defaults to false in GUIErstelleStandardwerte, so a new database starts without this
        /// routing of sick notices to supervisors.
        /// </summary>
        [Category("Organisatorisch / Krankmeldung")]
        [Description("Krankmeldungen werden an den jeweiligen Vorgesetzten geschickt")]
        [DisplayName("Krankmeldungen an Vorgesetzte")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool KrankmeldungenAnVorgesetzten { get; set; }

        /// <summary>
        /// NotMapped, so it is not a stored column. It is rebuilt from PersonalverwalterID on each
        /// access.
        /// </summary>
        [Category("Organisatorisch")]
        [Description("Er bekommt organisatorische Benachrichtigungen")]
        [DisplayName("Personalverwalter")]
        [NotMapped]
        public BOMitarbeiter Personalverwalter
        {
            // The employee is looked up again in Program.Stamm.Mitarbeiter on every read, so the
            // grid shows the current master-data object and not a copy taken when the settings
            // were loaded.
            get { return Program.Stamm.Mitarbeiter[PersonalverwalterID]; }
            // Only the ID is kept. Assigning an employee object therefore just changes
            // PersonalverwalterID, and the next read resolves that ID again.
            set { PersonalverwalterID = value.ID; }
        }

        /// <summary>
        /// The stored ID of the default planning view, resolved by StandardAnsichtPlanungPAM. It is
        /// hidden so the grid offers view objects instead of numbers.
        /// </summary>
        [Browsable(false)]
        public int StandardAnsichtPlanung { get; set; }
        /// <summary>
        /// Same ID-backed pattern as Personalverwalter. GUIErstelleStandardwerte assigns the first
        /// entry of datenZentrum.Plantoolansichtmodi to this property and to the two view
        /// properties below.
        /// </summary>
        [Category("Standard Vorlagen")]
        [Description("Ansicht die verwendet werden soll, wenn Sie einen Einsatzplan für eine Filiale erstellen")]
        [DisplayName("Standardansicht Planung")]
        [NotMapped]
        public BOPlanansichtmodus StandardAnsichtPlanungPAM
        {
            // Read through Program.Stamm.Plantoolansichtmodi with the stored ID on every access.
            get { return Program.Stamm.Plantoolansichtmodi[StandardAnsichtPlanung]; }
            set { StandardAnsichtPlanung = value.ID; }
        }

        /// <summary>
        /// The stored ID of the default timesheet view, resolved by StandardAnsichtStundenblattPAM.
        /// </summary>
        [Browsable(false)]
        public int StandardAnsichtStundenblatt { get; set; }
        [Category("Standard Vorlagen")]
        [Description("Ansicht die verwendet werden soll, wenn Sie Stundenblatt für einen Mitarbeiter öffnen")]
        [DisplayName("Standardansicht Stundenblatt")]
        [NotMapped]
        public BOPlanansichtmodus StandardAnsichtStundenblattPAM
        {
            // Resolved from Program.Stamm on each read, like the other view defaults.
            get { return Program.Stamm.Plantoolansichtmodi[StandardAnsichtStundenblatt]; }
            set { StandardAnsichtStundenblatt = value.ID; }
        }

        /// <summary>
        /// The stored ID of the view used for the day plan at the time-recording terminal.
        /// </summary>
        [Browsable(false)]
        public int StandardAnsichtWerIstGeradeDa { get; set; }
        [Category("Standard Vorlagen")]
        [Description("Ansicht die verwendet werden soll, wenn Tagesplan am Zeiterfassungsterminal geöffnet wird")]
        [DisplayName("Standardansicht digitaler Aushang")]
        [NotMapped]
        public BOPlanansichtmodus StandardAnsichtWerIstGeradeDaPAM
        {
            // Resolved from Program.Stamm on each read, so a view object that is replaced there is
            // picked up without reloading the settings.
            get { return Program.Stamm.Plantoolansichtmodi[StandardAnsichtWerIstGeradeDa]; }
            set { StandardAnsichtWerIstGeradeDa = value.ID; }
        }

        /// <summary>
        /// The stored ID of the sick-notice status. It stays 0 until a status passes the setter of
        /// StatusKrankmeldung.
        /// </summary>
        [Browsable(false)]
        public int StatusKrankmeldungID { get; set; }
        /// <summary>
        /// The getter resolves the stored ID through Program.Stamm.Statusse. The setter filters
        /// what may be stored.
        /// </summary>
        [Category("Organisatorisch / Krankmeldung")]
        [DisplayName("Krankmeldung Status")]
        [Description("Eine Krankmeldung wird im Plan vermerkt. Da jeder Mitarbeiter berechtigt sein soll eine Krankmeldung zu machen, wird aus Sicherheitsgründen jedoch vorhandene Stundeneinteilungen nicht überschrieben - die Krankmeldungen dürfen daher nicht angerechnet werden und müssen gleichzeitig mit Stunden möglich sein.")]
        [NotMapped]
        public BOEinteilungStatus StatusKrankmeldung
        {
            get { return Program.Stamm.Statusse[StatusKrankmeldungID]; }
            set
            {
                // A status is accepted only if it may coexist with hourly assignments, is planned
                // by day, is not hour-wise, is not credited and counts as non-working time.
                // Anything else is silently dropped and the previous ID stays. For example, a
                // status with Stundenweise true leaves StatusKrankmeldungID unchanged. By the
                // description, this is what keeps a sick notice from overwriting or being counted
                // against hours already planned.
                if (value.GleichzeitigMitStundStatMoeglich && value.Tageweise && !value.StundenWerdenAngerechnet && value.NichtLeistungszeit && !value.Stundenweise)
                {
                    StatusKrankmeldungID = value.ID;
                }
            }

        }

        /// <summary>
        /// The stored ID of the leave-request status, filled only through the filtered setter of
        /// StatusBraucheFrei.
        /// </summary>
        [Browsable(false)]
        public int StatusBraucheFreiID { get; set; }
        /// <summary>
        /// Same rule set as StatusKrankmeldung, because by the description a leave request must
        /// also sit beside existing hours without being credited.
        /// </summary>
        [Category("Standard Vorlagen")]
        [DisplayName("Freizeit Antrag")]
        [Description("Ein Freizeit Antrag wird im Plan vermerkt. Da jeder Mitarbeiter berechtigt sein soll einen Freizeit Antrag zu machen, wird aus Sicherheitsgründen jedoch vorhandene Stundeneinteilungen nicht überschrieben - die Anträge dürfen daher nicht angerechnet werden und müssen gleichzeitig mit Stunden möglich sein.")]
        [NotMapped]
        public BOEinteilungStatus StatusBraucheFrei
        {
            get { return Program.Stamm.Statusse[StatusBraucheFreiID]; }
            set
            {

                // The five conditions are the same as for the sick notice. A status that fails one
                // of them is ignored without any message, so the grid just keeps showing the old
                // status.
                if (value.GleichzeitigMitStundStatMoeglich && value.Tageweise && !value.StundenWerdenAngerechnet && value.NichtLeistungszeit && !value.Stundenweise)
                {
                    StatusBraucheFreiID = value.ID;
                }
            }
        }


        /// <summary>
        /// Status der hier eingetragen ist wird anstatt des normalen Status
        /// der an diesem Tag geplant wird verwendet. 
        /// bei zb Krank ist es zb so, dass in dem Falle der zb Urlaub in zb Krank geändert wird, und zuätzlich
        /// die Normalstunden angerechnet werden. Die zuersetzenden Stunden Urlaub werden also nicht angerechnet!
        /// </summary>
        [Browsable(false)]
        public int? StatusKrankenstandTagID { get; set; }
        /// <summary>
        /// Nullable: a null ID means no sick-day replacement status is configured.
        /// </summary>
        [Category("Organisatorisch / Krankenstand")]
        [DisplayName("Krank-Tag Status")]
        [Description("Krankenstand ersetzt die geplante angerechnete Tageinteilung (wie Urlaub). Es werden die Normalstunden laut Arbeitsvereinbarung angerechnet.")]
        [NotMapped]
        [TypeConverter(typeof(EinteilungStatusNichtLeistungszeitOnlyConverter))]
        public BOEinteilungStatus? StatusKrankenstandTag
        {
            get
            {

                // Without an ID there is nothing to look up, so null is returned and
                // Program.Stamm.Statusse is not touched.
                if (!StatusKrankenstandTagID.HasValue) return null;
                return Program.Stamm.Statusse[StatusKrankenstandTagID.Value];
            }
            set
            {
                // Null clears the setting. This is the only way to return to the unset state
                // through this property.
                if (value == null)
                {
                    StatusKrankenstandTagID = null;
                    return;
                }
                // The opposite of the sick notice in two respects: the status must not coexist
                // with hourly statuses, and it must be credited. It must also be day-wise and
                // non-working time, and must neither recommend training nor reduce the leave
                // entitlement. A credited day-wise status that reduces leave, for example, is
                // ignored and the previous ID stays.
                if (!value.GleichzeitigMitStundStatMoeglich && value.Tageweise && value.StundenWerdenAngerechnet && value.NichtLeistungszeit
                    && !value.TrainingZuteilungEmpfehlen && !value.ReduziertUrlaubsanspruch)
                    StatusKrankenstandTagID = value.ID;

            }
        }

        /// <summary>
        /// Status der hier eingetragen ist wird anstatt des normalen Status
        /// der an diesem Tag geplant wird verwendet.
        /// bei zb Krank ist es zb so, dass in dem Falle der zb Arbeitszeit in zb Kranktag geändert (wenn nur tagweiser Krankstand möglich)
        /// oder Krankstunden hinzugefügt werden (wenn Krankstunden+Arbeitszeit gleichzeitig möglich ist)
        /// In dem Fall muss Bereinigungsfunktion aufgerufen werden, nach Gleichzeitigkeitsaufnahme und vor Tagweisenstatus-Heuristik
        /// um erbracht Arbeitsstunden nicht auf dem Hauptstatus gutzuschreiben.
        /// </summary>
        [Browsable(false)]
        public int? StatusKrankenstandStundeID { get; set; }
        /// <summary>
        /// Nullable like StatusKrankenstandTag. It holds the status that replaces planned credited
        /// hours rather than whole days.
        /// </summary>
        [Category("Organisatorisch / Krankenstand")]
        [DisplayName("Krank-Stunden Status")]
        [Description("Krankenstand ersetzt die geplante angerechnete Stundeneinteilung (wie Arbeitszeit). Achtung: Wenn der Status sowohl stundenweise als auch tagweise vergeben werden kann und mehr oder gleich viel Stunden wie Normalstunden an einem Tag eingetragen werden, erfolgt eine Umwandlung von stundenweiser Einteilung auf tagweise Einteilung.")]
        [NotMapped]
        [TypeConverter(typeof(EinteilungStatusNichtLeistungszeitOnlyConverter))]
        public BOEinteilungStatus? StatusKrankenstandStunde
        {
            get
            {

                // A null ID short-circuits to null without looking anything up.
                if (!StatusKrankenstandStundeID.HasValue) return null;
                return Program.Stamm.Statusse[StatusKrankenstandStundeID.Value];
            }
            set
            {
                // Null clears the stored ID and returns before the flag checks run.
                if (value == null)
                {
                    StatusKrankenstandStundeID = null;
                    return;
                }
                // Identical to the sick-day rule except that Stundenweise is required in place of
                // Tageweise. A day-only status is therefore ignored here even if it was accepted
                // for StatusKrankenstandTag.
                if (!value.GleichzeitigMitStundStatMoeglich && value.Stundenweise && value.StundenWerdenAngerechnet && value.NichtLeistungszeit
                    && !value.TrainingZuteilungEmpfehlen && !value.ReduziertUrlaubsanspruch)
                    StatusKrankenstandStundeID = value.ID;
            }
        }


        /// <summary>
        /// Status der hier eingetragen ist wird anstatt der Normalsdstunden verwendet.
        /// Das heißt wenn zb status Kranktag an einem Tag geplant wird an dem der MA noch keine Einteilung hat
        /// dann wird an diesem Tag zusätzlich zum geplanten Status der hier eingetragene Krankenstandsstatus verwendet
        /// </summary>
        [Browsable(false)]
        public int? KrankenstandAnUngeplantemTagID { get; set; }
        /// <summary>
        /// Nullable. It holds the status used for sickness on a day that has no planned credited
        /// assignment.
        /// </summary>
        [Category("Organisatorisch / Krankenstand")]
        [DisplayName("Krank-Tag Unverplant Status")]
        [Description("Krankenstand an einem Tag ohne geplante angerechnete Einteilungen (wie Zeitausgleich).")]
        [NotMapped]
        [TypeConverter(typeof(EinteilungStatusNichtLeistungszeitOnlyConverter))]
        public BOEinteilungStatus? KrankenstandAnUngeplantemTag
        {
            get
            {

                // As with the other nullable status settings, no ID gives null.
                if (!KrankenstandAnUngeplantemTagID.HasValue) return null;
                return Program.Stamm.Statusse[KrankenstandAnUngeplantemTagID.Value];
            }
            set
            {
                // Assigning null resets the setting to unconfigured.
                if (value == null)
                {
                    KrankenstandAnUngeplantemTagID = null;
                    return;
                }
                // Looser than the sick-day rule: StundenWerdenAngerechnet is not tested, so a
                // credited or an uncredited day-wise non-working status is accepted, as long as it
                // does not coexist with hourly statuses, recommend training or reduce the leave
                // entitlement.
                if (!value.GleichzeitigMitStundStatMoeglich && value.Tageweise && value.NichtLeistungszeit
                    && !value.TrainingZuteilungEmpfehlen && !value.ReduziertUrlaubsanspruch)
                    KrankenstandAnUngeplantemTagID = value.ID;
            }
        }

        /// <summary>
        /// Getter only, so the grid cannot change it. The holiday status is derived from the status
        /// flags, not stored.
        /// </summary>
        [Category("Standard Vorlagen")]
        [DisplayName("Feiertag")]
        [Description("Tag-Status. Entweder werden Normalstunden angerechnet oder es ist ein Platzhalter für stundengenaue Feiertagserfassung.")]
        [NotMapped]
        public BOEinteilungStatus StatusFeiertag
        {
            get
            {
                // Only day-wise statuses are considered. OrderByDescending on the bool Aktiv puts
                // active statuses before inactive ones, and because LINQ ordering is stable, ties
                // keep the dictionary's order. The first with IstFeiertag wins, and null results
                // when none carries that flag.
                return Program.Stamm.Statusse.Values
                   .Where(x => x.Tageweise)
                   .OrderByDescending(x => x.Aktiv)
                   .FirstOrDefault(x => x.IstFeiertag);
            }
        }

        /// <summary>
        /// Getter only, recomputed on every read from the IstSuperWochenende flag.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Super-Wochenende")]
        [Country(CountryCodes.AT)]
        [Description("Einteilungstatus. Voraussetzung: Bezeichnung = Super-Wochenende §VI. " +
            "Status darf nur tagweise geplant werden, es dürfen gleichzeitig keine andere Stunden geplant werden. " +
            "Stunden dürfen nicht angerechnet werden. " +
            "Siehe: Andere Verteilung des arbeitsfreien Samstages laut Kollektivvertrag Handel §VI C 2.5.")]
        [NotMapped]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOEinteilungStatus>))]
        public BOEinteilungStatus? StatusSuperWochenende
        {
            get
            {
                // Unlike StatusFeiertag there is no Tageweise filter: any status flagged
                // IstSuperWochenende can be returned, with active ones preferred and null when
                // none is flagged.
                return Program.Stamm.Statusse.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstSuperWochenende);
            }
        }

        /// <summary>
        /// Derived like StatusSuperWochenende, from the IstReisezeitAktiv flag.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Reisezeit Aktiv")]
        [Country(CountryCodes.AT)]
        [Description("Einteilungstatus. Voraussetzung: Bezeichnung = Reisezeit Aktiv §20b")]
        [NotMapped]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public BOEinteilungStatus? StatusReisezeitAktiv
        {
            get
            {
                // Active statuses sort first, then the first one flagged IstReisezeitAktiv is
                // taken, or null if none is flagged.
                return Program.Stamm.Statusse.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstReisezeitAktiv);
            }
        }

        /// <summary>
        /// Derived from the IstReisezeitPassiv flag in the same way.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Reisezeit Passiv")]
        [Country(CountryCodes.AT)]
        [Description("Einteilungstatus. Voraussetzung: Bezeichnung = Reisezeit Passiv §20b")]
        [NotMapped]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public BOEinteilungStatus? StatusReisezeitPassiv
        {
            get
            {
                // Same selection rule as the other flag lookups: active first, first match, null
                // when absent.
                return Program.Stamm.Statusse.Values
                     .OrderByDescending(x => x.Aktiv)
                     .FirstOrDefault(x => x.IstReisezeitPassiv);
            }
        }

        /// <summary>
        /// Getter only. The employment type is found in Program.Stamm.Beschaeftigungstypen by its
        /// IstElternteilzeit flag, not by its name.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Elternteilzeit")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = Elternteilzeit § Ö. Siehe Beschäftigung nach § 15h oder §15i MSchG bzw. §8 oder §8a VKG")]
        [NotMapped]
        public BOBeschaeftigungstyp? Elternteilzeit
        {
            get
            {
                // Active employment types are ranked first, so an inactive type with the flag is
                // returned only if no active one carries it.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstElternteilzeit);
            }
        }

        /// <summary>
        /// Resolved from the IstLehrlingVolljaehrig flag of the employment types.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Lehre >= 18")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = 'Lehre >= 18 § BAG'. Siehe Beschäftigung nach Berufsausbildungsgesetz.")]
        [NotMapped]
        public BOBeschaeftigungstyp? LehreVolljaehrig
        {
            get
            {
                // Same ordering and first-match rule as Elternteilzeit. The result is null when no
                // type is flagged.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstLehrlingVolljaehrig);
            }
        }

        /// <summary>
        /// Resolved from the IstMinderjaehrigAlt flag.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Minderjährig >= 16")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = Jugend 16-17 § 2. Siehe § 2 KJBG")]
        [NotMapped]
        public BOBeschaeftigungstyp? IstMinderjaehrigAlt
        {
            get
            {
                // Active types are preferred, and the first flagged one is returned.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstMinderjaehrigAlt);
            }
        }

        /// <summary>
        /// Resolved from the IstMinderjaehrigJung flag.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Minderjährig < 16")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = Jugend < 16 § 2. Siehe § 2 KJBG")]
        [NotMapped]
        public BOBeschaeftigungstyp? IstMinderjaehrigJung
        {
            get
            {
                // Same rule: active first, first flagged match, otherwise null.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.IstMinderjaehrigJung);
            }

        }

        /// <summary>
        /// Resolved from the MSchGWerdendeMutter flag of the employment types.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Mutter werdend")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = Mutter werdend § MSchG")]
        [NotMapped]
        public BOBeschaeftigungstyp? MSchGWerdendeMutter
        {
            get
            {
                // Active types first, then the first one whose flag is set.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.MSchGWerdendeMutter);
            }

        }

        /// <summary>
        /// Resolved from the MSchGStillendeMutter flag.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Mutter stillend")]
        [Country(CountryCodes.AT)]
        [Description("Beschäftigungstyp. Voraussetzung: Bezeichnung = Mutter stillend § MSchG")]
        [NotMapped]
        public BOBeschaeftigungstyp? MSchGStillendeMutter
        {
            get
            {
                // Same selection as the other employment-type lookups. A database without such a
                // type yields null.
                return Program.Stamm.Beschaeftigungstypen.Values
                    .OrderByDescending(x => x.Aktiv)
                    .FirstOrDefault(x => x.MSchGStillendeMutter);
            }

        }

        /// <summary>
        /// Getter only, recomputed on every read by scanning master data, so it changes as soon as
        /// a branch or employee gets a German region.
        /// </summary>
        [Category("Deutsche Sonderheiten")]
        [DisplayName("Deutschland")]
        [Description("Wird daran erkannt, dass eine Filiale oder Mitarbeiter einer deutschen Region zugeordnet ist. (Kürzel beginnt mit 'DE')")]
        [Country(CountryCodes.DE)]
        [NotMapped]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool IstDeutschland
        {
            get
            {
                // Branches are checked first. The employee scan runs only if no branch region
                // reports IsDE.
                if (Program.Stamm.Filialen.Values.Any(x => x.Region.IsDE)) return true;
                if (Program.Stamm.Mitarbeiter.Values.Any(x => x.Region.IsDE)) return true;
                // False only when neither list holds an entry with a German region. IstDeutschland
                // and IstOesterreich can both be true in a database that spans both countries.
                return false;
            }
        }

        /// <summary>
        /// Getter only, and derived from region data like IstDeutschland.
        /// </summary>
        [Category("Österreich Sonderheiten")]
        [DisplayName("Österreich")]
        [Description("Wird daran erkannt, dass eine Filiale oder Mitarbeiter einer österreichischen Region zugeordnet ist. (Kürzel beginnt mit 'AT')")]
        [Country(CountryCodes.AT)]
        [NotMapped]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool IstOesterreich
        {
            get
            {
                // FirstOrDefault with a null check amounts to an existence test here. The found
                // objects themselves are not used.
                var f = Program.Stamm.Filialen.Values.FirstOrDefault(x => x.Region.IsAT);
                var m = Program.Stamm.Mitarbeiter.Values.FirstOrDefault(x => x.Region.IsAT);
                // Both scans above run in full before this comparison, so an Austrian branch does
                // not spare the employee scan.
                return f != null || m != null;
            }
        }

        /// <summary>
        /// Read-only in the grid and false by default. getUrlaubsantragDefault chooses between an
        /// hour-based and a day-based sentence about the leave account from this flag.
        /// </summary>
        [Category("Organisatorisch")]
        [DisplayName("Urlaub in Stunden")]
        [Description("Aus rechtlicher Sicht nicht mehr empfohlen.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [ReadOnly(true)]
        [Browsable(true)]
        public bool UrlaubInStunden { get; set; }

        /// <summary>
        /// By its description, Yes means one minute of leave planned by the hour already deducts a
        /// whole day from the leave entitlement.
        /// </summary>
        [Category("Organisatorisch")]
        [DisplayName("Urlaubkonsum nur in Tagen")]
        [Description("Urlaub sollte nur in Tagen eingeplant werden. Sollten Urlaub dennoch stundenweise eingeplant werden (zB wegen Mehrwochenrad), wird standardmäßig kein ganzer Urlaubstag abgezogen. Wenn dieses Feld auf 'Ja' gesetzt ist, wird immer ein ganzer Urlaubstag vom Urlaubsanspruch abgezogen, auch wenn nur eine Minute Urlaub eingeplant und vergütet wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Browsable(true)]
        public bool UrlaubKonsumImmerGanzerTag { get; set; }

#pragma warning disable
        [Browsable(false)]
        public int SuperadministratorID { get; set; }
#pragma warning restore
        /// <summary>
        /// Same ID-backed pattern as Personalverwalter. GUIErstelleStandardwerte makes the first
        /// employee of datenZentrum.Mitarbeiter both superadministrator and personnel
        /// administrator.
        /// </summary>
        [Category("Sicherheit")]
        [DisplayName("Superadministrator")]
        [Description("Er darf alles - Vorsicht!")]
        [NotMapped]
        public BOMitarbeiter Superadministrator
        {
            // Resolved from Program.Stamm.Mitarbeiter on every read. The setter stores just the
            // ID.
            get { return Program.Stamm.Mitarbeiter[SuperadministratorID]; }
            set { SuperadministratorID = value.ID; }
        }

        /// <summary>
        /// The initializer gives false, but GUIErstelleStandardwerte sets true, so a newly created
        /// database warns about secondary assignments at surcharge times.
        /// </summary>
        [Category("Kontrollfunktionen")]
        [DisplayName("Zuschlagszeiten meiden")]
        [Description("Einteilungen zu Zuschlagszeiten werden mit Warnung gekennzeichnet, wenn es sich nicht um ein 'Haupt'-Element handelt. zB: Verkauf zu Zuschlagszeiten ist OK; Reinigung zu Zuschlagszeiten nicht")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit { get; set; } = false;

        /// <summary>
        /// The initializer gives 0, GUIErstelleStandardwerte sets 15, and no Range attribute
        /// applies. By the description, 10 hours of sales with 10 € turnover give 1 € per hour,
        /// which is below that default of 15.
        /// </summary>
        [Category("Kontrollfunktionen")]
        [DisplayName("Stundenleistung Plausibilität")]
        [Description("Warnen wenn Plausibilitäts-Stundenleistung unterschritten wird.\nEmpfehlung: 10 €.\nzB: 10 Stunden Verkauf und Umsatz von 10 Euro -> 1 € Stundenleistung ist dubios wenig.")]
        public int WarnungBeiStundenleistungUnter { get; set; } = 0;
        
        /// <summary>
        /// HTML with the {0} name and {1} code placeholders that getFormularZeitstempelDefault
        /// writes. isEigenschaftenKomplett puts that default back when the value is null or empty.
        /// </summary>
        [Category("Formulare")]
        [Description("Format: HTML." +
                "\nPlatzhalter:" +
                "\n{0} = [Vorname] [Nachname]" +
                "\n{1} = [Zeiterfassungscode]")]
        [DisplayName("Zeitstempel Vereinbarung")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string FormularZeitstempel { get; set; }

        /// <summary>
        /// HTML without placeholders, generated by getUrlaubsantragDefault and restored by
        /// isEigenschaftenKomplett when it is null or empty.
        /// </summary>
        [Category("Formulare")]
        [Description("Format: HTML")]
        [DisplayName("Urlaubsantrag")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string FormularUrlaubsantrag { get; set; }

        /// <summary>
        /// muss darüber Bescheid wissen, dass wenn mehrere Vorgänge bei einem Übertrag (zB aus BO_Filiale)
        /// kommen, hier zwischendurch bleibt, obwohl mehrmals abgefragt wird! daher auch in appendzumlogbuch
        /// der letztverwendete Drucker bekannt sein muss!
        /// 
        /// wenn gewünscht, wird zuerst exportiert und dann gedruckt! objektauswirkungen! (bleibt auch gesetzt
        /// bis drucker immer gleich... dh einmal ja, dann immer ja...
        /// </summary>
        [Browsable(false)]
        public string DfUebertrag_DruckerVorauswahl { get; set; }
        /// <summary>
        /// Archiv beim nächsten DfUebertrag im Filialordner bereinigen?
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_ArchivBereinigen { get; set; }
        /// <summary>
        /// Soll Filiale jedesmal (eine mail pro filiale mit allen infos aller maitarbeiter) als Mail verschickt werden?
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_MF_AlsHTMLMailenProFiliale { get; set; }
        /// <summary>
        /// Soll Filiale jedesmal gedruckt werden?
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_MF_DruckenProFiliale { get; set; }
        /// <summary>
        /// auf korrekte anzahl an Druckaufträgen achten!
        /// </summary>
        [Browsable(false)]
        public int DfUebertrag_MG_AnzahlDruckauftraege { get; set; }
        /// <summary>
        /// Soll für einen Beginn eines neuen Jahres der Pool gutgeschrieben werden? (wird und darf nur beim Übertrag verwendet werden!
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_NeuenStandSpeichern { get; set; }
        /// <summary>
        /// auf korrekte anzahl an Druckaufträgen achten!
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_S_AnzahlDruckauftraege { get; set; }
        /// <summary>
        /// Hidden transfer option, false by default, so no performance sheet is printed during the
        /// hour transfer unless it is switched on.
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_S_LeistungsentwicklungsblattDruck { get; set; }
        /// <summary>
        /// Hidden transfer option, false by default, so performance sheets are not mailed to staff
        /// unless it is switched on.
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_S_LeistungsentwicklungsblattMailenAnMa { get; set; }
        /// <summary>
        /// wenn übertrag aktiv ist, muss eine (test)übertragsdatenrechnung mit vorjahres(kein schüttzahlresetjahr) vom letzten Übertrag berechnet werden und   mit eingefügt werden
        /// </summary>
        [Browsable(false)]
        public bool DfUebertrag_S_LeistungsentwicklungsblattVorjahresdaten { get; set; }
        /// <summary>
        /// The only transfer option of this group shown in the grid. It defaults to false, so
        /// timesheets are not mailed to staff unless it is switched on.
        /// </summary>
        [Category("Stundenübertrag")]
        [DisplayName("Stundenblätter mailen")]
        [Description("An Mitarbeiter (privat)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DfUebertrag_S_MailAnBetroffenen { get; set; }
        /// <summary>
        /// Hidden, and set to 1 by GUIErstelleStandardwerte.
        /// </summary>
        [Browsable(false)]
        public int DfUebertrag_T_AnzahlDruckauftraege { get; set; }
      
        /// <summary>
        /// Hidden day-plan option, false by default.
        /// </summary>
        [Browsable(false)]
        public bool DfTageseinteilung_Abteilungsansicht { get; set; }

        #region Datenbankklasse überschreiben

        /// <summary>
        /// The group name under which the datenbankKlasse base class files this record.
        /// </summary>
        public override string GruppenName => "Einstellungen";

        /// <summary>
        /// The table that holds this record's row.
        /// </summary>
        public override string TabellenName => "tbl_stamm2_einstellungen";

        [Browsable(false)]
        public BOEinstellungen Self => this;


        /// <summary>
        /// Points the base class at the container this record belongs to. GUIErstelleStandardwerte
        /// adds new records to the same datenZentrum.Einstellungen.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Einstellungen;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds one settings object with the defaults below and saves it through datenZentrum.
        /// Mail settings are copied from mailInfo, the first employee becomes personnel
        /// administrator and superadministrator, and the first view mode becomes all three default
        /// views. The form texts come from the static generator and from this instance's
        /// getUrlaubsantragDefault, so the leave form reflects the calling instance's
        /// UrlaubInStunden and the regions in Program.Stamm, not the new object's values.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region,
                        bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum,
                        Parameter.SMTPMailZugangsdaten mailInfo)
        {
            // A list of one element, because the container's save method takes a range.
            var einstellungen = new List<BOEinstellungen>();
                einstellungen.Add(
                    
                new BOEinstellungen
                {

                    ConnectionStringHiltes = string.Empty,
                    DatenbankzugriffErlauben = true,
                    DatenbankzugriffZuletztGesperrt = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    Personalverwalter = datenZentrum.Mitarbeiter.ErstesElement,
                    Superadministrator = datenZentrum.Mitarbeiter.ErstesElement,
                    UmsaetzeAktuellBis = DateTime.Now.Date,
                    HiltesImportUmsatzOnProgrammstart = false,
                    AbsenderMail = mailInfo.AbsenderMail,
                    AntwortMail = mailInfo.AntwortMail,
                    MailHost = mailInfo.MailHost,
                    MailPasswort = mailInfo.MailPasswort,
                    MailPort = mailInfo.MailPort,
                    MailSsl = mailInfo.MailSsl,
                    MailUser = mailInfo.MailUser,
                    DatabaseBackupPfad = $@"C:\Data\DbBackups\dbs_manualy\{datenZentrum.DBName}.bak",
                    Importordner = string.Empty,
                    WarnungBeiStundenleistungUnter = 15,
                    WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit = true,
                    StatusKrankmeldung = datenZentrum.Statusse.get(new FilterByAll<BOEinteilungStatus>()).Values.FirstOrDefault(boes =>
                    {
                        // This lambda tests three flags, but the assignment then passes through
                        // the StatusKrankmeldung setter, which also requires NichtLeistungszeit
                        // and not Stundenweise. A status found here that lacks those leaves
                        // StatusKrankmeldungID at 0.
                        return
                            boes.GleichzeitigMitStundStatMoeglich
                            && boes.Tageweise
                            && !boes.StundenWerdenAngerechnet;
                    }),
                    KritischeAnzahlAnUeberstundenwochen = 1,
                    NormaleWochenstundenanzahl = 38.5m,
                    PraemienFaktor = 0,
                    StandardAnsichtPlanungPAM = datenZentrum.Plantoolansichtmodi.ErstesElement,
                    StandardAnsichtStundenblattPAM = datenZentrum.Plantoolansichtmodi.ErstesElement,
                    StandardAnsichtWerIstGeradeDaPAM = datenZentrum.Plantoolansichtmodi.ErstesElement,
                    NetzwerkpfadDatenarchivierung = string.Empty,
                    BenchmarkAnwensenheitsFaktor = 0.8m,
                    BenchmarkFremdMaKostenProzHauptstatus = 14,
                    BenchmarkFremdMaKostenProzMiscstatus = 6,
                    AutoLogoutInterval = 13,
                    WawiProhandelAbfrage = string.Empty,
                    WawiHoeltlAbfrage = string.Empty,

                    DfUebertrag_T_AnzahlDruckauftraege = 1,
                    DfUebertrag_ArchivBereinigen = false,
                    DfUebertrag_S_AnzahlDruckauftraege = true,
                    DfUebertrag_S_LeistungsentwicklungsblattDruck = false,
                    DfUebertrag_NeuenStandSpeichern = true,
                    DfUebertrag_MG_AnzahlDruckauftraege = 1,
                    DfUebertrag_MF_DruckenProFiliale = false,
                    DfUebertrag_S_LeistungsentwicklungsblattMailenAnMa = false,
                    DfUebertrag_S_LeistungsentwicklungsblattVorjahresdaten = false,
                    DfUebertrag_S_MailAnBetroffenen = false,
                    DfUebertrag_MF_AlsHTMLMailenProFiliale = false,
                    DfTageseinteilung_Abteilungsansicht = false,
                    DfUebertrag_DruckerVorauswahl = string.Empty,
                    KrankmeldungenAnVorgesetzten = false,
                    MehrereUmsatzquellen = false,
                    PraemieMonatlich = false,
                    BenchmarkTeileProBon = 2,
                    BenchmarkStundenleistung = 140,
                    FormularZeitstempel = getFormularZeitstempelDefault(),
                    UrlaubInStunden = false,
                    FormularUrlaubsantrag = getUrlaubsantragDefault(),
                    LizenzNummer = 111,
                    Ellemex2GoAktiviert = false,
                    MobilerEinsatzplanAktiviert = true,

                    AbsenderMailAnzeigeName = datenZentrum.DBName + " Ellemex"
                    }
            );
            // Adds the new record to the datenZentrum settings container in the same call that
            // creates it in the database.
            datenZentrum.Einstellungen.AddRangeInklInDBNeuAnlegen(einstellungen);
        }

        /// <summary>
        /// erstellt den Standardtext für die Zeitstempel Vereinbarung
        /// </summary>
        public static string getFormularZeitstempelDefault()
        {
            // Passed as the page title to the HTML wrapper at the end.
            string formularueberschrift = "Zeitstempel Vereinbarung";

            // Collects the body markup. The head and body frame are added later by
            // SurroundBodyContentHtml5_Utf8.
            StringBuilder d = new StringBuilder();
            // The using scope around each AppendLine lets the Tag object enclose the appended line
            // in the named element.
            using (new Tag(d, "h1"))
                d.AppendLine("Übergabe Code für Zeiterfassung");

            using (new Tag(d, "p"))
                d.AppendLine("1. Ich bestätige den Erhalt meines Codes für die Zeiterfassung.");

            using (new Tag(d, "p"))
                d.AppendLine("2. Mit dem Code melde ich mich vor Arbeitsbeginn bei der Zeiterfassung an und nach Arbeitsende wieder ab.");

            using (new Tag(d, "p"))
                d.AppendLine("3. Zu Beginn einer Pause melde ich mich bei der Zeiterfassung ab und nach deren Ende wieder an.");

            using (new Tag(d, "p"))
                d.AppendLine("4. Ich melde mich immer nur persönlich an und ab.");

            // A non-breaking space keeps the otherwise empty paragraph as visible spacing before
            // the signature line.
            using (new Tag(d, "p"))
                d.AppendLine("&nbsp;");

            // A dashed paragraph serving as the line to sign on.
            using (new Tag(d, "p"))
                d.AppendLine("------------------------------------------------");

            // Placeholder {0}, which by the FormularZeitstempel description stands for first and
            // last name.
            using (new Tag(d, "p"))
                d.AppendLine("{0}");

            using (new Tag(d, "p"))
                d.AppendLine("&nbsp;");

            // Written as raw markup rather than through Tag. The %ZeiterfassungsCodeBildPfad%
            // token stays literal in the src attribute for later substitution.
            d.AppendLine("<img  src=\"%ZeiterfassungsCodeBildPfad%\" style=\"display: block; margin: 3px auto; border: 2px solid black; padding: 5px;\">");


            // Attribute text is passed along with the element name, so the opening div carries the
            // centering style. The content is placeholder {1}, the time-recording code.
            using (new Tag(d, "div style=\"text-align: center;\""))
                d.AppendLine("{1}");


            // Wraps the body in a complete HTML5 UTF-8 document with the title above and the size
            // value from sizes.Schriftgroesse15.
            return SurroundBodyContentHtml5_Utf8(d.ToString(), false, formularueberschrift, sizes.Schriftgroesse15);
        }

        /// <summary>
        /// An instance method because it reads UrlaubInStunden, IstOesterreich and IstDeutschland.
        /// Unlike the stamp form, it writes the html, head and body frame itself and returns the
        /// markup without a wrapper.
        /// </summary>
        public string getUrlaubsantragDefault()
        {
            StringBuilder d = new StringBuilder();
            using (new Tag(d, "html lang=\"de\""))
            {
                using (new Tag(d, "head"))
                {
                    // The charset meta tag is written raw inside head, before the title.
                    d.AppendLine("<meta charset=\"utf-8\"/>");
                    using (new Tag(d, "title"))
                        d.AppendLine("Urlaubs-/Zeitausgleichsantrag");
                }

                using (new Tag(d, "body style=\"font-size: large;\""))
                {
                    // Two h1 headings follow one after the other, a short title and the full form
                    // name.
                    using (new Tag(d, "h1"))
                        d.AppendLine("Freizeitantrag");


                    using (new Tag(d, "h1"))
                        d.AppendLine("Urlaubs- bzw. Zeitausgleichsantrag");

                    // Dotted lines give blanks to fill in on paper for name and date.
                    using (new Tag(d, "p"))
                        d.AppendLine("Name: ............................................");

                    using (new Tag(d, "p"))
                        d.AppendLine("Antragsdatum: ......................................");


                    // Blank for the number of working days, counted Monday to Saturday.
                    using (new Tag(d, "p"))
                        d.AppendLine("Über mein ausdrückliches Verlangen möchte ich ........ Werktage (Mo-Sa)");

                    using (new Tag(d, "p"))
                        d.AppendLine("ab (inkl) ................ bis (inkl) ................ frei haben durch Einlösung von (nur eines ankreuzen)");

                    // The two choices are printed as paragraphs starting with O, meant to be
                    // ticked by hand.
                    using (new Tag(d, "p"))
                        d.AppendLine("O Anspruch Zeitausgleich (Zuerst Plusstunden abbauen, dann erst Urlaubsanspruch)");


                    using (new Tag(d, "p"))
                        d.AppendLine("O Offenen Urlaubsanspruch");

                    // Ordered list of the legal notes and account rules. Which country notes
                    // appear depends on the detected regions.
                    using (new Tag(d, "ol"))
                    {
                        // The Austrian note is shown unless the data is German-only. Cases: only
                        // Austrian regions gives the Austrian note alone, only German regions
                        // gives the German note alone, and both or neither gives both notes.
                        if (IstOesterreich || !IstDeutschland)
                        {
                            using (new Tag(d, "li"))
                                d.AppendLine("Mir ist bekannt, dass auf Grund der Bestimmung des österreichischen Urlaubsgesetzes (§ 4(3)) der Urlaub nur in maximal zwei Teilen verbraucht werden kann, wobei ein Teil mindestens sechs Werktage betragen muss.");
                        }
                        // The mirror condition: the German note is left out only when the data is
                        // Austrian-only.
                        if (IstDeutschland || !IstOesterreich)
                        {
                            using (new Tag(d, "li"))
                                d.AppendLine("Mir ist bekannt, dass auf Grund der Bestimmung des deutschen Bundesurlaubsgesetzes (§ 7(2)) der Urlaub grundsätzlich im Ganzen verbraucht werden muss. Bei einer Teilung in Ausnahmefällen, muss einer der Urlaubsteile mindestens zwölf aufeinanderfolgende Werktage umfassen.");
                        }
                        using (new Tag(d, "li"))
                            d.AppendLine("Ich nehme die Rechtslage zur Kenntnis. Sollte mein Antrag nicht gesetzeskonform sein, bin ich mit der Abweichung, die meinem Wunsch entspricht, ausdrücklich einverstanden.");

                        using (new Tag(d, "li"))
                            d.AppendLine("Meinem Zeitkonto werden für Urlaubstage in diesem Zeitraum die Stunden laut Arbeitsvereinbarung (siehe Verteilung der regelmäßigen Wochenarbeitszeit) gutgeschrieben.");

                        // The using covers the whole if/else, so exactly one of the two sentences
                        // lands inside this list item.
                        using (new Tag(d, "li"))
                            if (UrlaubInStunden)
                                d.AppendLine("Mein Urlaubskonto wird um jene Stunden reduziert, die auf meinem Zeitkonto für den Urlaub gutgeschrieben werden.");
                            else
                                d.AppendLine("Mein Urlaubskonto wird um jene Tage reduziert, die laut Arbeitsvereinbarung eine Arbeitszeit hinterlegt haben.");
                    }

                    using (new Tag(d, "p"))
                        d.AppendLine("&nbsp;");

                    using (new Tag(d, "p"))
                        d.AppendLine("------------------------------------------------");

                    using (new Tag(d, "p"))
                        d.AppendLine("Ort, Unterschrift des Dienstnehmers");

                }
            }
            // Returns the finished document, with no further wrapping.
            return d.ToString();
        }

        /// <summary>
        /// Gates the editor behind the EinstellungenAendern permission. Without it the method
        /// returns before base.GUIEditieren runs.
        /// </summary>
        public override void GUIEditieren(object sender, EventArgs e)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, "Einstellungen editieren"))
                return;

            base.GUIEditieren(sender, e);
        }
        #endregion


        /// <summary>
        /// Stored as entered. No EmailAddress attribute checks this field.
        /// </summary>
        [Category("Mails")]
        [Description("Alle ausgehenden Mails werden zusätzlich via CC an diese Mail-Adresse gesendet. Dies ermöglicht einen Überblick über ausgegangene Mails.")]
        [DisplayName("CC Empfänger")]
        public string MailCCEmpfaenger { get; set; }

        /// <summary>
        /// GUIErstelleStandardwerte sets it to the database name followed by a fixed suffix.
        /// </summary>
        [Category("Mails")]
        [Description("Name der Absender angezeigt wird.")]
        [DisplayName("Absender-Name")]
        public string AbsenderMailAnzeigeName { get; set; }

        /// <summary>
        /// Copied from mailInfo when the defaults are created.
        /// </summary>
        [Category("Mails")]
        [Description("Ermöglicht, dass Antworten auf ausgehende Mails an die richtige Person gesendet werden.")]
        [DisplayName("Antwort Mail")]
        public string AntwortMail { get; set; }

        /// <summary>
        /// Hidden from the grid, with an EmailAddress attribute. GUIErstelleStandardwerte copies it
        /// from mailInfo.
        /// </summary>
        [Browsable(false)]
        [Category("Mails")]
        [Description("Absende Mailadresse - muss über angegebenen Mailhost versenden dürfen")]
        [DisplayName("Absender-Mail")]
        [EmailAddress]
        public string AbsenderMail { get; set; }

        /// <summary>
        /// Visible but read-only in the grid, so the host is set by the defaults rather than by the
        /// user.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(true)]
        [Category("Mails")]
        [Description("Mailversender")]
        [DisplayName("Smtp Host")]
        public string MailHost { get; set; }

        /// <summary>
        /// Hidden. By the description, 0 means no explicit port.
        /// </summary>
        [Browsable(false)]
        [Category("Mails")]
        [Description("Mailversender Port (0 wenn keine Portangabe nötig)")]
        [DisplayName("Smtp Port")]
        public int MailPort { get; set; }

        /// <summary>
        /// Visible but read-only, filled from mailInfo. By the description it is empty when no
        /// login is needed.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(true)]
        [Category("Mails")]
        [Description("Mailversender Benutzername (leer wenn nicht erforderlich)")]
        [DisplayName("Smtp User")]
        public string MailUser { get; set; }

        /// <summary>
        /// Hidden. PasswordPropertyText makes a property grid mask the value if the property is
        /// shown.
        /// </summary>
        [Browsable(false)]
        [Category("Mails")]
        [Description("Mailversender Passwort (leer wenn nicht erforderlich) " +
            "Achtung! Passwort wird als Klartext in Datenbank gespeichert")]
        [DisplayName("Smtp Passwort")]
        [PasswordPropertyText(true)]
        public string MailPasswort { get; set; }

        /// <summary>
        /// DefaultValue(true) only tells the grid what the reset value is and when to show the
        /// value as changed. It does not initialise the property, which is filled from mailInfo.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        [Category("Mails")]
        [Description("Mailversender erfordert Verschlüsselung (Standard: Ja)")]
        [DisplayName("Smtp SSL")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool MailSsl { get; set; }

        /// <summary>
        /// Editable. GUIErstelleStandardwerte starts it at today's date with the time of day cut
        /// off.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [Category("Umsatz-Import")]
        [Description("Gibt an ab wann Umsätze importiert werden sollen")]
        [DisplayName("Umsätze aktuell bis")]
        public DateTime UmsaetzeAktuellBis { get; set; }

        /// <summary>
        /// False by default in GUIErstelleStandardwerte.
        /// </summary>
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Category("Umsatz-Import")]
        [DisplayName("1. Mehrere Umsatzquellen")]
        [Description("Gibt an ob Umsätze aus mehreren Quellen (zB unterschiedliche Warenwirtschaften) importiert werden")]
        public bool MehrereUmsatzquellen { get; set; }

        #region DB-Connectionstrings
        /// <summary>
        /// Edited through a connection-string editor and empty by default. isEigenschaftenKomplett
        /// reads it to decide whether the parameter checks on WawiFashion3000Abfrage apply.
        /// </summary>
        [Editor(typeof(ConnectionStringEditor<Tools.SimpleSqlConnnStringBuilder>), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Umsatz-Import")]
        [DisplayName("3.2. SQL Server Verbindung")]
        [Description("SQL Connection String zur zentralen Datenbank von Fashion 3000/4000 oder Fee 10")]
        public string ConnectionStringHiltes { get; set; }

        /// <summary>
        /// Default empty. isEigenschaftenKomplett runs no checks on this query.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage über Daten aus der Warenwirtschaft." +
            "\nMuss folgende Spalten enthalten:" +
            "\nLocalDate -> Datum" +
            "\nEmployee -> Mitarbeiter#" +
            "\nAgency -> Filial#" +
            "\nTurnover -> Umsatz in €" +
            "\nItems -> Teile" +
            "\nVouchers -> Bons" +
            "\nNewCustomers -> Neukunden" +
            "\nMuss Platzhalter für Quelle enthalten.\nImport erfolgt via Import-Ordner\nDateiname muss mit 'hoe' beginnen.")]
        [DisplayName("6. Höltl")]
        public string WawiHoeltlAbfrage { get; set; }

        /// <summary>
        /// isEigenschaftenKomplett rejects a non-empty value that lacks the table placeholder {0}.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage über Daten aus der Warenwirtschaft." +
            "\nMuss folgende Spalten enthalten:" +
            "\nLocalDate -> Datum" +
            "\nEmployee -> Mitarbeiter#" +
            "\nAgency -> Filial#" +
            "\nTurnover -> Umsatz in €" +
            "\nItems -> Teile" +
            "\nVouchers -> Bons" +
            "\nNewCustomers -> Neukunden" +
            "\nMuss Platzhalter für Quelle enthalten.\nImport erfolgt via Import-Ordner\nDateiname muss mit 'fee' beginnen.")]
        [DisplayName("5.1. Fee9")]
        public string WawiFeeAbfrage { get; set; }

        /// <summary>
        /// Unlike WawiFeeAbfrage, isEigenschaftenKomplett does not check this query for {0}.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage über Daten aus der Warenwirtschaft." +
            "\nMuss folgende Spalten enthalten:" +
            "\nLocalDate -> Datum" +
            "\nEmployee -> Mitarbeiter#" +
            "\nAgency -> Filial#" +
            "\nTurnover -> Umsatz in €" +
            "\nItems -> Teile" +
            "\nVouchers -> Bons" +
            "\nNewCustomers -> Neukunden" +
            "\nMuss Platzhalter für Quelle enthalten.\nImport erfolgt via Import-Ordner\nDateiname muss mit 'fee10' beginnen.")]
        [DisplayName("5.2. Fee10")]
        public string WawiFee10Abfrage { get; set; }

        /// <summary>
        /// Checked for {0} in isEigenschaftenKomplett. By its description it is the one query that
        /// may add department columns.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage über Daten aus der Warenwirtschaft." +
            "\nMuss folgende Spalten enthalten:" +
            "\nLocalDate -> Datum" +
            "\nEmployee -> Mitarbeiter#" +
            "\nAgency -> Filial#" +
            "\nTurnover -> Umsatz in €" +
            "\nItems -> Teile" +
            "\nVouchers -> Bons" +
            "\nNewCustomers -> Neukunden" +
            "\nKann folgende Spalten enthalten:" +
            "\nDepartment -> Abteilung#" +
            "\nDepartmentType -> Abteilungstyp#" +
            "\nMuss Platzhalter für Quelle enthalten.\nImport erfolgt via Import-Ordner\nDateiname muss mit 'pro' beginnen.")]
        [DisplayName("2. Prohandel")]
        public string WawiProhandelAbfrage { get; set; }

        /// <summary>
        /// Stored as entered. isEigenschaftenKomplett runs no checks on it.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage über Daten aus der Warenwirtschaft." +
            "\nMuss folgende Spalten enthalten:" +
            "\nLocalDate -> Datum" +
            "\nEmployee -> Mitarbeiter#" +
            "\nAgency -> Filial#" +
            "\nTurnover -> Umsatz in €" +
            "\nItems -> Teile" +
            "\nVouchers -> Bons" +
            "\nNewCustomers -> Neukunden" +
            "\nMuss Platzhalter für Quelle enthalten.\nImport erfolgt via Import-Ordner" +
            "\nDateiname muss mit 'fut' beginnen.")]
        [DisplayName("7. Futura")]
        public string WawiFuturaAbfrage { get; set; }

        [Category("Umsatz-Import")]
        [DisplayName("8.1. Advarics Url")]
        [Description("Muss mit 'https://' anfangen" +
            "\nund mit '?' aufhören." +
            "\nzB: https://firmenname.advarics.net/external/Sales?" +
            "\noder '$filter=' enthalten. zB: https://firmenname.advarics.net/external/Sales?$filter=StoreNo eq 0")]

        public string WawiAdvaricsUrlBase { get; set; }

        [Category("Umsatz-Import")]
        [DisplayName("8.2. Advarics Authentifizierung")]
        [Description("Langer Sicherheitsschlüssel")]
        public string WawiAdvaricsAuth { get; set; }

        /// <summary>
        /// By the description, true makes the cash-point number stand for the department-type
        /// number.
        /// </summary>
        [Category("Umsatz-Import")]
        [DisplayName("8.3. Kasse => Abteilung")]
        [Description("Kasse-Nr in Advarics entspricht der Abteilungstyp-Nr in Ellemex")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool Map_CashPoint_Abteilungstyp { get; set; }

        /// <summary>
        /// Read-only in the grid. isEigenschaftenKomplett requires both date parameters when it is
        /// not empty.
        /// </summary>
        [ReadOnly(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage die an die Warenwirtschaft für Umsatzimport geschickt wird."
                    + "\nMuss folgende Spalten enthalten:" +
                    "\nLocalDate -> Datum" +
                    "\nEmployee -> Mitarbeiter#" +
                    "\nAgency -> Filial#" +
                    "\nTurnover -> Umsatz in €" +
                    "\nItems -> Teile" +
                    "\nVouchers -> Bons" +
                    "\nNewCustomers -> Neukunden" +
                    "\nMuss folgende Parameter enthalten:" +
                    "\n@StartInkl ->Start ab inkl. hier" +
                    "\n@StopExkl ->Zeitpunkt zu dem bereits zu spät")]
        [DisplayName("4. RMS")]
        public string WawiRMSAbfrage { get; set; }

        /// <summary>
        /// The grid-facing, NotMapped form of WawiFashion3000Abfrage. It turns quote markers back
        /// into quotes for display and encodes them again on save.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [Category("Umsatz-Import")]
        [Description("Abfrage die an die Warenwirtschaft für Umsatzimport geschickt wird."
                    + "\nMuss folgende Spalten enthalten:" +
                    "\nLocalDate -> Datum" +
                    "\nEmployee -> Mitarbeiter#" +
                    "\nAgency -> Filial#" +
                    "\nTurnover -> Umsatz in €" +
                    "\nItems -> Teile" +
                    "\nVouchers -> Bons" +
                    "\nNewCustomers -> Neukunden" +
                    "\nMuss folgende Parameter enthalten:" +
                    "\n@StartInkl ->Start ab inkl. hier" +
                    "\n@StopExkl ->Zeitpunkt zu dem bereits zu spät")]
        [DisplayName("3.1. SQL (Fashion, Fee 10)")]
        [NotMapped]
        public string WawiFashion3000AbfrageQuotesEnabled
        {
            get
            {
                // Single quotes are kept in the database as the marker "$SINGLEQUOTE$" and
                // restored here, so the editor shows the query as written. Example:
                // "$SINGLEQUOTE$x$SINGLEQUOTE$" is shown as 'x'. A null WawiFashion3000Abfrage
                // is shown as an empty query.
                return (WawiFashion3000Abfrage ?? string.Empty).Replace("$SINGLEQUOTE$", "'");
            }
            set
            {
                // Every single quote is stored as the marker. For example, WHERE a='x' becomes
                // WHERE a=$SINGLEQUOTE$x$SINGLEQUOTE$. A query that itself contains the marker
                // text comes back with a quote in its place after a round trip.
                WawiFashion3000Abfrage = value.Replace("'", "$SINGLEQUOTE$");
            }
        }

        [Browsable(false)]
        public string WawiFashion3000Abfrage { get; set; }

        /// <summary>
        /// False by default. By the description it does not affect files taken from the import
        /// folder.
        /// </summary>
        [Category("Schnittstellen")]
        [DisplayName("Autoimport")]
        [Description("Versuche neue Umsätze per pull aus der Wawi bei jedem Programmstart zu importieren (nicht von allen Wawi-Anbindungen unterstützt. Hat keine Auswirkungen auf Import aus Importordner)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool HiltesImportUmsatzOnProgrammstart { get; set; }

        #endregion

        /// <summary>
        /// Range 0 to 24 hours. GUIErstelleStandardwerte sets 13, and by the description 0 turns
        /// off the conversion of clock-in and clock-out stamps into attendance.
        /// </summary>
        [Category("Zeiterfassung")]
        [DisplayName("Automatisch Abmelden")]
        [Description("Ab wann soll davon ausgegangen werden, dass Abmeldung vergessen wurde? Angabe in Stunden.\n24 = Maximum\n0 = Umwandlung von Komme + Gehe-Zeitstempel in Anwesenheit deaktiviert")]
        [Range(0, 24, ErrorMessage = "muss zwischen 0 und 24 liegen")]
        public int AutoLogoutInterval { get; set; }

        /// <summary>
        /// The initializer sets false. GUIErstelleStandardwerte does not assign it.
        /// </summary>
        [Category("Einsatzplanung")]
        [DisplayName("Kurzfristiges hervorheben")]
        [Description("Wenn kurzfristig etwas geändert wird, diese Zeile hervorheben, bis das Planungsfenster geschlossen wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool KurzfristPlanungHervorheben { get; set; } = false;

        /// <summary>
        /// False by default in GUIErstelleStandardwerte.
        /// </summary>
        [DisplayName("Ellemex2go")]
        [Category("Schnittstellen")]
        [Description("Zugang kann für einzelne Mitarbeiter über die Stammdaten kostenpflichtig " +
            "freigeschalten werden. Derzeit noch in Entwicklung. Bitte sprechen Sie mit dem Ellemex Support wenn Sie " +
            "Interesse daran haben.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool Ellemex2GoAktiviert { get; set; }

        /// <summary>
        /// Hidden from the grid. GUIErstelleStandardwerte sets it to true.
        /// </summary>
        [DisplayName("Mobiler Einsatzplan")]
        [Category("Schnittstellen")]
        [Description("Nur verfügbar, wenn Datenbank von Ellemex GmbH gehostet wird im Standard Abo (Tarif laut Homepage)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Browsable(false)]
        public bool MobilerEinsatzplanAktiviert { get; set; }



        #region Einstellung erweiterteOptionen für Arbeitsvereinbarung

        /// <summary>
        /// isEigenschaftenKomplett refuses to turn this off while any working agreement still has
        /// IsPauschaliert set.
        /// </summary>
        [DisplayName("Erweiterte Optionen")]
        [Category("Arbeitsvereinbarungen")]
        [Description("Erweiterte Optionen sichtbar machen.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ArbeitsVereinbarungErweitert { get; set; }

        #endregion

        /// <summary>
        /// Hidden and getter only. The value is computed from the database name rather than stored.
        /// </summary>
        [DisplayName("Normalwochenstunden nicht überschreiten")]
        [Category("Plausibilitätsprüfung/Nichtleistung")]
        [Description("Warnen wenn Nichtleistung die wöchentliche Normalarbeitszeit überschreitet")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Browsable(false)]
        [NotMapped]
        public bool PlausibNichtleistNormwochenStd
        {
            get
            {
                // Plausibility check on non-work hours is off only for the database named
                // "nornezo" (case-insensitive); every other database has it on.
                return Program.Stamm.DBName.ToLower() != "nornezo";
            }
        }

        /// <summary>
        /// Repairs empty form texts, then builds the validation text: the base result followed by
        /// one appended message per failed check, so several problems are reported together. Checks
        /// that need datenZentrum run only when pChecksWithDbGetsAllowed is true and datenZentrum
        /// is not null.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            #region bei einer initialisierung (anderer Code) entstehen evtl. Spalten mit NULL (zB URLAUB_INTINDAY)

            // The refills change this object during validation, and they happen before the base
            // call, so the base check sees the regenerated text.
            if (string.IsNullOrEmpty(FormularUrlaubsantrag))
            {
                FormularUrlaubsantrag = getUrlaubsantragDefault();
            }

            // Same repair for the time-stamp form, using the static generator.
            if (string.IsNullOrEmpty(FormularZeitstempel))
            {
                FormularZeitstempel = getFormularZeitstempelDefault();
            }
            #endregion


            // The base result starts the message string. The checks below only append to it.
            string fehler = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            //evtl. vorhandene Vereinbarungen auf erweiterte Option, wenn diese wegfällt
            if (pChecksWithDbGetsAllowed && datenZentrum != null && !this.ArbeitsVereinbarungErweitert)
            {
                // FirstOrDefault finds one agreement that uses the extended option, and only that
                // one is named in the message, even if more exist.
                var vereinbErweitert = datenZentrum.Normalstunden.Values.FirstOrDefault(x => x.IsPauschaliert);

                // The date uses the :d format, the short date pattern of the current culture.
                if (vereinbErweitert != null)
                    fehler += $"Arbeitsvereinbarungen/Erweiterte Optionen kann " +
                        $"nicht auf 'Nein' gesetzt werden, solange erweiterte Optionen von " +
                        $"{vereinbErweitert.Mitarbeiter.ToStringUserReadable()} per " +
                        $"{vereinbErweitert.DatumStart:d} genutzt werden.";
            }

            // status krank tag explizit NICHT aktiv
            if (this.StatusKrankenstandTag != null)
            {
                // Checked again here because the ID property can be set directly, without the
                // setter's checks. A status that now allows hourly coexistence, is not day-wise,
                // is not credited or is working time produces the message.
                if (this.StatusKrankenstandTag.GleichzeitigMitStundStatMoeglich
                    || !this.StatusKrankenstandTag.Tageweise
                    || !this.StatusKrankenstandTag.StundenWerdenAngerechnet
                    || this.StatusKrankenstandTag.Leistungszeit)
                {
                    fehler += "Ungültige Auswahl bei 'Krank-Tag Status' Anforderungen an den Status siehe Beschreibungsfeld bei Auswahl.\n";
                }
            }


            // The same recheck for the sick-hours status, with Stundenweise in place of Tageweise.
            if (this.StatusKrankenstandStunde != null)
            {
                if (this.StatusKrankenstandStunde.GleichzeitigMitStundStatMoeglich
                || !this.StatusKrankenstandStunde.Stundenweise
                || !this.StatusKrankenstandStunde.StundenWerdenAngerechnet
                || this.StatusKrankenstandStunde.Leistungszeit)
                {
                    fehler += "Ungültige Auswahl bei 'Krank-Stunden Status' Anforderungen an den Status siehe Beschreibungsfeld bei Auswahl.\n";
                }
            }

            // As in its setter, crediting is not tested here. Only the coexistence, day-wise and
            // working-time flags are checked.
            if (this.KrankenstandAnUngeplantemTag != null)
            {

                if (this.KrankenstandAnUngeplantemTag.GleichzeitigMitStundStatMoeglich
                || !this.KrankenstandAnUngeplantemTag.Tageweise
                || this.KrankenstandAnUngeplantemTag.Leistungszeit)
                {
                    fehler += "Ungültige Auswahl bei 'Krank-Tag Unverplant Status' Anforderungen an den Status siehe Beschreibungsfeld bei Auswahl.\n";
                }
            }

            // Skipped entirely when the URL is empty, so leaving it blank is valid.
            if (!string.IsNullOrEmpty(this.WawiAdvaricsUrlBase))
            {
                if (!this.WawiAdvaricsUrlBase.EndsWith("?") && !this.WawiAdvaricsUrlBase.Contains("$filter="))
                    fehler += "Die Advarics Url muss mit '?' enden oder '$filter=' enthalten\n";

                if (!this.WawiAdvaricsUrlBase.ToLower().StartsWith("https://"))
                    fehler += "Die Advarics Url muss mit 'https://' beginnen\n";
            }

            // Spaces are removed and the text is lowered before the search, so "DSN = x" counts as
            // containing dsn= and the parameter checks on this query are skipped.
            if (!string.IsNullOrEmpty(this.WawiFashion3000Abfrage) &&
                    !this.ConnectionStringHiltes.ToLower().Replace(" ", "").Contains("dsn="))
            {
                // The two parameter checks are separate, so a query missing both gets two
                // messages.
                if (!this.WawiFashion3000Abfrage.Contains("@StartInkl"))
                    fehler += "Die Umsatz-Abfrage an die Wawi-DB muss den Parameter '@StartInkl' enthalten\n";

                if (!this.WawiFashion3000Abfrage.Contains("@StopExkl"))
                    fehler += "Die Umsatz-Abfrage an die Wawi-DB muss den Parameter '@StopExkl' enthalten\n";
            }

            // Checked the same way as the SQL query, but without the dsn= exception.
            if (!string.IsNullOrEmpty(this.WawiRMSAbfrage))
            {
                if (!this.WawiRMSAbfrage.Contains("@StartInkl"))
                    fehler += "Die Umsatz-Abfrage an die Wawi-DB muss den Parameter '@StartInkl' enthalten\n";

                if (!this.WawiRMSAbfrage.Contains("@StopExkl"))
                    fehler += "Die Umsatz-Abfrage an die Wawi-DB muss den Parameter '@StopExkl' enthalten\n";
            }

            // Both the Fee and the Prohandel query must name their table through the {0}
            // placeholder. The Fee10, Höltl and Futura queries are not checked.
            if (!string.IsNullOrEmpty(this.WawiFeeAbfrage) &&
                    !this.WawiFeeAbfrage.Contains("{0}"))
                fehler += "Die Umsatz-Abfrage an die Wawi-DB muss einen Platzhalter für die Tabelle angeben: '{0}'\n";


            if (!string.IsNullOrEmpty(this.WawiProhandelAbfrage) &&
                    !this.WawiProhandelAbfrage.Contains("{0}"))
                fehler += "Die Umsatz-Abfrage an die Wawi-DB muss einen Platzhalter für die Tabelle angeben: '{0}'\n";


            // The combined message text: the base result followed by every appended message.
            return fehler;
        }

        /// <summary>
        /// A constant, usable in attributes and switch labels.
        /// </summary>
        public const string bezeichnungZeiterfassungUser = "Zeiterfassung";
        /// <summary>
        /// The lowered copy is computed once at type initialisation with the current culture, so
        /// comparisons need not lower the constant again.
        /// </summary>
        public static readonly string bezeichnungZeiterfassungUserLowered = bezeichnungZeiterfassungUser.ToLower();

        #endregion

    }
}
