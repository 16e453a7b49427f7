/*
 * Builds a per-employee report of the working-time balance and the remaining vacation as of a
 * cutoff date, in hours, days and costs. ShowGUI checks the user's permission and shows the dialog
 * for the lazily built static parameters. It then calls Calculate, sums the rows into one total
 * row and hands both to the table report helper. Calculate creates one row per employee, or one
 * per branch share when floaters are split, and the private constructor computes each row's
 * balances and cost. The nested parameter class narrows the employee selection in isValid and
 * reports whom it skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public class BilanzJahresabschluss
    {
        /// <summary>
        /// Shared by every use of the report in the process; once built it is kept, so reopening
        /// the report reuses the last cutoff and employee selection.
        /// </summary>
        private static ParameterBilanzJahresabschluss _param;

        public static ParameterBilanzJahresabschluss param
        {
            get
            {
                // Only on first access: the default cutoff is the day before January 1 of the
                // current year, i.e. the last day of the previous year.
                if (_param == null)
                {
                    var neu = new ParameterBilanzJahresabschluss();
                    var jahresbeginn = DateTime.Now;
                    jahresbeginn = new DateTime(jahresbeginn.Year, 1, 1);
                    neu.Stichtag = jahresbeginn.AddDays(-1d);
                    // Starts from employees whose department and branch are both active.
                    neu.Mitarbeiter = Program.Stamm.Mitarbeiter.SelectE<BOMitarbeiter>(true, true, false)
                        .Where(x => x.Abteilung.Aktiv && x.ParentFiliale.Aktiv)
                        .ToList();
                    neu.Springerabteilungen = false;
                    neu.Sortierung = Personaleinsatzplaner.Enumeration.SortByBezeichnungID.Bezeichnung;
                    neu.Summe = true;
                    _param = neu;

                    // Asks for the cutoff in a separate dialog. If the user confirms, only
                    // employees who joined and had their carry-over on or before that date are
                    // kept, and Distinct drops duplicates. If the user cancels, the default cutoff
                    // stays and the list is not narrowed.
                    var pd = new Personaleinsatzplaner.Parameter.ParameterDatum { Datum = _param.Stichtag };
                    if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(pd, "Stichtag (24:00)", "Geben Sie den Stichtag an") != null)
                    {
                        _param.Stichtag = pd.Datum;
                        _param.Mitarbeiter = _param.Mitarbeiter
                            .Where(x => x.Eintrittinfirma <= pd.Datum && x.PlusMinusKorrDatum <= pd.Datum)
                            .Distinct()
                            .ToList();
                    }
                }
                return _param;
            }
        }

        public static void ShowGUI()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Aliquote Salden per Stichtag"))
                return;

            // A null result means the dialog was cancelled, which ends without a report.
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(param, "Auswertung für Plusminus-Stunden/Urlaub", "Hinweis: Für Rückstellungen in der Bilanz sind neben dem Stunden- und Urlaubskonto weitere Personalkosten relevant. zB Jubiläumsgelder, Abfertigungen, Abfindungen, Pensionszusagen, Prämien, (Sozial-)Versicherungsbeiträge, Überstundenzuschläge etc.") == null)
                return;

            try
            {
                // param is already built at this point, so reading it here does not prompt for the
                // cutoff again.
                var liste = Calculate(param.Mitarbeiter, param.Stichtag, param.Springerabteilungen, param.Sortierung);
                // The total row sums each numeric column. KostenJeStunde is not summed and stays 0
                // in this row.
                var summe = new BilanzJahresabschluss
                {
                    ArbeitszeitSaldoStd = liste.Sum(x => x.ArbeitszeitSaldoStd),
                    UrlaubszeitSaldoStd = liste.Sum(x => x.UrlaubszeitSaldoStd),
                    UrlaubszeitSaldoTage = liste.Sum(x => x.UrlaubszeitSaldoTage),
                    Kosten = liste.Sum(x => x.Kosten),
                    StdProWoche = liste.Sum(x => x.StdProWoche)
                };

                // One data set carries the detail rows plus the single total row, and the report
                // title includes the cutoff date.
                Personaleinsatzplaner.Toolsammlung.TableReportHelper<BilanzJahresabschluss>.GUIAskUser(
                    new List<Tools.Database.TableReportWriter<BilanzJahresabschluss>.TRWDataSet>
                    {
                        new Tools.Database.TableReportWriter<BilanzJahresabschluss>.TRWDataSet
                        {
                            DataList = liste,
                            SumList = new List<BilanzJahresabschluss> { summe }
                        }
                    },
                    true, "", string.Format("Salden Aliquot per {0:d}", param.Stichtag), true, true);
            }
            catch (Exception ex)
            {
                // Any failure in calculation or reporting is shown to the user as a message and
                // not rethrown.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The Order values 0 to 11 fix the column order for XML serialization, and DisplayName
        /// supplies the column headers.
        /// </summary>
        [XmlElement(Order = 0)]
        public string Firma { get; set; }

        [XmlElement(Order = 1)]
        public string Filiale { get; set; }

        [XmlElement(Order = 2)]
        public string Mitarbeiter { get; set; }

        [XmlElement(Order = 3)]
        [DisplayName("ID")]
        public string MitarbeiterID { get; set; }

        [XmlElement(Order = 4)]
        [DisplayName("Beschäftigung")]
        public string Beschaeftigungstyp { get; set; }

        [XmlElement(Order = 5)]
        [DisplayName("Std / W")]
        public decimal StdProWoche { get; set; }

        [XmlElement(Order = 6)]
        [DisplayName("Kosten / Std")]
        public decimal KostenJeStunde { get; set; }

        [XmlElement(Order = 7)]
        [DisplayName("Zeitausgleich (Std)")]
        public decimal ArbeitszeitSaldoStd { get; set; }

        [XmlElement(Order = 8)]
        [DisplayName("Resturlaub (Std)")]
        public decimal UrlaubszeitSaldoStd { get; set; }

        [XmlElement(Order = 9)]
        [DisplayName("Resturlaub (Tage)")]
        public decimal UrlaubszeitSaldoTage { get; set; }

        /// <summary>
        /// Read-only, with no setter; e.g. 20.5 h vacation plus 10 h time balance gives 30.5.
        /// </summary>
        [XmlElement(Order = 10)]
        [DisplayName("Σ Std")]
        public decimal ArbeitszeitUndUrlaubszeitSaldoStd
        {
            get { return UrlaubszeitSaldoStd + ArbeitszeitSaldoStd; }
        }

        /// <summary>
        /// An int, because the constructor rounds the cost up to a whole amount.
        /// </summary>
        [XmlElement(Order = 11)]
        [DisplayName("Σ Kosten")]
        public int Kosten { get; set; }

        /// <summary>
        /// Returns an empty list if the user lacks permission. IDs are sorted as strings, so "10"
        /// comes before "9".
        /// </summary>
        public static List<BilanzJahresabschluss> Calculate(List<BOMitarbeiter> pMitarbeiter, DateTime pStichtag, bool pAufteilungAufSpringerabteilungen, Personaleinsatzplaner.Enumeration.SortByBezeichnungID sortierung)
        {
            var ergebnis = new List<BilanzJahresabschluss>();
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Jahresabschluss"))
                return ergebnis;

            foreach (var mitarbeiter in pMitarbeiter)
            {
                // With splitting on, an employee gets one row per branch with a positive share,
                // each row scaled by that share; the continue skips the single unsplit row.
                if (pAufteilungAufSpringerabteilungen)
                {
                    foreach (var anteil in BOMitarbeiterZusatzabteilung.getMitarbeiterFilialenMitAnteil(mitarbeiter).Where(x => x.Value > decimal.Zero))
                    {
                        ergebnis.Add(new BilanzJahresabschluss(mitarbeiter, pStichtag, anteil.Key, anteil.Value));
                    }
                    continue;
                }
                // Without splitting, the employee's own branch gets the full balance at share 1.
                ergebnis.Add(new BilanzJahresabschluss(mitarbeiter, pStichtag, mitarbeiter.ParentFiliale, decimal.One));
            }

            if (sortierung == Personaleinsatzplaner.Enumeration.SortByBezeichnungID.Bezeichnung)
                return ergebnis.OrderBy(x => x.Mitarbeiter).ToList();

            return ergebnis.OrderBy(x => x.MitarbeiterID).ToList();
        }

        public BilanzJahresabschluss()
        {
        }

        /// <summary>
        /// Fills one report row for an employee and branch; every hour value is multiplied by the
        /// share, so the split rows of one employee add up to their full balance when the shares
        /// add up to 1.
        /// </summary>
        private BilanzJahresabschluss(BOMitarbeiter pMitarbeiter, DateTime pStichtag, BOFiliale pFiliale, decimal Anteil)
        {
            Mitarbeiter = pMitarbeiter.Bezeichnung;
            MitarbeiterID = pMitarbeiter.ID.ToString();
            Beschaeftigungstyp = pMitarbeiter.Beschaeftigungstyp.Bezeichnung;
            Filiale = pFiliale.Bezeichnung;
            Firma = pMitarbeiter.Firma.Bezeichnung;
            // e.g. a 40 h balance with share 0.25 gives 10 h in this row.
            ArbeitszeitSaldoStd = pMitarbeiter.GetPlusMinusStunden(pStichtag, true, false) * Anteil;

            BONormalstunden normalstunden;
            // The server configuration decides whether vacation is kept in hours or in days. In
            // hour mode UrlaubszeitSaldoTage stays 0.
            if (Program.ConfigServer.UrlaubInStunden)
            {
                UrlaubszeitSaldoStd = new UrlaubsStundenRechner(Program.Stamm, pStichtag, pMitarbeiter, true)[pMitarbeiter, pStichtag].NeuerStandUeberhang * Anteil;
            }
            else
            {
                // Day mode: the scaled days are rounded to two digits for display. The unrounded
                // value is converted to hours through the employee's norm-hours entry, and a null
                // conversion becomes 0.
                UrlaubsTageRechnung rechnung = new UrlaubsTageRechner(Program.Stamm, pStichtag, pMitarbeiter, true)[pMitarbeiter, pStichtag];
                decimal tage = rechnung.NeuerStandUeberhang * Anteil;
                UrlaubszeitSaldoTage = tage.RoundTo2Digits();
                UrlaubszeitSaldoStd = rechnung.NormalstundenEintrag.ConvertArbeitsTageToStunden(tage).GetValueOrDefault().RoundTo2Digits();
            }

            // The hourly wage and weekly hours are taken from the norm-hours entry valid on the
            // cutoff.
            normalstunden = BONormalstunden.getAusMitarbeiterFuerDatum(pMitarbeiter, pStichtag);
            KostenJeStunde = normalstunden.Stundenlohn;
            // Ceiling rounds toward positive infinity: (10 + 20.5) × 18.40 = 561.2 becomes 562,
            // while a negative total of -561.2 becomes -561.
            Kosten = (int)Math.Ceiling((ArbeitszeitSaldoStd + UrlaubszeitSaldoStd) * KostenJeStunde);
            StdProWoche = normalstunden.WochenStundenKontrollzahl;
        }

        /// <summary>
        /// Edited through the parameter dialog. Category, Description, TypeConverter and Editor
        /// attributes control grouping, help text and the editors shown for each property.
        /// </summary>
        public class ParameterBilanzJahresabschluss : Tools.IParameterValidierung
        {
            [Description("Auswertung erfolgt per Stichtag 24:00. Als Stundenlohn wird Lohn vom Stichtag herangezogen.")]
            [Category("Wann")]
            public DateTime Stichtag { get; set; }

            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [Description("Springer werden laut Verteilungsschlüssel auf Filialen aufgeteilt (mehrfach gelistet)")]
            [DisplayName("Springer aufteilen")]
            [Category("Wie")]
            public bool Springerabteilungen { get; set; }

            [TypeConverter(typeof(Personaleinsatzplaner.Presentation.Dialoge.MitarbeiterListConverter))]
            [Editor(typeof(Personaleinsatzplaner.Presentation.Dialoge.MitarbeiterNachAbtUndBeschaeftigungUndFirmaUndUebertragDatumAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            [Category("Wie")]
            public Personaleinsatzplaner.Enumeration.SortByBezeichnungID Sortierung { get; set; }

            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [Category("Wie")]
            public bool Summe { get; set; }

            /// <summary>
            /// Changes the Mitarbeiter list in place and returns a message listing removed
            /// employees, or an empty string if nobody was removed.
            /// </summary>
            public string isValid()
            {
                string meldung = string.Empty;
                // Employees whose carry-over date lies after the cutoff, so their balance cannot
                // be read as of the cutoff.
                List<BOMitarbeiter> uebertragNachStichtag = Mitarbeiter.Where(x => x.PlusMinusKorrDatum > Stichtag).ToList();
                List<BOMitarbeiter> uebertragZuAlt;

                if (uebertragNachStichtag.Count > 0)
                {
                    // Only in development mode, and only after a yes/no confirmation and a support
                    // password check, the code tries to restore each affected employee's balance
                    // from their latest carry-over on or before the cutoff.
                    if (Program.entwicklungsmodus)
                    {
                        if (Cliver.Message.YesNo("Achtung, nur gemeinsam mit Ellemex-Supporter durchführen!!!\nFolgende Mitarbeiter hatten Ihren Stundenübertrag oder Eintritt nach dem Stichtag. Sollen Saldos wenn möglich aus Backup genommen werden?:\n"
                                + string.Join("\n", uebertragNachStichtag.Select(x => string.Format("{0} ({1:d})", x.ToStringUserReadable(), x.PlusMinusKorrDatum)).ToArray()))
                            && dialogAnmelden.CheckSupportPWOK("Auswertung auf partielles Backup darf nur in Begleitung von Ellemex Supporter durchgeführt werden. Direkt nach der Auswertung muss Ellemex geschlossen werden ohne Stammdaten zu speichern. Bitte an Hotline wenden."))
                        {
                            foreach (var gruppe in Program.Stamm.Uebertrag.SelectE<BOUebertrag>(uebertragNachStichtag, true, true).GroupBy(x => x.Mitarbeiter))
                            {
                                // Ordering by carry-over date, then by date, makes the last
                                // element the most recent carry-over not after the cutoff.
                                BOUebertrag letzterUebertrag = gruppe
                                    .Where(x => x.PlusMinusKorrDatum <= Stichtag)
                                    .OrderBy(x => x.PlusMinusKorrDatum)
                                    .ThenBy(x => x.Datum)
                                    .ToList()
                                    .LastOrDefault();
                                if (letzterUebertrag != null)
                                {
                                    // Applies that carry-over to the employee in memory and marks
                                    // the employee as changed. Restored employees leave the skip
                                    // list and stay in the report.
                                    letzterUebertrag.UebertragenAufMa();
                                    gruppe.Key.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                                    uebertragNachStichtag.Remove(gruppe.Key);
                                }
                            }
                            Cliver.Message.Error("Stammdaten wurden temporär geändert - ohne Speicherung in den Stammdaten - Ellemex gleich nach der Auswertung schließen!");
                        }
                    }

                    // Employees still on the list are removed from the selection and named, with
                    // carry-over and entry dates, in the message.
                    Mitarbeiter.RemoveRange(uebertragNachStichtag);
                    meldung = meldung + "Folgende Mitarbeiter hatten Ihren Stundenübertrag nach Stichtag und werden daher übersprungen:\n"
                        + string.Join("\n", uebertragNachStichtag.Select(x => string.Format("{0} ({1:d}, Eintritt: {2:d})", x.ToStringUserReadable(), x.PlusMinusKorrDatum, x.Eintrittinfirma)).ToArray());
                }

                // Carry-overs earlier than one year before the cutoff are also dropped; with a
                // cutoff at year end, this removes carry-overs older than the same day one year
                // earlier.
                uebertragZuAlt = Mitarbeiter.Where(x => x.PlusMinusKorrDatum < Stichtag.AddYears(-1)).ToList();
                Mitarbeiter.RemoveRange(uebertragZuAlt);
                if (uebertragZuAlt.Count > 0)
                {
                    // A blank line separates the two sections only when the first section exists.
                    if (meldung != null && meldung.Length > 1)
                        meldung += "\n\n";
                    meldung = meldung + "Folgende Mitarbeiter hatten Ihren Stundenübertrag mehr als 1 Jahr vor Stichtag und werden daher übersprungen:\n"
                        + string.Join("\n", uebertragZuAlt.Select(x => string.Format("{0} ({1:d})", x.ToStringUserReadable(), x.PlusMinusKorrDatum)).ToArray());
                }
                return meldung;
            }

            public ParameterBilanzJahresabschluss()
            {
            }
        }
    }
}
