/*
 * Fills a test database with a fixed set of branches, departments, employees, users, working-hours
 * records, shift templates and five years of daily sales plans and past sales, once the user's
 * permission, the database name and the central branch have been checked and the user has
 * confirmed. If the database holds only the central branch, the whole structure is built and
 * inserted in one transaction scope. If it holds more branches, the code only rewrites the
 * correction fields of every existing employee. Both paths then run the same tail: archive setting
 * defaults, holiday entries, template application to one department, and a day-by-day loop that
 * saves plan records and collects actual sales for one batch import. The tail reads objects the
 * first part saved, so the sections must keep their order.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Enumeration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tools.Images;

namespace Personaleinsatzplaner.BusinessModell.Mapper
{
    /// <summary>
    /// Static holder with no instance state. Its only members are the prefix constant and the
    /// seeding routine.
    /// </summary>
    public class TestData
    {
        /// <summary>
        /// Name prefix that marks a test database. The guard in CreatTestData compares against its
        /// own literal with the same text, not against this constant, so changing one does not
        /// change the other.
        /// </summary>
        public const string TestDbPraefix = "TestEllemex";

        /// <summary>
        /// Runs the steps in a fixed order: permission check, safety guard, confirmation, then
        /// either full creation or the correction refresh, and then the shared tail. Every exit
        /// before the confirmation returns without writing anything. A failed guard only shows the
        /// message box at the end of the method.
        /// </summary>
        public static void CreatTestData(DatenZentrum datenZentrum)
        {
            // Returns at once if the current user lacks the EinstellungenAendern permission. The
            // string passed along is the action label handed to IsBerechtigt. Nothing has been
            // read or changed yet.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, "Testdaten einspielen"))
            {
                return;
            }
            // Safety guard. The database name must start with the test prefix, and the branch that
            // Filialen returns for 1 must be named "Zentrale". Only then is anything written.
            // Otherwise control goes straight to the else block that explains the rule.
            if (datenZentrum.DBName.StartsWith("TestEllemex") && datenZentrum.Filialen[1] != null && datenZentrum.Filialen[1].Bezeichnung == "Zentrale")
            {
                // The default button is Button2, which is No, so pressing Enter cancels. Any
                // answer other than Yes returns before anything is created or changed.
                if (System.Windows.Forms.MessageBox.Show("Wollen Sie wirklich Testdaten einspielen? Niemals in Produktivsystem machen!!!", "Testdaten wirklch einspielen?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                // These locals are declared before the branch split but are assigned and used only
                // in the first-run branch.
                BOEinteilungStatus status;
                BOFiliale filialeLustighausen;
                BOFiliale filialeEdelberg;
                BOAbteilung abteilungLustighausen;
                BOAbteilung reinigungLustighausen;
                BOAbteilung abteilungYoungFashion;
                BOAbteilung abteilungDamenKlassik;
                BOAbteilung abteilungHaka;
                BOAbteilung reinigungEdelberg;
                // Chooses the path. Exactly one branch (the central one checked above) means a
                // fresh test database, and every object below is built and saved. More branches
                // means the seed has run before, and the else block only refreshes existing
                // employees. The fixed IDs used below (branches 2 and 3, departments 2 to 7,
                // employees 2 to 10) start right after the central branch's 1.
                if (datenZentrum.Filialen.Values.Count == 1)
                {
                    // Reuses an existing department type whose name is "dob" in any letter case.
                    // FirstOrDefault returns null when there is none, and only then is a new
                    // active type built. A new type takes the next free ID from the cache. It is
                    // inserted later in the transaction, where only types still marked notSaved go
                    // in.
                    BOAbteilungstyp abteilungstypDob = datenZentrum.Abteilungstypen.Values.Where((BOAbteilungstyp x) => x.Bezeichnung.ToLower() == "dob").FirstOrDefault<BOAbteilungstyp>();
                    if (abteilungstypDob == null)
                    {
                        abteilungstypDob = new BOAbteilungstyp
                        {
                            ID = new BOAbteilungstyp().GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, new List<int>()),
                            Bezeichnung = "DOB",
                            Aktiv = true
                        };
                    }
                    // Same lookup for "haka". When a new type has to be built, the exclusion list
                    // carries the DOB type's ID. That keeps the chosen ID different from it even
                    // when a freshly built DOB type is not yet in the cache.
                    BOAbteilungstyp abteilungstypHaka = datenZentrum.Abteilungstypen.Values.Where((BOAbteilungstyp x) => x.Bezeichnung.ToLower() == "haka").FirstOrDefault<BOAbteilungstyp>();
                    if (abteilungstypHaka == null)
                    {
                        abteilungstypHaka = new BOAbteilungstyp
                        {
                            ID = new BOAbteilungstyp().GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, new List<int>
                            {
                                abteilungstypDob.ID
                            }),
                            Bezeichnung = "HAKA",
                            Aktiv = true
                        };
                    }
                    // First new branch, ID 2, planned from 8 to 19 with a minimum staffing of 1.
                    // Its opening-hours rule set and region are the first active entries that
                    // SelectEFirst returns, so it takes whatever the database holds first. Its
                    // opening hours feed the shift templates further down.
                    filialeLustighausen = new BOFiliale
                    {
                        Aktiv = true,
                        Bezeichnung = "Lustighausen",
                        EinteilungStartStandard = 8m,
                        EinteilungStopStandard = 19m,
                        Farbe = System.Drawing.Color.LightGreen,
                        ID = 2,
                        Mail = "EllemexTest_Lustighausen@pepitest.example",
                        Minimalbesetzung = 1,
                        OeffnungszeitenRegelSet = datenZentrum.OeffnungszeitRegelSammlungen.SelectEFirst(pAktiv: true),
                        Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true)
                    };
                    // Second new branch, ID 3. It uses the same rule set and region as ID 2, but
                    // planning starts at 6 and the minimum staffing is 3. It holds four of the six
                    // departments below.
                    filialeEdelberg = new BOFiliale
                    {
                        Aktiv = true,
                        Bezeichnung = "Edelberg",
                        EinteilungStartStandard = 6m,
                        EinteilungStopStandard = 19m,
                        Farbe = System.Drawing.Color.LightBlue,
                        ID = 3,
                        Mail = "EllemexTest_Edelberg@pepitest.example",
                        Minimalbesetzung = 3,
                        OeffnungszeitenRegelSet = datenZentrum.OeffnungszeitRegelSammlungen.SelectEFirst(pAktiv: true),
                        Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true)
                    };
                    // Department ID 2 in branch ID 2, typed DOB, with a turnover share factor of
                    // 1.0, so it carries the whole share of its branch. Every shift template below
                    // names this department, and the employees with IDs 2 to 5 belong to it. Each
                    // weekday profile comes from its own call to getStandardBesetzungsprofil.
                    abteilungLustighausen = new BOAbteilung
                    {
                        Aktiv = true,
                        AbteilungsTyp = abteilungstypDob,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "Lustighausen",
                        Filiale = filialeLustighausen,
                        Minimalbesetzung = 1,
                        ID = 2,
                        UmsatzFilialeAnteilFaktor = 1.0000m,
                        AnzeigeRang = 0
                    };
                    // Cleaning department ID 3 in branch ID 2. It takes the first department type
                    // in the collection and has minimum staffing 0 and turnover share 0, so it
                    // adds nothing to the branch's share total. It is the secondary department of
                    // employee ID 10.
                    reinigungLustighausen = new BOAbteilung
                    {
                        Aktiv = true,
                        AbteilungsTyp = datenZentrum.Abteilungstypen.ErstesElement,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "Reinigung",
                        Filiale = filialeLustighausen,
                        Minimalbesetzung = 0,
                        ID = 3,
                        UmsatzFilialeAnteilFaktor = 0.0000m,
                        AnzeigeRang = 1
                    };
                    // Department ID 4 in branch ID 3, created inactive. Leaving it out, the active
                    // departments of branch ID 3 sum to 0.6 + 0.4 + 0 = 1.0, the same as branch ID
                    // 2 (1.0 + 0). Counting this one as well would give 1.3.
                    abteilungYoungFashion = new BOAbteilung
                    {
                        Aktiv = false,
                        AbteilungsTyp = abteilungstypDob,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "Young Fashion",
                        Filiale = filialeEdelberg,
                        Minimalbesetzung = 1,
                        ID = 4,
                        UmsatzFilialeAnteilFaktor = 0.3000m,
                        AnzeigeRang = 0
                    };
                    // Department ID 5 in branch ID 3 with share 0.6, shown at display rank 2.
                    // Employees 6 and 7 belong here.
                    abteilungDamenKlassik = new BOAbteilung
                    {
                        Aktiv = true,
                        AbteilungsTyp = abteilungstypDob,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "Damen Klassik",
                        Filiale = filialeEdelberg,
                        Minimalbesetzung = 1,
                        ID = 5,
                        UmsatzFilialeAnteilFaktor = 0.6000m,
                        AnzeigeRang = 2
                    };
                    // Department ID 6 in branch ID 3 with share 0.4, shown at display rank 1.
                    // Employees 8 and 9 belong here.
                    abteilungHaka = new BOAbteilung
                    {
                        Aktiv = true,
                        AbteilungsTyp = abteilungstypDob,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "HAKA",
                        Filiale = filialeEdelberg,
                        Minimalbesetzung = 1,
                        ID = 6,
                        UmsatzFilialeAnteilFaktor = 0.4000m,
                        AnzeigeRang = 1
                    };
                    // Cleaning department ID 7 in branch ID 3, built like ID 3: first department
                    // type, no minimum staffing, no turnover share. Rank 3 lists it last in its
                    // branch. Employee ID 10 belongs here.
                    reinigungEdelberg = new BOAbteilung
                    {
                        Aktiv = true,
                        AbteilungsTyp = datenZentrum.Abteilungstypen.ErstesElement,
                        BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum),
                        Bezeichnung = "Reinigung",
                        Filiale = filialeEdelberg,
                        Minimalbesetzung = 0,
                        ID = 7,
                        UmsatzFilialeAnteilFaktor = 0.0000m,
                        AnzeigeRang = 3
                    };
                    // User groups are looked up by exact name. FirstOrDefault gives null when a
                    // name is missing, and that value is passed unchanged into the user records
                    // below.
                    BOBenutzertyp einsatzplaner = datenZentrum.Benutzergruppen.Values.FirstOrDefault((BOBenutzertyp x) => x.Bezeichnung == "Einsatzplaner");
                    BOBenutzertyp mitarbeiter = datenZentrum.Benutzergruppen.Values.FirstOrDefault((BOBenutzertyp x) => x.Bezeichnung == "Mitarbeiter");
                    // The first active employment type whose name starts with "Standard". Every
                    // employee below uses it.
                    BOBeschaeftigungstyp standard = datenZentrum.Beschaeftigungstypen.Values.FirstOrDefault((BOBeschaeftigungstyp x) => x.Aktiv && x.Bezeichnung.StartsWith("Standard"));
                    datenZentrum.Beschaeftigungstypen.Values.FirstOrDefault((BOBeschaeftigungstyp x) => x.Aktiv && x.Bezeichnung.StartsWith("Jugend"));
                    datenZentrum.Beliebtheitstypen.Values.FirstOrDefault((BOBeliebtheitstyp x) => x.Bezeichnung == "Sehr gerne");
                    datenZentrum.Beliebtheitstypen.Values.FirstOrDefault((BOBeliebtheitstyp x) => x.Bezeichnung == "Nicht gerne");
                    // Assignment statuses looked up by name. "Verkauf" becomes the default status
                    // of employees 2 to 9 and is used by every shift template. "Verwaltung" is
                    // used only for employee ID 10.
                    status = datenZentrum.Statusse.Values.FirstOrDefault((BOEinteilungStatus x) => x.Bezeichnung == "Verkauf");
                    BOEinteilungStatus verwaltung = datenZentrum.Statusse.Values.FirstOrDefault((BOEinteilungStatus x) => x.Bezeichnung == "Verwaltung");
                    // Employee ID 2, in a lead role in department 2. The same pattern repeats for
                    // each employee: the initializer holds identity, department, role, hour totals
                    // and limits, and the statements after it set the correction fields, status,
                    // dates, region and company. Only this employee also sets the two wiegerne
                    // preferences.
                    BOMitarbeiter mitarbeiterPetra = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungLustighausen,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Fuehrung,
                        Beschaeftigungstyp = standard,
                        ID = 2,
                        Bezeichnung = "Petra Müller",
                        Email = "EllemexTest_PetraMueller@pepitest.example",
                        EmailPrivat = "EllemexTest_PetraMueller@pepitest.example",
                        IstStundenleistung = 195,
                        wiegerne11 = Praeferenz.WenigGerne,
                        wiegerne12 = Praeferenz.WenigGerne,
                        MaxStundenJeTag = 24,
                        Nachname = "Müller"
                    };
                    // Correction date: the start of the current month, moved back one month, then
                    // one day back. Run in month 5, this gives day 1 of month 5, then day 1 of
                    // month 4, then the last day of month 3. Run in month 1, it lands on the last
                    // day of month 11 of the previous year. Employees 6 to 10 skip the month step.
                    var monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    monatsbeginn = monatsbeginn.AddMonths(-1);
                    mitarbeiterPetra.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterPetra.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterPetra.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterPetra.Standardstatus = status;
                    DateTime heute = DateTime.Now;
                    // Holiday entitlement runs to the last day of the current year, taken from a
                    // fresh clock read.
                    mitarbeiterPetra.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterPetra.Vorname = "Petra";
                    mitarbeiterPetra.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterPetra.Bearbeitungsvermerk = string.Empty;
                    // Fixed birthday. In the refresh path, its month and day feed the hour
                    // correction of this employee.
                    mitarbeiterPetra.Geburtstag = new DateTime(1980, 4, 5);
                    mitarbeiterPetra.MinStundenJeTag = 4;
                    mitarbeiterPetra.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterPetra.Sozialversicherungsnummer = -1L;
                    mitarbeiterPetra.PraemieBerechnen = true;
                    mitarbeiterPetra.SamstageHintereinanderMax = 0;
                    mitarbeiterPetra.ArbeitstageJeWocheMax = 6;
                    mitarbeiterPetra.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterPetra.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterPetra.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    // Company entry is set to the first day of the previous year. Each
                    // working-hours record below starts on this date. The template application in
                    // the tail also starts on the first day of the previous year.
                    mitarbeiterPetra.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter petra = mitarbeiterPetra;
                    // Login user for employee ID 2, in the planner group. For each of the four
                    // users, ZeiterfassungsCode equals the employee's ID (2 to 5). The password
                    // field takes the string produced by the MD5 helper from the Tools library,
                    // and all four share the same auth code.
                    BOBenutzer benutzerPetra = new BOBenutzer
                    {
                        Mitarbeiter = petra,
                        BenutzerGruppe = einsatzplaner,
                        EinsatzplanAuthCode = "a",
                        PasswortEingabe = Tools.Security.MD5.HashString("<TEST_PASSWORD>"),
                        ZeiterfassungsCode = 2
                    };
                    // Employee ID 3, in a regular role in department 2, with a daily minimum of 3
                    // hours.
                    BOMitarbeiter mitarbeiterMonika = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungLustighausen,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        Beschaeftigungstyp = standard,
                        ID = 3,
                        Bezeichnung = "Monika Huber",
                        Email = "EllemexTest_MonikaHuber@pepitest.example",
                        EmailPrivat = "EllemexTest_MonikaHuber@pepitest.example",
                        IstStundenleistung = 185,
                        MaxStundenJeTag = 24,
                        Nachname = "Huber"
                    };
                    // Here the month value is moved back before its start is taken, and then one
                    // day is subtracted. The other employees of department 2 take the start first
                    // and then step back a month.
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).AddMonths(-1).StartOfMonth;
                    mitarbeiterMonika.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterMonika.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterMonika.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterMonika.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterMonika.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterMonika.Vorname = "Monika";
                    mitarbeiterMonika.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterMonika.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterMonika.Geburtstag = new DateTime(1981, 6, 1);
                    mitarbeiterMonika.MinStundenJeTag = 3;
                    mitarbeiterMonika.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterMonika.Sozialversicherungsnummer = -1L;
                    mitarbeiterMonika.PraemieBerechnen = true;
                    mitarbeiterMonika.SamstageHintereinanderMax = 0;
                    mitarbeiterMonika.ArbeitstageJeWocheMax = 6;
                    mitarbeiterMonika.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterMonika.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterMonika.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterMonika.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter monika = mitarbeiterMonika;
                    BOBenutzer benutzerMonika = new BOBenutzer
                    {
                        Mitarbeiter = monika,
                        BenutzerGruppe = mitarbeiter,
                        EinsatzplanAuthCode = "a",
                        PasswortEingabe = Tools.Security.MD5.HashString("<TEST_PASSWORD>"),
                        ZeiterfassungsCode = 3
                    };
                    // Employee ID 4, a second lead in department 2. Unlike ID 2, its user goes
                    // into the plain employee group.
                    BOMitarbeiter mitarbeiterDoris = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungLustighausen,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Fuehrung,
                        Beschaeftigungstyp = standard,
                        ID = 4,
                        Bezeichnung = "Doris Mayr",
                        Email = "EllemexTest_DorisMayr@pepitest.example",
                        EmailPrivat = "EllemexTest_DorisMayr@pepitest.example",
                        IstStundenleistung = 205,
                        MaxStundenJeTag = 24,
                        Nachname = "Mayr"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    monatsbeginn = monatsbeginn.AddMonths(-1);
                    mitarbeiterDoris.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterDoris.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterDoris.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterDoris.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterDoris.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterDoris.Vorname = "Doris";
                    mitarbeiterDoris.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterDoris.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterDoris.Geburtstag = new DateTime(1981, 6, 19);
                    mitarbeiterDoris.MinStundenJeTag = 4;
                    mitarbeiterDoris.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterDoris.Sozialversicherungsnummer = -1L;
                    mitarbeiterDoris.PraemieBerechnen = true;
                    mitarbeiterDoris.SamstageHintereinanderMax = 0;
                    mitarbeiterDoris.ArbeitstageJeWocheMax = 6;
                    mitarbeiterDoris.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterDoris.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterDoris.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterDoris.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter doris = mitarbeiterDoris;
                    BOBenutzer benutzerDoris = new BOBenutzer
                    {
                        Mitarbeiter = doris,
                        BenutzerGruppe = mitarbeiter,
                        EinsatzplanAuthCode = "a",
                        PasswortEingabe = Tools.Security.MD5.HashString("<TEST_PASSWORD>"),
                        ZeiterfassungsCode = 4
                    };
                    // Employee ID 5, in a regular role in department 2. This is the last employee
                    // who gets a login user and a photo.
                    BOMitarbeiter mitarbeiterJulia = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungLustighausen,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        Beschaeftigungstyp = standard,
                        ID = 5,
                        Bezeichnung = "Julia Lehner",
                        Email = "EllemexTest_JuliaLehner@pepitest.example",
                        EmailPrivat = "EllemexTest_JuliaLehner@pepitest.example",
                        IstStundenleistung = 173,
                        MaxStundenJeTag = 24,
                        Nachname = "Lehner"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    monatsbeginn = monatsbeginn.AddMonths(-1);
                    mitarbeiterJulia.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterJulia.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterJulia.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterJulia.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterJulia.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterJulia.Vorname = "Julia";
                    mitarbeiterJulia.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterJulia.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterJulia.Geburtstag = new DateTime(1991, 12, 2);
                    mitarbeiterJulia.MinStundenJeTag = 4;
                    mitarbeiterJulia.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterJulia.Sozialversicherungsnummer = -1L;
                    mitarbeiterJulia.PraemieBerechnen = true;
                    mitarbeiterJulia.SamstageHintereinanderMax = 0;
                    mitarbeiterJulia.ArbeitstageJeWocheMax = 6;
                    mitarbeiterJulia.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterJulia.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterJulia.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterJulia.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter julia = mitarbeiterJulia;
                    BOBenutzer benutzerJulia = new BOBenutzer
                    {
                        Mitarbeiter = julia,
                        BenutzerGruppe = mitarbeiter,
                        EinsatzplanAuthCode = "a",
                        PasswortEingabe = Tools.Security.MD5.HashString("<TEST_PASSWORD>"),
                        ZeiterfassungsCode = 5
                    };
                    // Employee ID 6, in a lead role in department 5 of branch ID 3. From here on
                    // no user record is built, and the correction date no longer steps back a
                    // month.
                    BOMitarbeiter mitarbeiterGabriele = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungDamenKlassik,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Fuehrung,
                        Beschaeftigungstyp = standard,
                        ID = 6,
                        Bezeichnung = "Gabriele Fuchs",
                        Email = "EllemexTest_GabrieleFuchs@pepitest.example",
                        EmailPrivat = "EllemexTest_GabrieleFuchs@pepitest.example",
                        IstStundenleistung = 204,
                        MaxStundenJeTag = 24,
                        Nachname = "Fuchs"
                    };
                    // The start of the current month minus one day, which is the last day of the
                    // previous month. Run in month 5, that is the last day of month 4. In month 1,
                    // it is the last day of month 12 of the previous year.
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    mitarbeiterGabriele.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterGabriele.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterGabriele.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterGabriele.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterGabriele.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterGabriele.Vorname = "Gabriele";
                    mitarbeiterGabriele.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterGabriele.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterGabriele.Geburtstag = new DateTime(1971, 2, 8);
                    mitarbeiterGabriele.MinStundenJeTag = 4;
                    mitarbeiterGabriele.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterGabriele.Sozialversicherungsnummer = -1L;
                    mitarbeiterGabriele.PraemieBerechnen = true;
                    mitarbeiterGabriele.SamstageHintereinanderMax = 0;
                    mitarbeiterGabriele.ArbeitstageJeWocheMax = 6;
                    mitarbeiterGabriele.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterGabriele.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterGabriele.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterGabriele.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter gabriele = mitarbeiterGabriele;
                    // Employee ID 7, in a regular role in department 5.
                    BOMitarbeiter mitarbeiterGertraud = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungDamenKlassik,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        Beschaeftigungstyp = standard,
                        ID = 7,
                        Bezeichnung = "Getraud Eder",
                        Email = "EllemexTest_GertraudEder@pepitest.example",
                        EmailPrivat = "EllemexTest_GertraudEder@pepitest.example",
                        IstStundenleistung = 213,
                        MaxStundenJeTag = 24,
                        Nachname = "Eder"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    mitarbeiterGertraud.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterGertraud.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterGertraud.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterGertraud.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterGertraud.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterGertraud.Vorname = "Gertraud";
                    mitarbeiterGertraud.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterGertraud.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterGertraud.Geburtstag = new DateTime(1970, 6, 22);
                    mitarbeiterGertraud.MinStundenJeTag = 4;
                    mitarbeiterGertraud.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterGertraud.Sozialversicherungsnummer = -1L;
                    mitarbeiterGertraud.PraemieBerechnen = true;
                    mitarbeiterGertraud.SamstageHintereinanderMax = 0;
                    mitarbeiterGertraud.ArbeitstageJeWocheMax = 6;
                    mitarbeiterGertraud.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterGertraud.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterGertraud.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterGertraud.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter gertraud = mitarbeiterGertraud;
                    // Employee ID 8, in a lead role in department 6, with a daily minimum of 3
                    // hours.
                    BOMitarbeiter mitarbeiterGerlinde = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungHaka,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Fuehrung,
                        Beschaeftigungstyp = standard,
                        ID = 8,
                        Bezeichnung = "Gerlinde Baumler",
                        Email = "EllemexTest_GerlindeBaumler@pepitest.example",
                        EmailPrivat = "EllemexTest_GerlindeBaumler@pepitest.example",
                        IstStundenleistung = 209,
                        MaxStundenJeTag = 24,
                        Nachname = "Baumler"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    mitarbeiterGerlinde.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterGerlinde.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterGerlinde.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterGerlinde.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterGerlinde.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterGerlinde.Vorname = "Gerlinde";
                    mitarbeiterGerlinde.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterGerlinde.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterGerlinde.Geburtstag = new DateTime(1972, 10, 29);
                    mitarbeiterGerlinde.MinStundenJeTag = 3;
                    mitarbeiterGerlinde.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterGerlinde.Sozialversicherungsnummer = -1L;
                    mitarbeiterGerlinde.PraemieBerechnen = true;
                    mitarbeiterGerlinde.SamstageHintereinanderMax = 0;
                    mitarbeiterGerlinde.ArbeitstageJeWocheMax = 6;
                    mitarbeiterGerlinde.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterGerlinde.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterGerlinde.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterGerlinde.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter gerlinde = mitarbeiterGerlinde;
                    // Employee ID 9, in the Lehre role in department 6.
                    BOMitarbeiter mitarbeiterManuel = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = abteilungHaka,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Lehre,
                        Beschaeftigungstyp = standard,
                        ID = 9,
                        Bezeichnung = "Manuel Felber",
                        Email = "EllemexTest_ManuelFelber@pepitest.example",
                        EmailPrivat = "EllemexTest_ManuelFelber@pepitest.example",
                        IstStundenleistung = 193,
                        MaxStundenJeTag = 24,
                        Nachname = "Felber"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    mitarbeiterManuel.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterManuel.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterManuel.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterManuel.Standardstatus = status;
                    heute = DateTime.Now;
                    mitarbeiterManuel.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterManuel.Vorname = "Manuel";
                    mitarbeiterManuel.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterManuel.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterManuel.Geburtstag = new DateTime(1988, 1, 31);
                    mitarbeiterManuel.MinStundenJeTag = 4;
                    mitarbeiterManuel.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterManuel.Sozialversicherungsnummer = -1L;
                    mitarbeiterManuel.PraemieBerechnen = true;
                    mitarbeiterManuel.SamstageHintereinanderMax = 0;
                    mitarbeiterManuel.ArbeitstageJeWocheMax = 6;
                    mitarbeiterManuel.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterManuel.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterManuel.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterManuel.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter manuel = mitarbeiterManuel;
                    // Employee ID 10, in cleaning department 7, with IstStundenleistung 0. Below,
                    // it gets the Verwaltung status instead of Verkauf.
                    BOMitarbeiter mitarbeiterSilvia = new BOMitarbeiter
                    {
                        Aktiv = true,
                        Abteilung = reinigungEdelberg,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        Beschaeftigungstyp = standard,
                        ID = 10,
                        Bezeichnung = "Silvia Schmid",
                        Email = "EllemexTest_SilviaSchmid@pepitest.example",
                        EmailPrivat = "EllemexTest_SilviaSchmid@pepitest.example",
                        IstStundenleistung = 0,
                        MaxStundenJeTag = 24,
                        Nachname = "Schmid"
                    };
                    monatsbeginn = DateTimeExtensions.GetMonth(DateTime.Now).StartOfMonth;
                    mitarbeiterSilvia.PlusMinusKorrDatum = monatsbeginn.AddDays(-1.0);
                    mitarbeiterSilvia.PlusMinusStundenKorrektur = 0m;
                    mitarbeiterSilvia.PlusMinusUrlaubKorrektur = 0m;
                    mitarbeiterSilvia.Standardstatus = verwaltung;
                    heute = DateTime.Now;
                    mitarbeiterSilvia.UrlaubsanspruchBis = new DateTime(heute.Year, 12, 31);
                    mitarbeiterSilvia.Vorname = "Silvia";
                    mitarbeiterSilvia.Aufgabengebietbeschreibung = string.Empty;
                    mitarbeiterSilvia.Bearbeitungsvermerk = string.Empty;
                    mitarbeiterSilvia.Geburtstag = new DateTime(1984, 9, 13);
                    mitarbeiterSilvia.MinStundenJeTag = 4;
                    mitarbeiterSilvia.ZeitstempelRegelung = datenZentrum.ZeitstempelRegelungen.SelectEFirst(pAktiv: true);
                    mitarbeiterSilvia.Sozialversicherungsnummer = -1L;
                    mitarbeiterSilvia.PraemieBerechnen = true;
                    mitarbeiterSilvia.SamstageHintereinanderMax = 0;
                    mitarbeiterSilvia.ArbeitstageJeWocheMax = 6;
                    mitarbeiterSilvia.Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true);
                    mitarbeiterSilvia.Firma = datenZentrum.Firmen.ErstesElement;
                    mitarbeiterSilvia.SuperLangeWochenendeStartMonat = -1;
                    heute = DateTime.Now;
                    mitarbeiterSilvia.Eintrittinfirma = new DateTime(heute.Year - 1, 1, 1);
                    BOMitarbeiter silvia = mitarbeiterSilvia;
                    // Links employee ID 10 to the cleaning department of branch ID 2 as a
                    // secondary department with a 20 percent share, so this employee works in both
                    // branches.
                    BOMitarbeiterZusatzabteilung zusatzabteilungSilvia = new BOMitarbeiterZusatzabteilung
                    {
                        Abteilung = reinigungLustighausen,
                        Mitarbeiter = silvia,
                        AnteilProzent = 20
                    };
                    // Working-hours record for employee ID 2, running from company entry to
                    // SUPPORTED_DATETIME_MAX. The day values add up to the weekly control number:
                    // 3.33 × 4 + 3.34 × 2 = 13.32 + 6.68 = 20.00, with Sunday at 0. Every record
                    // here keeps its day sum equal to WochenStundenKontrollzahl.
                    BONormalstunden normalstundenPetra = new BONormalstunden
                    {
                        Mitarbeiter = petra,
                        DatumStart = petra.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 140.0000m,
                        WochenStundenKontrollzahl = 20.0000m,
                        NormalzeitMontag = 03.33m,
                        NormalzeitDienstag = 03.33m,
                        NormalzeitMittwoch = 03.33m,
                        NormalzeitDonnerstag = 03.33m,
                        NormalzeitFreitag = 03.34m,
                        NormalzeitSamstag = 03.34m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    // Employee ID 3: 3.5 × 6 = 21 hours, the same as the control number 21. The
                    // wage is 14 per hour.
                    BONormalstunden normalstundenMonika = new BONormalstunden
                    {
                        Mitarbeiter = monika,
                        DatumStart = monika.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 14.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 21.0000m,
                        NormalzeitMontag = 03.5m,
                        NormalzeitDienstag = 03.5m,
                        NormalzeitMittwoch = 03.5m,
                        NormalzeitDonnerstag = 03.5m,
                        NormalzeitFreitag = 03.5m,
                        NormalzeitSamstag = 03.5m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    // Employees 4 to 9 share the full-time pattern of 6 × 6 = 36 hours with bonus
                    // threshold 130. Only the hourly wage differs, at 15 or 14.
                    BONormalstunden normalstundenDoris = new BONormalstunden
                    {
                        Mitarbeiter = doris,
                        DatumStart = doris.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    BONormalstunden normalstundenJulia = new BONormalstunden
                    {
                        Mitarbeiter = julia,
                        DatumStart = julia.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 14.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    BONormalstunden normalstundenGabriele = new BONormalstunden
                    {
                        Mitarbeiter = gabriele,
                        DatumStart = gabriele.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    BONormalstunden normalstundenGertraud = new BONormalstunden
                    {
                        Mitarbeiter = gertraud,
                        DatumStart = gertraud.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    BONormalstunden normalstundenGerlinde = new BONormalstunden
                    {
                        Mitarbeiter = gerlinde,
                        DatumStart = gerlinde.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    BONormalstunden normalstundenManuel = new BONormalstunden
                    {
                        Mitarbeiter = manuel,
                        DatumStart = manuel.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 15.0000m,
                        PraemieStundenleistungMinExkl = 130.0000m,
                        WochenStundenKontrollzahl = 36.0000m,
                        NormalzeitMontag = 6.0000m,
                        NormalzeitDienstag = 6.0000m,
                        NormalzeitMittwoch = 6.0000m,
                        NormalzeitDonnerstag = 6.0000m,
                        NormalzeitFreitag = 6.0000m,
                        NormalzeitSamstag = 6.0000m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    // Employee ID 10: 2 × 6 = 12 hours at wage 13, with bonus threshold 0.
                    BONormalstunden normalstundenSilvia = new BONormalstunden
                    {
                        Mitarbeiter = silvia,
                        DatumStart = silvia.Eintrittinfirma,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                        Stundenlohn = 13.0000m,
                        PraemieStundenleistungMinExkl = 0.0000m,
                        WochenStundenKontrollzahl = 12.0000m,
                        NormalzeitMontag = 02.0m,
                        NormalzeitDienstag = 02.0m,
                        NormalzeitMittwoch = 02.0m,
                        NormalzeitDonnerstag = 02.0m,
                        NormalzeitFreitag = 02.0m,
                        NormalzeitSamstag = 02.0m,
                        NormalzeitSonntag = 0.0000m,
                        UrlaubJaehrlichWochen = 5.0000m
                    };
                    // A fixed reference Monday is used only to read opening hours from branch ID
                    // 2's opening-hours proxy. Five days later gives the Saturday of the same
                    // week.
                    DateTime referenzMontag = new DateTime(2010, 1, 11);
                    var oeffnungszeitenProxyNeu = filialeLustighausen.OeffnungszeitenProxyNeu();
                    // SingleOrEmpty gives the opening day for that date. StartMorgens and
                    // StopAbends are read with .Value below, so both must be set for the Monday
                    // and the Saturday. Otherwise .Value throws InvalidOperationException before
                    // anything is saved.
                    var ogTagMontag = oeffnungszeitenProxyNeu[referenzMontag].SingleOrEmpty();
                    var ogTagSamstag = oeffnungszeitenProxyNeu[referenzMontag.AddDays(5.0)].SingleOrEmpty();
                    // Twelve shift templates for department 2, two per day from Monday to
                    // Saturday, with a one-hour gap between them. Monday, Wednesday and Friday
                    // break from 12 to 13, and Tuesday and Thursday from 13 to 14. Employee ID 2
                    // covers Monday, Tuesday and Saturday, and ID 3 covers Wednesday to Friday.
                    // All use the Verkauf status, a regular role and the same IntervallStart.
                    Minimalvorlage vorlageMoVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Monday,
                        Status = status,
                        Startzeit = ogTagMontag.StartMorgens.Value,
                        Stopzeit = 12.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageMoNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Monday,
                        Status = status,
                        Startzeit = 13.0000m,
                        Stopzeit = ogTagMontag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    // Tuesday to Friday reuse the opening and closing times read for the Monday.
                    // Only Saturday reads its own opening day.
                    Minimalvorlage vorlageDiVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Tuesday,
                        Status = status,
                        Startzeit = ogTagMontag.StartMorgens.Value,
                        Stopzeit = 13.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageDiNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Tuesday,
                        Status = status,
                        Startzeit = 14.0000m,
                        Stopzeit = ogTagMontag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageMiVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Wednesday,
                        Status = status,
                        Startzeit = ogTagMontag.StartMorgens.Value,
                        Stopzeit = 12.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageMiNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Wednesday,
                        Status = status,
                        Startzeit = 13.0000m,
                        Stopzeit = ogTagMontag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageDoVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Thursday,
                        Status = status,
                        Startzeit = ogTagMontag.StartMorgens.Value,
                        Stopzeit = 13.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageDoNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Thursday,
                        Status = status,
                        Startzeit = 14.0000m,
                        Stopzeit = ogTagMontag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageFrVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Friday,
                        Status = status,
                        Startzeit = ogTagMontag.StartMorgens.Value,
                        Stopzeit = 12.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageFrNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = monika,
                        Wochentag = DayOfWeek.Friday,
                        Status = status,
                        Startzeit = 13.0000m,
                        Stopzeit = ogTagMontag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    // Saturday uses the Saturday read from the reference week, so its start and
                    // end can differ from the weekday hours.
                    Minimalvorlage vorlageSaVormittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Saturday,
                        Status = status,
                        Startzeit = ogTagSamstag.StartMorgens.Value,
                        Stopzeit = 12.0000m,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    Minimalvorlage vorlageSaNachmittag = new Minimalvorlage
                    {
                        Abteilung = abteilungLustighausen,
                        Mitarbeiter = petra,
                        Wochentag = DayOfWeek.Saturday,
                        Status = status,
                        Startzeit = 13.0000m,
                        Stopzeit = ogTagSamstag.StopAbends.Value,
                        AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit,
                        IntervallStart = new DateTime(2000, 1, 3)
                    };
                    // Nine hourly units from 9 to 18, all added to the first staffing profile in
                    // the collection. Their turnover shares add up to one: 0.05 + 0.1 + 0.2 + 0.05
                    // + 0.05 + 0.15 + 0.2 + 0.15 + 0.05 = 1.00, with peaks at 11 to 12 and 15 to
                    // 16.
                    Besetzungsprofileinheit einheit09 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 9.0000m,
                        Stopzeit = 10.0000m,
                        Umsatzanteil = 0.05m
                    };
                    Besetzungsprofileinheit einheit10 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 10.0000m,
                        Stopzeit = 11.0000m,
                        Umsatzanteil = 0.1m
                    };
                    Besetzungsprofileinheit einheit11 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 11.0000m,
                        Stopzeit = 12.0000m,
                        Umsatzanteil = 0.2m
                    };
                    Besetzungsprofileinheit einheit12 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 12.0000m,
                        Stopzeit = 13.0000m,
                        Umsatzanteil = 0.05m
                    };
                    Besetzungsprofileinheit einheit13 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 13.0000m,
                        Stopzeit = 14.0000m,
                        Umsatzanteil = 0.05m
                    };
                    Besetzungsprofileinheit einheit14 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 14.0000m,
                        Stopzeit = 15.0000m,
                        Umsatzanteil = 0.15m
                    };
                    Besetzungsprofileinheit einheit15 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 15.0000m,
                        Stopzeit = 16.0000m,
                        Umsatzanteil = 0.2m
                    };
                    Besetzungsprofileinheit einheit16 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 16.0000m,
                        Stopzeit = 17.0000m,
                        Umsatzanteil = 0.15m
                    };
                    Besetzungsprofileinheit einheit17 = new Besetzungsprofileinheit
                    {
                        Besetzungsprofil = datenZentrum.Besetzungsprofile.ErstesElement,
                        Startzeit = 17.0000m,
                        Stopzeit = 18.0000m,
                        Umsatzanteil = 0.05m
                    };
                    // The ten base objects (two types, two branches, six departments) are handed
                    // to the transaction scope, and every insert below runs inside it. Complete is
                    // reached only after the last insert returns, so an exception in any insert
                    // leaves the using block without Complete.
                    using (TransactionScopeWithFinalEvent transactionScopeWithFinalEvent = new TransactionScopeWithFinalEvent(datenZentrum, new datenbankKlasse[] { abteilungstypDob, abteilungstypHaka, filialeLustighausen, filialeEdelberg, abteilungDamenKlassik, abteilungHaka, abteilungLustighausen, reinigungLustighausen, reinigungEdelberg, abteilungYoungFashion }))
                    {
                        // Only types still marked notSaved are inserted, so a DOB or HAKA type
                        // found in the collection is not added a second time.
                        datenZentrum.Abteilungstypen.AddRangeInklInDBNeuAnlegen(new List<BOAbteilungstyp>
                        {
                            abteilungstypDob,
                            abteilungstypHaka
                        }.Where((BOAbteilungstyp x) => x.DatenbankStatus == Tools.Database.BOStatus.notSaved).ToList());
                        // Inserts go parents first: branches, departments, employees, then users,
                        // the secondary department, working hours and templates. Each later list
                        // refers to objects from an earlier one.
                        datenZentrum.Filialen.AddRangeInklInDBNeuAnlegen(new List<BOFiliale>
                        {
                            filialeLustighausen,
                            filialeEdelberg
                        });
                        datenZentrum.Abteilungen.AddRangeInklInDBNeuAnlegen(new List<BOAbteilung>
                        {
                            abteilungDamenKlassik,
                            abteilungHaka,
                            abteilungLustighausen,
                            reinigungLustighausen,
                            reinigungEdelberg,
                            abteilungYoungFashion
                        });
                        // All nine employees are inserted in one call. The users, the secondary
                        // department link and the working-hours records below all point back to
                        // them.
                        datenZentrum.Mitarbeiter.AddRangeInklInDBNeuAnlegen(new List<BOMitarbeiter>
                        {
                            petra,
                            monika,
                            doris,
                            julia,
                            gabriele,
                            gertraud,
                            gerlinde,
                            manuel,
                            silvia
                        });
                        // Only employees 2 to 5 get login users.
                        datenZentrum.Benutzer.AddRangeInklInDBNeuAnlegen(new List<BOBenutzer>
                        {
                            benutzerPetra,
                            benutzerMonika,
                            benutzerDoris,
                            benutzerJulia
                        });
                        datenZentrum.MitarbeiterZusatzabteilungen.AddRangeInklInDBNeuAnlegen(new List<BOMitarbeiterZusatzabteilung>
                        {
                            zusatzabteilungSilvia
                        });
                        datenZentrum.Normalstunden.AddRangeInklInDBNeuAnlegen(new List<BONormalstunden>
                        {
                            normalstundenPetra,
                            normalstundenMonika,
                            normalstundenDoris,
                            normalstundenJulia,
                            normalstundenGabriele,
                            normalstundenGertraud,
                            normalstundenGerlinde,
                            normalstundenManuel,
                            normalstundenSilvia
                        });
                        datenZentrum.Minimalvorlage.AddRangeInklInDBNeuAnlegen(new List<Minimalvorlage>
                        {
                            vorlageMoVormittag,
                            vorlageMoNachmittag,
                            vorlageDiVormittag,
                            vorlageDiNachmittag,
                            vorlageMiVormittag,
                            vorlageMiNachmittag,
                            vorlageDoVormittag,
                            vorlageDoNachmittag,
                            vorlageFrVormittag,
                            vorlageFrNachmittag,
                            vorlageSaVormittag,
                            vorlageSaNachmittag
                        });
                        // The profile units point at the existing first staffing profile, not at
                        // any object created here. They are the only list that does not depend on
                        // the earlier inserts.
                        datenZentrum.Besetzungsprofileinheiten.AddRangeInklInDBNeuAnlegen(new List<Besetzungsprofileinheit>
                        {
                            einheit09,
                            einheit10,
                            einheit11,
                            einheit12,
                            einheit13,
                            einheit14,
                            einheit15,
                            einheit16,
                            einheit17
                        });
                        // Reached only when every insert above has returned without an exception.
                        // The scope is then disposed as the using block ends.
                        transactionScopeWithFinalEvent.Complete();
                    }
                    // Photos for employees 2 to 5 are downloaded and saved one at a time, each
                    // with its own Speichern(true) call. This happens after the scope has been
                    // completed and disposed, so a download or save failure here does not touch
                    // the inserts above.
                    new BOMitarbeiterFoto
                    {
                        FotoEingabe = ImageDownloader.DownloadImage("https://www.pepitest.example/Content/Images/Personen/Person1.jpeg"),
                        Mitarbeiter = petra
                    }.Speichern(true);
                    new BOMitarbeiterFoto
                    {
                        FotoEingabe = ImageDownloader.DownloadImage("https://www.pepitest.example/Content/Images/Personen/Person2.jpeg"),
                        Mitarbeiter = monika
                    }.Speichern(true);
                    new BOMitarbeiterFoto
                    {
                        FotoEingabe = ImageDownloader.DownloadImage("https://www.pepitest.example/Content/Images/Personen/Person3.jpeg"),
                        Mitarbeiter = doris
                    }.Speichern(true);
                    new BOMitarbeiterFoto
                    {
                        FotoEingabe = ImageDownloader.DownloadImage("https://www.pepitest.example/Content/Images/Personen/Person4.jpeg"),
                        Mitarbeiter = julia
                    }.Speichern(true);
                }
                else
                {
                    // Refresh path for a database seeded earlier. Every existing employee gets new
                    // correction values based on the current date. The whole set is written back
                    // in one InDBUpdaten call after the loop.
                    foreach (BOMitarbeiter vorhandenerMitarbeiter in datenZentrum.Mitarbeiter.Values)
                    {
                        // The day before the first of the current month, which is the last day of
                        // the previous month.
                        vorhandenerMitarbeiter.PlusMinusKorrDatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddDays(-1.0);
                        vorhandenerMitarbeiter.UrlaubsanspruchBis = new DateTime(DateTime.Now.Year, 12, 31);
                        if (Program.ConfigServer.UrlaubInStunden)
                        {
                            // Holiday correction in hours when the server counts holiday in hours:
                            // a twelfth of the yearly hours times the current month, plus the
                            // employee's ID. Example: 200 yearly hours in month 6 for ID 3 gives
                            // 200 / 12 × 6 + 3 = 103.
                            vorhandenerMitarbeiter.PlusMinusUrlaubKorrektur = vorhandenerMitarbeiter.NormalStundenAktuell.UrlaubJaehrlichStunden / 12m * DateTime.Now.Month + vorhandenerMitarbeiter.ID;
                        }
                        else
                        {
                            // Days variant of the same rule. Example: 25 yearly days in month 6
                            // for ID 4 gives 25 / 12 × 6 + 4 = 16.5.
                            vorhandenerMitarbeiter.PlusMinusUrlaubKorrekturTage = vorhandenerMitarbeiter.NormalStundenAktuell.UrlaubJaehrlichTage / 12m * DateTime.Now.Month + vorhandenerMitarbeiter.ID;
                        }
                        // Hour correction from the birthday: month plus day, positive for even IDs
                        // and negative for odd ones. Example: day 19 of month 6 with ID 4 gives (6
                        // + 19) × 1 = 25. Day 1 of month 6 with ID 3 gives (6 + 1) × −1 = −7.
                        vorhandenerMitarbeiter.PlusMinusStundenKorrektur = (vorhandenerMitarbeiter.Geburtstag.Month + vorhandenerMitarbeiter.Geburtstag.Day) * ((vorhandenerMitarbeiter.ID % 2 == 0) ? 1 : (-1));
                        // The status must be marked geaendert, or InDBUpdaten below would have no
                        // reason to write the record.
                        vorhandenerMitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    }
                    // Passes every employee in the collection, and all of them were marked
                    // geaendert in the loop.
                    datenZentrum.Mitarbeiter.InDBUpdaten(datenZentrum.Mitarbeiter.Values.ToList());
                }
                // Archive defaults are written only when no archive path is set, so a later run
                // leaves existing settings alone. The block sets a fixed local folder, switches
                // one feature flag and one mail flag on, two print flags off, and two print counts
                // to zero.
                if (string.IsNullOrEmpty(Program.ConfigServer.NetzwerkpfadDatenarchivierung))
                {
                    Program.ConfigServer.NetzwerkpfadDatenarchivierung = "C:\\Temp\\Ellemex\\archiv";
                    Program.ConfigServer.Ellemex2GoAktiviert = true;
                    Program.ConfigServer.DfUebertrag_S_AnzahlDruckauftraege = false;
                    Program.ConfigServer.DfUebertrag_MF_DruckenProFiliale = false;
                    Program.ConfigServer.DfUebertrag_MG_AnzahlDruckauftraege = 0;
                    Program.ConfigServer.DfUebertrag_T_AnzahlDruckauftraege = 0;
                    Program.ConfigServer.DfUebertrag_S_MailAnBetroffenen = true;
                    // CreateDirectory also creates missing parent folders and does nothing if the
                    // folder already exists.
                    Directory.CreateDirectory(Program.ConfigServer.NetzwerkpfadDatenarchivierung);
                    // As with the employees, the settings object is marked geaendert before
                    // Speichern so that its changes are written.
                    Program.ConfigServer.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    Program.ConfigServer.Speichern(true);
                }
                // The first status flagged IstFeiertag. FirstOrDefault gives null if no status is
                // flagged.
                BOEinteilungStatus feiertagStatus = datenZentrum.Statusse.Values.FirstOrDefault((BOEinteilungStatus x) => x.IstFeiertag);
                // Every holiday from today to SUPPORTED_DATETIME_MAX is applied. ToList copies the
                // values first, so the loop walks a fixed snapshot even if Anwenden changes the
                // holiday collection.
                foreach (BOFeiertag feiertag in datenZentrum.Feiertage.get(new FilterBetweenDate<BOFeiertag>(DateTime.Now.Date, statischeVariablen.SUPPORTED_DATETIME_MAX)).Values.ToList())
                {
                    // Applied only to employees who are active and for whom isNslAktiv holds for
                    // today. The Where is lazy, so the filter runs whenever Anwenden enumerates
                    // it.
                    feiertag.Anwenden(feiertagStatus, datenZentrum.Mitarbeiter.Values.Where(delegate (BOMitarbeiter x)
                    {
                        if (x.Aktiv)
                        {
                            return x.isNslAktiv(DateTime.Now.Date);
                        }
                        return false;
                    }));
                }
                // Template range, from the first day of the previous year to the last day of the
                // current month. Run in month 5 of year Y: the start is day 1 of month 1 of Y − 1.
                // The end takes day 1 of month 5, adds a month to reach day 1 of month 6, and
                // steps back one day. In month 12, the added month rolls into the next year and
                // the step back still lands on the last day of month 12.
                DateTime startDatum = new DateTime(DateTime.Now.Year - 1, 1, 1);
                DateTime jetzt = DateTime.Now;
                int year = jetzt.Year;
                jetzt = DateTime.Now;
                jetzt = new DateTime(year, jetzt.Month, 1);
                jetzt = jetzt.AddMonths(1);
                DateTime endDatum = jetzt.AddDays(-1.0);
                // Applies the stored shift templates to every date in that range, for the
                // department that Abteilungen returns for 2 and no other.
                Minimalvorlage.VorlagenAnwenden(Tools.Time.Day.getDatesBetweenDates(startDatum, endDatum), new List<BOAbteilung>
                {
                    datenZentrum.Abteilungen[2]
                });
                // Seeded from the current millisecond, so the actual sales figures change from run
                // to run.
                Random random = new Random(DateTime.Now.Millisecond);
                BOAbteilung umsatzAbteilung = datenZentrum.Abteilungen[2];
                jetzt = DateTime.Now;
                // Sales range, from the first day of the year five years back to the last day of
                // the current year. Days up to yesterday get actual sales, and later days get only
                // a plan.
                DateTime umsatzStart = new DateTime(jetzt.Year - 5, 1, 1);
                jetzt = DateTime.Now;
                int aktuellesJahr = jetzt.Year;
                jetzt = DateTime.Now;
                int month = jetzt.Month;
                jetzt = DateTime.Now;
                // Rebuilds today without the time of day, so gestern is yesterday at midnight.
                // Each loop date is also a midnight, so the comparison with gestern includes
                // yesterday and excludes today.
                jetzt = new DateTime(aktuellesJahr, month, jetzt.Day);
                DateTime gestern = jetzt.AddDays(-1.0);
                jetzt = DateTime.Now;
                DateTime umsatzEnde = new DateTime(jetzt.Year, 12, 31);
                // All existing department-day records for the whole range are loaded once and
                // grouped by date. A lookup returns an empty sequence for a missing date, so
                // FirstOrDefault gives null there instead of throwing.
                ILookup<DateTime, BOEinteilungAbteilung> loBestehendeDatensaetze = datenZentrum.EinteilungAbteilung.get(new FilterBetweenDateDepartment<BOEinteilungAbteilung>(umsatzStart, umsatzEnde, umsatzAbteilung)).Values.ToLookup((BOEinteilungAbteilung x) => x.Datum);
                // Monthly weights, January first, read with month − 1. They add up to 100, so
                // weight × 12 / 100 averages 1 over the year. For example, the last month's 13
                // becomes 1.56 and the second month's 5 becomes 0.6.
                decimal[] umsatzMoFactor = new decimal[12]
                {
                    7.00m,
                    5.00m,
                    6.00m,
                    7.00m,
                    10.00m,
                    9.00m,
                    5.00m,
                    7.00m,
                    10.00m,
                    11.00m,
                    10.00m,
                    13.00m
                };
                // Weekday weights, Monday first, matching the index built inside the loop. The six
                // open days add up to 100, so weight × 6 / 100 averages 1 from Monday to Saturday;
                // Saturday's 24 becomes 1.44. The Sunday slot is 0 and is never read, because
                // Sundays are skipped.
                decimal[] umsatzDayFactor = new decimal[7]
                {
                    15.0m,
                    13.0m,
                    13.0m,
                    13.0m,
                    22.0m,
                    24.0m,
                    0.0m
                };
                // Base daily plan before weighting. With both scaled weights averaging 1, it is
                // close to the mean daily plan.
                decimal ziel = 1500.00m;
                List<ImportUmsatzModel> umsatzListe = new List<ImportUmsatzModel>();
                // One pass per calendar day. Each open day's record is saved as the loop goes,
                // while actual sales are collected and imported in one batch afterwards.
                for (DateTime tag = umsatzStart; tag <= umsatzEnde; tag = tag.AddDays(1.0))
                {
                    // Sundays and holidays in the region of the department's branch are skipped,
                    // with no plan record and no sales.
                    if (tag.DayOfWeek != DayOfWeek.Sunday && !BOFeiertag.IsFeiertag(tag, umsatzAbteilung.Filiale.Region))
                    {
                        // Maps DayOfWeek (Sunday 0 to Saturday 6) to a Monday-first index: Monday
                        // (1 + 6) % 7 = 0, Saturday (6 + 6) % 7 = 5, Sunday (0 + 6) % 7 = 6.
                        int wochentagIndex = ((int)tag.DayOfWeek + 6) % 7;
                        // The seller for the day is the employee of the first stored template for
                        // this department and weekday. With the first-run templates, that is ID 2
                        // on Monday, Tuesday and Saturday and ID 3 from Wednesday to Friday. The
                        // template set is scanned again for every day.
                        BOMitarbeiter verkaeufer = datenZentrum.Minimalvorlage.Values.Where((Minimalvorlage x) => x.Abteilung == umsatzAbteilung && x.Wochentag == tag.DayOfWeek).FirstOrDefault()
                            .Mitarbeiter;
                        // Reuses the stored record for that date if there is one. Otherwise a new
                        // one is created and marked notSaved.
                        BOEinteilungAbteilung einteilung = loBestehendeDatensaetze[tag].FirstOrDefault();
                        if (einteilung != null)
                        {
                            einteilung.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                        }
                        else
                        {
                            einteilung = new BOEinteilungAbteilung
                            {
                                Abteilung = umsatzAbteilung,
                                Datum = tag,
                                DatenbankStatus = Tools.Database.BOStatus.notSaved
                            };
                        }
                        // Planned hours come from the minimum staffing that
                        // MindestbesetzungUmsatzTagesverlauf computes for this department and day.
                        einteilung.Planstunden = new MindestbesetzungUmsatzTagesverlauf(umsatzAbteilung, tag).MindestStunden;
                        // Plan turnover: base × scaled month weight × scaled weekday weight, plus
                        // the day of the month, divided by 100, rounded, times 50, so every plan
                        // is a multiple of 50. Example for a Saturday, day 10 of month 12: 1500 ×
                        // 1.56 × 1.44 = 3369.6, plus 10 is 3379.6, divided by 100 is 33.796,
                        // rounded is 34, times 50 is 1700. Math.Round on decimal rounds halves to
                        // the even neighbour.
                        einteilung.UmsatzPlan = Math.Round((ziel * (umsatzMoFactor[tag.Month - 1] * 12m / 100m) * (umsatzDayFactor[wochentagIndex] * 6m / 100m) + tag.Day) / 100m) * 50m;
                        // Each record, new or reused, is saved on its own before the actual sales
                        // for that day are derived from its plan.
                        einteilung.Speichern();
                        // Only days up to yesterday get actual sales. Today and later days keep
                        // just the plan.
                        if (tag <= gestern)
                        {
                            // Actual turnover is the plan scaled by a random 70 to 129 percent,
                            // since Random.Next excludes its upper bound 130, then rounded to
                            // whole units. Example: a plan of 1700 at 110 percent gives 1870.
                            decimal umsatz = Math.Round(einteilung.UmsatzPlan * (random.Next(70, 130) / 100m));
                            // The counts come from integer division of the rounded turnover. With
                            // 1870: items 1870 / 35 = 53, receipts 1870 / 70 = 26, new customers
                            // 1870 / 150 = 12. Branch and department come from the saved record,
                            // and the employee from the template lookup.
                            umsatzListe.Add(new ImportUmsatzModel
                            {
                                Agency = einteilung.Abteilung.Filiale,
                                Date = tag,
                                Department = einteilung.Abteilung,
                                Employee = verkaeufer,
                                ItemCount = (int)umsatz / 35,
                                ReceiptCount = (int)umsatz / 70,
                                Sales = umsatz,
                                NewCustomersCount = (int)umsatz / 150
                            });
                        }
                    }
                }
                // All collected actual sales go through ImportUmsatzPersistance in a single Update
                // call, after every day has been handled.
                new ImportUmsatzPersistance(datenZentrum, umsatzListe, true, false).Update();
            }
            else
            {
                // Shown when the name prefix or the central-branch check fails, and nothing has
                // been written. A database with more branches still passes the guard and takes the
                // refresh path instead.
                System.Windows.Forms.MessageBox.Show("Aus Sicherheitsgründen muss der Datenbankname mit der Phrase 'TestEllemex' beginnen und darf nur eine Filiale mit Nr '1' und Bezeichnung 'Zentrale' haben.");
            }
        }
    }
}
