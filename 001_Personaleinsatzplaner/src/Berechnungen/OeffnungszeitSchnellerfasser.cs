/*
 * Offers a quick-entry dialog for a branch's opening hours, where one Monday-to-Friday day and
 * Saturday are edited. The dialog is prefilled from the branch's defaults or from its existing
 * Monday and Saturday rules. After confirmation, Monday's times are copied to Tuesday through
 * Friday and the week is validated. The week is then turned into a rule collection in which
 * weekdays with identical times share one rule, and that collection is assigned to the branch and
 * saved. Unused active collections with the same designation are then deactivated, and a cleanup
 * check runs whose findings open a plausibility window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Personaleinsatzplaner.Berechnungen
{
    [DefaultProperty("MoBisFr")]
    public class OeffnungszeitSchnellerfasser : IParameterValidierung
    {
        [Description("Andere mit selber Bezeichnung, die nicht mehr verwendet wird, wird deaktiviert")]
        [MaxLength(30)]
        [MinLength(1)]
        public string Bezeichnung { get; set; }

        [ReadOnly(true)]
        public BOFiliale Filiale { get; set; }

        /// <summary>
        /// Reads and writes the Montag entry of Oeffnungszeiten directly, so Oeffnungszeiten must
        /// be set before this property is used; Tuesday to Friday only receive these times at the
        /// end of the dialog.
        /// </summary>
        [DisplayName("Mo-Fr"), RefreshProperties(RefreshProperties.Repaint)]
        public OeffnungszeitenTag MoBisFr
        {
            get { return this.Oeffnungszeiten.Montag; }
            set { this.Oeffnungszeiten.Montag = value; }
        }

        [Browsable(false)]
        public OeffnungszeitenWoche Oeffnungszeiten { get; set; }

        [DisplayName("Sa"), RefreshProperties(RefreshProperties.Repaint)]
        public OeffnungszeitenTag Sa
        {
            get { return this.Oeffnungszeiten.Samstag; }
            // Unlike MoBisFr, the setter keeps the existing Samstag object and copies the new
            // value into it through its string form.
            set { this.Oeffnungszeiten.Samstag.ParseFromString(value.ToString()); }
        }

        /// <summary>
        /// Magie: Schnellerfasser
        /// </summary>
        public static void GuiCreateOeffnungszeit(BOFiliale f)
        {
            // The default designation is the branch name, its ID in parentheses and January 1 of
            // the current year as a short date in brackets.
            OeffnungszeitSchnellerfasser param = new OeffnungszeitSchnellerfasser()
            {
                Oeffnungszeiten = new OeffnungszeitenWoche(),
                Filiale = f,
                Bezeichnung = string.Format("{0} ({1}) [{2:d}]", f.Bezeichnung, f.ID, new DateTime(DateTime.Now.Year, 1, 1)),
            };

            // Defaults split the day at 12: morning from the branch's standard start, afternoon
            // until its standard stop; an existing Monday rule overwrites them below.
            param.MoBisFr.AM.Start = f.EinteilungStartStandard;
            param.MoBisFr.AM.Stop = 12;
            param.MoBisFr.PM.Start = 12;
            param.MoBisFr.PM.Stop = f.EinteilungStopStandard;

            // Takes the first rule flagged for Monday; its first time entry becomes the morning
            // and its second the afternoon, and any further entries are ignored. With a single
            // entry the afternoon keeps its default.
            var existingMontag = f.OeffnungszeitenProxyNeu().Regeln.FirstOrDefault(x => x.Montags);
            if (existingMontag != null)
            {
                var oeffnungszeiten = Program.Stamm.Oeffnungszeiten.Values.Where(x => x.OeffnungszeitRegel == existingMontag).ToArray();

                if (oeffnungszeiten.Count() >= 1)
                {
                    param.MoBisFr.AM.Start = oeffnungszeiten[0].Startzeit;
                    param.MoBisFr.AM.Stop = oeffnungszeiten[0].Stopzeit;
                }
                if (oeffnungszeiten.Count() >= 2)
                {
                    param.MoBisFr.PM.Start = oeffnungszeiten[1].Startzeit;
                    param.MoBisFr.PM.Stop = oeffnungszeiten[1].Stopzeit;
                }
            }

            // Same lookup for Saturday; without such a rule Saturday keeps the values of the new
            // OeffnungszeitenWoche.
            var existingSa = f.OeffnungszeitenProxyNeu().Regeln.FirstOrDefault(x => x.Samstags);
            if (existingSa != null)
            {
                var oeffnungszeiten = Program.Stamm.Oeffnungszeiten.Values.Where(x => x.OeffnungszeitRegel == existingSa).ToArray();

                if (oeffnungszeiten.Count() >= 1)
                {
                    param.Sa.AM.Start = oeffnungszeiten[0].Startzeit;
                    param.Sa.AM.Stop = oeffnungszeiten[0].Stopzeit;
                }
                if (oeffnungszeiten.Count() >= 2)
                {
                    param.Sa.PM.Start = oeffnungszeiten[1].Startzeit;
                    param.Sa.PM.Stop = oeffnungszeiten[1].Stopzeit;
                }
            }


            // The dialog edits param in place; a null result means it was cancelled, and nothing
            // is saved.
            if (Forms.AktionParameters.ShowDialog(param, "Öffnungszeiten", "Schnellerfassung") == null)
                return; //null = canceled

            // Copying via the string form gives each weekday its own values instead of sharing the
            // Montag object.
            param.Oeffnungszeiten.Dienstag.ParseFromString(param.MoBisFr.ToString());
            param.Oeffnungszeiten.Mittwoch.ParseFromString(param.MoBisFr.ToString());
            param.Oeffnungszeiten.Donnerstag.ParseFromString(param.MoBisFr.ToString());
            param.Oeffnungszeiten.Freitag.ParseFromString(param.MoBisFr.ToString());

            var ow = param.Oeffnungszeiten;
            // A non-empty message means the week is invalid; returning here leaves the branch
            // unchanged.
            if (ow.isValid() != string.Empty)
            {
                System.Windows.Forms.MessageBox.Show(ow.isValid(), "Fehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return; //Validations-Fehler
            }

            //Darf nicht immer geschlossen sein!
            if (ow.Liste.Values.All(x => x.IrgendwannGeoeffnet == false))
            {
                // Reached when every day of the week is closed all day.
                System.Windows.Forms.MessageBox.Show("Es muss mindestens ein Tag geöffnet sein", "Fehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return; //Validations-Fehler
            }

            //Import
            f.OeffnungszeitenRegelSet = ConvertToOeffnungszeitenKomplex(ow, param.Bezeichnung);
            // Marking the branch as changed makes Speichern write the new collection assignment.
            f.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            f.Speichern();

            //vorhandene bereinigen
            var alleAktivenFilialen = Program.Stamm.Filialen.Values.Where(x => x.Aktiv);
            // Deactivates active collections with the new designation that no active branch
            // references. A collection still assigned to an active branch stays active.
            foreach (var cleanHip in Program.Stamm.OeffnungszeitRegelSammlungen.Values.Where(x => x.Bezeichnung == param.Bezeichnung && x.Aktiv && alleAktivenFilialen.All(z => z.OeffnungszeitenRegelSet != x)))
            {
                cleanHip.Aktiv = false;
                cleanHip.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                cleanHip.Speichern();
            }


            //Anschließende Prüfung
            List<Aktionen.Inplausibilitaet> problems = Aktionen.Aktion_Aufraeumen.FixUnbenutzteOeffnungszeiten(alleAktivenFilialen);
            // Problems returned by the cleanup appear in a plausibility window opened as a child
            // of the main window.
            if (problems.Any())
            {
                var hip = new Presentation.Forms.Plausibilitaetspruefung()
                {
                    MdiParent = Program.Hauptfenster,
                    Param = Presentation.Forms.Plausibilitaetspruefung.GetEmptyparam()
                };
                hip.DatenLaden(problems);
                hip.Show();
            }
        }

        /// <summary>
        /// An empty string means valid. The annotation check comes first, covering a Bezeichnung of
        /// 1 to 30 characters, and its message is returned alone. Only then is the week checked.
        /// </summary>
        public string isValid()
        {
            string valid = datenbankKlasse.ValidatePropertiesByAnnotations(this);
            if (!String.IsNullOrEmpty(valid))
                return valid;

            return Oeffnungszeiten.isValid();
        }

        /// <summary>
        /// The collection is saved before its rules are created, since each rule references it.
        /// Days with any opening are grouped by their string form, and each group becomes one rule
        /// with a flag per weekday. Example: Monday to Friday 8–12 and 13–18 plus Saturday 9–14
        /// give two rules, and a closed Sunday gets none.
        /// </summary>
        private static BOOeffnungszeitRegelSammlung ConvertToOeffnungszeitenKomplex(OeffnungszeitenWoche ow, string bezeichnung)
        {
            BOOeffnungszeitRegelSammlung s = new BOOeffnungszeitRegelSammlung() { Bezeichnung = bezeichnung };
            s.Speichern();

            foreach (var s2 in ow.Liste.Values.Where(x => x.IrgendwannGeoeffnet == true).GroupBy(x => x.ToString()))
            {
                var r = new BOOeffnungszeitRegel()
                {
                    Montags = s2.Any(x => x.Wochentag == DayOfWeek.Monday),
                    Dienstags = s2.Any(x => x.Wochentag == DayOfWeek.Tuesday),
                    Mittwochs = s2.Any(x => x.Wochentag == DayOfWeek.Wednesday),
                    Donnerstags = s2.Any(x => x.Wochentag == DayOfWeek.Thursday),
                    Freitags = s2.Any(x => x.Wochentag == DayOfWeek.Friday),
                    Samstags = s2.Any(x => x.Wochentag == DayOfWeek.Saturday),
                    Sonntags = s2.Any(x => x.Wochentag == DayOfWeek.Sunday),
                    Bezeichnung = OeffnungszeitenWoche.GroupWochentageToString(s2.Select(x => x.Wochentag).Distinct()),
                    Sammlung = s,
                    Feiertag = false
                };
                r.isEigenschaftenKomplett();
                r.Speichern();

                // A continuously open day yields one entry from morning start to evening stop.
                // Otherwise each half day with a positive duration yields its own entry, so a
                // closed morning produces only the afternoon entry.
                if (s2.First().DurchgehendGeoeffnet && s2.First().IrgendwannGeoeffnet)
                {
                    new BOOeffnungszeit()
                    {
                        OeffnungszeitRegel = r,
                        Startzeit = s2.First().StartMorgens,
                        Stopzeit = s2.First().StopAbends
                    }.Speichern();
                }
                else
                    foreach (var oeffnungszeitenHalbtage in new[] { s2.First().AM, s2.First().PM })
                    {
                        if (oeffnungszeitenHalbtage.Duration > 0)
                        {
                            new BOOeffnungszeit()
                            {
                                OeffnungszeitRegel = r,
                                Startzeit = oeffnungszeitenHalbtage.Start,
                                Stopzeit = oeffnungszeitenHalbtage.Stop
                            }.Speichern();
                        }
                    }
            }
            return s;
        }
    }
}
