using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Runs a fixed list of permission scenarios against BerechtigungsCheck; each case rebuilds all
    /// objects first so settings from one case cannot leak into the next.
    /// </summary>
    [TestClass]
    public class TestBerechtigungsCheck
    {
        /// <summary>
        /// Every check in this class uses this connection, so the test needs the test database
        /// (statischeVariablen.TestConnString) to be reachable.
        /// </summary>
        DatenZentrum dz = new DatenZentrum(statischeVariablen.TestConnString);
        // BO-Klassen erzeugen
        BOBenutzertyp b;
        BOFiliale f = null;
        BOAbteilung a = null;
        BOMitarbeiter m;
        BONormalstunden n;
        BOEinteilungStatus s = null;
        BOMitarbeiter pMitarbeiter = null;
        BOBenutzer pBenutzer = null;
        BONormalstunden n2;
        BOFiliale f2 = null;
        BOAbteilung a2 = null;
        BOMitarbeiterZusatzabteilung za = null;
        /// <summary>
        /// Shared across all cases and never modified, so every check sees the same default
        /// settings.
        /// </summary>
        BOEinstellungen einstEmpty = new BOEinstellungen();

        /// <summary>
        /// Rebuilds the whole object graph so each case starts from the same state: a user type
        /// with a 60-day edit window, no edit rights of its own, and access to all branches.
        /// </summary>
        private void Reinit()
        {
            // BO Benutzertyp erzeugen
            b = new BOBenutzertyp
            {
                NachbearbeitungTage = 60,
                EinteilungEigenAendern = false,
                EinteilungFremdAendern = false,
                Wo = WoBerechtigung.AlleFilialen
            };

            // BO Filiale erzeugen
            f = new BOFiliale
            {
                Bezeichnung = "Fil1"
            };

            // BO Abteilung erzeugen
            a = new BOAbteilung
            {
                Filiale = f,
                Bezeichnung = "abt1"
            };

            // BO Mitarbeiter erzeugen
            m = new BOMitarbeiter
            {
                Abteilung = a,
                PlusMinusKorrDatum = DateTime.Now.GetMonth().StartOfMonth.AddDays(-1),
                Aktiv = true
            };

            // BO Normalstunden erzeuegn
            n = new BONormalstunden
            {
                Mitarbeiter = m,
                NormalzeitMontag = 1,
                WochenStundenKontrollzahl = 1,
                DatumStart = new DateTime(2018, 12, 31),
                DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX
            };
            // The check looks at the employee's normal hours for the checked day, so each employee
            // needs at least one entry that covers today.
            m.NormalStunden = new BONormalstunden[] { n };


            // BO Einteilung_Status erzeugen
            s = new BOEinteilungStatus
            {
                Leistungszeit = true,
                Bezeichnung = "VK",
                Hauptstatus = true,
                Aktiv = true,
                StundenWerdenAngerechnet = true
            };

            // BO Mitarbeiter erzeugen
            pMitarbeiter = new BOMitarbeiter
            {
                Abteilung = a,
                PlusMinusKorrDatum = DateTime.Now.GetMonth().AddMonths(-1).StartOfMonth.AddDays(-1),
                Aktiv = true
            };

            // BO Benutzer erzeugen
            pBenutzer = new BOBenutzer
            {
                BenutzerGruppe = b,
                Mitarbeiter = pMitarbeiter
            };

            // BO Normalstunden erzeuegn
            n2 = new BONormalstunden
            {
                Mitarbeiter = pMitarbeiter,
                NormalzeitMontag = 1,
                WochenStundenKontrollzahl = 1,
                DatumStart = new DateTime(2018, 12, 31),
                DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX
            };
            // The user's own employee gets the same hours, so a case that passes only because the
            // user is editing himself is not affected by missing hours.
            pMitarbeiter.NormalStunden = new BONormalstunden[] { n2 };

            // andere Filiale und ändere Abteilung auf die andere Filiale
            f2 = new BOFiliale
            {
                Bezeichnung = "Fil2"
            };
            // Reassigns a after m and pMitarbeiter already hold the first department, so both
            // still point to branch f; only later uses of a would see branch f2.
            a = new BOAbteilung
            {
                Filiale = f2,
                Bezeichnung = "abt2"
            };
        }

        [TestMethod]
        public void RunTest()
        {
            // Results are collected first and asserted in order at the end; the message names the
            // index of the first failing case.
            var Tests = new List<bool>();

            // eigene Zeiten - sollte geändert werden dürfen
            Reinit();
            // PositivChecks seems to hold the rules that passed; a count of 1 means exactly one
            // passed and the others did not.
            var e = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e.PositivChecks.Count == 1);

            // eigene Zeiten - sollte geändert werden dürfen
            Reinit();
            var e1 = new BerechtigungsCheck(pBenutzer, pMitarbeiter, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e1.PositivChecks.Count == 1);

            // fremde Zeiten - sollte nicht geändert werden dürfen (btyp.EinteilungEigenAendern)
            Reinit();
            b.EinteilungEigenAendern = true;
            var e2 = new BerechtigungsCheck(pBenutzer, pMitarbeiter, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e2.isBerechtigt());

            // fremde Zeiten - sollte nicht geändert werden dürfen (btyp.EinteilungEigeneMitarbeiterAendern)
            Reinit();
            b.EinteilungEigeneMitarbeiterAendern = true;
            var e3 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e3.PositivChecks.Count == 1);

            // fremde Zeiten - sollte geändert werden dürfen (btyp.EinteilungEigeneMitarbeiterAendern)
            Reinit();
            m.VorgesetzterMa = pMitarbeiter;
            b.EinteilungEigeneMitarbeiterAendern = true;
            var e3a = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e3a.isBerechtigt());

            // fremde Zeiten - sollte geändert werden dürfen (btyp.EinteilungAlleMitarbeiterAendern)
            Reinit();
            b.EinteilungAlleMitarbeiterAendern = true;
            var e4 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e4.isBerechtigt());

            // fremde Zeiten - sollte nicht geändert werden dürfen (mehr als NachbearbeitungTage zurück)
            Reinit();
            // With zero allowed days of later editing, even yesterday is outside the window, so
            // that rule must fail even though all employees may be edited.
            b.NachbearbeitungTage = 0;
            // On the first of a month yesterday would also lie in the closed period.
            m.PlusMinusKorrDatum = DateTime.Now.Date.AddDays(-2);
            b.EinteilungAlleMitarbeiterAendern = true;
            var e5 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date.AddDays(-1), s, f, true, einstEmpty, dz);
            Tests.Add(e5.PositivChecks.Count == 1);

            // fremde Zeiten - sollte nicht geändert werden dürfen - MA hat da gar keine Normalstunden eingetragen
            Reinit();
            // Zero Monday hours and a zero weekly total mean the employee has no work time
            // planned, which must block the change.
            n.WochenStundenKontrollzahl = 0;
            n.NormalzeitMontag = 0;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e6 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e6.PositivChecks.Count == 1);

            // fremde Zeiten - sollte nicht geändert werden dürfen - MA ist nicht mehr aktiv
            Reinit();
            m.Aktiv = false;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e7 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e7.PositivChecks.Count == 1);

            // fremde Zeiten - sollte nicht geändert werden dürfen - Monat ist bereits abgeschlossen
            Reinit();
            // Closing the period through today puts the checked date inside the closed span.
            m.PlusMinusKorrDatum = DateTime.Now.Date;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e8 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e8.PositivChecks.Count == 1);

            // fremde Zeiten - sollte nicht geändert werden dürfen - btyp ist nirgendwo berechtigt
            Reinit();
            b.Wo = WoBerechtigung.Nirgendwo;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e9 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e9.PositivChecks.Count == 1);

            // fremde Zeiten - sollte geändert werden dürfen - btyp ist WoBerechtigung.AlleFilialen berechtigt
            Reinit();
            b.Wo = WoBerechtigung.AlleFilialen;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e10 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            // A count of 0 is expected here while other granted cases use isBerechtigt(), so the
            // two kinds of result are not interchangeable.
            Tests.Add(e10.PositivChecks.Count == 0);

            // fremde Zeiten - sollte geändert werden dürfen - btyp ist WoBerechtigung.EigeneStammFiliale berechtigt und zugewiesene Abteilung
            Reinit();
            b.Wo = WoBerechtigung.EigeneStammFiliale;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e11 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f, true, einstEmpty, dz);
            Tests.Add(e11.PositivChecks.Count == 0);

            // fremde Zeiten - sollte NICHT geändert werden dürfen - btyp ist WoBerechtigung.EigeneStammFiliale berechtigt und nicht zugewiesene Abteilung
            Reinit();
            b.Wo = WoBerechtigung.EigeneStammFiliale;
            b.EinteilungAlleMitarbeiterAendern = true;
            // Passing f2 as the branch of the change while the employee's department is in f is
            // what makes this case go outside the user's home branch.
            var e12 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f2, true, einstEmpty, dz);
            Tests.Add(e12.PositivChecks.Count == 1);

            // fremde Zeiten - sollte NICHT geändert werden dürfen - btyp ist WoBerechtigung.EigeneStammFiliale berechtigt und nicht zugewiesene Abteilung, 
            // aber der Status ändert die Anwesenheitszeiten nicht
            Reinit();
            // Only whether hours count changes from the case before; Wo stays AlleFilialen from
            // Reinit.
            s.StundenWerdenAngerechnet = false;
            b.EinteilungAlleMitarbeiterAendern = true;
            var e13 = new BerechtigungsCheck(pBenutzer, m, DateTime.Now.Date, s, f2, true, einstEmpty, dz);
            Tests.Add(e13.PositivChecks.Count == 1);

            for (int i = 0; i < Tests.Count; i++)
            {
                Assert.IsTrue(Tests[i], $"Fall {i}");
            }
            Console.WriteLine("done");


    }
}
}
