/*
 * Checks master data for inconsistencies and offers quick fixes. The two Autokorrektur_ methods
 * run only if the current user may change master data. They ask whether to set a target or actual
 * hours-performance value for one employee or for every active main-status employee with a value
 * of 0, prompt for the number, and write the changed records in one batch. The two
 * GetStammdatenInvalide_ methods build lists of Inplausibilitaet entries for super-weekend
 * settings and for age- and law-related employment types; each entry carries a fix action that
 * checks the permission again when it runs and then opens an editor. The last method filters
 * employees by a flag on their normal-hours entry for a given day.
 */
using Cliver;
using Message = Cliver.Message;
using Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools.Database;
using System.Data.SqlClient;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Sets PraemieStundenleistungMinExkl on today's normal-hours entry, either of m alone or
        /// of m plus every employee matched by the filter below.
        /// </summary>
        static void Autokorrektur_SollStundenleistung0ObwohlHauptstatus(BOMitarbeiter m)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen
                    .StammdatenAendern))
            {
                // The filter and the update both use the normal-hours entry for today's date. Only
                // entries with status saved and a target of 0 are collected, so already modified
                // or invalid entries are not offered for the bulk change.
                var ml_ = Program.Stamm.Mitarbeiter.Values
                    .Where(x => x.Aktiv
                    && x.Standardstatus.Hauptstatus
                    && x.GetNormalStundenEintragFuerTag(DateTime.Now.Date).DatenbankStatus == BOStatus.saved
                    && x.GetNormalStundenEintragFuerTag(DateTime.Now.Date).PraemieStundenleistungMinExkl == 0).ToList();
                // m is added even when it does not pass the filter, so the list is never empty and
                // the "only m" choice always has its employee; when m is the only entry, no
                // question is asked.
                if (!ml_.Contains(m))
                    ml_.Add(m);
                ParameterZahl p;
                // The choice dialog appears only when there is someone besides m. Example: m plus
                // 3 matches gives a count of 4 and the button text "Alle 4".
                if (ml_.Count > 1)
                {
                    var r = Message.Ask($"Ändern für {m.ToStringUserReadable()} oder alle {ml_.Count} Mitarbeiter, die keine Soll-Stundenleistung hinterlegt haben?\nAlle:\n{string.Join("\n", ml_.Select(x => x.ToStringUserReadable()).ToArray())}", 0, "Nur " + m.ToStringUserReadable(), $"Alle {ml_.Count}");
                    // A result of 0 narrows the list to m alone, -1 leaves without any change, and
                    // any other result keeps the full list.
                    if (r == 0)
                        ml_ = new List<BOMitarbeiter>() { m };
                    else if (r == -1)
                        return;
                }
                // The number dialog is pre-filled with the server benchmark value; a null result
                // ends the method with nothing written.
                p = (ParameterZahl)AktionParameters.ShowDialog(new ParameterZahl { Zahl = Program.ConfigServer.BenchmarkStundenleistung }, "Soll-Stundenleistung", $"Soll-Stundenleistung bearbeiten");
                if (p != null)
                {
                    // Zero and negative values are rejected with a message and nothing is stored.
                    if (p.Zahl > 0)
                    {
                        var nsl = new List<BONormalstunden>();
                        foreach (var m_ in ml_)
                        {
                            // The entry is fetched again for today's date and changed in place;
                            // each entry is marked geaendert and given the new value, and all of
                            // them go to InDBUpdaten in one call after the loop.
                            var ns = m_.GetNormalStundenEintragFuerTag(DateTime.Now.Date);
                            ns.DatenbankStatus = BOStatus.geaendert;
                            ns.PraemieStundenleistungMinExkl = p.Zahl;
                            nsl.Add(ns);
                        }
                        Program.Stamm.Normalstunden.InDBUpdaten(nsl);
                    }
                    else
                        MessageBox.Show("Zahl muss > 0 sein");
                }
            }
        }

        /// <summary>
        /// Same flow as the target variant above, but it works on the employee record itself: the
        /// filter reads IstStundenleistung of active main-status employees, and the new value is
        /// written to the BOMitarbeiter objects, which go to Mitarbeiter.InDBUpdaten.
        /// </summary>
        static void Autokorrektur_IstStundenleistung0ObwohlHauptstatus(BOMitarbeiter m)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen
                    .StammdatenAendern))
            {
                // Unlike the target variant, there is no check of DatenbankStatus here, so records
                // in any state that have 0 are offered.
                var ml_ = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.IstStundenleistung == 0 && x.Standardstatus.Hauptstatus).ToList();
                if (!ml_.Contains(m))
                    ml_.Add(m);
                ParameterZahl p;
                if (ml_.Count > 1)
                {
                    var r = Message.Ask($"Ändern für {m.ToStringUserReadable()} oder alle {ml_.Count} Mitarbeiter, die keine Ist-Stundenleistung hinterlegt haben?\nAlle:\n{string.Join("\n", ml_.Select(x => x.ToStringUserReadable()).ToArray())}", 0, "Nur " + m.ToStringUserReadable(), $"Alle {ml_.Count}");
                    if (r == 0)
                        ml_ = new List<BOMitarbeiter>() { m };
                    else if (r == -1)
                        return;
                }
                p = (ParameterZahl)AktionParameters.ShowDialog(new ParameterZahl { Zahl = Program.ConfigServer.BenchmarkStundenleistung }, "Ist-Stundenleistung", $"Ist-Stundenleistung bearbeiten");
                if (p != null)
                {
                    if (p.Zahl > 0)
                    {
                        // The employee objects themselves are marked geaendert and changed, and
                        // the same list is then passed to the update in one call.
                        foreach (var m_ in ml_)
                        {
                            m_.DatenbankStatus = BOStatus.geaendert;
                            m_.IstStundenleistung = p.Zahl;
                        }
                        Program.Stamm.Mitarbeiter.InDBUpdaten(ml_);
                    }
                    else
                        MessageBox.Show("Zahl muss > 0 sein");
                }
            }
        }

        /// <summary>
        /// Collects super-weekend problems among active employees. Which checks run depends on
        /// whether an active status with IstSuperWochenende exists. With such a status, it reports
        /// either that no employee uses it or the employees whose start month differs from the most
        /// common one, and then employees without a start month who meet the conditions further
        /// down. Without such a status, it makes one entry naming the first employee that has a
        /// start month.
        /// </summary>
        public static List<Inplausibilitaet> GetStammdatenInvalide_Superwochenenden()
        {
            var mL = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList();
            // Lazily filtered: employees with a start month above 0 count as having the
            // super-weekend setting, and the filter is evaluated again on each Count, Any or
            // Except below.
            var betroffeneMitarbeiter = mL
                .Where(x => x.SuperLangeWochenendeStartMonat > 0);
            // Only the first active super-weekend status is used, and s is also what the
            // status-related fix actions open.
            var s = Program.Stamm.Statusse.Values.FirstOrDefault(x => x.Aktiv && x.IstSuperWochenende);
            var il = new List<Inplausibilitaet>();
            if (s != null)
            {
                if (betroffeneMitarbeiter.Count() == 0)
                {
                    // A single general entry with no employee or department; its fix opens s in
                    // the master-data editor.
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = null,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = null,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Es gibt einen Status für Super-Wochenenden, aber es ist bei keinem Mitarbeiter aktiviert.",
                        Tipp = "In Stammdaten des Mitarbeiters das Feld '82 Super langes Wochenende Startmonat' ausfüllen, oder den nicht benötigten Status deaktivieren.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                Stammdatenverwaltung.OpenFormAndNavigateToObject(s, true);
                        }
                    });
                }
                else
                {
                    // Groups by start month and sorts by group size ascending, so Last() is the
                    // most common month. Example: five employees with month 1 and two with month 4
                    // give the order (4: 2), (1: 5); month 1 becomes the reference and the two
                    // with month 4 are reported. GroupBy keeps first-seen order and OrderBy is
                    // stable, so among equally large groups the one whose month first appears
                    // latest becomes the reference.
                    var mLPerMonatWe = betroffeneMitarbeiter.GroupBy(x => x.SuperLangeWochenendeStartMonat)
                        .OrderBy(x => x.Count());
                    // With a single group, all start months agree and nothing is reported.
                    if (mLPerMonatWe.Count() > 1)
                    {
                        // Every affected employee outside the reference group gets its own entry,
                        // and the fix opens that employee's editor.
                        foreach (var m in betroffeneMitarbeiter.Except(mLPerMonatWe.Last()))
                        {
                            il.Add(new Inplausibilitaet
                            {
                                Abteilung = m.Abteilung,
                                Datum = DateTime.Now.Date,
                                Mitarbeiter = m,
                                Gruppe = "Fehlerhafte Stammdaten",
                                Kritisch = false,
                                Wert = 0,
                                Detail = $"Bei {mLPerMonatWe.Last().Count()} Mitarbeitern startet Super-Wochenenden-Durchrechnungszeitraum am 1.{mLPerMonatWe.Last().Key}. Bei {m} jedoch schon am 1.{m.SuperLangeWochenendeStartMonat}.",
                                Tipp = "In Stammdaten des Mitarbeiters das Feld '72 Super langes Wochenende Startmonat' auf einheitlichen Wert setzen.",
                                Autokorrektur = () =>
                                {
                                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                        m.GUIEditieren(null, EventArgs.Empty);
                                }
                            });
                        }
                    }
                }
                // An employee without a start month is reported only when all of these hold:
                // Saturday hours above 0 and not equal to the weekly control number;
                // SamstageHintereinanderMax not 1; a type under working-time law; at least one
                // branch whose Saturday opening rules include one with IsOpenAfter(13) true; not
                // an Elternteilzeit type with a control number of 18 or less; wiegerne62 at least
                // 2; main status, or the config warning switched off; and at least one employee
                // with a start month sharing the same employment type.
                foreach (var m in mL.Where(x => x.SuperLangeWochenendeStartMonat <= 0).Where(x => x.NormalStundenAktuell.NormalzeitSamstag > 0 && x.SamstageHintereinanderMax != 1
                    && x.Beschaeftigungstyp.UnterliegtArbeitszeitrecht
                    && x.NormalStundenAktuell.NormalzeitSamstag != x.NormalStundenAktuell.WochenStundenKontrollzahl
                    && BOMitarbeiterZusatzabteilung.getMitarbeiterFilialenMitAnteil(x).Any(y => y.Key.OeffnungszeitenProxyNeu().Regeln.Where(z => z.Samstags).Any(z => new BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTag(z, Program.Stamm).IsOpenAfter(13)))
                    && !(x.NormalStundenAktuell.WochenStundenKontrollzahl <= 18 && x.Beschaeftigungstyp.IstElternteilzeit)
                    && ((int)x.wiegerne62) >= 2
                    && (x.Standardstatus.Hauptstatus || !Program.ConfigServer.WarnungBeiEinteilungNichtHauptstatusZuZuschlagszeit)
                    && betroffeneMitarbeiter.Any(y => y.Beschaeftigungstyp == x.Beschaeftigungstyp)
                    )
                    )
                {
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = m,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"{m} hat kein Startmonat für das superlange Wochenenden Jahr hinterlegt. Andere mit Beschäftigungstyp '{m.Beschaeftigungstyp.Bezeichnung}' jedoch schon.",
                        Tipp = "In Stammdaten des Mitarbeiters das Feld '72 Super langes Wochenende Startmonat' ausfüllen, oder Normalstunden am Samstag auf 0 setzen, oder Wochentagspräferenz für Samstagnachmittag heruntersetzen.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                m.GUIEditieren(null, EventArgs.Empty);
                        }
                    });
                }
            }
            else
            {
                // Without a super-weekend status, only one entry is made, naming the first
                // employee with a start month, even if several have one.
                if (betroffeneMitarbeiter.Count() > 0)
                {
                    var m = betroffeneMitarbeiter.FirstOrDefault();
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = m?.Abteilung,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = m,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Es gibt keinen Status für Super-Wochenenden, aber Anspruch ist bei {m} aktiviert.",
                        Tipp = "In Stammdaten des Mitarbeiters das Feld '72 Super langes Wochenende Startmonat' zurücksetzen, oder den benötigten Status anlegen/aktivieren.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                Stammdatenverwaltung.OpenFormAndNavigateToObject(s, true);
                        }
                    });
                }
            }
            return il;
        }

        /// <summary>
        /// Checks employee ages against the employment types for minors, and checks that the
        /// special law-related employment types exist. Entries for a missing type have no employee,
        /// and their fix opens an editor on a standard template for that type; per-employee entries
        /// open the employee's editor.
        /// </summary>
        public static List<Inplausibilitaet> GetStammdatenInvalide_Oesterreich()
        {
            var il = new List<Inplausibilitaet>();
            // Active employees aged 18 or older who still have either minor type.
            foreach (var m in Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && (x.Beschaeftigungstyp.IstMinderjaehrigJung || x.Beschaeftigungstyp.IstMinderjaehrigAlt)
                && x.Alter >= 18
                )
                )
            {
                il.Add(new Inplausibilitaet
                {
                    Abteilung = m.Abteilung,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = m,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Mitarbeiter '{m.ToStringUserReadable()}' ist {m.Alter} Jahre alt und beschäftigt als {m.Beschaeftigungstyp}",
                    Tipp = "In Stammdaten des Mitarbeiters einen anderen Beschäftigungstyp auswählen.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            m.GUIEditieren(null, EventArgs.Empty);
                    }
                });
            }
            // Active employees selected by IsBetweenII(16, 17) whose type is not
            // IstMinderjaehrigAlt. Example: a 17-year-old with the IstMinderjaehrigJung type is
            // reported here, not in the loop above.
            var minderjaehrige16bis17 = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.Alter.IsBetweenII(16, 17) && !x.Beschaeftigungstyp.IstMinderjaehrigAlt);
            if (minderjaehrige16bis17.Count() > 0)
            {
                // The check for a missing type runs only when such employees exist, and it looks
                // at all employment types without filtering on an active flag.
                if (!Program.Stamm.Beschaeftigungstypen.Values.Any(x => x.IstMinderjaehrigAlt))
                {
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = null,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = null,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Es gibt keine Beschäftigungsgruppe für Rechtslage von 16-17 Jährigen.",
                        Tipp = "In Stammdaten entsprechende Beschäftigungsgruppe anlegen. Wenn gerade nicht benötigt, auf inaktiv setzen.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                BOBeschaeftigungstyp.StandardVorlage_MinderjaehrigAlt().GUIEditieren(null, EventArgs.Empty);
                        }
                    }
                    );
                }
                // Each such employee is listed as well, whether or not the type was missing.
                foreach (var m in minderjaehrige16bis17)
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = m,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Mitarbeiter '{m.ToStringUserReadable()}' ist {m.Alter} Jahre alt und beschäftigt als {m.Beschaeftigungstyp}",
                        Tipp = "In Stammdaten des Mitarbeiters einen anderen Beschäftigungstyp auswählen.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                m.GUIEditieren(null, EventArgs.Empty);
                        }
                    });
            }
            // Any active employee under 16 whose type is not IstMinderjaehrigJung; the condition
            // has no lower age bound. Example: a 15-year-old with the IstMinderjaehrigAlt type
            // lands here.
            var minderjaehrigen_14bis15 = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.Alter < 16 && !x.Beschaeftigungstyp.IstMinderjaehrigJung);
            if (minderjaehrigen_14bis15.Count() > 0)
            {
                if (!Program.Stamm.Beschaeftigungstypen.Values.Any(x => x.IstMinderjaehrigJung))
                {
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = null,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = null,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Es gibt keine Beschäftigungsgruppe für Rechtslage von < 16 Jährigen.",
                        Tipp = "In Stammdaten entsprechende Beschäftigungsgruppe anlegen. Wenn gerade nicht benötigt, auf inaktiv setzen.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                BOBeschaeftigungstyp.StandardVorlage_MinderjaehrigJung().GUIEditieren(null, EventArgs.Empty);
                        }
                    }
                    );
                }
                foreach (var m in minderjaehrigen_14bis15)
                {
                    il.Add(new Inplausibilitaet
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = m,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Mitarbeiter '{m.ToStringUserReadable()}' ist {m.Alter} Jahre alt und beschäftigt als {m.Beschaeftigungstyp}",
                        Tipp = "In Stammdaten des Mitarbeiters einen anderen Beschäftigungstyp auswählen.",
                        Autokorrektur = () =>
                        {
                            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                m.GUIEditieren(null, EventArgs.Empty);
                        }
                    });
                }
            }
            // The checks for Elternteilzeit, nursing mothers and expecting mothers always run,
            // whatever the employees are, and each adds at most one entry when no employment type
            // has the flag.
            if (!Program.Stamm.Beschaeftigungstypen.Values.Any(x => x.IstElternteilzeit))
            {
                il.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Es gibt keine Beschäftigungsgruppe für Rechtslage Elternteilzeit (werden zB an Samstagen besonders behandelt).",
                    Tipp = "In Stammdaten entsprechende Beschäftigungsgruppe anlegen. Wenn gerade nicht benötigt, auf inaktiv setzen.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            BOBeschaeftigungstyp.StandardVorlage_Elternteilzeit().GUIEditieren(null, EventArgs.Empty);
                    }
                });
            }
            if (!Program.Stamm.Beschaeftigungstypen.Values.Any(x => x.MSchGStillendeMutter))
            {
                il.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Es gibt keine Beschäftigungsgruppe für Rechtslage stillende Mutter (werden zB Bei Nachtarbeit anders behandelt).",
                    Tipp = "In Stammdaten entsprechende Beschäftigungsgruppe anlegen. Wenn gerade nicht benötigt, auf inaktiv setzen.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            BOBeschaeftigungstyp.StandardVorlage_StillendeMutter().GUIEditieren(null, EventArgs.Empty);
                    }
                });
            }
            if (!Program.Stamm.Beschaeftigungstypen.Values.Any(x => x.MSchGWerdendeMutter))
            {
                il.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Es gibt keine Beschäftigungsgruppe für Rechtslage werdende Mutter (werden zB Bei Nachtarbeit anders behandelt).",
                    Tipp = "In Stammdaten entsprechende Beschäftigungsgruppe anlegen. Wenn gerade nicht benötigt, auf inaktiv setzen.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            BOBeschaeftigungstyp.StandardVorlage_WerdendeMutter().GUIEditieren(null, EventArgs.Empty);
                    }
                });
            }
            return il;
        }

        /// <summary>
        /// Returns the employees of mL whose normal-hours entry for day d has
        /// isMonatsStundenFixDubiosWStd set, in the order of mL.
        /// </summary>
        public static List<BOMitarbeiter> GetMitarbeiterMitMonatstundenGleichWochenstunden(List<BOMitarbeiter> mL, DateTime d) => mL.Where(x => x.GetNormalStundenEintragFuerTag(d).isMonatsStundenFixDubiosWStd).ToList();
    }
}
