/*
 * Exports staff time data to a semicolon-separated text file, in one of two layouts: a wide
 * Datawarehouse table or a compact BMD list of come/go stamps. StartExport runs the whole flow. It
 * checks the permission, shows the parameter dialog and then the save dialog. After that, one
 * switch branch per export choice fetches records through Program.Stamm, turns them into line
 * objects, sorts them and formats them as strings. DatawarehouseLine gives every source one shared
 * row whose ToString leaves the columns of other sources empty, and BMDLine holds a single come or
 * go stamp. The settings live in one static object that is passed to the dialog on every call and
 * read afterwards, so its values persist between exports within one process.
 */
using Personaleinsatzplaner;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    static class Einteilungsexport
    {
        /// <summary>
        /// Default settings, built once when the class is first used. The period runs from the
        /// first of January of the current year to one day before the month start that GetMonth()
        /// returns for today. The employee list is a snapshot of those flagged Aktiv at that
        /// moment, so employees activated later are not in the default list. Every section of the
        /// Datawarehouse export starts switched on.
        /// </summary>
        private static Parameter.ExportZeiten parameterZeitenExport = new Parameter.ExportZeiten()
        {
            ExportAuswahl = Parameter.ExportZeiten.Auswahl.Datawarehouse,
            StartDatum = new DateTime(DateTime.Now.Year, 1, 1),
            StopDatum = DateTime.Now.Date.GetMonth().StartOfMonth.AddDays(-1),
            Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList(),
            Statusse = Program.Stamm.Statusse.Values.ToList(),
            ShowEinteilungStunden = true,
            ShowEinteilungTage = true,
            ShowUmsaetze = true,
            ShowNormalstundenAnteiligAbteilungTag = true,
            ShowAufgaben = true,
            ShowMitarbeiterTagesKommentare = true,
            ShowZeitstempel = true,
            ShowAnwesenheiten = true,
        };
        /// <summary>
        /// Each early return leaves without writing a file: a missing permission, a null result
        /// from the parameter dialog, or a save dialog not closed with OK.
        /// </summary>
        internal static void StartExport()
        {
            // The permission check comes first, so users without AuswertungSehrSensibelEinsehen
            // see no dialog and trigger no data access.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Zeiten exportieren"))
            {
                return;
            }
            // The shared settings object goes into the dialog and is read again after it, so the
            // values present once the dialog returns drive everything below; a null result ends
            // the export here.
            if (Forms.AktionParameters.ShowDialog(parameterZeitenExport, "Zeiten exportieren", "Was möchten sie exportieren?") == null)
            {
                return;
            }
            // Both filter entries get identical semicolon-separated content; the chosen extension
            // only changes the file name.
            var speicherpfadDialog = new SaveFileDialog()
            {
                Filter = "csv Text mit Semikolon getrennt (*.csv)|*.csv|txt Text mit Semikolon getrennt (*.txt)|*.txt",
                DefaultExt = "csv",
                AddExtension = true
            };
            if (speicherpfadDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The path is stored on the shared settings object and read back at the write step.
            parameterZeitenExport.Speicherpfad = new FileInfo(speicherpfadDialog.FileName);
            // Collects the finished text lines, header first. If ExportAuswahl matches neither
            // case, it stays empty and a file without lines is written.
            List<string> ausgabeListeString = new List<string>();
            switch (parameterZeitenExport.ExportAuswahl)
            {
                // Wide layout: one line per source record, or per computed normal-hours day, all
                // sharing the DatawarehouseLine columns.
                case Parameter.ExportZeiten.Auswahl.Datawarehouse:
                    // Enabled sections append rows here one after another; the sort further down,
                    // not the order of these blocks, decides the output order.
                    var ausgabeListeDatawarehouse = new List<DatawarehouseLine>();
                    if (parameterZeitenExport.ShowEinteilungStunden)
                    {
                        // Hour assignments are filtered by period, selected employees and selected
                        // statuses. They are the only rows that fill start/stop, overtime, storage
                        // type, overtime cost and target performance. Cost is written as 0 when
                        // the credited hours are 0, otherwise rounded to two digits; overtime cost
                        // is always rounded.
                        Program.Stamm.EinteilungMitarbeiterStunde
                            .get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter, parameterZeitenExport.Statusse), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Filiale = x.Abteilung.Filiale,
                                Abteilung = x.Abteilung,
                                Mitarbeiter = x.Mitarbeiter,
                                Status = x.Status,
                                EinteilungStartzeitDezimal = x.Startzeit,
                                EinteilungStopzeitDezimal = x.Stopzeit,
                                EinteilungStundenAngerechnetDezimal = x.StundenAngerechnet,
                                EinteilungUeberstundenAngerechnetDezimal = x.ZuschlagTagWoche,
                                StundenLagerungTyp = x.UeberstundenTyp,
                                EinteilungAngerechnetKosten = (x.StundenAngerechnet == 0) ? 0 : (x.StundenWertKosten).RoundTo2Digits(),
                                EinteilungUeberstundenKosten = x.ZuschlagTagWocheKosten.RoundTo2Digits(),
                                EinteilungSollLeistung = x.UmsatzFuerPraemie,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Stundeneinteilung,
                            }));
                    }
                    if (parameterZeitenExport.ShowAnwesenheiten)
                    {
                        // Attendance is filtered by period and employees only, not by status. Its
                        // rows set a branch but no department or status, so ToString leaves those
                        // columns empty.
                        Program.Stamm.Zeitaufzeichnung
                            .get(new FilterBetweenDateEmployees<BOZeitaufzeichnung>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Filiale = x.Filiale,
                                Mitarbeiter = x.Mitarbeiter,
                                AnwesenheitStartzeitDezimal = x.Startzeit,
                                AnwesenheitStopzeitDezimal = x.Stopzeit,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Anwesenheit,
                            }));
                    }
                    if (parameterZeitenExport.ShowZeitstempel)
                    {
                        // A stamp fills the came column when Komme is set and the went column when
                        // Gehe is set. With neither flag both stay null and the row shows no time;
                        // with both flags set, both columns get the same time.
                        Program.Stamm.Zeitstempel
                            .get(new FilterBetweenDateEmployees<BOZeitstempel>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Filiale = x.Filiale,
                                Mitarbeiter = x.Mitarbeiter,
                                UhrzeitGekommenDezimal = x.Komme ? (decimal?)x.Uhrzeit : null,
                                UhrzeitGegangenDezimal = x.Gehe ? (decimal?)x.Uhrzeit : null,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Zeitstempel,
                            }));
                    }
                    if (parameterZeitenExport.ShowEinteilungTage)
                    {
                        // Day assignments carry no branch, department or start/stop time. Their
                        // cost comes from GetStundenWertKosten and is 0 when the credited hours
                        // are 0.
                        Program.Stamm.EinteilungMitarbeiterTag
                            .get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter, parameterZeitenExport.Statusse), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Mitarbeiter = x.Mitarbeiter,
                                Status = x.Status,
                                EinteilungStundenAngerechnetDezimal = x.StundenAngerechnet,
                                EinteilungAngerechnetKosten = (x.StundenAngerechnet == 0) ? 0 : x.GetStundenWertKosten().RoundTo2Digits(),
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Tageseinteilung,
                            }));
                    }
                    if (parameterZeitenExport.ShowMitarbeiterTagesKommentare)
                    {
                        // Comment rows keep the whole comment object; ToString passes its
                        // Bezeichnung and Beschreibung through CsvSanitizer.SimpleSanitizeCsvField
                        // before writing them.
                        Program.Stamm.EinteilungMitarbeiterBeschreibung
                            .get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterBeschreibung>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Mitarbeiter = x.Mitarbeiter,
                                Beschreibung = x,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Kommentar,
                            }));
                    }
                    if (parameterZeitenExport.ShowAufgaben)
                    {
                        // Task rows keep the task object, but only Aufgabe.Bezeichnung reaches the
                        // output.
                        Program.Stamm.EinteilungMitarbeiterAufgabe
                            .get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterAufgabe>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Filiale = x.Filiale,
                                Mitarbeiter = x.Mitarbeiter,
                                Aufgabe = x,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Aufgabeneinteilung,
                            }));
                    }
                    if (parameterZeitenExport.ShowUmsaetze)
                    {
                        // Sales rows take their branch from the department; Umsatz, Teile, Bons
                        // and NeuKunden fill their own columns near the end of the line.
                        Program.Stamm.Mitarbeiterumsaetze
                            .get(new FilterBetweenDateEmployees<BOMitarbeiterumsatz>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter), true, true)
                            .Values.ToList().ForEach(x => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                            {
                                Datum = x.Datum,
                                Filiale = x.Abteilung.Filiale,
                                Abteilung = x.Abteilung,
                                Mitarbeiter = x.Mitarbeiter,
                                Umsatz = x.Umsatz,
                                Teile = x.Teile,
                                Bons = x.Bons,
                                Neukunden = x.NeuKunden,
                                DieserZeilentyp = DatawarehouseLine.Zeilentyp.Umsatzdaten,
                            }));
                    }
                    if (parameterZeitenExport.ShowNormalstundenAnteiligAbteilungTag)
                    {
                        // These rows are computed rather than read from stored records. For each
                        // selected employee, each department returned with its share, and each
                        // date between StartDatum and StopDatum, one row is added holding the
                        // share times that day's normal hours. Example: a share of 0.5 and 8
                        // normal hours give 4.0. The row count is the product of employees,
                        // departments and days, e.g. 10 × 2 × 30 = 600.
                        parameterZeitenExport.Mitarbeiter.ForEach(m => BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(m).ToList().ForEach(a => Tools.Time.Day.getDatesBetweenDates(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum).ForEach(d => ausgabeListeDatawarehouse.Add(new DatawarehouseLine()
                        {
                            Datum = d,
                            Filiale = a.Key.Filiale,
                            Abteilung = a.Key,
                            Mitarbeiter = m,
                            NormalstundenDezimal = a.Value * m.GetNormalStundenFuerTag(d),
                            DieserZeilentyp = DatawarehouseLine.Zeilentyp.Normalstunden,
                        }))));
                    }
                    // The header has to match ToString column for column.
                    ausgabeListeString.Add(DatawarehouseLine.HeadLine);
                    // Sort keys, in order: row type in enum declaration order, date, branch,
                    // department, employee, then the assignment, attendance or stamp time. For
                    // nullable decimals the default comparer places null before any value. The
                    // full text line breaks the remaining ties, so only identical lines keep their
                    // insertion order. ToString runs again in the final Select.
                    ausgabeListeString.AddRange(ausgabeListeDatawarehouse
                        .OrderBy(x => x.DieserZeilentyp)
                        .ThenBy(x => x.Datum)
                        .ThenBy(x => x.Filiale)
                        .ThenBy(x => x.Abteilung)
                        .ThenBy(x => x.Mitarbeiter)
                        .ThenBy(x => x.EinteilungStartzeitDezimal)
                        .ThenBy(x => x.AnwesenheitStartzeitDezimal)
                        .ThenBy(x => x.UhrzeitGekommenDezimal ?? x.UhrzeitGegangenDezimal)
                        .ThenBy(x => x.ToString())
                        .Select(x => x.ToString()));
                    break;

                // Compact layout: only entries whose status has a Gruppe are exported, as come/go
                // stamps.
                case Personaleinsatzplaner.Parameter.ExportZeiten.Auswahl.BMD:
                    // Day assignments whose status has no Gruppe are dropped. Each remaining day
                    // yields a come stamp only.
                    var einteilungsTage = Program.Stamm.EinteilungMitarbeiterTag
                        .get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter, parameterZeitenExport.Statusse), true)
                        .Values.Where(x => x.Status.Gruppe != null);
                    // Hour entries are sorted by date, employee and start so that contiguous
                    // entries become neighbours. The predicate joins two neighbours when they
                    // share day, employee and status group and the first one's Stopzeit equals the
                    // next one's Startzeit. Example: 8–12 and 12–16 in the same group form one
                    // block, while 8–12 and 13–16, or a change of group, give two blocks.
                    var stundenZusammengehoerigOderGetrennt = Program.Stamm.EinteilungMitarbeiterStunde
                        .get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(parameterZeitenExport.StartDatum, parameterZeitenExport.StopDatum, parameterZeitenExport.Mitarbeiter, parameterZeitenExport.Statusse), true)
                        .Values.Where(x => x.Status.Gruppe != null)
                        .OrderBy(x => x.Datum)
                        .ThenBy(x => x.Mitarbeiter)
                        .ThenBy(x => x.Startzeit)
                        .GroupAdjacentBy((x, y) => x.Datum == y.Datum && x.Mitarbeiter == y.Mitarbeiter && x.Status.Gruppe == y.Status.Gruppe && x.Stopzeit == y.Startzeit);
                    // A fixed hour added to the date of a day assignment, so its come stamp reads
                    // 08:00:00.
                    const int TAG_STATUS_BEGIN_UHRZEIT = 8;
                    // Day stamps use the employee's ParentFiliale as branch and never get a
                    // matching go line.
                    var ausgabeListeBMD = einteilungsTage.Select(x => new BMDLine()
                    {
                        DatumZeit = x.Datum.Add(TimeSpan.FromHours(TAG_STATUS_BEGIN_UHRZEIT)),
                        Filiale = x.Mitarbeiter.ParentFiliale,
                        Mitarbeiter = x.Mitarbeiter,
                        StatusGruppe = x.Status.Gruppe,
                        Komme = true,
                    }).ToList();
                    // Each block gets one come stamp at its first entry's Startzeit, converted by
                    // ToTimeSpanRoundedHHmm and added to that entry's date.
                    ausgabeListeBMD.AddRange(stundenZusammengehoerigOderGetrennt.Select(x => new BMDLine()
                    {
                        DatumZeit = x.First().Datum.Add(x.First().Startzeit.ToTimeSpanRoundedHHmm()),
                        Filiale = x.First().Mitarbeiter.ParentFiliale,
                        Mitarbeiter = x.First().Mitarbeiter,
                        StatusGruppe = x.First().Status.Gruppe,
                        Komme = true,
                    }));
                    // Each block gets one go stamp at its last entry's Stopzeit, still on the
                    // first entry's date. Every block therefore gives exactly one K line and one G
                    // line.
                    ausgabeListeBMD.AddRange(stundenZusammengehoerigOderGetrennt.Select(x => new BMDLine()
                    {
                        DatumZeit = x.First().Datum.Add(x.Last().Stopzeit.ToTimeSpanRoundedHHmm()),
                        Filiale = x.First().Mitarbeiter.ParentFiliale,
                        Mitarbeiter = x.First().Mitarbeiter,
                        StatusGruppe = x.First().Status.Gruppe,
                        Komme = false,
                    }));
                    // Six header columns, matching the six placeholders of the format string
                    // below; ZeitTyp holds the status group ID.
                    ausgabeListeString.Add("PersNr;ZeitTyp;Datum;Fil;Zeit;K/G");
                    // Lines are ordered by branch ID, employee ID, day and time. At an equal time,
                    // false sorts before true, so a G line precedes a K line. Example: a block
                    // ending at 12:00 is closed before another group's block opening at 12:00 is
                    // listed. Date (dd.MM.yyyy) and time (HH:mm:ss) are both formatted from
                    // DatumZeit, and ToList fixes the sorted order before formatting.
                    var ausgabeZeilenFormatted = ausgabeListeBMD.OrderBy(x => x.Filiale.ID)
                        .ThenBy(x => x.Mitarbeiter.ID)
                        .ThenBy(x => x.DatumZeit.Date)
                        .ThenBy(x => x.DatumZeit)
                        .ThenBy(x => x.Komme)
                        .ToList()
                        .Select(x => string.Format("{0};{1};{2:dd.MM.yyyy};{3};{4:HH:mm:ss};{5}",
                            x.Mitarbeiter.ID,
                            x.StatusGruppe.ID,
                            x.DatumZeit,
                            x.Filiale.ID,
                            x.DatumZeit,
                            x.Komme ? "K" : "G"
                            ))
                        ;
                    ausgabeListeString.AddRange(ausgabeZeilenFormatted);
                    break;
            }
            // Only IOException is caught, as raised for example when another program holds the
            // file open; other exception types leave this method.
            try
            {
                // Encoding.UTF8 writes a byte order mark before the first line, and an existing
                // file at the path is overwritten.
                File.WriteAllLines(parameterZeitenExport.Speicherpfad.FullName, ausgabeListeString.ToArray(), Encoding.UTF8);
            }
            catch (IOException eXcep)
            {
                // The system message follows the fixed hint; nothing is retried and the collected
                // lines are discarded.
                MessageBox.Show(string.Format("Datei konnte nicht gespeichert werden. Stellen Sie sicher, dass die Datei gerade nicht geöffnet ist.\n\n{0}", eXcep.Message));
            }
        }
        /// <summary>
        /// One come or go stamp; DatumZeit supplies both the date column and the time column of the
        /// output.
        /// </summary>
        private class BMDLine
        {
            public BOMitarbeiter Mitarbeiter { get; set; }
            public BOStatustyp StatusGruppe { get; set; }
            public DateTime DatumZeit { get; set; }
            public BOFiliale Filiale { get; set; }
            /// <summary>
            /// True is written as K and false as G; false sorts first at equal times.
            /// </summary>
            public bool Komme { get; set; }
        }
        /// <summary>
        /// One row of the wide export. Each Zeilentyp fills only some properties, and ToString
        /// writes the unfilled groups as empty columns, so every line has the 58 columns of
        /// HeadLine.
        /// </summary>
        private class DatawarehouseLine
        {
            public DateTime Datum { get; set; }
            public int Jahr => Datum.Year;
            public int Monat => Datum.Month;
            public int Tag => Datum.Day;
            public int Woche => Datum.GetWeek().WeekOfYear;
            /// <summary>
            /// Uses the current culture's abbreviated day name.
            /// </summary>
            public string Wochentag => Datum.ToString("ddd");
            public BOFiliale Filiale { get; set; }
            /// <summary>
            /// The Nr and type helpers dereference their object directly, so ToString reads them
            /// only after checking Filiale, Abteilung or Status for null.
            /// </summary>
            public int FilialeNr => Filiale.ID;
            public BOAbteilung Abteilung { get; set; }
            public int AbteilungNr => Abteilung.ID;
            public string Abteilungstyp => Abteilung.AbteilungsTyp.Bezeichnung;
            public int AbteilungstypNr => Abteilung.AbteilungsTyp.ID;
            /// <summary>
            /// Every row type sets Mitarbeiter, and ToString reads it with no null check.
            /// </summary>
            public BOMitarbeiter Mitarbeiter { get; set; }
            public int MitarbeiterNr => Mitarbeiter.ID;
            public string LohnId => Mitarbeiter.LohnId;
            public decimal Stundenlohn { get; set; }
            public BOEinteilungStatus Status { get; set; }
            public int StatusNr => Status.ID;
            /// <summary>
            /// A status without Gruppe yields empty strings here instead of an exception.
            /// </summary>
            public string Statusgruppe => Status.Gruppe?.Bezeichnung ?? string.Empty;
            public string StatusgruppeNr => Status.Gruppe?.ID.ToString() ?? string.Empty;
            public decimal? EinteilungStartzeitDezimal { get; set; }
            /// <summary>
            /// The string forms call .Value, which throws InvalidOperationException on null;
            /// ToString reads each one only behind a HasValue check on the matching start or single
            /// value.
            /// </summary>
            public string EinteilungStartzeit => EinteilungStartzeitDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? EinteilungStopzeitDezimal { get; set; }
            public string EinteilungStopzeit => EinteilungStopzeitDezimal.Value.ToTimeStringRoundedHmmSS();
            /// <summary>
            /// Stop minus start, e.g. 8.00 to 12.50 gives 4.50. Both must be set, as they are
            /// together on hour assignment rows.
            /// </summary>
            public decimal? EinteilungDauerDezimal => EinteilungStopzeitDezimal.Value - EinteilungStartzeitDezimal.Value;
            public string EinteilungDauer => EinteilungDauerDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? EinteilungStundenAngerechnetDezimal { get; set; }
            public string EinteilungStundenAngerechnet => EinteilungStundenAngerechnetDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? EinteilungUeberstundenAngerechnetDezimal { get; set; }
            public string EinteilungUeberstundenAngerechnet => EinteilungUeberstundenAngerechnetDezimal.Value.ToTimeStringRoundedHmmSS();
            public BOUeberstundentyp StundenLagerungTyp { get; set; }
            public decimal StundenLagerungTypFaktor => StundenLagerungTyp.Faktor;
            public decimal? EinteilungAngerechnetKosten { get; set; }
            public decimal? EinteilungUeberstundenKosten { get; set; }
            /// <summary>
            /// Has no null state, but ToString writes it only next to EinteilungUeberstundenKosten,
            /// so it appears only on rows that set the overtime cost.
            /// </summary>
            public decimal EinteilungSollLeistung { get; set; }
            public decimal? NormalstundenDezimal { get; set; }
            public string Normalstunden => NormalstundenDezimal.Value.ToTimeStringRoundedHmmSS();
            public BOEinteilungMitarbeiterAufgabe Aufgabe { get; set; }
            public BOEinteilungMitarbeiterBeschreibung Beschreibung { get; set; }
            public string BeschreibungDetail => Beschreibung.Beschreibung;
            public decimal? UhrzeitGekommenDezimal { get; set; }
            public string UhrzeitGekommen => UhrzeitGekommenDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? UhrzeitGegangenDezimal { get; set; }
            public string UhrzeitGegangen => UhrzeitGegangenDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? AnwesenheitStartzeitDezimal { get; set; }
            public string AnwesenheitStartzeit => AnwesenheitStartzeitDezimal.Value.ToTimeStringRoundedHmmSS();
            public decimal? AnwesenheitStopzeitDezimal { get; set; }
            public string AnwesenheitStopzeit => AnwesenheitStopzeitDezimal.Value.ToTimeStringRoundedHmmSS();
            /// <summary>
            /// Unlike EinteilungDauerDezimal this is non-nullable, but it still reads both values
            /// and needs both set; only attendance rows set them.
            /// </summary>
            public decimal AnwesenheitDauerDezimal => AnwesenheitStopzeitDezimal.Value - AnwesenheitStartzeitDezimal.Value;
            public string AnwesenheitDauer => AnwesenheitDauerDezimal.ToTimeStringRoundedHmmSS();
            public decimal? Umsatz { get; set; }
            public int? Bons { get; set; }
            public int? Teile { get; set; }
            public int? Neukunden { get; set; }
            /// <summary>
            /// Serves as the first sort key and is written as the enum name in the last column.
            /// </summary>
            public Zeilentyp DieserZeilentyp { get; set; }
            /// <summary>
            /// Joins fixed column groups in HeadLine order. Each group writes either its values or
            /// the same number of bare semicolons, and every group except the final Zeilentyp ends
            /// with a semicolon, so column positions never shift. Numbers are formatted with the
            /// current culture, so the decimal separator depends on the machine. The Stundenlohn
            /// column comes from the employee's normal-hours entry for the row's date, not from the
            /// Stundenlohn property.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0:dd.MM.yyyy};{1};{2};{3};{4};{5};",
                    Datum, Jahr, Monat, Tag, Woche, Wochentag) +
                        ((Filiale != null) ? string.Format("{0};{1};", Filiale.Bezeichnung, FilialeNr) : ";;") +
                        ((Abteilung != null) ? string.Format("{0};{1};{2};{3};", Abteilung.BezeichnungMitFilialeNachgestellt, AbteilungNr, Abteilungstyp, AbteilungstypNr) : ";;;;") +
                        string.Format("{0};{1};{2};{3};{4};{5};", Mitarbeiter.Bezeichnung, MitarbeiterNr, LohnId, Mitarbeiter.Beschaeftigungstyp.Bezeichnung, Mitarbeiter.Firma.Bezeichnung, Mitarbeiter.GetNormalStundenEintragFuerTag(Datum).Stundenlohn) +
                        ((Status != null) ? string.Format("{0};{1};{2};{3};{4};", Status.Bezeichnung, StatusNr, Statusgruppe, StatusgruppeNr, Status.Leistungszeit) : ";;;;;") +
                        (EinteilungStartzeitDezimal.HasValue ? string.Format("{0:0.00};{1};{2:0.00};{3};{4:0.00};{5};", EinteilungStartzeitDezimal.Value, EinteilungStartzeit, EinteilungStopzeitDezimal, EinteilungStopzeit, EinteilungDauerDezimal, EinteilungDauer) : ";;;;;;") +
                        (EinteilungStundenAngerechnetDezimal.HasValue ? string.Format("{0:0.00};{1};", EinteilungStundenAngerechnetDezimal.Value, EinteilungStundenAngerechnet) : ";;") +
                        (EinteilungUeberstundenAngerechnetDezimal.HasValue ? string.Format("{0:0.00};{1};", EinteilungUeberstundenAngerechnetDezimal.Value, EinteilungUeberstundenAngerechnet) : ";;") +
                        ((StundenLagerungTyp != null) ? string.Format("{0};{1};", StundenLagerungTyp.Bezeichnung, StundenLagerungTyp.Faktor) : ";;") +
                        (EinteilungAngerechnetKosten.HasValue ? string.Format("{0};", EinteilungAngerechnetKosten.Value) : ";") +
                        (EinteilungUeberstundenKosten.HasValue ? string.Format("{0};{1};", EinteilungUeberstundenKosten, EinteilungSollLeistung) : ";;") +
                        (NormalstundenDezimal.HasValue ? string.Format("{0};{1};", NormalstundenDezimal, Normalstunden) : ";;") +
                        ((Aufgabe != null) ? string.Format("{0};", Aufgabe.Aufgabe.Bezeichnung) : ";") +
                        ((Beschreibung != null) ? string.Format("{0};{1};", Tools.Database.CsvSanitizer.SimpleSanitizeCsvField(Beschreibung.Bezeichnung), Tools.Database.CsvSanitizer.SimpleSanitizeCsvField(Beschreibung.Beschreibung)) : ";;") +
                        (UhrzeitGekommenDezimal.HasValue ? string.Format("{0:0.00};{1};", UhrzeitGekommenDezimal.Value, UhrzeitGekommen) : ";;") +
                        (UhrzeitGegangenDezimal.HasValue ? string.Format("{0:0.00};{1};", UhrzeitGegangenDezimal.Value, UhrzeitGegangen) : ";;") +
                        (AnwesenheitStartzeitDezimal.HasValue ? string.Format("{0:0.00};{1};{2:0.00};{3};{4:0.00};{5};", AnwesenheitStartzeitDezimal.Value, AnwesenheitStartzeit, AnwesenheitStopzeitDezimal, AnwesenheitStopzeit, AnwesenheitDauerDezimal, AnwesenheitDauer) : ";;;;;;") +
                        (Umsatz.HasValue ? string.Format("{0};", Umsatz.Value) : ";") +
                        (Bons.HasValue ? string.Format("{0};", Bons.Value) : ";") +
                        (Teile.HasValue ? string.Format("{0};", Teile.Value) : ";") +
                        (Neukunden.HasValue ? string.Format("{0};", Neukunden.Value) : ";") +
                        DieserZeilentyp.ToString();

            }
            /// <summary>
            /// The 58 column names in exactly the order ToString writes them, so a new column has
            /// to be added in both places.
            /// </summary>
            public static string HeadLine
            {
                get
                {
                    return "Datum;Jahr;Monat;Tag;Woche;Wochentag;Filiale;FilialeNr;Abteilung;AbteilungNr;Abteilungstyp;AbteilungstypNr;Mitarbeiter;MitarbeiterNr;MitarbeiterLohnID;Beschaeftigungstyp;Firma;Stundenlohn;Status;StatusNr;Statusgruppe;StatusgruppeNr;Leistungszeit;EinteilungStartzeitDezimal;EinteilungStartzeit;EinteilungStopzeitDezimal;EinteilungStopzeit;EinteilungDauerDezimal;EinteilungDauer;EinteilungStundenAngerechnetDezimal;EinteilungStundenAngerechnet;EinteilungUeberstundenAngerechnetDezimal;EinteilungÜberstundenAngerechnet;StundenLagerungTyp;StundenLagerungTypFaktor;EinteilungKosten;EinteilungUeberstundenKosten;EinteilungSollLeistung;NormalstundenDezimal;Normalstunden;Aufgabe;Beschreibung;BeschreibungDetail;UhrzeitGekommenDezimal;UhrzeitGekommen;UhrzeitGegangenDezimal;UhrzeitGegangen;AnwesenheitStartzeitDezimal;AnwesenheitStartzeit;AnwesenheitStopzeitDezimal;AnwesenheitStopzeit;AnwesenheitDauerDezimal;AnwesenheitDauer;Umsatz;Bons;Teile;Neukunden;Zeilentyp";
                }
            }
            /// <summary>
            /// Declaration order is the primary sort order of the Datawarehouse file: hour
            /// assignments first, sales last, whatever order StartExport adds the sections in.
            /// Reordering the members reorders the file.
            /// </summary>
            public enum Zeilentyp
            {
                Stundeneinteilung, Tageseinteilung, Aufgabeneinteilung, Kommentar, Normalstunden, Zeitstempel, Anwesenheit, Umsatzdaten,
            }
        }
    }
}
