/*
 * Runs end-to-end checks of the tool classes behind the menu jobs against real collaborators.
 * Reports are built from one in-memory data set, and the HTML forms are checked for balanced tags.
 * Mail goes to a local SMTP sink through the settings loaded from the database, and the backup
 * test restores into a throwaway database. The mail and backup tests read and change the shared
 * first settings row, so the mail test restores every field it touches in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Personaleinsatzplaner.Toolsammlung;
using Tools;
using Tools.Database;
using Tools.Time;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>The tools under the menu jobs: table reports, an HTML report, mail, EAN13 codes, time rules, backup.</summary>
    public class WerkzeugTests
    {
        /// <summary>
        /// One data set built to hit edge cases. The title has angle brackets for HTML escaping,
        /// the first date has a semicolon for CSV quoting, and both rows share a vacation balance
        /// of 3 so the HTML report can collapse that column. The sum row holds 12.5 + (-4) = 8.5
        /// hours.
        /// </summary>
        private static List<TableReportWriter<BOUebertrag.ReportZeile>.TRWDataSet> Uebertraege() =>
            new List<TableReportWriter<BOUebertrag.ReportZeile>.TRWDataSet>
            {
                new TableReportWriter<BOUebertrag.ReportZeile>.TRWDataSet
                {
                    Titel = "Filiale <1>",
                    DataList = new[]
                    {
                        new BOUebertrag.ReportZeile { StichtagFormatiert = "31.01;2025", BackupZeitpunkt = new DateTime(2025, 2, 1, 8, 30, 0), StundenStand = 12.5m, UrlaubStand = 3m },
                        new BOUebertrag.ReportZeile { StichtagFormatiert = "28.02.2025", BackupZeitpunkt = new DateTime(2025, 3, 1), StundenStand = -4m, UrlaubStand = 3m },
                    },
                    SumList = new[] { new BOUebertrag.ReportZeile { StichtagFormatiert = "Summe", StundenStand = 8.5m, UrlaubStand = 6m } },
                },
            };

        [Fact]
        public void TabellenberichtAlsCsvUndHtml()
        {
            var daten = Uebertraege();
            // as TableReportHelper.ToCsv writes it: data rows, then sum rows, with the header row
            string csv = TableReportWriter<BOUebertrag.ReportZeile>.FromObjectListToCsvString(daten.SelectMany(x => x.DataList.Concat(x.SumList)), true);
            // RemoveEmptyEntries drops the empty piece after the trailing line break. That leaves
            // the header, two data rows and one sum row, hence four.
            var zeilen = csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, zeilen.Length);
            Assert.Equal("Stichtag;Backup Zeitpunkt;Stunden-Stand;Urlaub-Stand", zeilen[0]);
            // The field that contains the separator is expected in double quotes, so the semicolon
            // inside it does not split the column.
            Assert.StartsWith("\"31.01;2025\";", zeilen[1]);
            // The decimal is formatted with the current culture here, so the expectation matches
            // whatever decimal separator the writer emits. The whole number 3m prints as "3".
            Assert.EndsWith(";" + 12.5m.ToString() + ";3", zeilen[1]);
            Assert.StartsWith("Summe;", zeilen[3]);

            // as TableReportHelper.ToHtml writes it: a whole page, sum rows as header cells
            string html = TableReportWriter<BOUebertrag.ReportZeile>.FromObjectListToHtmlTableString(daten, true, true, "Beschreibung", "Überträge", true, true);
            // The title is decoded first because the Ü may be written as an entity.
            Assert.Contains("<title>Überträge</title>", WebUtility.HtmlDecode(html));
            Assert.Contains("landscape", html);
            Assert.Contains("<h3>Filiale &lt;1&gt;</h3>", html);
            Assert.Contains("<th>Stunden-Stand</th>", html);
            // the same vacation balance in every data row is shown once above the table
            Assert.Contains("Urlaub-Stand: <b>3</b>", html);
            Assert.DoesNotContain("<th>Urlaub-Stand</th>", html);
            // The page is expected to hold four bare <tr> tags. One less is three, matching the
            // two data rows and the sum row.
            Assert.Equal(3, Regex.Matches(html, "<tr>").Count - 1);
            Assert.Contains("<th>Summe</th>", html);
        }

        [Fact]
        public void ZeiterfassungsVereinbarungUndUrlaubsantragVerschachtelnIhreTags()
        {
            // The default form: the placeholders that GenerateVereinbarung checks and fills
            string vereinbarung = BOEinstellungen.getFormularZeitstempelDefault();
            Assert.Contains("{0}", vereinbarung);
            // Only the opening brace and digit are checked, so a format specifier after the index
            // still passes.
            Assert.Contains("{1", vereinbarung);
            Assert.Contains("%ZeiterfassungsCodeBildPfad%", vereinbarung);
            Assert.Matches(new Regex("<div style=\"text-align: center;\">\\s*\\{1\\}\\s*</div>"), vereinbarung);
            Assert.Matches(new Regex("<h1>\\s*Übergabe Code für Zeiterfassung\\s*</h1>"), vereinbarung);

            // The default vacation request builds its own html element around head and body
            string antrag = new BOEinstellungen().getUrlaubsantragDefault();
            Assert.StartsWith("<html lang=\"de\">", antrag.TrimStart());
            Assert.EndsWith("</html>", antrag.TrimEnd());

            // For each tag, the pattern <tag followed by a space or > counts openings with or
            // without attributes. It stops <p from matching longer names and <td from matching
            // <tr. The counts must equal the closing tags.
            foreach (string html in new[] { vereinbarung, antrag })
                foreach (string tag in new[] { "html", "head", "body", "h1", "p", "div", "table", "tr", "td" })
                    Assert.Equal(Regex.Matches(html, $"<{tag}[ >]", RegexOptions.IgnoreCase).Count, Regex.Matches(html, $"</{tag}>", RegexOptions.IgnoreCase).Count);
            // An img element has no end tag, so none may appear.
            Assert.DoesNotContain("</img>", vereinbarung);
        }

        [Fact]
        public void MailBuilderPrueftEmpfaengerUndSendetUeberSmtp()
        {
            // Program.ConfigServer and the first settings row are shared with other code. The
            // tuple saves every touched value so the finally block can put them back even when an
            // assertion fails.
            var config = Datenbank.Stamm.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.First();
            var vorher = (Program.ConfigServer, config.MailHost, config.MailPort, config.MailUser, config.MailSsl, config.AbsenderMail, config.MailCCEmpfaenger);
            Program.ConfigServer = config;
            var sink = new SmtpSenke();
            try
            {
                config.MailHost = "127.0.0.1";
                config.MailPort = sink.Port;
                config.MailUser = null;
                config.MailSsl = false;
                config.AbsenderMail = "planer@test.example";
                config.MailCCEmpfaenger = "chef@test.example";

                // The newline in the subject and the case-differing duplicate address are
                // deliberate inputs.
                var mail = new EllemexMailBuilder { Betreff = "Einsatzplan\nLink", Text = "Hallo", EmpfaengerToAsDistinctIEnumerable = new[] { "anna@test.example", "ANNA@test.example", " ", "bert@test.example" } };
                // The two spellings of one address collapse to one, and the blank entry is
                // dropped, leaving two To recipients.
                Assert.Equal(2, mail.ConvertToMailMessage().To.Count);
                // isValid reports problems as text; an empty string means the mail passes.
                Assert.Equal(string.Empty, mail.isValid());

                // the configured CC may not be dropped: the first check puts it back
                mail.EmpfaengerCCAsDistinctIEnumerable = new string[0];
                // This call both reports the missing configured CC and restores it. The second
                // call therefore returns empty.
                Assert.Contains("chef@test.example", mail.isValid());
                Assert.Equal(string.Empty, mail.isValid());

                var falsch = new EllemexMailBuilder { Betreff = "x", EmpfaengerToAsDistinctIEnumerable = new[] { "kein mail" } };
                Assert.Contains("kein mail", falsch.isValid());

                // Sending runs on a task with a 30-second limit, so a hung SMTP dialogue fails the
                // test instead of blocking it.
                var senden = Task.Run(() => mail.Senden());
                Assert.True(senden.Wait(TimeSpan.FromSeconds(30)), "send did not finish");
                Assert.True(senden.Result);
                // If the sink never finishes, an empty string is used, and the Contains assertions
                // below fail.
                string empfangen = sink.Empfangen.Task.Wait(TimeSpan.FromSeconds(10)) ? sink.Empfangen.Task.Result : "";
                Assert.Contains("RCPT TO:<anna@test.example>", empfangen);
                Assert.Contains("RCPT TO:<bert@test.example>", empfangen);
                Assert.Contains("RCPT TO:<chef@test.example>", empfangen);
                Assert.Contains("MAIL FROM:<planer@test.example>", empfangen);
                // the subject without its line break
                Assert.Contains("Subject: Einsatzplan Link\r\n", empfangen);
            }
            finally
            {
                // Stopping the listener ends a sink still waiting in AcceptTcpClient. That thread
                // then leaves through the caught exception.
                sink.Stop();
                (Program.ConfigServer, config.MailHost, config.MailPort, config.MailUser, config.MailSsl, config.AbsenderMail, config.MailCCEmpfaenger) = vorher;
            }
        }

        /// <summary>A one-message SMTP sink on a free loopback port: accepts everything, keeps the dialogue.</summary>
        private sealed class SmtpSenke
        {
            /// <summary>
            /// Port 0 lets the operating system choose a free loopback port. The actual number is
            /// read back through Port once the listener has started.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Completed once with the whole logged dialogue, however the serving thread ends.
            /// </summary>
            public readonly TaskCompletionSource<string> Empfangen = new TaskCompletionSource<string>();
            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            /// <summary>
            /// The listener is started before the thread runs, so Port is valid as soon as the
            /// constructor returns. The background flag keeps an unfinished sink from holding the
            /// test process open.
            /// </summary>
            public SmtpSenke()
            {
                listener.Start();
                new Thread(Bedienen) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Serves exactly one connection. Every received line is logged with CRLF; the loop
            /// answers 354 to DATA, 221 to QUIT (then ends) and 250 to everything else.
            /// </summary>
            private void Bedienen()
            {
                var log = new StringBuilder();
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var leser = new StreamReader(stream, Encoding.ASCII))
                    using (var schreiber = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        // A client silent for 20 seconds makes the read fail with an IOException,
                        // which is swallowed below, so the log is still delivered.
                        client.ReceiveTimeout = 20000;
                        schreiber.WriteLine("220 senke");
                        bool daten = false;
                        string zeile;
                        while ((zeile = leser.ReadLine()) != null)
                        {
                            log.Append(zeile).Append("\r\n");
                            // Inside the message body, lines are only logged. A lone "." ends the
                            // body and gets the 250 that lets the client send QUIT.
                            if (daten)
                            {
                                if (zeile == ".") { daten = false; schreiber.WriteLine("250 ok"); }
                                continue;
                            }
                            // Commands are matched on their first four letters, ignoring case. A
                            // line shorter than four characters is compared as it stands, so it
                            // falls through to 250.
                            string befehl = zeile.Length >= 4 ? zeile.Substring(0, 4).ToUpperInvariant() : zeile;
                            if (befehl == "DATA") { daten = true; schreiber.WriteLine("354 weiter"); }
                            else if (befehl == "QUIT") { schreiber.WriteLine("221 tschuess"); break; }
                            else schreiber.WriteLine("250 ok");
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException) { }
                // TrySetResult publishes the log after a normal end and after a caught socket or
                // IO error alike.
                Empfangen.TrySetResult(log.ToString());
            }

            public void Stop() => listener.Stop();
        }

        [Fact]
        public void ZeitregelnFuerTageStundenUndJahre()
        {
            // Day
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Sunday }, new[] { Day.DaysStartingWithMonday().First(), Day.DaysStartingWithMonday().Last() });
            // The time of day on the start is ignored. In the leap year 2024, 28 Feb, 29 Feb and 1
            // Mar give three dates.
            Assert.Equal(3, Day.getDatesBetweenDates(new DateTime(2024, 2, 28, 18, 0, 0), new DateTime(2024, 3, 1)).Count);
            // The exclusive variant drops both end dates, leaving only 29 Feb.
            Assert.Equal(new[] { new DateTime(2024, 2, 29) }, Day.getDatesBetweenDatesExklusiveParamDates(new DateTime(2024, 2, 28), new DateTime(2024, 3, 1)));
            Assert.True(Day.HasNoBreaks(new[] { new DateTime(2024, 12, 31), new DateTime(2025, 1, 1) }));
            Assert.False(Day.HasNoBreaks(new[] { new DateTime(2025, 1, 1), new DateTime(2025, 1, 3) }));
            // 14 Mar 2025 is a Friday. The comparable date one year back must also be a Friday
            // within three days of 14 Mar 2024.
            var vorjahr = new DateTime(2025, 3, 14).getComparableDate(-1);
            Assert.Equal(DayOfWeek.Friday, vorjahr.DayOfWeek);
            Assert.True(Math.Abs((vorjahr - new DateTime(2024, 3, 14)).Days) <= 3);
            Assert.Equal(DayOfWeek.Wednesday, Day.convertGermanToDayOfWeek("mittwoch", StringComparison.OrdinalIgnoreCase));

            // Hour
            Assert.Equal(new TimeSpan(8, 30, 0), "8:30".convertStringToTime());
            Assert.Equal(new TimeSpan(8, 30, 0), "0830".convertStringToTime());
            // With the flag, "8,5" is read as decimal hours: 0.5 h is 30 minutes, giving 8:30.
            // Without it, "8.05 Uhr" below is read as hours and minutes, giving 8:05.
            Assert.Equal(new TimeSpan(8, 30, 0), "8,5".convertStringToTime(true));
            Assert.Equal(new TimeSpan(8, 5, 0), "8.05 Uhr".convertStringToTime());
            Assert.Throws<FormatException>(() => "25:00".convertStringToTime());
            // 13:45 becomes 13 + 45/60 = 13.75 hours.
            Assert.Equal(13.75m, Hour.convertDateTimeToDecimal(new DateTime(2025, 1, 1, 13, 45, 0)));

            // Year
            Assert.Equal(new DateTime(2025, 2, 28), Year.getCompareableDateOtherYear(new DateTime(2024, 2, 29), 2025, false));
            // With the flag set, 28 Feb is expected to map to 29 Feb in a leap target year. The
            // line above maps 29 Feb to 28 Feb when the target year has no such day.
            Assert.Equal(new DateTime(2024, 2, 29), Year.getCompareableDateOtherYear(new DateTime(2023, 2, 28), 2024, true));
            Assert.Equal(new[] { 2024, 2025 }, Year.getYearNumbersBetweenDates(new DateTime(2024, 12, 31), new DateTime(2025, 1, 1)));

            // TimeOfYear: days without a year, periods over New Year
            Assert.Equal(new DateTime(2024, 2, 29), TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum("29.02"));
            Assert.Null(TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum_Nullable(" "));
            Assert.Throws<FormatException>(() => TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum("30.02"));
            // Start 20 Dec and end 6 Jan wrap over New Year. The years are ignored, so 2 Jan lies
            // inside the period and 1 Jun does not.
            Assert.True(TimeOfYear.IsDatumWithinIgnoreYear(new DateTime(2025, 1, 2), new DateTime(2024, 12, 20), new DateTime(2024, 1, 6)));
            Assert.False(TimeOfYear.IsDatumWithinIgnoreYear(new DateTime(2025, 6, 1), new DateTime(2024, 12, 20), new DateTime(2024, 1, 6)));
            Assert.Equal("24.12", TimeOfYear.DatumToDayMonth(new DateTime(2030, 12, 24)));
        }

        [Fact]
        public void Ean13PruefzifferUndCode()
        {
            // The number is padded to twelve digits, 000123456789, with weights 1,3,1,3… from the
            // left: 3+2+9+4+15+6+21+8+27 = 95. The check digit is (10 − 95 mod 10) mod 10 = 5.
            Assert.Equal(1234567895, EAN.CreateEAN13(123456789));
            // the largest number the code generator draws still fits in an int
            Assert.Equal(int.MaxValue, EAN.CreateEAN13(214748364));
            var vorhanden = new[] { EAN.CreateEAN13(100000000) };
            int code = BOBenutzer.neuenZeiterfassungsCodeGenerieren(vorhanden);
            Assert.DoesNotContain(code, vorhanden);
            // Read as thirteen digits with the same alternating 1/3 weights, a valid code
            // including its check digit sums to a multiple of ten.
            string ziffern = code.ToString("D13");
            Assert.Equal(0, ziffern.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum() % 10);

            // the barcode: 95 modules of two pixels after 11 quiet modules, guards 101 / 01010 / 101
            using (var bild = (Bitmap)BarcodeEAN13.Encode(code))
            {
                // Each module is two pixels wide after 11 blank modules, so one pixel per module
                // is sampled on row 40, with dark as 1. The guards sit at modules 0, 45 and 92
                // because 3 + 6·7 = 45 and 45 + 5 + 6·7 = 92.
                string muster = new string(Enumerable.Range(0, 95).Select(i => bild.GetPixel((11 + i) * 2, 40).R < 128 ? '1' : '0').ToArray());
                Assert.Equal("101", muster.Substring(0, 3));
                Assert.Equal("01010", muster.Substring(45, 5));
                Assert.Equal("101", muster.Substring(92));
            }
        }

        [Fact]
        public void DatenbankSichernUndWiederherstellen()
        {
            // Opens a new connection per query and returns the first column of the first row.
            Func<string, string, object> wert = (cs, sql) =>
            {
                using (var conn = new SqlConnection(cs))
                {
                    conn.Open();
                    return new SqlCommand(sql, conn).ExecuteScalar();
                }
            };
            var dz = Datenbank.Stamm;
            string pfad = dz.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.First().DatabaseBackupPfad;
            // A random suffix keeps the backup file name and the restore database name unique on
            // every run.
            string titel = "Test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The program's backup, at the path it makes from the settings
            dz.CreateDBBackup(titel, false);
            // Rebuilds the name the backup is expected to get: the configured path without ".bak",
            // then the title and today's date as yyyyMMdd, then ".bak".
            string datei = string.Format("{0}_{1}_{2:yyyyMMdd}.bak", pfad.Replace(".bak", ""), titel, DateTime.Now);

            // The restore, into a second database so the shared one stays as it is
            var kopie = new SqlConnectionStringBuilder(Datenbank.ConnectionString) { InitialCatalog = "Planertest_" + titel };
            // The empty target database is created through master, which needs no existing
            // catalog.
            wert(new SqlConnectionStringBuilder(Datenbank.ConnectionString) { InitialCatalog = "master" }.ConnectionString, $"CREATE DATABASE [{kopie.InitialCatalog}]");
            Management.restore(kopie.ConnectionString, datei);
            const string abfrage = "SELECT COUNT(*) FROM Benutzer";
            Assert.Equal(wert(Datenbank.ConnectionString, abfrage), wert(kopie.ConnectionString, abfrage));
            // The restored copy must carry the schema version the program requires.
            Assert.Equal(statischeVariablen.BenötigteDatenbankVersion, Convert.ToInt32(wert(kopie.ConnectionString, "SELECT MAX(DatenbankVersion) FROM tbl_system_Version")));
            // Restoring from a file that does not exist is expected to surface as a SqlException.
            Assert.Throws<SqlException>(() => Management.restore(kopie.ConnectionString, datei.Replace(".bak", "_fehlt.bak")));
        }
    }
}
