/*
 * Builds staffing profiles per weekday for one department from the sales history in the Hiltes
 * database. createOrUpdateDepartmentFromFashion4000 shows the shared DefaultParam in a dialog.
 * Then, for each weekday that is open in the reference week, it runs fashion4000sql with that
 * day's opening hours and turns the returned time slots into profile units, merging neighbours
 * that have equal shares. New profiles, removed old units, new units and the department's profile
 * links are written together in one transaction scope. Changed profiles are smoothed only
 * afterwards, and only when Gruppierung is above zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Tools;
using Tools.Database;
using Tools.Time;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen.TagesProfilImport
{
    class TagesprofilJeAbteilungAusHiltes
    {
        /// <summary>
        /// Settings edited in the dialog and read by the import. isValid adds one message line per
        /// failed check and returns an empty string when no check fails.
        /// </summary>
        public class Param : IParameterValidierung
        {
            [DisplayName("Öffnungszeiten Woche")]
            [Description("Änderbar über Stichtag. Diese Woche wird als Referenz für die Öffnungszeiten herangezogen. Wählen Sie eine Woche ohne Feiertag oder besonderen Öffnungszeiten.")]
            [Category("Wann")]
            public Week OeffnungszeitenWoche => Stichtag.GetWeek();

            [Category("Wann")]
            public DateTime Stichtag { get; set; } = DateTime.Now.Date;

            [DisplayName("Start")]
            [Description("Empfehlung für Zeitraum: Letzten 3 Jahre")]
            [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            public DateTime StartInkl { get; set; }

            [DisplayName("Stop")]
            [Description("Empfehlung für Zeitraum: Letzten 3 Jahre")]
            [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            public DateTime StopExkl { get; set; }

            [DisplayName("Warengruppe Start")]
            public int WarengruppeStart { get; set; }
            [DisplayName("Warengruppe Stop")]

            public int WarengruppeStop { get; set; }
            /// <summary>
            /// Inclusive bounds on modelle.Zielgruppe. The defaults of 0 to int.MaxValue let every
            /// value through.
            /// </summary>
            public int ZielGruppeStart { get; set; }
            public int ZielGruppeStop { get; set; }

            [DisplayName("Beratungsdauer im Schnitt")]
            [Description("Minuten. Warenwirtschaft kennt Zeitpunkt des kassierens. Wie viele Minuten vorher beginnt im Schnitt die Beratung?")]
            public int BeratungsdauerDurchschnittMinuten { get; set; }

            /// <summary>
            /// Slot length in minutes, hidden from the dialog. isValid requires a value from 1 to
            /// 60; with 15, each hour splits into four slots.
            /// </summary>
            [Browsable(false)]
            public int Zeiteinheit { get; set; }

            [DisplayName("24. und 31.12 überspringen")]
            [Description("Am 24.12 und 31.12 wird oft nur halbtags gearbeitet. Es wird daher empfohlen diese Tage zu überspringen")]
            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            public bool Ueberspringe24Und31Dezember { get; set; }

            /// <summary>
            /// Number of decimal places each slot's share is rounded to before merging. Fewer
            /// places make more neighbouring slots equal, so they merge into longer units.
            /// </summary>
            [DisplayName("Genauigkeit")]
            [Description("Auf wie viele Dezimalstellen soll gerundet werden? (Bei Tagesumsätzen bis 1.000: 2; bis 10.000: 3; bis 100.000: 4; darüber 5)")]
            [Category("Glättung")]
            public int Genauigkeit { get; set; }

            /// <summary>
            /// Passed to SubsSpeichernMitGlaetten after saving; a value of 0 skips the smoothing
            /// step.
            /// </summary>
            [DisplayName("Gruppierung")]
            [Category("Glättung")]
            [Description("Angabe in %.\n0=deaktiviert - viele Einträge.\nJe höher um so weniger Einträge.\nZeit-Blöcke bilden, deren Umsatzanteile nicht weiter abweichen als x%")]
            public int Gruppierung { get; set; }

            public string isValid()
            {
                string summary = string.Empty;
                if (this.StopExkl < this.StartInkl)
                {
                    summary += "Ungültiger (negativer) Zeitraum\n";
                }

                if (this.WarengruppeStop < this.WarengruppeStart)
                {
                    summary += "Ungültiger (negativer) Warengruppenbereich\n";
                }

                if (!this.Zeiteinheit.IsBetweenII(1, 60))
                {
                    summary += "Ungültiger (negativer) Warengruppenbereich\n";
                }

                // Zero passes this check; the import raises it to 1 before sending it to the
                // query.
                if (!this.BeratungsdauerDurchschnittMinuten.IsBetweenII(0, 1440))
                {
                    summary += "Die Beratungsdauer darf nicht negativ sein und kann bis zu 24 Stunden dauern\n";
                }
                return summary;
            }
        }
        public static Param DefaultParam;

        static TagesprofilJeAbteilungAusHiltes()
        {
            // Defaults cover all Warengruppen and Zielgruppen over the last three years, with
            // 15-minute slots and 20 consulting minutes.
            DefaultParam = new Param()
            {
                    Genauigkeit = 5,
                    Gruppierung = 3,
                    WarengruppeStart = 0,
                    WarengruppeStop = int.MaxValue,
                    StartInkl = DateTime.Now.AddYears(-3).Date,
                    StopExkl = DateTime.Now.Date, // keine Zukunftsdaten
                    Zeiteinheit = 15,
                    BeratungsdauerDurchschnittMinuten = 20,
                    Ueberspringe24Und31Dezember = true,
                    ZielGruppeStart = 0,
                    ZielGruppeStop = int.MaxValue
            };
        }

        /// <summary>
        /// Returns one row per slot, with Startzeit and Stopzeit in decimal hours and Umsatzanteil
        /// as that slot's share of the total. Each sale is first moved back by the consulting
        /// minutes. It is then joined to #minutes, which holds 1 to 60, so one copy is made for
        /// every minute up to that duration, each carrying part of the quantity. Copies are then
        /// placed into slots. For example, 10:37 with 15-minute slots gives integer 37/15 = 2, and
        /// 2 / 4.0 = 0.5, so the slot runs from 10.50 to 10.75.
        /// </summary>
        public static string fashion4000sql = @"
-- DECLARE @StartInkl DATETIME = '20231201'
-- DECLARE @StopExkl DATETIME = '20231231'
-- DECLARE @Filiale INT = 0
-- DECLARE @WarengruppeStart INT = 0
-- DECLARE @WarengruppeStop INT = 2147483647
-- DECLARE @WochentagStart INT = 1
-- DECLARE @WochentagStop INT = 7
-- DECLARE @BeratungsdauerDurchschnittMinuten INT = 20
-- DECLARE @Zeiteinheit INT = 15 -- Minutenangabe (kleinergleich 60)
-- DECLARE @Ueberspringe24Und31Dezember BIT = 1
-- DECLARE @OeffnungszeitVMStart DECIMAL(4, 2) = 7.0
-- DECLARE @OeffnungszeitVMStop DECIMAL(4, 2) = 12
-- DECLARE @OeffnungszeitNMStart DECIMAL(4, 2) = 12
-- DECLARE @OeffnungszeitNMStop DECIMAL(4, 2) = 19
-- DECLARE @ZielGruppeStart INT = 0
-- DECLARE @ZielGruppeStop INT = 2147483647

 SET datefirst 1

IF Object_id('tempdb..#minutes') IS NOT NULL
  DROP TABLE #minutes

CREATE TABLE #minutes
  (
     Minut TINYINT
  );

INSERT INTO #minutes
VALUES      (1),
            (2),
            (3),
            (4),
            (5),
            (6),
            (7),
            (8),
            (9),
            (10),
            (11),
            (12),
            (13),
            (14),
            (15),
            (16),
            (17),
            (18),
            (19),
            (20),
            (21),
            (22),
            (23),
            (24),
            (25),
            (26),
            (27),
            (28),
            (29),
            (30),
            (31),
            (32),
            (33),
            (34),
            (35),
            (36),
            (37),
            (38),
            (39),
            (40),
            (41),
            (42),
            (43),
            (44),
            (45),
            (46),
            (47),
            (48),
            (49),
            (50),
            (51),
            (52),
            (53),
            (54),
            (55),
            (56),
            (57),
            (58),
            (59),
            (60);

SELECT Startzeit,
       Stopzeit,
       Cast(Menge * 1.0 / Sum(Menge)
                            OVER() AS DECIMAL(6, 5)) AS Umsatzanteil
FROM   (SELECT Cast(Startzeit AS DECIMAL(4, 2))                           Startzeit,
               Cast(Startzeit + ( @Zeiteinheit / 60.0 ) AS DECIMAL(4, 2)) Stopzeit,
               Sum(menge)                                                 Menge
        FROM   (SELECT Datepart(hour, Datum) + Datepart(minute, Datum) / @Zeiteinheit / ( 60.0 / @Zeiteinheit ) StartZeit,
                       menge / @BeratungsdauerDurchschnittMinuten                                               Menge,
                       nr
                FROM   (SELECT Dateadd(minute, Minut, Datum)              Datum,
                               Nr,
                               menge / @BeratungsdauerDurchschnittMinuten Menge
                        FROM   (SELECT Dateadd(minute, @BeratungsdauerDurchschnittMinuten *- 1, Cast(l.bondatum AS DATETIME)) Datum,
                                       Cast(l.Menge AS DECIMAL)                                                               menge,
                                       l.Nr
                                FROM   lagerverkaufsdaten l
                                       LEFT JOIN lagerdaten
                                              ON l.lagernr = lagerdaten.nr
                                       LEFT JOIN modelle
                                              ON lagerdaten.modell = modelle.nr
                                WHERE  bondatum >= @StartInkl
                                       AND bondatum < @StopExkl
                                       --Deko, Bro, Gewinnspiele etc. nicht mitrechnen
                                       AND modelle.warengruppe >= @WarengruppeStart
                                       AND modelle.warengruppe <= @WarengruppeStop
                                       AND modelle.Zielgruppe >= @ZielGruppeStart
                                       AND modelle.Zielgruppe <= @ZielGruppeStop
                                       AND erzvkpreis <> 0
                                       -- zB Bei Bons die nur Response auf Werbung prüfen sollen
                                       AND l.Filiale = @Filiale
                                       AND l.Menge % 1 = 0
                                       -- es gibt ab und zu Komma-Mengen (?)
                                       AND ( @Ueberspringe24Und31Dezember = 0
                                              OR Datepart(month, l.bondatum) <> 12
                                              OR Datepart(day, l.bondatum) NOT IN( 24, 31 ) )) sub0
                               LEFT JOIN #minutes
                                      ON Datediff(minute, Datum, Dateadd(minute, @BeratungsdauerDurchschnittMinuten, Datum)) >=#minutes.minut) sub1
                WHERE  Datepart(weekday, Datum) >= @WochentagStart
                       AND Datepart(weekday, Datum) <= @WochentagStop) sub2
        GROUP  BY StartZeit
        HAVING Sum(menge) > 0
               AND ( ( StartZeit >= @OeffnungszeitVMStart
                       AND Cast(Startzeit + ( @Zeiteinheit / 60.0 ) AS DECIMAL(4, 2)) <= @OeffnungszeitVMStop )
                      OR ( StartZeit >= @OeffnungszeitNMStart
                           AND Cast(Startzeit + ( @Zeiteinheit / 60.0 ) AS DECIMAL(4, 2)) <= @OeffnungszeitNMStop ) )) sub3
ORDER  BY StartZeit  ";

        /// <summary>
        /// Returns at once if the dialog is cancelled. Otherwise all changes are collected in the
        /// lists and the dictionary, and they are written only after the weekday loop has finished.
        /// </summary>
        public static void createOrUpdateDepartmentFromFashion4000(BOAbteilung a)
        {
            if (AktionParameters.ShowDialog(DefaultParam, $"Konfig {a.BezeichnungMitFilialeVorangestellt}", $"Geben Sie bitte folgende Information für {a.BezeichnungMitFilialeVorangestellt} an") == null)
            {
                return;
            }

            // Set once the user agrees to overwrite, so later weekdays replace their existing
            // profiles without asking again.
            bool overwriteProfiles = false;
            var pbp2Wd = new Dictionary<DayOfWeek, Besetzungsprofil>();
            var inserts_BP = new List<Besetzungsprofil>();
            var inserts_BPE = new List<Besetzungsprofileinheit>();
            var deletes_BPE = new List<Besetzungsprofileinheit>();

            // Only weekdays whose day in the reference week reports any opening are processed;
            // closed days are skipped.
            foreach (DayOfWeek wd in Enum.GetValues(typeof(DayOfWeek)))
            {
                var oeg = a.Filiale.OeffnungszeitenProxyNeu()[DefaultParam.OeffnungszeitenWoche[wd]].SingleOrEmpty();
                if (oeg.IrgendwannGeoeffnet)
                {
                    var aTable = new DataTable();
                    // A new connection and command are opened for each open weekday, with a
                    // 60-second timeout. The query's SET datefirst 1 makes weekday 1 Monday and 7
                    // Sunday.
                    using (SqlConnection conn = new SqlConnection(Program.ConfigServer.ConnectionStringHiltes))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(TagesprofilJeAbteilungAusHiltes.fashion4000sql, conn) { CommandTimeout = 60 })
                        {
                            cmd.Parameters.Add(new SqlParameter("@StartInkl", DefaultParam.StartInkl));
                            cmd.Parameters.Add(new SqlParameter("@StopExkl", DefaultParam.StopExkl));
                            cmd.Parameters.Add(new SqlParameter("@Filiale", a.Filiale.ID));
                            cmd.Parameters.Add(new SqlParameter("@WarengruppeStart", DefaultParam.WarengruppeStart));
                            cmd.Parameters.Add(new SqlParameter("@WarengruppeStop", DefaultParam.WarengruppeStop));
                            // DayOfWeek counts Sunday as 0, so Sunday is mapped to 7 and the other
                            // days keep their numbers. Start and stop get the same value, so the
                            // query returns a single weekday, tested on the shifted consulting
                            // minute rather than on the payment time.
                            cmd.Parameters.Add(new SqlParameter("@WochentagStart", wd == DayOfWeek.Sunday ? 7 : (int)wd));
                            cmd.Parameters.Add(new SqlParameter("@WochentagStop", wd == DayOfWeek.Sunday ? 7 : (int)wd));
                            // The query divides by this value; 0 minutes counts each sale in its paying
                            // minute, as 1 does.
                            cmd.Parameters.Add(new SqlParameter("@BeratungsdauerDurchschnittMinuten", Math.Max(1, DefaultParam.BeratungsdauerDurchschnittMinuten)));
                            cmd.Parameters.Add(new SqlParameter("@Zeiteinheit", DefaultParam.Zeiteinheit));
                            cmd.Parameters.Add(new SqlParameter("@Ueberspringe24Und31Dezember", DefaultParam.Ueberspringe24Und31Dezember));
                            // These bound the query's two HAVING windows. A slot is kept only if
                            // it starts at or after a window's start and ends at or before that
                            // window's stop. Shares are computed over the kept slots only.
                            cmd.Parameters.Add(new SqlParameter("@OeffnungszeitVMStart", oeg.StartMorgens));
                            cmd.Parameters.Add(new SqlParameter("@OeffnungszeitVMStop", oeg.StartErsteMittagspauseOderMittag));
                            cmd.Parameters.Add(new SqlParameter("@OeffnungszeitNMStart", oeg.StopErsteMittagspauseOderMittag));
                            cmd.Parameters.Add(new SqlParameter("@OeffnungszeitNMStop", oeg.StopAbends));
                            cmd.Parameters.Add(new SqlParameter("@ZielGruppeStart", DefaultParam.ZielGruppeStart));
                            cmd.Parameters.Add(new SqlParameter("@ZielGruppeStop", DefaultParam.ZielGruppeStop));

                            var da = new SqlDataAdapter(cmd);
                            da.Fill(aTable);
                        }
                    }

                    // Existing profiles are found by the name generated for this department and
                    // weekday.
                    var bpBez = Besetzungsprofil.GetBezeichnung(a, wd);
                    var bp = Program.Stamm.Besetzungsprofile.Values.FirstOrDefault(x => x.Bezeichnung == bpBez);
                    var alteProfileneinheiten = Program.Stamm.Besetzungsprofileinheiten.Values.Where(x => x.Besetzungsprofil == bp).ToList();

                    // A missing profile is created and queued for insert. An existing profile is
                    // replaced only after the user agrees, and its old units are then queued for
                    // deletion.
                    if (bp == null)
                    {
                        bp = new Besetzungsprofil();
                        bp.Aktiv = true;
                        bp.Bezeichnung = bpBez;
                        inserts_BP.Add(bp);
                    }
                    else if (overwriteProfiles || MessageBox.Show($"Es gibt bereits ein Besetzungsprofil '{bpBez}' für diese Abteilung. Möchten Sie das bestehende überschreiben? Im Besetzungsprofil gespeicherte Mindestbesetzungen gehen dabei verloren.", "Überschreiben?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        overwriteProfiles = true;
                        deletes_BPE.AddRange(alteProfileneinheiten);
                    }
                    else
                    {
                        // Declining ends the whole import. Nothing collected for earlier weekdays
                        // is written, and the department keeps its current profiles.
                        return;
                    }
                    pbp2Wd.Add(wd, bp);

                    var profileinheiten_raw = new List<Besetzungsprofileinheit>();
                    foreach (DataRow row in aTable.Rows)
                    {
                        // Shares are rounded to Genauigkeit places, away from zero at the
                        // midpoint, before they are compared. Slots that differ only beyond that
                        // precision therefore count as equal when merging.
                        var profileinheit = new Besetzungsprofileinheit
                        {
                            Startzeit = (decimal)row["Startzeit"],
                            Stopzeit = (decimal)row["Stopzeit"],
                            Umsatzanteil = Math.Round((decimal)row["Umsatzanteil"], DefaultParam.Genauigkeit, MidpointRounding.AwayFromZero),
                            Besetzungsprofil = bp
                        };
                        profileinheiten_raw.Add(profileinheit);
                    }

                    // Neighbouring slots merge while each one ends where the next starts and their
                    // rounded shares match. The merged unit spans from the first start to the last
                    // stop and sums the shares. For example, 10.00–10.25 at 0.012 and 10.25–10.50
                    // at 0.012 become 10.00–10.50 at 0.024. A gap between the two opening windows
                    // keeps the slots on either side apart.
                    foreach (var blockElement in profileinheiten_raw.GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit && x.Umsatzanteil == y.Umsatzanteil))
                    {
                        var startzeit = blockElement.First().Startzeit;
                        var stopzeit = blockElement.Last().Stopzeit;
                        inserts_BPE.Add(new Besetzungsprofileinheit()
                        {
                            Besetzungsprofil = bp,
                            Startzeit = startzeit,
                            Stopzeit = stopzeit,
                            Umsatzanteil = blockElement.Sum(x => x.Umsatzanteil),
                            Mindestbesetzung = alteProfileneinheiten.FirstOrDefault(x => x.Startzeit == startzeit && x.Stopzeit == stopzeit)?.Mindestbesetzung ?? 0
                        });
                    }
                }
            }

            // Only weekdays processed above change the department's links; closed days keep the
            // profile they already had.
            if (pbp2Wd.ContainsKey(DayOfWeek.Monday)) { a.BesetzungsprofilMo = pbp2Wd[DayOfWeek.Monday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Tuesday)) { a.BesetzungsprofilDi = pbp2Wd[DayOfWeek.Tuesday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Wednesday)) { a.BesetzungsprofilMi = pbp2Wd[DayOfWeek.Wednesday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Thursday)) { a.BesetzungsprofilDo = pbp2Wd[DayOfWeek.Thursday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Friday)) { a.BesetzungsprofilFr = pbp2Wd[DayOfWeek.Friday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Saturday)) { a.BesetzungsprofilSa = pbp2Wd[DayOfWeek.Saturday]; }
            if (pbp2Wd.ContainsKey(DayOfWeek.Sunday)) { a.BesetzungsprofilSo = pbp2Wd[DayOfWeek.Sunday]; }
            a.DatenbankStatus = BOStatus.saved;

            // Transaction
            using (var ts = new TransactionScopeWithFinalEvent(Program.Stamm, inserts_BP, deletes_BPE, inserts_BPE))
            {
                // New profiles are written before the units that refer to them. Old units are
                // removed next, then new units are added, and the department is updated last.
                // Complete is reached only after every one of these calls has returned.
                if (inserts_BP.Count > 0)
                {
                    Program.Stamm.Besetzungsprofile.AddRangeInklInDBNeuAnlegen(inserts_BP);
                }

                if (deletes_BPE.Count > 0)
                {
                    Program.Stamm.Besetzungsprofileinheiten.RemoveRangeInklInDBLoeschen(deletes_BPE);
                }

                if (inserts_BPE.Count > 0)
                {
                    Program.Stamm.Besetzungsprofileinheiten.AddRangeInklInDBNeuAnlegen(inserts_BPE);
                }

                Program.Stamm.Abteilungen.InDBUpdaten(a);
                ts.Complete();
            }

            // Smoothing runs after the transaction scope has closed, and only for profiles that
            // received new units.
            if (DefaultParam.Gruppierung > 0)
            {
                // The set holds each changed profile once, although many units point to it.
                var changedProfiles = inserts_BPE.Select(x => x.Besetzungsprofil).ToHashSet();

                // Geänderte Profile glätten
                foreach (var bp in changedProfiles)
                {
                    // The profile's units are read back from Program.Stamm, converted by
                    // exportProfileinheiten, and both are passed to the smoothing call with the
                    // Gruppierung percentage.
                    var subs = bp.GetSubEinheiten(Program.Stamm);
                    var exporters = TagesbesucherprofilImportExport.exportProfileinheiten(subs);
                    bp.SubsSpeichernMitGlaetten(DefaultParam.Gruppierung, subs, exporters);
                }
            }
        }
    }
}
