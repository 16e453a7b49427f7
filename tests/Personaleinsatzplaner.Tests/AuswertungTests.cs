/*
 * Checks evaluations and calculations against employees built for each test. Anmelden logs in as
 * the first super administrator on the shared data centre, and NeuerMitarbeiter saves a copied
 * employee with a single Monday-to-Friday work agreement. Evaluations fill a ReportViewer and are
 * read back from its data sources. One test walks all IAuswertung types but one and matches every
 * DataField of each embedded .rdlc against the properties of the items delivered. The plausibility
 * check, the weekly leave check and the overtime and surcharge calculations are called directly
 * with hand-built plans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.DTOs;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper.Auswertungen;
using Tools.Database;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>Evaluations (IAuswertung with their .rdlc definitions), the plausibility check and the overtime calculation.</summary>
    public class AuswertungTests
    {
        internal static DatenZentrum Anmelden()
        {
            DatenZentrum dz = Datenbank.Stamm;
            // First throws if no super administrator exists. Every test here calls this before
            // building data.
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            return dz;
        }

        /// <summary>An employee copied from the first-start sample, with one work agreement of the given weekly hours (Mon-Fri).</summary>
        internal static BOMitarbeiter NeuerMitarbeiter(DatenZentrum dz, string name, DateTime eintritt, DateTime korrektur, decimal wochenstunden, DateTime avStop, BOBeschaeftigungstyp typ = null)
        {
            // The clone is marked unsaved and gets a free ID, so it is stored as a new employee
            // beside its template.
            var m = (BOMitarbeiter)dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First().Clone();
            m.DatenbankStatus = BOStatus.notSaved;
            m.ID = dz.Mitarbeiter.GetNextFreieIDInCache(1, new int[0]);
            m.Nachname = name;
            m.Vorname = "Test";
            m.Bezeichnung = "Test " + name;
            m.Eintrittinfirma = eintritt;
            m.PlusMinusKorrDatum = korrektur;
            // Without a type argument, the copy keeps the template's employment type.
            m.Beschaeftigungstyp = typ ?? m.Beschaeftigungstyp;
            dz.Mitarbeiter.AddInklInDBNeuAnlegen(m);
            // Weekly hours are spread evenly over five days: 38 h gives 7.6 h a day, and 25 h
            // gives 5 h a day.
            decimal tag = wochenstunden / 5;
            dz.Normalstunden.AddInklInDBNeuAnlegen(new BONormalstunden
            {
                Mitarbeiter = m, DatumStart = eintritt, DatumStop = avStop, WochenStundenKontrollzahl = wochenstunden,
                NormalzeitMontag = tag, NormalzeitDienstag = tag, NormalzeitMittwoch = tag, NormalzeitDonnerstag = tag, NormalzeitFreitag = tag,
                UrlaubJaehrlichWochen = 5,
            });
            // Called after the agreement has been added, so the employee's list of agreements
            // includes it.
            m.UpdateNormalStundenListe(dz);
            return m;
        }

        [Fact]
        public void BeschaeftigungsausmassGibtDemReportDieVollzeitaequivalenteAusDerArbeitsvereinbarung()
        {
            DatenZentrum dz = Anmelden();
            // 25 h a week with no practical end, so the agreement is current on the key date set
            // below.
            BOMitarbeiter m = NeuerMitarbeiter(dz, "Ausmass" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2024, 1, 1), new DateTime(2024, 1, 1), 25m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            var auswertung = new Beschaeftigungsausmass();
            // The parameter object comes from the evaluation itself, and the test then sets the
            // selection and key date on it.
            var parameter = (Beschaeftigungsausmass.ParameterBeschaeftigungsausmass)auswertung.GetParameter();
            parameter.Mitarbeiter = new List<BOMitarbeiter> { m };
            parameter.Stichtag = new DateTime(2025, 6, 1);

            using (var rv = new ReportViewer())
            {
                auswertung.ReportViewerBefuellen(rv);
                Assert.Equal("Personaleinsatzplaner.Presentation.Reports.Vollzeitequivalente.rdlc", rv.LocalReport.ReportEmbeddedResource);
                // The data source named Pep must hold exactly one row, for the one selected
                // employee.
                var zeile = Assert.Single(((IEnumerable)rv.LocalReport.DataSources.Single(x => x.Name == "Pep").Value).Cast<AuswertungVollzeitaequivalente>());
                Assert.Equal(m.NachnameVorname, zeile.Mitarbeiter);
                Assert.Equal(25m, zeile.Wochenstunden);
                Assert.Equal(30m, zeile.WochenstundenGerundet);              // 2.5 tens rounded away from zero
                Assert.Equal(0.65m, zeile.VollzeitAequivalente);             // 25 / 38.5 standard hours
                Assert.Equal(m.ParentFiliale.Bezeichnung, zeile.Filiale);
            }
        }

        /// <summary>
        /// Every evaluation of the Auswertung window fills the viewer with an embedded .rdlc, and every field of
        /// each data set of that definition is a property of the items the evaluation hands over.
        /// </summary>
        [Fact]
        public void JedeReportDefinitionIstEingebettetUndPasstZuDenGeliefertenDaten()
        {
            DatenZentrum dz = Anmelden();
            // A 30 h employee whose agreement has no end serves as the common selection for every
            // evaluation.
            BOMitarbeiter m = NeuerMitarbeiter(dz, "Report" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), 30m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            var assembly = typeof(IAuswertung).Assembly;
            var fehler = new List<string>();
            var geprueft = new List<string>();
            // the year-end evaluation asks for its key date when its parameters are first built
            typeof(Berechnungen.BilanzJahresabschluss).GetField("_param", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Berechnungen.BilanzJahresabschluss.ParameterBilanzJahresabschluss { Stichtag = new DateTime(2025, 12, 31), Mitarbeiter = new List<BOMitarbeiter>() });
            // a notice (e.g. employees without costs skipped) would block the run: close it
            var wache = new System.Windows.Forms.Timer { Interval = 3000 };
            // Every 3 s, each modal form is closed outright, whatever its buttons. ToList
            // snapshots the list before closing changes it.
            wache.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    f.Close();
            };
            wache.Start();
            // Every other concrete IAuswertung in the program assembly is created through a
            // parameterless constructor.
            foreach (Type typ in assembly.GetTypes().Where(t => typeof(IAuswertung).IsAssignableFrom(t) && !t.IsInterface && t != typeof(LangeSamstage)))
            {
                var auswertung = (IAuswertung)Activator.CreateInstance(typ);
                // one employee with a work agreement, his department and branch as the selection
                object parameter = auswertung.GetParameter();
                // Properties are matched by their exact type, so only writable lists of employees,
                // departments or branches get the selection.
                var auswahl = new Dictionary<Type, object>
                {
                    [typeof(List<BOMitarbeiter>)] = new List<BOMitarbeiter> { m },
                    [typeof(List<BOAbteilung>)] = new List<BOAbteilung> { m.Abteilung },
                    [typeof(List<BOFiliale>)] = new List<BOFiliale> { m.ParentFiliale },
                };
                foreach (var p in parameter.GetType().GetProperties().Where(p => p.CanWrite && auswahl.ContainsKey(p.PropertyType)))
                    p.SetValue(parameter, auswahl[p.PropertyType]);
                // statuses as the user picks them when the defaults find none (the window refuses an empty choice)
                foreach (var p in parameter.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(List<BOEinteilungStatus>) && ((List<BOEinteilungStatus>)p.GetValue(parameter)).Count == 0))
                    p.SetValue(parameter, dz.Statusse.Values.Where(x => x.Aktiv).ToList());
                using (var rv = new ReportViewer())
                {
                    auswertung.ReportViewerBefuellen(rv);
                    string name = rv.LocalReport.ReportEmbeddedResource;
                    // An evaluation that sets no embedded definition is recorded as an error and
                    // skipped. continue still disposes the viewer through using.
                    if (name == null)
                    {
                        fehler.Add($"{typ.Name}: no report definition");
                        continue;
                    }
                    geprueft.Add(name);
                    XDocument definition;
                    // The viewer's resource name is also the manifest resource name, so the .rdlc
                    // XML loads straight from the assembly.
                    using (var stream = assembly.GetManifestResourceStream(name))
                        definition = XDocument.Load(stream);
                    // Matching by LocalName makes the lookup independent of the definition's XML
                    // namespace.
                    foreach (XElement dataSet in definition.Descendants().Where(e => e.Name.LocalName == "DataSet"))
                    {
                        // Single throws if the viewer has no data source under the data set's
                        // name, or has several.
                        ReportDataSource quelle = rv.LocalReport.DataSources.Single(s => s.Name == (string)dataSet.Attribute("Name"));
                        // The item type is the T of IEnumerable<T>, searched among the value's
                        // interfaces and its own type. For example, a
                        // List<AuswertungVollzeitaequivalente> yields
                        // AuswertungVollzeitaequivalente.
                        Type element = quelle.Value.GetType().GetInterfaces().Concat(new[] { quelle.Value.GetType() })
                            .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
                        // Each DataField names the property of the item that the report binds; a
                        // name with no such public property is recorded.
                        foreach (XElement feld in dataSet.Descendants().Where(e => e.Name.LocalName == "DataField"))
                            if (element.GetProperty(feld.Value) == null)
                                fehler.Add($"{typ.Name}: {name} field {feld.Value} missing on {element.Name}");
                    }
                }
            }
            // The closing timer is disposed before the asserts run.
            wache.Dispose();
            Assert.Empty(fehler);
            // Every .rdlc resource must have been used by at least one evaluation. Distinct lets
            // two evaluations share one definition.
            Assert.Equal(assembly.GetManifestResourceNames().Where(n => n.EndsWith(".rdlc")).OrderBy(n => n), geprueft.Distinct().OrderBy(n => n));
        }

        [Fact]
        public void PlausibilitaetspruefungFindetAktivenMitarbeiterOhneAktuelleArbeitsvereinbarung()
        {
            DatenZentrum dz = Anmelden();
            DateTime heute = DateTime.Now.Date;
            string kennung = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Both employees are active. The first agreement ended a year ago, while the second
            // has no practical end.
            BOMitarbeiter ohne = NeuerMitarbeiter(dz, "Ohne" + kennung, heute.AddYears(-2), heute.AddYears(-2), 40m, heute.AddYears(-1));
            BOMitarbeiter mit = NeuerMitarbeiter(dz, "Mit" + kennung, heute.AddYears(-2), heute.AddYears(-2), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX);

            // as the Plausibilitaetspruefung window runs it: its empty parameter plus the chosen check
            var parameter = Plausibilitaetspruefung.GetEmptyparam();
            parameter.GetNormalstundenUnpassend = true;
            parameter.Mitarbeiter = new List<BOMitarbeiter> { ohne, mit };
            // Findings are narrowed to the group for inconsistent work agreements.
            var gefunden = new Aktion_Aufraeumen().Calculate(parameter).Where(x => x.Gruppe == "Unstimmige Arbeitsvereinbarungen").ToList();

            const string keineVereinbarung = "Mitarbeiter laut Stammdaten aktiv, es ist aktuell jedoch keine Arbeitsvereinbarung hinterlegt.";
            // Only the start of the detail text is compared.
            Assert.Contains(gefunden, x => x.Mitarbeiter == ohne && x.Detail.StartsWith(keineVereinbarung));
            Assert.DoesNotContain(gefunden, x => x.Mitarbeiter == mit && x.Detail.StartsWith(keineVereinbarung));
        }

        /// <summary>
        /// A full week of leave credited with 8 h a day against 7.6 normal hours a day (38 h a week): the 2 h above
        /// the week come only from the days' credit above their normal hours, so the weekly check finds nothing.
        /// </summary>
        [Fact]
        public void UrlaubswocheMitAchtStundenBeiSiebenKommaSechsNormalstundenIstNichtDubios()
        {
            DatenZentrum dz = Anmelden();
            var montag = new DateTime(2025, 3, 3);
            BOMitarbeiter m = NeuerMitarbeiter(dz, "Urlaub" + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2025, 1, 1), montag.AddDays(-1), 38m, statischeVariablen.SUPPORTED_DATETIME_MAX);
            // The lowest-ID active daily status that reduces the leave entitlement and is not
            // performance time.
            BOEinteilungStatus urlaub = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Aktiv && x.Tageweise && x.ReduziertUrlaubsanspruch && x.NichtLeistungszeit);
            // Monday to Friday at 8 h credited each: 40 h against 5 × 7.6 = 38 normal hours.
            var tage = Enumerable.Range(0, 5).Select(i => new BOEinteilungMitarbeiterTag { Mitarbeiter = m, Datum = montag.AddDays(i), Status = urlaub, StundenAngerechnet = 8m }).ToList();

            // There are no hourly plans, only the day entries, each grouped per employee. The
            // range runs Monday to Sunday.
            var gefunden = Aktion_Aufraeumen.GetNichtleistungWochensummeDubios(new List<BOEinteilungMitarbeiterStunde>().ToLookup(x => x.Mitarbeiter), tage.ToLookup(x => x.Mitarbeiter),
                new List<BOMitarbeiter> { m }, montag, montag.AddDays(6));

            Assert.Empty(gefunden);
        }

        /// <summary>
        /// Day limit 8 h, week limit 40 h, surcharge factor 1.5 beyond the limits: Mon 10 h, Tue-Thu 8 h, Fri 10 h,
        /// Sat 4 h give 2 + 2 day overtime hours and 4 week overtime hours, surcharge 8 * 0.5 = 4.
        /// </summary>
        [Fact]
        public void UeberstundenErmittlungRechnetTagesUndWochenueberstundenMitZuschlag()
        {
            DatenZentrum dz = Anmelden();
            string kennung = Guid.NewGuid().ToString("N").Substring(0, 6);
            // A clone of the lowest-ID employment type is stored as its own type, and the limits
            // below are set on it.
            var typ = (BOBeschaeftigungstyp)dz.Beschaeftigungstypen.Values.OrderBy(x => x.ID).First().Clone();
            typ.DatenbankStatus = BOStatus.notSaved;
            typ.Bezeichnung = "Ü-Test " + kennung;
            typ.TagzuschlagAbStunden = 8;
            typ.WochenzuschlagAbStunden = 40;
            typ.UeberstundeAbZuschlagsfaktor = 0;
            typ.DZAnzahlMonate = 0;
            dz.Beschaeftigungstypen.AddInklInDBNeuAnlegen(typ);
            // An overtime type of factor 1 that counts as performance time, cloned, bound to the
            // new employment type and raised to 1.5 beyond a limit.
            var uTyp = (BOUeberstundentyp)dz.Ueberstundentypen.Values.OrderBy(x => x.ID).First(x => x.Faktor == 1 && x.Leistungszeit).Clone();
            uTyp.DatenbankStatus = BOStatus.notSaved;
            uTyp.Bezeichnung = "Ü-Test " + kennung;
            uTyp.Beschaeftigungstyp = typ;
            uTyp.FaktorAbTagWochenGrenze = 1.5m;
            dz.Ueberstundentypen.AddInklInDBNeuAnlegen(uTyp);

            var montag = new DateTime(2025, 3, 3);
            BOMitarbeiter m = NeuerMitarbeiter(dz, "Ueber" + kennung, new DateTime(2025, 1, 1), montag.AddDays(-1), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX, typ);
            BOEinteilungStatus status = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Hauptstatus && x.StundenWerdenAngerechnet && x.Leistungszeit);
            // Shifts start at 8:00 and last 10, 8, 8, 8, 10 and 4 h from Monday to Saturday, 48 h
            // in all.
            var einteilungen = new[] { 10m, 8m, 8m, 8m, 10m, 4m }.Select((dauer, i) =>
                new BOEinteilungMitarbeiterStunde(montag.AddDays(i), 8m, 8m + dauer, m, m.Abteilung, status, dz) { UeberstundenTyp = uTyp }).ToList();
            // The shifts are saved, unlike in the next test, before the calculation runs.
            dz.EinteilungMitarbeiterStunde.AddRangeInklInDBNeuAnlegen(einteilungen);

            // Calculates up to Sunday for the one employee. Single takes his only block of lines.
            var zeilen = new UeberstundenErmittlung(montag.AddDays(6), new List<BOMitarbeiter> { m }).BerechnungsZeilenJeMa.Single().Berechnungszeilen;

            // One calculation line per shift.
            Assert.Equal(6, zeilen.Count);
            Assert.Equal(4m, zeilen.Sum(z => z.DauerUeberstundenTag));
            // After the 4 day-overtime hours, 44 h remain, and 4 of them lie above the 40 h week
            // limit.
            Assert.Equal(4m, zeilen.Sum(z => z.DauerUeberstundenWoche));
            Assert.Equal(40m, zeilen.Sum(z => z.DauerNormalstunden));
            // The 8 overtime hours each carry the 0.5 beyond factor 1, so 8 × 0.5 = 4.
            Assert.Equal(4m, zeilen.Sum(z => z.UeberstundenZuschlagGerundet));
        }

        /// <summary>
        /// Week surcharge from 40 h: five shifts of 9 h give 5 surcharged hours, all of them in Friday's
        /// shift, whose overtime type raises its factor past the limit.
        /// </summary>
        [Fact]
        public void ZuschlagspflichtigeWochenstundenLiegenInDerLetztenLangenSchicht()
        {
            DatenZentrum dz = Anmelden();
            string kennung = Guid.NewGuid().ToString("N").Substring(0, 6);
            var typ = (BOBeschaeftigungstyp)dz.Beschaeftigungstypen.Values.OrderBy(x => x.ID).First().Clone();
            typ.DatenbankStatus = BOStatus.notSaved;
            typ.Bezeichnung = "Zuschlag-Test " + kennung;
            typ.WochenzuschlagAbStunden = 40;
            dz.Beschaeftigungstypen.AddInklInDBNeuAnlegen(typ);
            // Unlike the previous test, this clone is neither saved nor bound to the employment
            // type. It exists only on the shifts in memory.
            var uTyp = (BOUeberstundentyp)dz.Ueberstundentypen.Values.OrderBy(x => x.ID).First(x => x.Faktor == 1 && x.Leistungszeit).Clone();
            uTyp.FaktorAbTagWochenGrenze = 1.5m;

            var montag = new DateTime(2025, 3, 3);
            BOMitarbeiter m = NeuerMitarbeiter(dz, "Zuschlag" + kennung, new DateTime(2025, 1, 1), montag.AddDays(-1), 40m, statischeVariablen.SUPPORTED_DATETIME_MAX, typ);
            BOEinteilungStatus status = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Hauptstatus && x.StundenWerdenAngerechnet && x.Leistungszeit);
            // Five shifts from 8:00 to 17:00, 9 h each: 45 h, which is 5 above the 40 h limit.
            var einteilungen = Enumerable.Range(0, 5).Select(i =>
                new BOEinteilungMitarbeiterStunde(montag.AddDays(i), 8m, 17m, m, m.Abteilung, status, dz) { UeberstundenTyp = uTyp }).ToList();

            // The unsaved shifts are passed in directly as the week's plan.
            var gefunden = Aktion_Aufraeumen.GetWochenstundenZuschlagspflichtig(einteilungen);

            // Exactly one finding, whose value is the 5 hours above the limit.
            Assert.Equal(5m, Assert.Single(gefunden).Wert);
        }
    }
}
