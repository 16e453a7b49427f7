/*
 * Creates the holiday records and their region assignments that are missing, using a fixed table
 * of holidays. GetFeiertageMitRegionen builds the table, where each row pairs a name with its
 * dates and regions. FeiertageImport pairs every date of a row with every region in that row and
 * checks each pair against Program.Stamm. It collects the missing holidays and assignments in two
 * lists, writes both lists inside one transaction scope, and then shows a log of what it did. The
 * event handler only forwards to the import.
 */
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public class FeiertageAnlegen
    {
        /// <summary>
        /// One row of the import table. Every date in Datums is paired with every entry in
        /// Regionen, so a row with 3 dates and 29 regions yields up to 87 assignments.
        /// </summary>
        public class FeiertagRegionen
        {
            public string FeiertagName { get; set; }
            public List<Regionen> Regionen { get; set; }
            public List<DateTime> Datums { get; set; }
        }

        /// <summary>
        /// Has the signature of an event handler so it can be attached to a UI event. sender and e
        /// are not read.
        /// </summary>
        public static void GUICreateFehlendeFeiertageMitRegionensZuordnung(object sender, EventArgs e)
        {
            FeiertageImport();
        }


        public static void FeiertageImport()
        {
            // Collects one log line per unresolved region, new holiday and new assignment. If
            // nothing was created, it stays empty and the empty log is still shown.
            string Ergebnis = string.Empty;
            List<BOFeiertag> NeueFeiertage = new List<BOFeiertag>();
            List<BOFeiertagRegion> NeueRegionenFuerFeiertage = new List<BOFeiertagRegion>();

            List<FeiertagRegionen> Feiertage = GetFeiertageMitRegionen();
            foreach (FeiertagRegionen f in Feiertage)
            {
                foreach (DateTime d in f.Datums)
                {
                    // Matches on the date only, not on the name, so an existing holiday on that
                    // date is reused even under another name. If there is no match, the variable
                    // stays null until an active region needs an assignment. After that it holds
                    // the newly created object, so later regions of the same date reuse it instead
                    // of creating a second holiday.
                    BOFeiertag FeiertagFuerDatumNochNichtVorhanden = Program.Stamm.Feiertage.Values.FirstOrDefault(x => x.Datum == d);

                    foreach (Regionen r in f.Regionen)
                    {
                        // A null result is logged and that region is skipped. The loop then goes
                        // on with the next region.
                        BORegion r1 = BORegion.GetFromEnum(r);

                        if (r1 == null)
                        {
                            Ergebnis += "Es wurde keine Region für " + r + " gefunden\n";
                        }
                        else
                        {
                            // Inactive regions are skipped without a log line, and nothing is
                            // created for them.
                            if (!r1.Aktiv)
                            {
                                // überspringen
                            }
                            else
                            {
                                // Only the store is searched, not NeueRegionenFuerFeiertage, so
                                // assignments queued earlier in this run are not seen here. For a
                                // holiday created in this run, nothing in the store points at the
                                // new object, so an assignment is always queued.
                                BOFeiertagRegion BOFR1 = Program.Stamm.FeiertagRegionZuweisungen.Values.FirstOrDefault(x => x.Feiertag == FeiertagFuerDatumNochNichtVorhanden && x.Region == r1);
                                if (BOFR1 == null)
                                {
                                    // anlegen
                                    if (FeiertagFuerDatumNochNichtVorhanden == null)
                                    {
                                        // The holiday is created lazily with the name of the
                                        // current row. Example: Neujahr on 2024-01-01 is not in
                                        // the store, so the first active AT region creates it, and
                                        // every later region of that date reuses the same object.
                                        FeiertagFuerDatumNochNichtVorhanden = new BOFeiertag()
                                        {
                                            Bezeichnung = f.FeiertagName,
                                            Datum = d
                                        };
                                        NeueFeiertage.Add(FeiertagFuerDatumNochNichtVorhanden);
                                        // The log text uses whatever the ToString of BOFeiertag
                                        // returns.
                                        Ergebnis += string.Format("Folgender Feiertag wird angelegt: {0}\n", FeiertagFuerDatumNochNichtVorhanden);
                                    }

                                    BOFR1 = new BOFeiertagRegion()
                                    {
                                        Feiertag = FeiertagFuerDatumNochNichtVorhanden,
                                        Region = r1
                                    };
                                    // The assignment points at the holiday object itself, which
                                    // may still be queued in NeueFeiertage rather than stored.
                                    NeueRegionenFuerFeiertage.Add(BOFR1);
                                    Ergebnis += string.Format("Der Feiertag {0} wird folgender Region zugewiesen: {1}\n", FeiertagFuerDatumNochNichtVorhanden, r1);
                                }
                                else
                                {
                                    // nichts tun
                                }
                            }
                        }
                    }
                }
            }

            // Both inserts run inside one scope, and the scope also receives the two lists.
            // Holidays are added before the assignments that refer to them.
            using (TransactionScopeWithFinalEvent sc = new TransactionScopeWithFinalEvent(Program.Stamm, NeueFeiertage, NeueRegionenFuerFeiertage))
            {
                Program.Stamm.Feiertage.AddRangeInklInDBNeuAnlegen(NeueFeiertage);
                Program.Stamm.FeiertagRegionZuweisungen.AddRangeInklInDBNeuAnlegen(NeueRegionenFuerFeiertage);
                // Complete is reached only after both adds return. If either add throws, Complete
                // is skipped and the exception leaves the method before the log is shown.
                sc.Complete();
            }
            // The log is shown after the scope, also when both lists were empty.
            TextMultiline.Show(Ergebnis, "Feiertag Import", "Import Log", true, Program.Hauptfenster);
        }

        /// <summary>
        /// Builds a new table on every call. Most rows list dates for 2023, 2024 and 2025, while
        /// Weltkindertag lists only 2023 and 2024. Several rows share the same list instances AT,
        /// DE and DEATK, so changing one row's Regionen changes the others too. Rows built with
        /// AT.Concat(...) get their own list.
        /// </summary>
        public static List<FeiertagRegionen> GetFeiertageMitRegionen()
        {
            List<Regionen> AT =
            [
                Regionen.AT_1,
              Regionen.AT_2,
              Regionen.AT_3,
              Regionen.AT_4,
              Regionen.AT_5,
              Regionen.AT_6,
              Regionen.AT_7,
              Regionen.AT_8,
              Regionen.AT_9
            ];
            List<Regionen> DE =
            [
                Regionen.DE_BW,
                Regionen.DE_BY0,
                Regionen.DE_BY1,
                Regionen.DE_BY2,
                Regionen.DE_BE,
                Regionen.DE_BB,
                Regionen.DE_HB,
                Regionen.DE_HH,
                Regionen.DE_HE,
                Regionen.DE_MV,
                Regionen.DE_NI,
                Regionen.DE_NW,
                Regionen.DE_RP,
                Regionen.DE_SL,
                Regionen.DE_SN0,
                Regionen.DE_SN1,
                Regionen.DE_ST,
                Regionen.DE_SH,
                Regionen.DE_TH0,
                Regionen.DE_TH1
            ];

            // AT followed by DE, which gives 9 + 20 = 29 entries.
            List<Regionen> DEATK = AT.Concat(DE).ToList();

            List<FeiertagRegionen> Feiertag = new List<FeiertagRegionen>
            {
                new FeiertagRegionen
                {
                    // The order of dates in a row does not matter, because each date is looked up
                    // and handled on its own.
                    FeiertagName = "Neujahr",
                    Datums = [ new DateTime(2024, 1, 1), new DateTime(2023, 1, 1), new DateTime(2025, 1, 1) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Heilige drei Könige",
                    Datums = [ new DateTime(2024, 1, 6), new DateTime(2023, 1, 6), new DateTime(2025, 1, 6) ],
                    Regionen = AT.Concat([Regionen.DE_BW, Regionen.DE_BY0, Regionen.DE_BY1, Regionen.DE_BY2, Regionen.DE_ST]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Internationaler Frauentag",
                    Datums = [ new DateTime(2024, 3, 8), new DateTime(2023, 3, 8), new DateTime(2025, 3, 8) ],
                    Regionen = [Regionen.DE_BE, Regionen.DE_MV]
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Karfreitag",
                    Datums = [ new DateTime(2024, 3, 29), new DateTime(2023, 4, 7), new DateTime(2025, 4, 18) ],
                    Regionen = DE
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Ostersonntag",
                    Datums = [ new DateTime(2024, 3, 31), new DateTime(2023, 4, 9), new DateTime(2025, 4, 20) ],
                    Regionen = AT.Concat([Regionen.DE_BB, Regionen.DE_HE]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Ostermontag",
                    Datums = [ new DateTime(2024, 4, 1), new DateTime(2023, 4, 10), new DateTime(2025, 4, 21) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Maifeiertag",
                    Datums = [ new DateTime(2024, 5, 1), new DateTime(2023, 5, 1), new DateTime(2025, 5, 1) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Christi Himmelfahrt",
                    Datums = [ new DateTime(2024, 5, 9), new DateTime(2023, 5, 18), new DateTime(2025, 5, 29) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Pfingstsonntag",
                    Datums = [ new DateTime(2024, 5, 19), new DateTime(2023, 5, 28), new DateTime(2025, 6, 8) ],
                    Regionen = AT.Concat([Regionen.DE_BB, Regionen.DE_HE]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Pfingstmontag",
                    Datums = [ new DateTime(2024, 5, 20), new DateTime(2023, 5, 29), new DateTime(2025, 6, 9) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Fronleichnam",
                    Datums = [ new DateTime(2024, 5, 30), new DateTime(2023, 6, 8), new DateTime(2025, 6, 19) ],
                    Regionen = AT.Concat([Regionen.DE_BW, Regionen.DE_BY0, Regionen.DE_BY1, Regionen.DE_BY2, Regionen.DE_HE, Regionen.DE_NW, Regionen.DE_RP, Regionen.DE_SL, Regionen.DE_SN1, Regionen.DE_TH1]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Friedensfest",
                    Datums = [ new DateTime(2024, 8, 8), new DateTime(2023, 8, 8), new DateTime(2025, 8, 8) ],
                    Regionen = [Regionen.DE_BY2]
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Mariä Himmelfahrt",
                    Datums = [ new DateTime(2024, 8, 15), new DateTime(2023, 8, 15), new DateTime(2025, 8, 15) ],
                    Regionen = AT.Concat([Regionen.DE_BY1, Regionen.DE_BY2, Regionen.DE_SL]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Weltkindertag",
                    Datums = [ new DateTime(2024, 9, 20), new DateTime(2023, 9, 20) ],
                    Regionen = [Regionen.DE_TH0, Regionen.DE_TH1]
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Tag der Deutschen Einheit",
                    Datums = [ new DateTime(2024, 10, 3), new DateTime(2023, 10, 3), new DateTime(2025, 10, 3) ],
                    Regionen = DE
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Nationalfeiertag",
                    Datums = [ new DateTime(2024, 10, 26), new DateTime(2023, 10, 26), new DateTime(2025, 10, 26) ],
                    Regionen = AT
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Reformationstag",
                    Datums = [ new DateTime(2024, 10, 31), new DateTime(2023, 10, 31), new DateTime(2025, 10, 31) ],
                    Regionen = [Regionen.DE_BB, Regionen.DE_MV, Regionen.DE_SN0, Regionen.DE_SN1, Regionen.DE_ST, Regionen.DE_TH0, Regionen.DE_TH1, Regionen.DE_HB, Regionen.DE_HH, Regionen.DE_NI, Regionen.DE_SH]
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Allerheiligen",
                    Datums = [ new DateTime(2024, 11, 1), new DateTime(2023, 11, 1), new DateTime(2025, 11, 1) ],
                    Regionen = AT.Concat([Regionen.DE_BW, Regionen.DE_BY0, Regionen.DE_BY1, Regionen.DE_BY2, Regionen.DE_NW, Regionen.DE_RP, Regionen.DE_SL]).ToList()
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Buß - und Bettag",
                    Datums = [ new DateTime(2024, 11, 20), new DateTime(2023, 11, 22), new DateTime(2025, 11, 19) ],
                    Regionen = [Regionen.DE_SN0, Regionen.DE_SN1]
                },
                new FeiertagRegionen
                {
                    FeiertagName = "Mariä Empfängnis",
                    Datums = [ new DateTime(2024, 12, 8), new DateTime(2023, 12, 8), new DateTime(2025, 12, 8) ],
                    Regionen = AT
                },
                new FeiertagRegionen
                {
                    FeiertagName = "1.Weihnachtstag",
                    Datums = [ new DateTime(2024, 12, 25), new DateTime(2023, 12, 25), new DateTime(2025, 12, 25) ],
                    Regionen = DEATK
                },
                new FeiertagRegionen
                {
                    FeiertagName = "2.Weihnachtstag",
                    Datums = [ new DateTime(2024, 12, 26), new DateTime(2023, 12, 26), new DateTime(2025, 12, 26) ],
                    Regionen = DEATK
                }
            };

            return Feiertag;
        }
    }
}
