/*
 * Finds implausible staff allocations and returns each finding as an Inplausibilitaet. Each
 * finding carries department, employee, date, a numeric value, a severity, a group label, a detail
 * text, a tip and an Autokorrektur action. GetKrankmeldungenOffen and GetEinteilungenKonfliktaer
 * only read the lists they receive, and their actions open the planning form at the affected day.
 * The two Fix methods recompute hour allocations dated after each employee's PlusMinusKorrDatum.
 * When any are flagged, they execute one ModifyAllocation command over the flagged originals, then
 * attach a second command per entry as its correction. The nested parameter class holds the
 * options shown in a property grid, grouped by numbered categories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Liefert alle Mitarbeiter zurück die unplausibel eingeteilt wurden und Feiertage nicht eingesetzt wurden oder andere Beschäftigungsrechtliche Anforderungen nicht passen.
    /// </summary>
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Reports each day allocation whose Status equals the configured sick-note status, with
        /// Wert set to the employee's normal hours for that date. An input without matches yields
        /// an empty list.
        /// </summary>
        public static List<Inplausibilitaet> GetKrankmeldungenOffen(List<BOEinteilungMitarbeiterTag> aL)
        {
            var liste = new List<Inplausibilitaet>();
            // The configured status is read inside the filter, so the check compares against
            // whatever Program.ConfigServer holds when the method runs.
            foreach (var e in aL.Where(x=>x.Status == Program.ConfigServer.StatusKrankmeldung))
            {
                liste.Add(new Inplausibilitaet()
                {
                    Abteilung = e.Mitarbeiter.Abteilung,
                    Datum = e.Datum,
                    Mitarbeiter = e.Mitarbeiter,
                    Wert = e.Mitarbeiter.GetNormalStundenFuerTag(e.Datum),
                    Kritisch = true,
                    Gruppe = "Offene Krankmeldungen",
                    Detail = "Krankmeldung wurde noch nicht in einen Krankenstand umbewandelt",
                    Tipp = "Prüfen ob Krankmeldung nicht versehentlich eingetragen wurde und in der Tagesplanung Krankenstand hinterlegen oder einfach Krankmeldung löschen",
                    Autokorrektur = new Action(() =>
                    {
                        // Each action captures its own foreach variable, so every entry navigates
                        // to its own date and department rather than to the last one in the loop.
                        Forms.Einsatzplanung.OpenFormAndNavigateToPlan(e.Datum, e.Mitarbeiter.Abteilung);
                    }),
                });
            }
            return liste;
        }

        /// <summary>
        /// Checks every employee in mL for three kinds of conflict per date: several day
        /// allocations, a single day allocation whose status forbids parallel hour allocations
        /// while hour allocations exist, and overlapping hour allocations. Allocations of employees
        /// that are not in mL are never examined.
        /// </summary>
        public static List<Inplausibilitaet> GetEinteilungenKonfliktaer(List<BOEinteilungMitarbeiterTag> aL, List<BOEinteilungMitarbeiterStunde> eL, IEnumerable<BOMitarbeiter> mL)
        {
            var liste = new List<Inplausibilitaet>();
            // Both lookups are keyed by employee; indexing a lookup with a key that has no entries
            // yields an empty sequence, so employees without allocations pass through without
            // error.
            var einteilungenMitarbeiterTagGruppe = aL.ToLookup(x => x.Mitarbeiter);
            var einteilungenMitarbeiterStundeGruppe = eL.ToLookup(x => x.Mitarbeiter);

            foreach (var k in mL)
            {
                // Per employee, the allocations are regrouped by Datum, so each group below holds
                // the allocations of one date.
                var einteilungenMitarbeiterTagGruppeMitarbeiter = einteilungenMitarbeiterTagGruppe[k].ToLookup(x => x.Datum);
                var einteilungenMitarbeiterStundeGruppeMitarbeiter = einteilungenMitarbeiterStundeGruppe[k].ToLookup(x => x.Datum);
                foreach (var dMG in einteilungenMitarbeiterTagGruppeMitarbeiter) //Tageseinteilung
                {
                    BOEinteilungMitarbeiterTag first_metIt = dMG.First();
                    // Two or more day allocations on one date produce exactly one entry naming the
                    // first two; with three on the same date, the third is not named.
                    if (dMG.Count() > 1)
                    {
                        BOEinteilungMitarbeiterTag second_metIt = dMG.Skip(1).First();
                        liste.Add(new Inplausibilitaet()
                        {
                            Abteilung = first_metIt.Mitarbeiter.Abteilung,
                            Datum = first_metIt.Datum,
                            Mitarbeiter = first_metIt.Mitarbeiter,
                            Wert = 0,
                            Kritisch = true,
                            Gruppe = "Konfliktäre Einteilungen",
                            Detail = string.Format("{0} schneidet sich unerlaubterweise mit {1}", first_metIt.ToStringUserReadable(), second_metIt.ToStringUserReadable()),
                            Tipp = "Sollte nicht passieren. Bitte starten Sie Ellemex neu und versuchen Sie es erneut. Wenn Fehler bestehen bleibt informieren Sie bitte Ihren Ellemex-Supporter.",
                            Autokorrektur = new Action(() =>
                            {
                                Forms.Einsatzplanung.OpenFormAndNavigateToPlan(first_metIt.Datum, first_metIt.Mitarbeiter.Abteilung);
                            }),
                        });
                    }
                    else if (!first_metIt.Status.GleichzeitigMitStundStatMoeglich)
                    {
                        // Reached only with exactly one day allocation on the date. If its status
                        // does not allow simultaneous hour allocations, any hour allocation on
                        // that date is a conflict, and only the first one is reported for the
                        // whole date.
                        if (einteilungenMitarbeiterStundeGruppeMitarbeiter.Contains(dMG.Key))
                        {
                            var metet = einteilungenMitarbeiterStundeGruppeMitarbeiter[dMG.Key].First();
                            liste.Add(new Inplausibilitaet()
                            {
                                Abteilung = metet.Abteilung,
                                Datum = metet.Datum,
                                Mitarbeiter = metet.Mitarbeiter,
                                Wert = 0,
                                Kritisch = true,
                                Gruppe = "Konfliktäre Einteilungen",
                                Detail = string.Format("{0} schneidet sich unerlaubterweise mit Tageseinteilung", metet.ToStringUserReadable()),
                                Tipp = "Stundeneinteilung oder Tageseinteilung löschen. Sollte nicht passieren - lief beim bearbeiten von Statussen in den Stammdaten etwas schief? Bitte informieren Sie Ihren Ellemex-Supporter.",
                                Autokorrektur = new Action(() =>
                                {
                                    Forms.Einsatzplanung.OpenFormAndNavigateToPlan(metet.Datum, metet.Abteilung);
                                }),
                            });
                        }
                    }
                }
                foreach (var iR in einteilungenMitarbeiterStundeGruppeMitarbeiter) //Stundeneinteilungen
                {
                    // Sorting by Startzeit lets each allocation be compared only with its
                    // successor. Overlap means the earlier one stops strictly after the next one
                    // starts. Example: 08:00–12:00 followed by 11:00–14:00 is reported because
                    // 12:00 > 11:00, while 08:00–12:00 followed by 12:00–14:00 only touches and is
                    // not.
                    var meeta = iR.OrderBy(x => x.Startzeit).ToArray();
                    // Starting at 1 gives every iteration a predecessor; a date with a single hour
                    // allocation runs no iterations.
                    for (int i = 1; i < meeta.Length; i++)
                    {
                        var e1 = meeta[i - 1];
                        var e2 = meeta[i];
                        if (e1.Stopzeit > e2.Startzeit) //Unstimmigkeit
                        {
                            // Each overlapping neighbour pair yields its own entry, so a date with
                            // several overlaps is reported several times.
                            liste.Add(new Inplausibilitaet()
                            {
                                Abteilung = e1.Abteilung,
                                Datum = e1.Datum,
                                Mitarbeiter = e1.Mitarbeiter,
                                Wert = 0,
                                Kritisch = true,
                                Gruppe = "Konfliktäre Einteilungen",
                                Detail = string.Format("{0} schneidet sich unerlaubterweise mit {1}", e1.ToStringUserReadable(), e2.ToStringUserReadable()),
                                Tipp = "Sollte nicht passieren. Bitte starten Sie Ellemex neu und versuchen Sie es erneut. Wenn Fehler bestehen bleibt informieren Sie bitte Ihren Ellemex-Supporter.",
                                Autokorrektur = new Action(() =>
                                {
                                    Forms.Einsatzplanung.OpenFormAndNavigateToPlan(e1.Datum, e1.Abteilung);
                                }),
                            });
                        }
                    }
                }
            }
            // Entries follow the order of mL; within each employee, the day-allocation findings
            // come before the hour-allocation findings.
            return liste;
        }

        /// <summary>
        /// Kontrolliert die korrekte Anrechung von Stunden auf Zuschlagstypen. Wird bei Änderung von Stundenzuschlagstypen notwendig. Wird auch angewendet wenn es Einteilungen gibt, die um Mitternacht anfangen und Tags drauf festgelegt sind, sodass dann Korrekturzuschläge anfallen.
        /// </summary>
        /// <param name="eL"></param>
        /// <returns></returns>
        public static List<Inplausibilitaet> FixStundeneinteilungenAnrechnung(List<BOEinteilungMitarbeiterStunde> eL)
        {
            var liste = new List<Inplausibilitaet>();
            // Selects hour allocations dated after the employee's PlusMinusKorrDatum, recomputes
            // each one from its own fields with erzeugeEinteilungenNachUeberstundentyp, and keeps
            // those whose result differs. The first ToList fixes the recomputed parts, so the
            // comparison, the messages and the later corrections all use the same objects instead
            // of triggering a new recomputation. The final ToList fixes the filtered set before it
            // is enumerated twice below.
            var fehlerhafte = eL.Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).Select(x => new { Einteilung = x, NeuBerechnet = BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp(x.Mitarbeiter, x.Abteilung, x.Datum, x.Startzeit, x.Stopzeit, x.Status, x.Bestaetigt, Program.Stamm) }).ToList().Where(x => !FixStundeneinteilungenAnrechnungGleichheitspruefung(x.Einteilung, x.NeuBerechnet)).ToList();
            var args = new List<ModifyAllocation.Param>();
            foreach (var e in fehlerhafte) //Da einteilungen gesplittet werden können
            {
                args.Add(ModifyAllocation.ParamHour.createFromEinteilungStunde(e.Einteilung));
            }
            // Nothing is executed and nothing is reported when no allocation differs.
            if (args.Count > 0)
            {
                // The command is built from the flagged original allocations and run once. Its
                // outcome is only used for the failure prefix in each Detail.
                var command = new ModifyAllocation(args, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true };
                command.ausfuehren();
                foreach (var ee in fehlerhafte)
                {
                    // Wert is the recomputed credited hours minus the stored StundenWert. Example:
                    // a stored value of 4 recomputed into parts crediting 2 and 3 gives 5 − 4 = 1.
                    var diff = ee.NeuBerechnet.Sum(x => x.StundenAngerechnet) - ee.Einteilung.StundenWert;
                    // Entries are listed even if the command failed. In that case Detail starts
                    // with the failure notice, which is detected by a non-null Fehler or a Status
                    // other than ausgefuehrt. A single recomputed part is described with both
                    // surcharge types; several parts are described by their count.
                    liste.Add(new Inplausibilitaet()
                    {
                        Abteilung = ee.Einteilung.Abteilung,
                        Datum = ee.Einteilung.Datum,
                        Mitarbeiter = ee.Einteilung.Mitarbeiter,
                        Wert = diff,
                        Kritisch = false,
                        Gruppe = "Stundeneinteilungen nachrechnen",
                        Detail = (command.Fehler != null || command.Status != Aktion.aktionStatus.ausgefuehrt ? "Der Versuch folgende Korrekturen durchzuführen war leider nicht erfolgreich. Es sollte sich beim Laden ein Fenster mit einer genaueren Fehlermeldung geöffnet haben: " : string.Empty) +
                        (ee.NeuBerechnet.Count == 1 ? $"{diff} Zuschlagskorrektur bei {ee.Einteilung.ToStringUserReadable()} von {ee.Einteilung.StundenWert} ({ee.Einteilung.UeberstundenTyp.Bezeichnung}) auf {ee.NeuBerechnet.Sum(x => x.StundenAngerechnet)} ({ee.NeuBerechnet.First().UeberstundenTyp.Bezeichnung})" : $"{diff} Zuschlagskorrektur bei {ee.Einteilung.ToStringUserReadable()}. Einteilung wurde in {ee.NeuBerechnet.Count} Teile aufgeteilt und neu bewertet von {ee.Einteilung.StundenWert} auf {ee.NeuBerechnet.Sum(x => x.StundenAngerechnet)}."),
                        Tipp = "Sollte nur passieren nachdem Sie nachträglich Stundenzuschlagsregeln verändert haben. Wenden Sie Sich anderfalls bitte an Ihren Ellemex-Support.",
                        Autokorrektur = new Action(() =>
                        {
                            // The correction submits the recomputed parts captured when the check
                            // ran, not a fresh recomputation.
                            var cmd = new ModifyAllocation(ee.NeuBerechnet.Select(x => (ModifyAllocation.Param)ModifyAllocation.ParamHour.createFromEinteilungStunde(x)).ToList(), Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true };
                            // Recomputed parts whose ID is zero or greater are also listed for
                            // deletion in the same command.
                            cmd.AllocationsToDelete.AddRange(ee.NeuBerechnet.Where(x => x.ID >= 0));
                            cmd.ausfuehren();
                        }),
                    });
                }
            }
            return liste;
        }

        /// <summary>
        /// Kontrolliert die korrekte Zuordnung von Stundeneinteilungen zu Tageseinteilungen (Wenn Traktoren auf einem anderen Einsatzgebiet eingeführt wurden zb). Auch wenn ein Stundeneinteilung länger dauert als ein vollständiger Tag.
        /// </summary>
        public static List<Inplausibilitaet> FixStundeneinteilungenZuTageinteilungKonvertieren(List<BOEinteilungMitarbeiterStunde> eL)
        {
            var liste = new List<Inplausibilitaet>();
            // A TagessatzNotFoundException from anywhere in this block stops further processing.
            // Entries already added stay in the list, and one exception entry is appended.
            try
            {
                // Only hour allocations dated after PlusMinusKorrDatum whose status is Tageweise
                // are checked. Each is flagged when its StundenDauer reaches or exceeds the
                // duration returned by GetStundenDauerTageseinteilung. Example: a day duration of
                // 8 flags allocations of 8 and of 9, but not one of 7.5.
                var fehlerhafte = eL.Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum && x.Status.Tageweise).Select(x => new { Einteilung = x, NeuBerechnet = BOTagessatz.GetStundenDauerTageseinteilung(x.GetNormalstundeneintrag(), x.Status, x.Datum) }).ToList().Where(x => x.Einteilung.StundenDauer >= x.NeuBerechnet.StundenDauer).ToList();
                var args = new List<ModifyAllocation.Param>();
                foreach (var e in fehlerhafte)
                {
                    args.Add(ModifyAllocation.ParamHour.createFromEinteilungStunde(e.Einteilung));
                }
                if (args.Count > 0)
                {
                    // As in FixStundeneinteilungenAnrechnung, one command over the flagged
                    // originals runs before the entries are built, and its failure only changes
                    // the Detail prefix.
                    var command = new ModifyAllocation(args, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true };
                    command.ausfuehren();
                    foreach (var ee in fehlerhafte)
                    {
                        // Wert is the day duration minus the stored StundenWert; a duration of 8
                        // against a stored value of 9.5 gives −1.5.
                        var diff = ee.NeuBerechnet.StundenDauer - ee.Einteilung.StundenWert;
                        liste.Add(new Inplausibilitaet()
                        {
                            Abteilung = ee.Einteilung.Abteilung,
                            Datum = ee.Einteilung.Datum,
                            Mitarbeiter = ee.Einteilung.Mitarbeiter,
                            Wert = diff,
                            Kritisch = false,
                            Gruppe = "Stundeneinteilungen nachrechnen",
                            Detail = (command.Fehler != null || command.Status != Aktion.aktionStatus.ausgefuehrt ? "Der Versuch folgende Korrekturen durchzuführen war leider nicht erfolgreich. Es sollte sich beim Laden ein Fenster mit einer genaueren Fehlermeldung geöffnet haben: " : string.Empty) +
                            $"Stundeneinteilung {ee.Einteilung.ToStringUserReadable()} dauerte zu lange ({ee.Einteilung.StundenDauer}). Wurde in Tag-Einteilung umgewandelt ({ee.NeuBerechnet})",
                            Tipp = "Sollte nur passieren nachdem Sie nachträglich Stundenzuschlagsregeln verändert haben. Wenden Sie Sich anderfalls bitte an Ihren Ellemex-Support.",
                            Autokorrektur = new Action(() =>
                            {
                                // The correction plans a day entry with the hour entry's day and
                                // status and lists the hour entry for deletion as well.
                                var cmd = new ModifyAllocation(new ModifyAllocation.ParamDay(ee.Einteilung.Datum, ee.Einteilung.Mitarbeiter) { Status = ee.Einteilung.Status, Confirmed = ee.Einteilung.Bestaetigt }, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true };
                                // The allocation passed for deletion is the original hour
                                // allocation object captured when the check ran.
                                cmd.AllocationsToDelete.Add(ee.Einteilung);
                                cmd.ausfuehren();
                            }),
                        });
                    }
                }
            }
            catch (TagessatzNotFoundException ex)
            {
                // The appended entry carries no employee or department, so it is not tied to any
                // single allocation.
                liste.Add(GetInvalidByException(ex));
            }
            return liste;
        }

        /// <summary>
        /// Treats a recomputation as unchanged only when it yields exactly one part with the same
        /// UeberstundenTyp and StundenAngerechnet as the stored allocation; any split counts as
        /// changed. Expects at least one part, since First throws InvalidOperationException on an
        /// empty list.
        /// </summary>
        private static bool FixStundeneinteilungenAnrechnungGleichheitspruefung(BOEinteilungMitarbeiterStunde einteilung, List<BOEinteilungMitarbeiterStunde> neuBerechnet)
        {
            if (neuBerechnet.Count > 1) return false;
            var eNB = neuBerechnet.First();
            return (einteilung.UeberstundenTyp == eNB.UeberstundenTyp && einteilung.StundenAngerechnet == eNB.StundenAngerechnet);
        }

        /// <summary>
        /// Builds a critical entry dated with today's local date without time, carrying the
        /// exception message as Detail.
        /// </summary>
        private static Inplausibilitaet GetInvalidByException(TagessatzNotFoundException ex)
        {
            return new Inplausibilitaet()
            {
                Abteilung = null,
                Datum = DateTime.Now.Date,
                Mitarbeiter = null,
                Wert = 0,
                Kritisch = true,
                Gruppe = "Stundeneinteilungen nachrechnen",
                Detail = ex.Message,
                Tipp = "Bitte schnell beheben um Abstürze zu verhindern",
                Autokorrektur = new Action(() =>
                {
                    // The correction opens the master-data view at Tagessätze only for users with
                    // the StammdatenAendern permission; for all other users the action does
                    // nothing.
                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)) Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject("Tagessätze", false);
                }),
            };
        }

        [DefaultProperty("DatumStart")]
        public partial class ParameterDatenbankFehlerSuchen : IParameterValidierung
        {
            /// <summary>
            /// Each boolean option is displayed through BooleanconverterDE. Category, DisplayName
            /// and Description are the System.ComponentModel attributes a property grid reads to
            /// group, label and explain an option. The numeric category prefixes make the groups
            /// sort in numeric order when the grid sorts categories by name.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Kontrolliert ob Stammdaten konsistent sind oder logische Unstimmigkeiten enthalten sind")]
            [Category("1. Fehler in Datenbank")]
            [DisplayName("Fehlerhafte Stammdaten")]
            public bool GetStammdatenInvalide { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Kontrolliert nach, dass angerechnete Stunden bei Krankenstand etc. den Normalstunden des jeweiligen Tages entsprechen")]
            [Category("1. Fehler in Datenbank")]
            [DisplayName("Tageseinteilungen nachrechnen")]
            public bool FixTageseinteilungenAnrechnung { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Kontrolliert ob sich Tages- und Stundeneinteilungen unerlaubterweise überschneiden.")]
            [Category("1. Fehler in Datenbank")]
            [DisplayName("Konfliktäre Einteilungen")]
            public bool GetEinteilungenKonfliktaer { get; set; }

            /// <summary>
            /// Shares its name with the static FixStundeneinteilungenAnrechnung check in the outer
            /// class; because the property lives in the nested class, the two names do not clash.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Kontrolliert nach, dass bei Stundeneinteilungen die Zuschläge aufgrund der Lagerung richtig berechnet sind")]
            [Category("1. Fehler in Datenbank")]
            [DisplayName("Stundeneinteilungen nachrechnen")]
            public bool FixStundeneinteilungenAnrechnung { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("2. Aufräumen")]
            [Description("Eine Aufgabe macht normal nur Sinn wenn auch eine Einteilung vorliegt - Aufgaben ohne Einteilung werden gelöscht. Funktioniert nicht für Tage in der Zukunft.")]
            [DisplayName("Aufgaben bereinigen")]
            public bool FixAufgabenBereinigen { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("2. Aufräumen")]
            [Description("Stammdaten die auf absehbare Zeit nicht verwendet werden, sollten deaktiviert werden (für eine bessere Übersicht)")]
            [DisplayName("Stammdaten bereinigen")]
            public bool FixUnbenutzteStammdaten { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("2. Aufräumen")]
            [Description("Verbesserungsvorschläge basierend auf Erfahrungen oder Theorie")]
            [DisplayName("Verbesserungsvorschläge")]
            public bool FixVerbesserungsvorschlaege { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("2. Aufräumen")]
            [Description("Datenbankoptimierung. Stundeneinteilungen die aneinander anstoßen werden wenn möglich miteinander verschmolzen.")]
            [DisplayName("Einteilungen verschmelzen")]
            public bool FixEinteilungenKomprimieren { get; set; }

            /// <summary>
            /// Category 7 sorts after all other categories in this class, regardless of where the
            /// property is declared.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("7. Österreich")]
            [Description("Super lange Wochenenden sind alternative zur Schwarz-Weiß-Regelung. Mitarbeiter muss dabei innerhalb von 6 Monaten 5 verlängerte Wochenenden haben, siehe österreichische Regelung zur Samstagsarbeit")]
            [DisplayName("Super lange Wochenenden")]
            public bool GetSuperLangeWochenenden { get; set; }

            /// <summary>
            /// Shares its name with the static GetKrankmeldungenOffen check of the outer class.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Krankmeldungen müssen auf Krankenstand umgewandelt werden")]
            [DisplayName("Offene Krankmeldungen")]
            public bool GetKrankmeldungenOffen { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Verletzungen der Pausenpflicht - Arbeitsrechtlich problematisch")]
            [DisplayName("Fehlende Pausen")]
            public bool GetPausenFehlend { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Verletzungen der Ruhezeit - Arbeitsrechtlich problematisch - prüfen ob Ausnahme erlaubt")]
            [DisplayName("Zu kurze Ruhezeiten")]
            public bool GetRuhezeitZuKurz { get; set; }

            /// <summary>
            /// The two description parts are constants joined with a newline, so the grid shows the
            /// second sentence on its own line.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Mitarbeiter arbeiten in der Nacht" + "\n" + "In Österreich bei Lehrlingen arbeitsrechtlich problematisch")]
            [DisplayName("Unerlaubte Nachtarbeit")]
            public bool GetNachtarbeitUnerlaubt { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Mitarbeiter arbeiten zu viele Stunden in einer Woche - Arbeitsrechtlich problematisch")]
            [DisplayName("Unerlaubte Wochenstunden")]
            public bool GetWochenstundenUnerlaubt { get; set; }

            /// <summary>
            /// Placed among the 3.1 options, but the grid groups by Category, so it still appears
            /// under its own 3.2 heading.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.2 Kontrollieren Abgabenrecht")]
            [Description("Mitarbeiter arbeiten zu viele Stunden im Monat oder Jahr - Abgabenrechtlich problematisch")]
            [DisplayName("Unerlaubte Monats-/Jahresstunden")]
            public bool GetMonatsJahresStundenUnerlaubt { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Mitarbeiter arbeiten zu viele Stunden an einem Tag - Arbeitsrechtlich problematisch")]
            [DisplayName("Unerlaubte Tagstunden")]
            public bool GetTagstundenUnerlaubt { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("3.1 Kontrollieren Arbeitsrecht")]
            [Description("Mitarbeiter die an einem Feiertag keinen Feiertag hinterlegt haben.")]
            [DisplayName("Fehlende Feiertagseinteilungen")]
            public bool GetFeiertageFehlend { get; set; }

            /// <summary>
            /// The only non-boolean option here. It has no custom TypeConverter, so the grid edits
            /// it with the default integer conversion. Its Description embeds a line break through
            /// \r\n.
            /// </summary>
            [Category("3.3 Kontrollieren Datenschutz")]
            [Description("Ausgeschiedene Mitarbeiter können wegen Auswertungszwecken nicht gelöscht werden. Aus Datenschutzgründen, sollten ausgeschiedene Mitarbeiter anonymisiert werden, sobald keine Aufbewahrungspflichten mehr dagegen sprechen.\r\nzB AT: Anspruch auf Ausstellung eines Dienstzeugnisses nach § 1478 ABGB")]
            [DisplayName("Inaktive Mitarbeiter")]
            public int DatenschutzAusgeschiedeneMitarbeiterJahre { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Kontrolliert ob es unvollständige Stempelungen gab oder Abweichungen vom Plan")]
            [Category("4. Kontrollieren")]
            [DisplayName("Ungeklärte Zeitabweichungen")]
            public bool GetZeitabweichungenUngeklaert { get; set; }

            /// <summary>
            /// Together with GetZeitabweichungenUngeklaert, this forms category 4, which sorts
            /// between the 3.x groups and category 7.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("4. Kontrollieren")]
            [Description("Mitarbeiter arbeiten zu viele Stunden in einer Woche - Es fallen Zuschläge an")]
            [DisplayName("Zuschlagspflichtige Wochenstunden")]
            public bool GetWochenstundenZuschlagspflichtig { get; set; }
        }
    }
}
