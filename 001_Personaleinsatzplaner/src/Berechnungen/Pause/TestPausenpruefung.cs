/*
 * Checks how PausenpruefungAnwesenheiten evaluates one employee's attendance records for a single
 * day against a set of pause rules. Each test builds one or two BOZeitaufzeichnung blocks on the
 * shared date, a PauseneinstellungenTest with the same thresholds (short pause of 0.5 h from 6 h
 * of work, long pause of 0.75 h from 9 h), and passes both to the constructor. The tests then
 * assert the totals, the required and missing pause time, and the correction suggestions. Cases
 * differ in the mandatory-spacing flags and in where the existing gap lies.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;
using System.Collections.Generic;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;

namespace Personaleinsatzplaner.Berechnungen.Pause
{
    /// <summary>
    /// MSTest creates a new instance of this class for every test method, so the fields below start
    /// fresh in each test.
    /// </summary>
    [TestClass]
    public class TestPausenpruefung
    {
        /// <summary>
        /// Every record and every expected ParamHour uses this date, so expected pause starts are
        /// written as offsets added to it.
        /// </summary>
        private DateTime d1 = new DateTime(2020, 1, 2);
        /// <summary>
        /// The same employee object is passed into the records and into the expected suggestions,
        /// so the expected ParamHour values refer to the same employee as the records.
        /// </summary>
        private BOMitarbeiter m1 = new BOMitarbeiter();
        /// <summary>
        /// The same branch object is used for every record; it reappears as Agency on expected
        /// suggestions that move a block of work.
        /// </summary>
        private BOFiliale f1 = new BOFiliale();

        [TestMethod]
        public void LangerTagOhnePauseMitMindestabstand()
        {
            // One 12-hour block from 08:00 to 20:00 with no gap, so the recorded pause time is
            // zero.
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(20, 0, 0), f1, false, m1);
            // With both spacing flags true, the check also reports when the pause must begin.
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1 };

            // All results are read from the properties after construction; no further call is
            // needed before asserting.
            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 1);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 1);
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.Count, 1);
            // The required start is the record start plus KurzePauseAbStd: 08:00 + 6 h = 14:00.
            // This is earlier than the 9 h threshold that decides the pause length.
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.First().Key, d1.Add(TimeSpan.FromHours(14)));
            // The required pause length depends on total work time: 12 h reaches LangePauseAbStd
            // (9), so DauerLangePause of 0.75 applies instead of the 0.5 short pause.
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.75));
            // Missing time is required minus recorded pause: 0.75 − 0 = 0.75.
            Assert.AreEqual(pruefung.FehlendePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.GesamteArbeitszeit, 12);
            Assert.AreEqual(pruefung.GesamtePausenzeit, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 1);
            // The insertion starts at the required start (hour 14) and lasts the full missing
            // time, ending at 14.75, i.e. 14:45.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.First(), new ParamHour(d1, m1, 14, decimal.Add(14, new decimal(0.75))));
        }

        [TestMethod]
        public void LangerTagOhnePauseOhneMidestabstand()
        {
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(20, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = false,
                LangePauseAbstandVerpflichtend = false
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 1);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 1);
            // Without mandatory spacing no required start is computed at all, so the dictionary is
            // null rather than empty.
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm, null);
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.FehlendePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.GesamteArbeitszeit, 12);
            Assert.AreEqual(pruefung.GesamtePausenzeit, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 1);
            // The insertion suggestion is still 14 to 14.75, the same as with spacing, for this
            // gap-free day.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.First(), new ParamHour(d1, m1, 14, decimal.Add(14, new decimal(0.75))));
        }

        [TestMethod]
        public void LangerTagMitZuKurzerPauseMitMindestabstand()
        {
            // A 15-minute gap from 09:00 to 09:15 splits the day into two blocks, which counts as
            // 0.25 h of existing pause.
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(9, 00, 0), f1, false, m1);
            BOZeitaufzeichnung anwesenheit2 = new BOZeitaufzeichnung(d1, new TimeSpan(9, 15, 0), new TimeSpan(20, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1, anwesenheit2 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 2);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 2);
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.Count, 1);
            // Spacing is counted from the end of the last gap: 09:15 + 6 h = 15:15. The short gap
            // does not satisfy the rule, so the first block's 08:00 start is not used.
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.First().Key, d1.Add(TimeSpan.FromHours(15) + TimeSpan.FromMinutes(15)));
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.75));
            // Work time is 1 + 10.75 = 11.75 h, still at least 9, so 0.75 is required; 0.75 − 0.25
            // recorded leaves 0.5 missing.
            Assert.AreEqual(pruefung.FehlendePausenzeit, new decimal(0.5));
            Assert.AreEqual(pruefung.GesamteArbeitszeit, new decimal(11.75));
            Assert.AreEqual(pruefung.GesamtePausenzeit, new decimal(0.25));
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 1);
            // With spacing, the missing 0.5 h is placed at the required start, 15.25 to 15.75,
            // instead of next to the existing gap.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.First(), new ParamHour(d1, m1, new decimal(15.25), new decimal(15.75)));
        }

        [TestMethod]
        public void LangerTagMitZuKurzerPauseOhneMindestabstand()
        {
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(9, 00, 0), f1, false, m1);
            BOZeitaufzeichnung anwesenheit2 = new BOZeitaufzeichnung(d1, new TimeSpan(9, 15, 0), new TimeSpan(20, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = false,
                LangePauseAbstandVerpflichtend = false
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1, anwesenheit2 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 2);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 2);
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm, null);
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.FehlendePausenzeit, new decimal(0.5));
            Assert.AreEqual(pruefung.GesamteArbeitszeit, new decimal(11.75));
            Assert.AreEqual(pruefung.GesamtePausenzeit, new decimal(0.25));
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 0);
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 1);
            // Without spacing, the missing 0.5 h is inserted right at the start of the second
            // block, 9.25 to 9.75. Together with the 09:00–09:15 gap this gives one unbroken 0.75
            // h pause from 09:00 to 09:45.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturen.First(), new ParamHour(d1, m1, new decimal(9.25), new decimal(9.75)));
        }

        [TestMethod]
        public void KurzerTagOhnePause()
        {
            // One hour of work stays below KurzePauseAbStd, so no pause is required.
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(9, 00, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = false,
                LangePauseAbstandVerpflichtend = false
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 1);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 1);
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm, null);
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, 0);
            Assert.AreEqual(pruefung.FehlendePausenzeit, 0);
            Assert.AreEqual(pruefung.GesamteArbeitszeit, 1);
            Assert.AreEqual(pruefung.GesamtePausenzeit, 0);
            // When nothing is required, KorrekturVorschlaege is null rather than an object with
            // zero counts.
            Assert.AreEqual(pruefung.KorrekturVorschlaege, null);
        }

        [TestMethod]
        public void KurzerTagOhnePflichtPause()
        {
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(9, 00, 0), f1, false, m1);
            // Two blocks with a gap still total only 1 + 2.75 = 3.75 h, below the 6 h threshold,
            // so the gap counts as pause time without any pause being required.
            BOZeitaufzeichnung anwesenheit2 = new BOZeitaufzeichnung(d1, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = false,
                LangePauseAbstandVerpflichtend = false
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1, anwesenheit2 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 2);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 2);
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm, null);
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, 0);
            Assert.AreEqual(pruefung.FehlendePausenzeit, 0);
            // The 0.25 h gap is excluded from work time: 09:00–09:15 is counted in
            // GesamtePausenzeit, not here.
            Assert.AreEqual(pruefung.GesamteArbeitszeit, new decimal(3.75));
            Assert.AreEqual(pruefung.GesamtePausenzeit, new decimal(0.25));
            Assert.AreEqual(pruefung.KorrekturVorschlaege, null);
        }

        [TestMethod]
        public void PauseNachRechtsVerschieben()
        {
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(9, 00, 0), f1, false, m1);
            // The 0.75 h gap from 09:00 to 09:45 is long enough but too early: the block after it
            // runs 7.25 h, longer than the 6 h spacing.
            BOZeitaufzeichnung anwesenheit2 = new BOZeitaufzeichnung(d1, new TimeSpan(9, 45, 0), new TimeSpan(17, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1, anwesenheit2 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 2);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 2);
            // Spacing counts from the end of the gap: 09:45 + 6 h = 15:45.
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.First().Key, d1.Add(TimeSpan.FromHours(15) + TimeSpan.FromMinutes(45)));
            // Work time is 1 + 7.25 = 8.25 h, which is at least 6 but below 9, so only the 0.5
            // short pause is required.
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.5));
            // The recorded 0.75 h exceeds the required 0.5, so nothing is missing and no insertion
            // is suggested; the pause only has to move.
            Assert.AreEqual(pruefung.FehlendePausenzeit, 0);
            Assert.AreEqual(pruefung.GesamteArbeitszeit, new decimal(8.25));
            Assert.AreEqual(pruefung.GesamtePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 2);
            // The moved pause is placed at hour 14, i.e. 08:00 + 6 h, not at the 15:45 key. It
            // keeps its full recorded length of 0.75 h rather than shrinking to the required 0.5,
            // ending at 14.75.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturen.First(), new ParamHour(d1, m1, 14, decimal.Add(14, new decimal(0.75))));
            // The second move fills the old gap with work from 9 to 14, up to the new pause. Only
            // this work suggestion sets Agency to the branch; the pause suggestion does not.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturen.Skip(1).First(), new ParamHour(d1, m1, 9, 14) { Agency = f1 });
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 0);
        }

        [TestMethod]
        public void PauseNachLinksVerschieben()
        {
            BOZeitaufzeichnung anwesenheit1 = new BOZeitaufzeichnung(d1, new TimeSpan(8, 0, 0), new TimeSpan(16, 0, 0), f1, false, m1);
            // The first block already runs 8 h, past the 6 h spacing, so the 16:00–16:45 gap comes
            // too late and must move earlier.
            BOZeitaufzeichnung anwesenheit2 = new BOZeitaufzeichnung(d1, new TimeSpan(16, 45, 0), new TimeSpan(17, 0, 0), f1, false, m1);
            PauseneinstellungenTest pauseneinstellungen = new PauseneinstellungenTest
            {
                KurzePauseAbStd = 6,
                DauerKurzePause = new decimal(0.5),
                DauerLangePause = new decimal(0.75),
                LangePauseAbStd = 9,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true
            };
            List<BOZeitaufzeichnung> listAnwesenheiten = new List<BOZeitaufzeichnung> { anwesenheit1, anwesenheit2 };

            PausenpruefungAnwesenheiten pruefung = new PausenpruefungAnwesenheiten(listAnwesenheiten, pauseneinstellungen, d1);
            Assert.AreEqual(pruefung.ArbeitszeitGruppiert.Length, 2);
            Assert.AreEqual(pruefung.ArbeitszeitSortiert.Count(), 2);
            // Here the required start comes from the first block: 08:00 + 6 h = 14:00.
            Assert.AreEqual(pruefung.BenoetigterPausenstartUm.First().Key, d1.Add(TimeSpan.FromHours(14)));
            Assert.AreEqual(pruefung.ErforderlichePausenzeit, new decimal(0.5));
            Assert.AreEqual(pruefung.FehlendePausenzeit, 0);
            Assert.AreEqual(pruefung.GesamteArbeitszeit, new decimal(8.25));
            Assert.AreEqual(pruefung.GesamtePausenzeit, new decimal(0.75));
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturenCount, 2);
            // As in the rightward case, the pause moves to 14 and keeps its 0.75 h length, ending
            // at 14.75.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturen.First(), new ParamHour(d1, m1, 14, decimal.Add(14, new decimal(0.75))));
            // The work from the first block after 14:00 (16 − 14 = 2 h) is shifted behind the
            // moved pause, 14.75 to 16.75. It then meets the second block at 16:45, carries the
            // branch as Agency, and leaves total work at 8.25 h.
            Assert.AreEqual(pruefung.KorrekturVorschlaege.VerschiebenNoetigKorrekturen.Skip(1).First(), new ParamHour(d1, m1, decimal.Add(14, new decimal(0.75)), new decimal(16.75)) { Agency = f1 });
            Assert.AreEqual(pruefung.KorrekturVorschlaege.EinfuegenNoetigKorrekturenCount, 0);
        }
    }
}
