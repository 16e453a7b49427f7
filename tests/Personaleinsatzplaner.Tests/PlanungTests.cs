/*
 * Tests the day plan's allocation path and the rules it relies on, against the shared test
 * database and in memory. xUnit builds a new instance for each test, so the constructor makes the
 * super administrator the current user again before every test, and it picks the hour-wise
 * statuses the allocations use. Each allocation test writes for employee ma on its own date in
 * 2031 and reads the hour rows back through AusDatenbank, so days from different tests never mix.
 * The permission tests build BerechtigungsCheck on hand-made users. Day swap and day edit run with
 * their dialog answers supplied by AngebundeneJobsTests.Antworten. The break tests and the
 * target/actual comparison work on objects built in memory, without database writes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Berechnungen.Pause;
using Xunit;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// The day plan's allocation path (ModifyAllocation as controllPersonaleinsatz runs it) and the
    /// rules it rests on: overlapping allocations, the planner's permission check, the break check.
    /// </summary>
    public class PlanungTests
    {
        /// <summary>
        /// All tests share the loaded master data of the test database.
        /// </summary>
        private readonly DatenZentrum dz = Datenbank.Stamm;
        private readonly BOBenutzer admin;
        private readonly BOMitarbeiter ma;
        private readonly List<BOEinteilungStatus> stundenStati;

        public PlanungTests()
        {
            // First throws if the database has no super administrator.
            admin = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            // This sets the global current user; tests that switch to another user set it back to
            // admin in finally.
            Program.BenutzerAktuell = admin;
            ma = admin.Mitarbeiter;
            // Active statuses that are hour-wise only and count as working time, ordered by ID so
            // index 0 and 1 stay the same between runs; several tests need at least two.
            stundenStati = dz.Statusse.Values.Where(x => x.Aktiv && x.Stundenweise && !x.Tageweise && x.Leistungszeit).OrderBy(x => x.ID).ToList();
        }

        /// <summary>Selected cells of one row allocated with a status, as the plan's grid does it.</summary>
        private ModifyAllocation Einteilen(DateTime tag, decimal von, decimal bis, BOEinteilungStatus status, BOBenutzer planer)
        {
            // One parameter covers the hours von to bis of employee ma, in the employee's
            // department and that department's branch, as one selected row of the grid would.
            var aktion = new ModifyAllocation(new List<Param>
            {
                new ParamHour(tag, ma, von, bis) { Status = status, Department = ma.Abteilung, Agency = ma.Abteilung.Filiale }
            }, Program.Stamm)
            {
                // Confirmation and warning messages are switched off so ausfuehren shows no dialog
                // during the test.
                MsgToConfirmDeleteHour = false,
                MsgToConfirmDeleteDay = false,
                MsgToGiveWarnings = false,
                PlanenderBenutzer = planer,
            };
            // The action is returned so callers can check its Fehler property after ausfuehren.
            aktion.ausfuehren();
            return aktion;
        }

        /// <summary>The hour allocations of the employee on the day, read from the database.</summary>
        private List<(decimal Von, decimal Bis, int Status)> AusDatenbank(DateTime tag)
        {
            var liste = new List<(decimal, decimal, int)>();
            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                // All hour rows of the employee are read, and the day is filtered in code by the
                // date part of Datum.
                var cmd = new SqlCommand("SELECT Datum, Startzeit, Stopzeit, Status FROM tbl_einteilung_mitarbeiter_stunde WHERE Mitarbeiter = @m", conn);
                cmd.Parameters.AddWithValue("@m", ma.ID);
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        if (Convert.ToDateTime(r["Datum"]).Date == tag)
                            liste.Add((Convert.ToDecimal(r["Startzeit"]), Convert.ToDecimal(r["Stopzeit"]), Convert.ToInt32(r["Status"])));
            }
            // Sorted by start time so the result can be compared with an ordered expected array.
            return liste.OrderBy(x => x.Item1).ToList();
        }

        [Fact]
        public void EinteilungWirdGespeichertUndAusDerDatenbankGelesen()
        {
            var tag = new DateTime(2031, 3, 11);
            var aktion = Einteilen(tag, 9, 12, stundenStati[0], admin);

            Assert.Null(aktion.Fehler);
            Assert.Equal(new[] { (9m, 12m, stundenStati[0].ID) }, AusDatenbank(tag));
        }

        [Fact]
        public void UeberlappendeEinteilungKuerztDieBestehende()
        {
            var tag = new DateTime(2031, 3, 12);
            Einteilen(tag, 9, 12, stundenStati[0], admin);
            // Overlap example: the stored 9–12 with status 0 meets the new 11–14 with status 1, so
            // the old entry is shortened to 9–11 and the new one is stored whole.
            var aktion = Einteilen(tag, 11, 14, stundenStati[1], admin);

            Assert.Null(aktion.Fehler);
            Assert.Equal(new[] { (9m, 11m, stundenStati[0].ID), (11m, 14m, stundenStati[1].ID) }, AusDatenbank(tag));
        }

        [Fact]
        public void DoppelteAenderungVerdecktDieUeberlappungDerFolgendenNicht()
        {
            var tag = new DateTime(2031, 3, 14);
            ParamHour Stunde(decimal von, decimal bis, BOEinteilungStatus status) => new ParamHour(tag, ma, von, bis) { Status = status, Department = ma.Abteilung, Agency = ma.Abteilung.Filiale };
            // The batch holds 9–12 twice and then 11–14; the test expects the overlap with 11–14
            // to be reported even though 9–12 is repeated, and expects nothing at all to be
            // stored.
            var aktion = new ModifyAllocation(new List<Param> { Stunde(9, 12, stundenStati[0]), Stunde(9, 12, stundenStati[0]), Stunde(11, 14, stundenStati[1]) }, Program.Stamm)
            {
                MsgToConfirmDeleteHour = false, MsgToConfirmDeleteDay = false, MsgToGiveWarnings = false, PlanenderBenutzer = admin,
            };
            aktion.ausfuehren();

            // Fehler?.Message is null when there is no error, and then the Contains check fails.
            Assert.Contains("in die quere", aktion.Fehler?.Message);
            Assert.Empty(AusDatenbank(tag));
        }

        [Fact]
        public void RueckwirkendeBearbeitungNurInnerhalbDerTageDerBenutzergruppe()
        {
            // A planner whose user group allows editing at most 7 days back.
            var planer = new BOBenutzer { BenutzerGruppe = new BOBenutzertyp { NachbearbeitungTage = 7 }, Mitarbeiter = ma };
            // Runs the permission check for a day the given number of days before today and joins
            // the messages of its positive checks into one text.
            string Meldungen(int tageZurueck) => string.Join("\n", new BerechtigungsCheck(planer, ma, DateTime.Now.Date.AddDays(-tageZurueck), stundenStati[0], ma.ParentFiliale, false, Program.ConfigServer, dz).PositivChecks.Select(x => x.Meldung));

            // Exactly 7 days back is still inside the limit; 8 days back produces the
            // retroactive-editing message.
            Assert.DoesNotContain("rückwirkende", Meldungen(7));
            Assert.Contains("rückwirkende", Meldungen(8));
        }

        [Fact]
        public void RueckschauTageDerBenutzergruppeGeltenNachDemLadenAusDerDatenbank()
        {
            // The administrators' group is stored with 9999 days of look-back; read back from the
            // database the plan of last month may still be opened.
            var frisch = new DatenZentrum(Datenbank.ConnectionString);
            // A separately loaded DatenZentrum, so the group's look-back days come from the
            // database and not from the already loaded cache.
            frisch.getStammdaten(true, true);
            var gruppe = frisch.Benutzergruppen.Values.Single(x => x.ID == admin.BenutzerGruppe.ID);
            var planer = new BOBenutzer { BenutzerGruppe = gruppe, Mitarbeiter = ma };
            // A null or empty result means the date 30 days back may be viewed.
            Assert.True(string.IsNullOrEmpty(BerechtigungsCheck.IsBerechtigtDatumEinzusehen(planer, new[] { DateTime.Now.Date.AddDays(-30) })));
        }

        [Fact]
        public void PlanerOhneBerechtigungWirdAbgewiesenUndNichtsGespeichert()
        {
            var tag = new DateTime(2031, 3, 13);
            // The first user who is not a super administrator; the allocation must fail and leave
            // no row for the day.
            BOBenutzer fremd = dz.Benutzer.Values.First(x => !x.IsSuperAdministrator);
            var aktion = Einteilen(tag, 9, 12, stundenStati[0], fremd);

            Assert.NotNull(aktion.Fehler);
            Assert.Empty(AusDatenbank(tag));
        }

        /// <summary>The day allocations (date, status) of an employee, read from the database.</summary>
        private static List<(DateTime Datum, int Status)> TageAusDatenbank(BOMitarbeiter m)
        {
            var liste = new List<(DateTime, int)>();
            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand("SELECT Datum, Status FROM tbl_einteilung_mitarbeiter_datum WHERE Mitarbeiter = @m", conn);
                cmd.Parameters.AddWithValue("@m", m.ID);
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        liste.Add((Convert.ToDateTime(r["Datum"]).Date, Convert.ToInt32(r["Status"])));
            }
            return liste;
        }

        [Fact]
        public void TagestauschPrueftDieFilialeDesEmpfangendenMitarbeiters()
        {
            var tag = new DateTime(2031, 3, 18);
            // A short random suffix keeps the new employees' names unique in the shared database.
            string kennung = Guid.NewGuid().ToString("N").Substring(0, 6);
            BOMitarbeiter geber = AuswertungTests.NeuerMitarbeiter(dz, "Geber" + kennung, new DateTime(2030, 1, 1), new DateTime(2030, 1, 1), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            BOMitarbeiter nehmer = AuswertungTests.NeuerMitarbeiter(dz, "Nehmer" + kennung, new DateTime(2030, 1, 1), new DateTime(2030, 1, 1), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            // The receiving employee is moved to a department of another branch, held in memory
            // only.
            nehmer.Abteilung = new BOAbteilung { Bezeichnung = "Andere", Filiale = new BOFiliale { Bezeichnung = "Andere Filiale" } };
            // A day-wise status that counts hours and does not reduce leave, excluding the
            // statuses configured for sick reports and for needing a day off; ordered by ID for a
            // stable choice.
            BOEinteilungStatus status = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Aktiv && x.Tageweise && x.StundenWerdenAngerechnet && !x.ReduziertUrlaubsanspruch
                && x.ID != Program.ConfigServer.StatusKrankmeldungID && x.ID != Program.ConfigServer.StatusBraucheFreiID);
            dz.EinteilungMitarbeiterTag.AddInklInDBNeuAnlegen(new BOEinteilungMitarbeiterTag { Mitarbeiter = geber, Datum = tag, Status = status, Bestaetigt = true });
            // plans every employee, but only in the branch of its own employee (the giver's)
            var planer = new BOBenutzer { BenutzerGruppe = new BOBenutzertyp { Wo = WoBerechtigung.EigeneStammFiliale, EinteilungAlleMitarbeiterAendern = true, NachbearbeitungTage = 9999 }, Mitarbeiter = geber };
            Program.BenutzerAktuell = planer;
            try
            {
                // Supplies the answers to the dialogs the swap shows.
                using (AngebundeneJobsTests.Antworten(null, "OK", "Ja"))
                    new SwapAllocations(geber, nehmer, tag).ausfuehren();
            }
            finally
            {
                Program.BenutzerAktuell = admin;
            }

            // The swap is refused: the giver keeps the day with its status and the receiver gets
            // no day entry.
            Assert.Equal(new[] { (tag, status.ID) }, TageAusDatenbank(geber));
            Assert.Empty(TageAusDatenbank(nehmer));
        }

        [Fact]
        public void FehlgeschlagenesBearbeitenEinesTagesLaesstDenEintragStehen()
        {
            // A Sunday, on which the new employee's work agreement has no hours.
            var sonntag = new DateTime(2031, 3, 23);
            BOMitarbeiter m = AuswertungTests.NeuerMitarbeiter(dz, "Bearbeiten" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2030, 1, 1), new DateTime(2030, 1, 1), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            // leave counts only on paid days; the work agreement has no hours on Sunday
            BOEinteilungStatus urlaub = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Aktiv && x.Tageweise && x.ReduziertUrlaubsanspruch && !x.Stundenweise && !x.GleichzeitigMitStundStatMoeglich);
            var eintrag = new BOEinteilungMitarbeiterTag { Mitarbeiter = m, Datum = sonntag, Status = urlaub, Bestaetigt = true };
            dz.EinteilungMitarbeiterTag.AddInklInDBNeuAnlegen(eintrag);

            // The edit dialog runs with the answers given here in order; saving is expected to
            // fail because the day is unpaid.
            using (AngebundeneJobsTests.Antworten(null, "Übernehmen", " überspringen", "OK"))
                eintrag.GUIEditieren(null, EventArgs.Empty);

            // After the failed edit the original day entry is still stored with its status.
            Assert.Equal(new[] { (sonntag, urlaub.ID) }, TageAusDatenbank(m));
        }

        // Break check (rules of Berechnungen/Pause/TestPausenpruefung.cs): short break from 6 h,
        // long break from 9 h of work.
        private static readonly DateTime d1 = new DateTime(2020, 1, 2);

        /// <summary>
        /// Builds time records on d1 in a fresh branch and checks them with a 0.5 h short break
        /// from 6 h and a 0.75 h long break from 9 h of work; one flag sets the minimum-distance
        /// rule for both breaks.
        /// </summary>
        private static PausenpruefungAnwesenheiten Pruefen(bool abstandVerpflichtend, BOMitarbeiter m, params (TimeSpan Von, TimeSpan Bis)[] anwesenheiten)
        {
            var f1 = new BOFiliale();
            var einstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = 0.5m,
                DauerLangePause = 0.75m,
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = abstandVerpflichtend,
                LangePauseAbstandVerpflichtend = abstandVerpflichtend,
            };
            return new PausenpruefungAnwesenheiten(anwesenheiten.Select(x => new BOZeitaufzeichnung(d1, x.Von, x.Bis, f1, false, m)).ToList(), einstellungen, d1);
        }

        private static TimeSpan U(double stunden) => TimeSpan.FromHours(stunden);

        [Fact]
        public void ZuKurzePauseWirdAmSpaetestenPausenbeginnErgaenzt()
        {
            var m1 = new BOMitarbeiter();
            // Worked example: work runs 8–9 and 9:15–20, so 1 h plus 10.75 h is 11.75 h, which
            // needs the 0.75 h long break; the 0.25 h gap leaves 0.5 h missing, which is due 6 h
            // after 9:15, that is at 15.25.
            var p = Pruefen(true, m1, (U(8), U(9)), (U(9.25), U(20)));

            // 1 h before the gap does not count: the break is due 6 h after 9:15.
            Assert.Equal(d1.AddHours(15.25), p.BenoetigterPausenstartUm.Single().Key);
            Assert.Equal(11.75m, p.GesamteArbeitszeit);
            Assert.Equal(0.25m, p.GesamtePausenzeit);
            Assert.Equal(0.5m, p.FehlendePausenzeit);
            // The missing 0.5 h is suggested as an insertion from 15.25 to 15.75.
            Assert.Equal(new ParamHour(d1, m1, 15.25m, 15.75m), p.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.Single());
        }

        [Fact]
        public void OhneMindestabstandFolgtDieFehlendePauseDerLuecke()
        {
            var m1 = new BOMitarbeiter();
            // Without the minimum distance no break start is required, and the missing 0.5 h is
            // placed directly after the gap, from 9.25 to 9.75.
            var p = Pruefen(false, m1, (U(8), U(9)), (U(9.25), U(20)));

            Assert.Null(p.BenoetigterPausenstartUm);
            Assert.Equal(new ParamHour(d1, m1, 9.25m, 9.75m), p.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.Single());
        }

        [Fact]
        public void KurzerTagBrauchtKeinePause()
        {
            // Work totals 1 h plus 2.75 h, that is 3.75 h, below the 6 h threshold, so no break is
            // required and no suggestions are made.
            var p = Pruefen(false, new BOMitarbeiter(), (U(8), U(9)), (U(9.25), U(12)));

            Assert.Equal(0m, p.ErforderlichePausenzeit);
            Assert.Null(p.KorrekturVorschlaege);
        }

        [Fact]
        public void GenugPauseZuSpaetWirdVerschoben()
        {
            var m1 = new BOMitarbeiter();
            // Work totals 1 h plus 7.25 h, that is 8.25 h, so the 0.5 h short break is needed and
            // the 0.75 h gap covers it; nothing is missing, but the break comes too late.
            var p = Pruefen(true, m1, (U(8), U(9)), (U(9.75), U(17)));

            Assert.Equal(0m, p.FehlendePausenzeit);
            Assert.Equal(0, p.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount);
            // The first move suggestion places a 0.75 h break from 14 to 14.75, which is 6 h after
            // work began at 8.
            Assert.Equal(new ParamHour(d1, m1, 14, 14.75m), p.KorrekturVorschlaege.VerschiebenNoetigKorrekturen.First());
        }

        [Fact]
        public void LeereStempelungBeiPlanungGiltAlsNichtGekommen()
        {
            var tag = new DateTime(2031, 3, 14);
            // A stamp that starts and ends at 8, so it has zero length, against a plan of 8–12 on
            // the same day.
            var leer = new BOZeitaufzeichnung(tag, U(8), U(8), ma.Abteilung.Filiale, false, ma);
            var plan = new BOEinteilungMitarbeiterStunde(tag, 8m, 12m, ma, ma.Abteilung, stundenStati[0], dz);
            // The rule for "did not come" is set to ask back, so the plan has to be handled by
            // hand.
            var regel = new BOZeitstempelRegel { NichtGekommen = BOZeitstempelRegel.AngleichAktion.Nachfragen };

            var vergleich = new SollIstZeitvergleichElement(ma, tag, new List<BOZeitaufzeichnung> { leer }, new List<BOEinteilungMitarbeiterStunde> { plan }, regel);
            // The zero-length stamp does not count as presence: the whole planned 8–12 appears as
            // planned time without actual time.
            Assert.Equal((8m, 12m), vergleich.ManuelleBearbeitungSollOhneIst.Select(x => (x.HourStart, x.HourStop)).Single());
        }
    }
}
