/*
 * Decides whether a planning user may create or change a shift entry, or view data, and reports
 * the answer as text: an empty string (or null from isBerechtigtEinwand) means allowed, and any
 * other text is the reason shown to the user. An instance gathers all objections for one employee,
 * date, status and branch into a MultiCheck at construction. Each Check records whether a super
 * administrator may override it and whether an ordinary user with the needed right only has to
 * confirm. ContinueAfterAskUser turns such a list into a block, a silent pass or a confirmation
 * dialog, and a "continue always" answer is remembered for one minute in static fields shared by
 * the whole process.
 */
namespace Personaleinsatzplaner.Berechnungen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Every constructor funnels into the nine-parameter one, which stores the inputs and computes
    /// PositivChecks once, so later changes to the referenced objects are not reflected until a new
    /// instance is made.
    /// </summary>
    public class BerechtigungsCheck
    {
        /// <summary>
        /// Takes the logged-in user, the server configuration and the master data from Program. The
        /// date may be null, which skips the date-based checks. The derived tagesStatus is true
        /// only for a non-null status that is day-wise and not hour-wise, since
        /// !status.Stundenweise == true reads as (!Stundenweise) == true.
        /// </summary>
        public BerechtigungsCheck(BOMitarbeiter mitarbeiter, DateTime? datum, BOEinteilungStatus status, BOFiliale filiale, bool checkObAktuellAktiv)
            : this(Program.BenutzerAktuell, mitarbeiter, datum, status, filiale, checkObAktuellAktiv, (status != null && status.Tageweise && !status.Stundenweise == true), Program.ConfigServer, Program.Stamm)
        { }
        /// <summary>
        /// Uses the same Program defaults, but for an explicit planner and a required date.
        /// </summary>
        public BerechtigungsCheck(BOBenutzer planer, BOMitarbeiter mitarbeiter, DateTime datum, BOEinteilungStatus status, BOFiliale filiale, bool checkObAktuellAktiv)
            : this(planer, mitarbeiter, datum, status, filiale, checkObAktuellAktiv, (status != null && status.Tageweise && !status.Stundenweise == true), Program.ConfigServer, Program.Stamm)
        { }
        /// <summary>
        /// Takes settings and data centre explicitly, so the check can run against objects other
        /// than the Program-wide ones.
        /// </summary>
        public BerechtigungsCheck(BOBenutzer planer, BOMitarbeiter mitarbeiter, DateTime datum, BOEinteilungStatus status, BOFiliale filiale, bool checkObAktuellAktiv, BOEinstellungen einstellungen, DatenZentrum datenzentrum)
            : this(planer, mitarbeiter, datum, status, filiale, checkObAktuellAktiv, (status != null && status.Tageweise && !status.Stundenweise == true), einstellungen, datenzentrum)
        { }
        /// <summary>
        /// The planner must not be null, because GetPositivChecks always reads its user group
        /// through IsBerechtigtFilialeZuPlanen.
        /// </summary>
        public BerechtigungsCheck(BOBenutzer planer, BOMitarbeiter mitarbeiter, DateTime? datum, BOEinteilungStatus status, BOFiliale filiale, bool checkObAktuellAktiv, bool tagesStatus, BOEinstellungen einstellungen, DatenZentrum datenzentrum)
        {
            this.Mitarbeiter = mitarbeiter;
            this.Datum = datum;
            this.Status = status;
            this.TagesStatus = tagesStatus;

            this.Filiale = filiale;

            this.Planer = planer;
            this.AktuellAktivCheck = checkObAktuellAktiv;

            this.Einstellungen = einstellungen;

            this.Datenzentrum = datenzentrum;
            // Must run last, because GetPositivChecks reads every field assigned above.
            this.PositivChecks = GetPositivChecks();
        }

        /// <summary>
        /// Both mute times are static, so one "continue always" answer silences the matching dialog
        /// for every instance and caller until the time passes. Starting at the minimum date makes
        /// the dialog appear on first use.
        /// </summary>
        private static DateTime MutedSuperAdminWarningUntil = statischeVariablen.SUPPORTED_DATETIME_MIN;
        private static DateTime MutedBenutzerIstBerechtigtAberDennochFragenUntil = statischeVariablen.SUPPORTED_DATETIME_MIN;

        /// <summary>
        /// Builds the objection list: the employee and branch permission texts are computed first,
        /// then each rule that fails adds a Check. Without an employee only the branch text counts,
        /// and with neither employee nor branch the list stays empty.
        /// </summary>
        private MultiCheck GetPositivChecks()
        {
            MultiCheck ergebnis = new MultiCheck();

            // Empty means permitted. The employee check is skipped without an employee, since
            // IsBerechtigtMitarbeiterZuplanen throws on null.
            string mitarbeiterEinwand = Mitarbeiter != null ? IsBerechtigtMitarbeiterZuplanen(Planer, Mitarbeiter) : string.Empty;
            // Always evaluated, even for a null branch. That yields a "no branch given" text
            // unless the group's scope is all branches or none.
            string FilialenEinwand = IsBerechtigtFilialeZuPlanen(Planer, Filiale, Datenzentrum);

            // verhindern dass durch Zusätze ab verschiedenen Filialen von anderen Filialen aus geplant werden kann, wenn ma dort auch roter Anstatt gelbe ist bekommt, wird das alles von permanenten zu Korrektur (springen)
            if (string.IsNullOrEmpty(mitarbeiterEinwand) && !String.IsNullOrEmpty(FilialenEinwand) && TagesStatus && Mitarbeiter != null && Mitarbeiter.isUnterstellterVon(Planer.Mitarbeiter))
            {
                // Dropping the branch text here means a day-wise entry for a subordinate is judged
                // only by the employee permission.
                FilialenEinwand = string.Empty;
            }
            if (Mitarbeiter != null)
            {
                // Every Check in this method except the transfer check is created with (true,
                // false): a super administrator may continue, and any other user is blocked. The
                // inactive check runs only when the caller asked for it.
                if (AktuellAktivCheck && !Mitarbeiter.Aktiv)
                {
                    ergebnis.Add(new Check(Mitarbeiter.Bezeichnung + " ist momentan auf inaktiv gesetzt. Aktivieren Sie den Mitarbeiter in den Stammdaten, oder stellen Sie mit dem 'Austritt-Assistent' sicher, dass der Austritt vollständig erfasst wurde.", true, false));
                }
                // All three date rules need a date, so with a null date none of them is added.
                if (Datum != null)
                {
                    if (!Mitarbeiter.isNslAktiv(Datum.Value, Datenzentrum))
                    {
                        ergebnis.Add(new Check(string.Format("{0} ist am {1:d} nicht angestellt. Hinterlegen Sie in den Stammdaten beim Mitarbeiter eine aktive Arbeitsvereinbarung.", Mitarbeiter.Bezeichnung, Datum), true, false));
                    }
                    // A transfer date on or after the entry date means the day lies in the closed
                    // range. Here the ask flag comes from the group's AbgeschlossenesBearbeiten,
                    // so such a user is asked instead of blocked. The employee and date are
                    // carried along for the transfer reset offered in ContinueAfterAskUser.
                    if (Mitarbeiter.PlusMinusKorrDatum >= Datum)
                    {
                        ergebnis.Add(new Check(string.Format("Für {0} fand bereits ein Stundenübertrag per {1:d} statt.", Mitarbeiter.Bezeichnung, Mitarbeiter.PlusMinusKorrDatum), true, Planer.BenutzerGruppe.AbgeschlossenesBearbeiten, Check.CheckArt.ImAbgeschlossenenBereich, Mitarbeiter, Datum));
                    }
                    // Example: an entry ten days back with NachbearbeitungTage = 7 ends three days
                    // before today, so the objection is added. With 10, the sum equals today and
                    // passes.
                    if (Datum.Value.Date.AddDays(Planer.BenutzerGruppe.NachbearbeitungTage) < DateTime.Now.Date)
                    {
                        ergebnis.Add(new Check(string.Format("Die Benutzergruppe '{0}' erlaubt nur eine rückwirkende Bearbeitung bis von {1} Tagen.", Planer.BenutzerGruppe.Bezeichnung, Planer.BenutzerGruppe.NachbearbeitungTage), true, false));
                    }
                }
                // Objects to statuses that count as performance time but whose hours are not
                // credited.
                if (Status != null && !Status.StundenWerdenAngerechnet && Status.Leistungszeit)
                {
                    ergebnis.Add(new Check(Status.Bezeichnung + " betrifft Leistungs-Stunden, die nicht angerechnet werden.", true, false));
                }
                // For the sick-note and day-off-request statuses from the settings, the employee
                // and branch permission texts are ignored, while the checks above still apply.
                if (!(Status != null && (Status.ID == Einstellungen.StatusKrankmeldungID || Status.ID == Einstellungen.StatusBraucheFreiID)))
                {
                    if (!String.IsNullOrEmpty(mitarbeiterEinwand))
                    {
                        ergebnis.Add(new Check(mitarbeiterEinwand, true, false));
                    }
                    if (!String.IsNullOrEmpty(FilialenEinwand))
                    {
                        ergebnis.Add(new Check(FilialenEinwand, true, false));
                    }
                }
            }
            else if (Filiale != null)
            {
                // Branch-only case without an employee: only the branch permission matters.
                if (!String.IsNullOrEmpty(FilialenEinwand))
                {
                    ergebnis.Add(new Check(FilialenEinwand, true, false));
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Decides for a finished check list whether the action goes ahead, and an empty return
        /// means continue. A blocking objection is returned, and also shown as an error if msbox is
        /// set. If all objections are overridable, the user is asked unless the matching mute time
        /// is still running.
        /// </summary>
        public static string ContinueAfterAskUser(bool msbox, MultiCheck berechtigungsEinwand, BOBenutzer benutzer)
        {
            // An empty list needs no decision and falls through to the empty result.
            if (berechtigungsEinwand.Count > 0)
            {
                // Null or empty when every objection can be overridden by the given user.
                string einwand = isBerechtigtEinwand(berechtigungsEinwand, benutzer);
                if (!String.IsNullOrEmpty(einwand))
                {
                    if (msbox)
                    {
                        Cliver.Message.Error(einwand);
                    }
                    return einwand;
                }
                else
                {
                    // Both flags need msbox, so without a dialog overridable objections pass
                    // silently.
                    bool superAdminWarning = Program.BenutzerAktuell.IsSuperAdministrator && DateTime.Now > MutedSuperAdminWarningUntil && msbox;
                    // For an ordinary user who reached this branch, every Check already carries
                    // the ask flag, since otherwise isBerechtigtEinwand would have returned a
                    // message. So only the mute time and msbox decide here.
                    bool userIstBerechtigtAberDennochFragen = berechtigungsEinwand.UserHatNotwendigeBerechtigungAberNachfragen && DateTime.Now > MutedBenutzerIstBerechtigtAberDennochFragenUntil && msbox;
                    if (superAdminWarning || userIstBerechtigtAberDennochFragen)
                    {
                        // The super-admin wording takes precedence when both apply, and the detail
                        // lines then list the admin-overridable objections.
                        var warningDetails = superAdminWarning ? BerechtigungsCheck.GetAdminWarningDetailsDistinct(berechtigungsEinwand) : BerechtigungsCheck.GetUserBestaetigungDetailsDistinct(berechtigungsEinwand);

                        var buttons = new List<string>() { "Abbrechen", "Fortfahren", "Immer fortfahren (Antwort 1 Minute merken)" };

                        // Zusatzbutton, wenn nur ein Mitarbeiter betroffen ist und alle Warnungen den abgeschlossenen Bereich betreffen
                        if (berechtigungsEinwand.All(x => x.Art == BerechtigungsCheck.Check.CheckArt.ImAbgeschlossenenBereich)
                            && Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)
                            && Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen)
                            && berechtigungsEinwand.MaInBearbeitungInAbgeschlossenemBereich.Count == 1)
                        {
                            // Requires exactly one affected employee, because the answer for this
                            // button calls Single() on that set.
                            buttons.Add("Übertrag zurücksetzen");
                        }


                        // The answer is compared with positions in buttons: below 1 cancels, 1
                        // continues through the final empty return, 2 also continues but first
                        // sets a mute time one minute ahead, and 3 resets the transfer.
                        int answrrAfterAskingUser = Cliver.Message.Ask(
                            "Es sind Warnungen aufgetreten, mit Ihren Berechtigungen" + (superAdminWarning ? " (als Superadmin)" : "") + " können Sie dennoch fortfahren.\n\n" +
                            warningDetails, 0, buttons.ToArray()
                            );
                        if (answrrAfterAskingUser < 1)
                        {
                            return "Durch Benutzer abgebrochen";
                        }
                        // Only one mute time is set, with the super-admin one taking precedence,
                        // so the other dialog can still appear.
                        if (answrrAfterAskingUser == 2)
                        {
                            if (superAdminWarning)
                            {
                                MutedSuperAdminWarningUntil = DateTime.Now.Add(TimeSpan.FromMinutes(1));
                            }
                            else if (userIstBerechtigtAberDennochFragen)
                            {
                                MutedBenutzerIstBerechtigtAberDennochFragenUntil = DateTime.Now.Add(TimeSpan.FromMinutes(1));
                            }
                        }
                        if (answrrAfterAskingUser == 3)
                        {
                            // Resets the hour balances of the one affected employee as of the day
                            // before the earliest affected date. For example, affected days on the
                            // 5th and 8th reset as of the 4th. The reset's result decides whether
                            // the action continues.
                            if (!BOUebertrag.GUIStundenstaendeZuerucksetzenEinzelnerMa(berechtigungsEinwand.MaInBearbeitungInAbgeschlossenemBereich.Single(), berechtigungsEinwand.DatumInBearbeitungInAbgeschlossenemBereich.Min().AddDays(-1)))
                            {
                                return "Übertrag zurücksetzen abgebrochen.";
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                    }
                }
            }
            // Also reached after answers 1 and 2, and whenever no dialog was shown.
            return String.Empty;
        }

        private BOMitarbeiter Mitarbeiter;
        private DateTime? Datum;
        private BOEinteilungStatus Status;
        private bool TagesStatus;
        private BOFiliale Filiale;
        private BOBenutzer Planer;
        /// <summary>
        /// Filled once by the constructor, and callers may pass it to ContinueAfterAskUser.
        /// </summary>
        public MultiCheck PositivChecks { get; private set; }
        private bool AktuellAktivCheck;
        private BOEinstellungen Einstellungen;
        private DatenZentrum Datenzentrum;

        /// <summary>
        /// Uses the branch scope of the planner's user group, named as the action "Filiale planen".
        /// </summary>
        public static string IsBerechtigtFilialeZuPlanen(BOBenutzer planer, BOFiliale f, DatenZentrum datenZentrum)
        {
            return IsBerechtigtFuerFiliale(planer, f, planer.BenutzerGruppe.Wo, "Filiale planen", datenZentrum);
        }


        /// <summary>
        /// Tries the rules in order and the first match wins. All branches allows. Nowhere denies,
        /// even for a null branch. A null branch then denies. The planner's home branch allows for
        /// both own-branch scopes. A branch holding one of the planner's additional departments
        /// allows only for the scope that includes floater branches.
        /// </summary>
        public static string IsBerechtigtFuerFiliale(BOBenutzer planer, BOFiliale f, WoBerechtigung berechtigung, string Aktionsname, DatenZentrum datenZentrum)
        {
            if (berechtigung == WoBerechtigung.AlleFilialen)
            {
                return String.Empty;
            }
            else if (berechtigung == WoBerechtigung.Nirgendwo)
            {
                return "Sie haben derzeit für keine Filiale die Erlaubnis für die Aktion '" + Aktionsname + "'";
            }
            else if (f == null)
            {
                return "Berechtigungsproblem: Es wurde keine Filiale angegeben, für die die Berechtigung ermittelt werden soll. Bitte probieren Sie die Aktion (" + Aktionsname + ") nochmal mit einer bestimmten Filiale oder melden Sie das Problem dem Ellemex Support.";
            }
            else if (f == planer.Mitarbeiter.ParentFiliale && (berechtigung == WoBerechtigung.EigeneStammFiliale || berechtigung == WoBerechtigung.EigeneStammUndSpringerFilialen))
            {
                return string.Empty;
            }
            else if (datenZentrum.MitarbeiterZusatzabteilungen.Values.Any(x => x.Mitarbeiter == planer.Mitarbeiter && x.Abteilung.Filiale == f) && berechtigung == WoBerechtigung.EigeneStammUndSpringerFilialen)
            {
                // Found by searching all additional-department entries of the data centre,
                // matching employee and branch by reference.
                return string.Empty;
            }
            else
            {
                // The branch appears through its ToString.
                return string.Format("Keine Berechtigung für '{0}' für Filiale {1}", Aktionsname, f);
            }
        }


        /// <summary>
        /// Shorthand that uses the logged-in user from Program as planner.
        /// </summary>
        private static string CurrentUserIsBerechtigtMitarbeiterZuplanen(BOMitarbeiter mitarbeiter)
        {
            return IsBerechtigtMitarbeiterZuplanen(Program.BenutzerAktuell, mitarbeiter);
        }

        /// <summary>
        /// Grants in order: the right to change all employees, own entries when planning oneself,
        /// subordinates' entries, then an explicit pairing of user group and employee in master
        /// data. Throws ArgumentException for a missing employee or planner.
        /// </summary>
        public static string IsBerechtigtMitarbeiterZuplanen(BOBenutzer planer, BOMitarbeiter mitarbeiter)
        {
            if (mitarbeiter == null)
            {
                throw new ArgumentException("Es wurde kein Mitarbeiter angegeben.");
            }
            if (planer == null)
            {
                throw new ArgumentException("Es wurde kein Planer angegeben.");
            }

            string punktErteilt = string.Empty;
            if (planer.IsBerechtigt(Berechtigungstypen.EinteilungAlleMitarbeiterAendern))
            {
                punktErteilt = string.Empty;
                return punktErteilt;
            }

            bool istSelber = mitarbeiter == planer.Mitarbeiter;
            if (istSelber && planer.IsBerechtigt(Berechtigungstypen.EinteilungEigenAendern))
            {
                punktErteilt = string.Empty;
                return punktErteilt;
            }

            bool istUnterstellt = mitarbeiter.isUnterstellterVon(planer.Mitarbeiter);
            if (istUnterstellt && planer.IsBerechtigt(Berechtigungstypen.EinteilungEigeneMitarbeiterAendern))
            {
                punktErteilt = string.Empty;
                return punktErteilt;
            }

            // Any master-data entry pairing the planner's user group with this employee grants the
            // right.
            if (Program.Stamm.BenutzerTyp_MitarbeiterPlanbar.Values.Any(x => x.BenutzerGruppe == planer.BenutzerGruppe && x.Mitarbeiter == mitarbeiter))
            {
                punktErteilt = string.Empty;
                return punktErteilt;
            }

            // The denial lists rights that would help. The first two always apply and the others
            // only when the relation exists, so a planner without rights planning himself gets
            // three lines.
            List<string> berecht = new List<string>() { "* Alle planen", "* Ausgewählte planen" };
            if (istSelber)
            {
                berecht.Add("* Sich selber planen");
            }
            if (istUnterstellt)
            {
                berecht.Add("* Eigene Mitarbeiter planen");
            }
            // The planner's employee and the employee appear through their ToString.
            return string.Format("{0} hat keine Berechtigung um {1} zu planen.\n\nEine der folgenden Berechtigungen wird benötigt:\n{2}", planer.Mitarbeiter, mitarbeiter, string.Join("\n", berecht));
        }

        /// <summary>
        /// Returns the first blocking message for the stored planner, or null or empty when all
        /// objections may be overridden.
        /// </summary>
        public string isBerechtigtEinwand()
        {
            return isBerechtigtEinwand(PositivChecks, Planer);
        }

        /// <summary>
        /// Also true for an empty list, or when all objections are warnings the planner may
        /// confirm.
        /// </summary>
        public bool isBerechtigt()
        {
            return String.IsNullOrEmpty(this.isBerechtigtEinwand());
        }

        /// <summary>
        /// Builds a header naming the date (short format), employee, branch and status, each blank
        /// if missing, followed by the admin-overridable lines. Returns empty when there are none.
        /// </summary>
        public string GetAdminWarning()
        {
            if (!String.IsNullOrEmpty(GetAdminWarningDetailsDistinct(PositivChecks)))
            {
                return string.Format("Folgende Warnungen sind bei {0:d}/{1}/{2}/{3} aufgetreten:\n",
                    Datum,
                    Mitarbeiter?.Bezeichnung,
                    Filiale?.Bezeichnung,
                    Status?.Bezeichnung
                    ) + GetAdminWarningDetailsDistinct(PositivChecks);
            }
            return String.Empty;
        }

        /// <summary>
        /// Keeps the admin-overridable checks, indents each message by two spaces and drops
        /// repeated texts, one per line.
        /// </summary>
        public static string GetAdminWarningDetailsDistinct(List<Check> berechtigungshinweise)
        {
            return string.Join("\n", berechtigungshinweise.Where(x => x.AdminDarfTrotzdem).Select(x => "  " + x.Meldung).Distinct().ToArray());
        }

        /// <summary>
        /// Same layout for checks where the user holds the right but is to be asked.
        /// </summary>
        public static string GetUserBestaetigungDetailsDistinct(List<Check> berechtigungshinweise)
        {
            return string.Join("\n", berechtigungshinweise.Where(x => x.UserHatNotwendigeBerechtigungAberNachfragen).Select(x => "  " + x.Meldung).Distinct().ToArray());
        }

        /// <summary>
        /// Returns the message of the first check the planner may not override: for a super
        /// administrator, one with AdminDarfTrotzdem false, and for anyone else, one without the
        /// ask flag. Returns null when there is none, including for an empty list, and callers read
        /// that like an empty string.
        /// </summary>
        public static string isBerechtigtEinwand(List<Check> berechtigungshinweise, BOBenutzer planer)
        {
            if (planer.IsSuperAdministrator)
            {
                return berechtigungshinweise.FirstOrDefault(x => !x.AdminDarfTrotzdem)?.Meldung;
            }
            else
            {
                return berechtigungshinweise.FirstOrDefault(x => !x.UserHatNotwendigeBerechtigungAberNachfragen)?.Meldung;
            }
        }

        /// <summary>
        /// A list of checks with summary views. All() is true for an empty list, so both flag
        /// properties report true when there is no objection.
        /// </summary>
        public class MultiCheck : List<Check>
        {
            public string[] MeldungenUnique { get { return this.Select(x => x.Meldung).Distinct().ToArray(); } }
            public bool AdminDarfTrotzdem { get { return this.All(x => x.AdminDarfTrotzdem); } }
            public bool UserHatNotwendigeBerechtigungAberNachfragen { get { return this.All(x => x.UserHatNotwendigeBerechtigungAberNachfragen); } }
            public MultiCheck() : base() { }

            /// <summary>
            /// Computed anew on each access. The set holds each affected employee once, so
            /// ContinueAfterAskUser can test for exactly one.
            /// </summary>
            public HashSet<BOMitarbeiter> MaInBearbeitungInAbgeschlossenemBereich { get => this.Where(x => x.Art == Check.CheckArt.ImAbgeschlossenenBereich).Select(x => x.MitarbeiterDerBearbeitetWird).ToHashSet(); }
            /// <summary>
            /// Dates of the closed-range checks, skipping those without a date.
            /// ContinueAfterAskUser uses the earliest.
            /// </summary>
            public HashSet<DateTime> DatumInBearbeitungInAbgeschlossenemBereich { get => this.Where(x => x.Art == Check.CheckArt.ImAbgeschlossenenBereich).Where(x => x.DatumDasBearbeitetWird.HasValue).Select(x => x.DatumDasBearbeitetWird.Value).ToHashSet(); }
        }
        /// <summary>
        /// One objection: its text, whether a super administrator may continue anyway, and whether
        /// a user with the needed right only has to confirm.
        /// </summary>
        public class Check
        {
            public string Meldung { get; set; }
            public bool AdminDarfTrotzdem { get; set; }
            public bool UserHatNotwendigeBerechtigungAberNachfragen { get; set; }

            /// <summary>
            /// Only the closed-range kind leads to the transfer-reset button, and everything else
            /// uses Sonstige.
            /// </summary>
            public enum CheckArt
            {
                Sonstige = -1,
                ImAbgeschlossenenBereich = 1
            }

            /// <summary>
            /// The optional kind, employee and date default to Sonstige and null, which keeps the
            /// check out of the closed-range sets.
            /// </summary>
            public Check(string s, bool admindarf, bool userHatSpezielleBerechtigung, CheckArt art = CheckArt.Sonstige, BOMitarbeiter mitarbeiterDerBearbeitetWird = null, DateTime? datumDasBearbeitetWird = null)
            {
                Meldung = s;
                AdminDarfTrotzdem = admindarf;
                UserHatNotwendigeBerechtigungAberNachfragen = userHatSpezielleBerechtigung;
                Art = art;
                MitarbeiterDerBearbeitetWird = mitarbeiterDerBearbeitetWird;
                DatumDasBearbeitetWird = datumDasBearbeitetWird;
            }

            public BOMitarbeiter MitarbeiterDerBearbeitetWird { get; private set; }
            public DateTime? DatumDasBearbeitetWird { get; private set; }

            public CheckArt Art { get; private set; }
        }
        /// <summary>
        /// Returns empty when the logged-in user may see the employee's hour account. That holds
        /// for the user's own account with the preview right, for a viewable employee when the
        /// group shows the info box, or with planning rights in any branch of the employee's
        /// departments.
        /// </summary>
        internal static string DarfMitarbeiterStundenkontoSehen(BOMitarbeiter pMitarbeiter, DateTime pd)
        {
            if (Program.BenutzerAktuell.Mitarbeiter == pMitarbeiter && Program.BenutzerAktuell.BenutzerGruppe.AuswertungEigenStundenVorschau)
            {
                return string.Empty;
            }
            else if (Program.BenutzerAktuell.BenutzerGruppe.InfoboxBeiEinsehbarenMas && string.IsNullOrEmpty(IsBerechtigtMitarbeiterStundenblattEinzusehen(Program.BenutzerAktuell, pMitarbeiter)))
            {
                return string.Empty;
            }

            // Branches of all departments returned for the employee, each once. An employee with
            // none yields an empty set, no grant, and a message with empty parentheses.
            HashSet<BOFiliale> einsatzOrteDerMaWelcheDerBenutzerSehenDarf = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(pMitarbeiter).Select(x => x.Filiale).ToHashSet();

            // Asks the user's own IsBerechtigtMitarbeiterZuplanen per branch for the action
            // "Infobox zeigen", and the first true ends the search.
            if (einsatzOrteDerMaWelcheDerBenutzerSehenDarf.Any(x => Program.BenutzerAktuell.IsBerechtigtMitarbeiterZuplanen(pMitarbeiter, null, x, null, "Infobox zeigen", false, true)))
            {
                return string.Empty;
            }
            return "Es werden keine Details angezeigt, da Sie für keine Filiale dieses Mitarbeiters (" + String.Join(", ", einsatzOrteDerMaWelcheDerBenutzerSehenDarf.Select(x => x.ToStringUserReadable()).ToArray()) + ") eine Planungsberechtigung haben und auch keine erweiterte Einsichtberechtigung.";
        }
        /// <summary>
        /// Allows an empty date list. Otherwise compares the latest date with the user's latest
        /// viewable date and the earliest date with the earliest viewable one, reporting the upper
        /// limit first.
        /// </summary>
        public static string IsBerechtigtDatumEinzusehen(BOBenutzer user, IEnumerable<DateTime> dateTimes)
        {
            if (dateTimes.Count() == 0)
            {
                return string.Empty;
            }
            DateTime maxEinsehbaresDatum = user.GetMaxEinsehbaresDatum(statischeVariablen.SUPPORTED_DATETIME_MAX);
            DateTime maxBetroffenesDatum = dateTimes.Max();
            // The message names the group's preview days and the user-level cap. Without a cap the
            // text reads "das maximale Datum nicht festgelegt".
            if (maxEinsehbaresDatum < maxBetroffenesDatum)
            {
                return String.Format("{0:d} ist ein zu spätes Datum. Die aktuelle Gruppen-Berechtigung erlaubt eine Einsicht bis {1} Tage in der Zukunft. Auf Mitarbeiter-Ebene wurde das maximale Datum {2} festgelegt. -> Max: {3:d}.", maxBetroffenesDatum, user.BenutzerGruppe.EinteilungVorschauTage, user.EinsatzplanEinsehbarBisMax.HasValue ? String.Format("mit {0:d}", user.EinsatzplanEinsehbarBisMax.Value) : "nicht", maxEinsehbaresDatum);
            }

            // Only checked once the upper limit has passed.
            DateTime minEinsehbaresDatum = user.GetMinEinsehbaresDatum(statischeVariablen.SUPPORTED_DATETIME_MIN, false);
            DateTime minBetroffenesDatum = dateTimes.Min();
            if (minBetroffenesDatum < minEinsehbaresDatum)
            {
                return String.Format("{0:d} ist ein zu frühes Datum. Die aktuelle Berechtigung erlaubt die Ansicht erst ab {1:d}", minBetroffenesDatum, minEinsehbaresDatum);
            }
            return String.Empty;
        }
        /// <summary>
        /// Grants in order: view of all employees, own entries, same home branch, same main
        /// department, then explicitly listed departments, shared additional departments or shared
        /// branches of additional departments, and finally subordinates.
        /// </summary>
        public static string IsBerechtigtMitarbeiterStundenblattEinzusehen(BOBenutzer user, BOMitarbeiter m)
        {
            if (user.BenutzerGruppe.EinteilungFremdEinsehen)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EinteilungEigenEinsehen && user.Mitarbeiter == m)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneFilialeEinsehen && user.Mitarbeiter.ParentFiliale == m.ParentFiliale)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneAbteilungEinsehen && user.Mitarbeiter.Abteilung == m.Abteilung)
            {
                return String.Empty;
            }

            // Explicitly listed departments of the group, read from Program.Stamm.
            HashSet<BOAbteilung> ausgewaehlteAbts = user.BenutzerGruppe.GetAbteilungenEinsehbarExplizitGenannt(Program.Stamm);

            if (user.BenutzerGruppe.EigeneSpringerAbteilEinsehen || user.BenutzerGruppe.EigeneSpringerFilialenEinsehen || ausgewaehlteAbts.Count > 0)
            {
                // The department sets are built only when one of the three scopes can use them.
                HashSet<BOAbteilung> abtsMitarbeiter = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(m).ToHashSet();

                if (ausgewaehlteAbts.Any() && abtsMitarbeiter.Any(x => ausgewaehlteAbts.Contains(x)))
                {
                    return String.Empty;
                }

                HashSet<BOAbteilung> abtsUser = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(user.Mitarbeiter).ToHashSet();
                if (user.BenutzerGruppe.EigeneSpringerAbteilEinsehen && abtsMitarbeiter.Any(x => abtsUser.Contains(x)))
                {
                    return string.Empty;
                }
                // A shared branch means any department of the employee lies in the same branch as
                // any department of the user.
                if (user.BenutzerGruppe.EigeneSpringerFilialenEinsehen && abtsMitarbeiter.Any(x => abtsUser.Any(z => z.Filiale == x.Filiale)))
                {
                    return String.Empty;
                }
            }

            if (user.BenutzerGruppe.EigeneMitarbeiterEinsehen && m.isUnterstellterVon(user.Mitarbeiter))
            {
                return String.Empty;
            }

            return string.Format("Es fehlen Berechtigungen um Einteilungen von {0} einsehen zu dürfen.", m);
        }
        /// <summary>
        /// Allows view of all, the user's home branch, or a branch of one of the user's additional
        /// departments. No other scope is checked here.
        /// </summary>
        public static string IsBerechtigtFilialeEinzusehen(BOBenutzer user, BOFiliale f, DatenZentrum datenZentrum)
        {
            if (user.BenutzerGruppe.EinteilungFremdEinsehen)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneFilialeEinsehen && user.Mitarbeiter.ParentFiliale == f)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneSpringerFilialenEinsehen)
            {
                HashSet<BOAbteilung> abtsUser = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(user.Mitarbeiter).ToHashSet();
                if (user.BenutzerGruppe.EigeneSpringerFilialenEinsehen && abtsUser.Any(z => z.Filiale == f))
                {
                    return String.Empty;
                }
            }

            return string.Format("Es fehlen Berechtigungen um Einteilungen von Filiale {0} einsehen zu dürfen.", f);
        }
        /// <summary>
        /// Allows view of all, a department in the user's home branch, the user's main department,
        /// an explicit group-department entry in master data, or a department or branch shared
        /// through the user's additional departments.
        /// </summary>
        public static string IsBerechtigtAbteilungEinzusehen(BOBenutzer user, BOAbteilung a, DatenZentrum datenZentrum)
        {
            if (user.BenutzerGruppe.EinteilungFremdEinsehen)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneFilialeEinsehen && user.Mitarbeiter.ParentFiliale == a.Filiale)
            {
                return String.Empty;
            }
            if (user.BenutzerGruppe.EigeneAbteilungEinsehen && user.Mitarbeiter.Abteilung == a)
            {
                return String.Empty;
            }

            if (Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Any(x => x.BenutzerGruppe == user.BenutzerGruppe && x.Abteilung == a))
            {
                return string.Empty;
            }


            if (user.BenutzerGruppe.EigeneSpringerAbteilEinsehen || user.BenutzerGruppe.EigeneSpringerFilialenEinsehen)
            {
                HashSet<BOAbteilung> abtsUser = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(user.Mitarbeiter).ToHashSet();
                if (user.BenutzerGruppe.EigeneSpringerAbteilEinsehen && abtsUser.Contains(a))
                {
                    return String.Empty;
                }
                if (user.BenutzerGruppe.EigeneSpringerFilialenEinsehen && abtsUser.Any(z => z.Filiale == a.Filiale))
                {
                    return String.Empty;
                }
            }

            // The department appears through its ToString.
            return string.Format("Es fehlen Berechtigungen um Einteilungen von Abteilung {0} einsehen zu dürfen.", a);
        }
    }
}
