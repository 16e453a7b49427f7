/*
 * Imports employees once from tab-separated text held in the code. Each data row is parsed into an
 * ImportZeile. Then, repeatedly, the first row without an employee of that personnel number gets
 * one created together with a normal-hours record. The loop stops when GetNextTodo finds no such
 * row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner.SupportHelper
{
    class MitarbeiterEinmalImport
    {
        public static void Run(string konfigPath)
        {
            if (konfigPath == null) return;

            AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(konfigPath);
            DatenZentrum dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
            // Master data is loaded before the lookups by index into dz collections below.
            dz.getStammdaten(true, false);

            // The first line is the header. Columns in order: number, last name, first name, entry
            // date, department, birth date, hours per week, employment type, vacation weeks, days
            // per week.
            string zeilen = "\r\nMA Nr.\tNachname\tVorname\tEintrittsdatum\tAbteilung\tGeb-Datum\tStd/Woche\t Beschaeftigungstyp \tUrlaub/Wochen\tTageProWoche\r\n7\tMuster\tMax\t22.02.2007\t6\t28.01.1977\t32\t 6 \t6\t5\r\n";

            // Splitting on both CR and LF and dropping empty entries removes blank lines, so
            // lines[0] is the header.
            var lines = zeilen.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            List<ImportZeile> zeilenObjekte = new List<ImportZeile>();

            // Starts at 1 to skip the header.
            for (int index = 1; index < lines.Length; index++)
            {
                var line = lines[index];
                var fields = line.Split('\t');
                var column_count = fields.Length;

                // Dates must match dd.MM.yyyy exactly. Decimals accept a comma, which is turned
                // into a dot for invariant parsing, so "32,5" becomes 32.5. int.Parse allows
                // surrounding spaces, so " 6 " gives 6. All parsing happens before any write, so a
                // bad field aborts the import with nothing stored.
                var zeile = new ImportZeile
                {
                    PersonalNummer = int.Parse(fields[0]),
                    Nachname = fields[1],
                    Vorname = fields[2],
                    Geburtsdatum = DateTime.ParseExact(fields[5], "dd.MM.yyyy", CultureInfo.InvariantCulture),
                    Eintrittsdatum = DateTime.ParseExact(fields[3], "dd.MM.yyyy", CultureInfo.InvariantCulture),
                    Wochenstunden = decimal.Parse(fields[6].Replace(',', '.'), CultureInfo.InvariantCulture),
                    ArbeitsTage = decimal.Parse(fields[9].Replace(',', '.'), CultureInfo.InvariantCulture),
                    UrlaubJaehrlichWochen = decimal.Parse(fields[8].Replace(',', '.'), CultureInfo.InvariantCulture),
                    Beschaeftigungstyp = int.Parse(fields[7]),
                    Abteilung = int.Parse(fields[4]),
                };

                zeilenObjekte.Add(zeile);
            }

            {
                var todo = GetNextTodo(zeilenObjekte, dz);

                // The loop ends only once every row has an employee visible to the dz.Mitarbeiter
                // indexer; otherwise GetNextTodo keeps returning the same row.
                while (todo != null)
                {
                    var item = dz.Mitarbeiter.Values.FirstOrDefault(x => x.ID == todo.PersonalNummer);

                    if (item == null)
                    {
                        // The personnel number becomes both ID and Vorgesetzter. Employment type 7
                        // maps to Fuehrung and any other to Mitarbeit. Department 2 takes
                        // Statusse[10] and any other takes Statusse[11]. Region and Firma use
                        // Single, which throws unless exactly one active entry exists.
                        item = new BOMitarbeiter
                        {
                            ID = todo.PersonalNummer,
                            DatenbankStatus = Tools.Database.BOStatus.notSaved,
                            Vorname = todo.Vorname,
                            Nachname = todo.Nachname,
                            Bezeichnung = todo.Nachname + " " + todo.Vorname,
                            Geburtstag = todo.Geburtsdatum,
                            Eintrittinfirma = todo.Eintrittsdatum,
                            AbteilungsRolle = todo.Beschaeftigungstyp == 7 ? RolleInnerhalbAbteilung.Fuehrung : RolleInnerhalbAbteilung.Mitarbeit,
                            Aktiv = true,
                            Vorgesetzter = todo.PersonalNummer,
                            Beschaeftigungstyp = dz.Beschaeftigungstypen[todo.Beschaeftigungstyp],
                            Abteilung = dz.Abteilungen[todo.Abteilung],
                            Standardstatus = todo.Abteilung == 2 ? dz.Statusse[10] : dz.Statusse[11],
                            Region = dz.Regionen.Values.Single(x => x.Aktiv),
                            ZeitstempelRegelung = dz.ZeitstempelRegelungen[4],
                            Firma = dz.Firmen.Values.Single(x => x.Aktiv),
                            PlusMinusKorrDatum = new DateTime(2024, 03, 17),
                            PlusMinusStundenKorrektur = -1000,
                            UrlaubsanspruchBis = new DateTime(2025, 1, 31),
                            PlusMinusUrlaubKorrekturTage = -1000,
                            IstStundenleistung = 0,
                            SuperLangeWochenendeStartMonat = -1,
                            Bearbeitungsvermerk = "Importiert am 19.3.2024"
                        };

                        // The employee is stored first so the normal-hours record below can
                        // reference it.
                        dz.Mitarbeiter.AddInklInDBNeuAnlegen(item);

                        // The record runs from the entry date to the supported maximum date.
                        var normalstunden = new BONormalstunden
                        {
                            Mitarbeiter = item,
                            DatumStart = todo.Eintrittsdatum,
                            DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                            ArbeitsTageProWocheFix = 0,
                            DatenbankStatus = Tools.Database.BOStatus.notSaved,
                            PraemieStundenleistungMinExkl = 0,
                        };

                        // Exactly 5 days spreads the hours over Monday to Friday; any other value,
                        // such as 6 or 4, spreads them over Monday to Saturday.
                        if (todo.ArbeitsTage == 5)
                        {
                            normalstunden.WochenstundenMoBisFrVerteilen(todo.Wochenstunden);
                        }
                        else
                        {
                            normalstunden.WochenstundenMoBisSaVerteilen(todo.Wochenstunden);
                        }

                        normalstunden.WochenStundenKontrollzahl = todo.Wochenstunden;
                        normalstunden.UrlaubJaehrlichWochen = todo.UrlaubJaehrlichWochen;
                        dz.Normalstunden.AddInklInDBNeuAnlegen(normalstunden);
                    }

                    todo = GetNextTodo(zeilenObjekte, dz);
                }
            }
        }

        /// <summary>
        /// Returns the first row whose personnel number has no entry in dz.Mitarbeiter, or null
        /// when all have one. Rows whose employees already exist are therefore never imported
        /// again.
        /// </summary>
        private static MitarbeiterEinmalImport.ImportZeile GetNextTodo(List<ImportZeile> list, DatenZentrum dz)
        {
            return list.FirstOrDefault(x => dz.Mitarbeiter[x.PersonalNummer] == null);
        }

        /// <summary>
        /// One parsed import row. Day, hour and vacation values are decimal so fractions from the
        /// text survive.
        /// </summary>
        public class ImportZeile
        {
            public int PersonalNummer { get; set; }
            public string Nachname { get; set; }
            public string Vorname { get; set; }
            public DateTime Geburtsdatum { get; set; }
            public DateTime Eintrittsdatum { get; set; }
            public decimal ArbeitsTage { get; set; }
            public decimal Wochenstunden { get; set; }
            public decimal UrlaubJaehrlichWochen { get; set; }
            public int Beschaeftigungstyp { get; set; }
            public int Abteilung { get; set; }
        }
    }
}
