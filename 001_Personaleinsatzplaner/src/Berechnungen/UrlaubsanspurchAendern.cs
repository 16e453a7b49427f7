/*
 * Moves an employee's vacation-year end date (UrlaubsanspruchBis) and adjusts the stored
 * remaining-vacation balance by the pro-rata entitlement of the days gained or lost. The unit is
 * hours or days, depending on Program.ConfigServer.UrlaubInStunden. The constructor only validates
 * and computes a proposal. Ausfuehren, callable once per instance, optionally lets the user
 * override the amount, then writes balance and date to the employee, saves and archives the
 * report. GUIEinzeln and GUIStapel wrap this in a permission check, a date dialog and a
 * confirmation, and static helpers derive vacation-year start and end dates for any year from one
 * known year-end date.
 */
using Cliver;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsanspurchAendern
    {
        /// <summary>
        /// Stays null until the editor supplies a manual amount; while it is null,
        /// VeraenderungTatsaechlich falls back to VeraenderungAliquot.
        /// </summary>
        private decimal? veraenderungTatsaechlich = null;
        /// <summary>
        /// Set once the change is applied; it blocks a second Ausfuehren and selects the report
        /// wording.
        /// </summary>
        private bool abgeschlossen = false;
        /// <summary>
        /// Set when the user cancels the editor; together with abgeschlossen it decides which
        /// report text Bericht may produce.
        /// </summary>
        public bool KorrekturErfassungAbgebrochen = false;

        public DateTime DatumAlt { get; private set; }
        public DateTime DatumNeu { get; private set; }
        public BOMitarbeiter Mitarbeiter { get; private set; }
        public decimal VeraenderungAliquot { get; private set; }
        public decimal VeraenderungTatsaechlich
        {
            get
            {
                return this.veraenderungTatsaechlich.HasValue ? this.veraenderungTatsaechlich.Value : VeraenderungAliquot;
            }
            private set
            {
                this.veraenderungTatsaechlich = value;
            }
        }
        public decimal StandNeu
        {
            get
            {
                return StandAlt + VeraenderungTatsaechlich;
            }
        }
        public decimal StandAlt { get; private set; }
        public string NichtMoeglichGrund { get; private set; }

        /// <summary>
        /// Captures the balance and date before any change. The checks run in order, and the first
        /// failing one sets NichtMoeglichGrund, leaving VeraenderungAliquot at 0. Each reason ends
        /// with a line break so batch runs can concatenate them.
        /// </summary>
        public UrlaubsanspurchAendern(BOMitarbeiter m, DateTime d)
        {
            DatumNeu = d;
            Mitarbeiter = m;
            if (Program.ConfigServer.UrlaubInStunden)
                StandAlt = m.PlusMinusUrlaubKorrektur;
            else
                StandAlt = m.PlusMinusUrlaubKorrekturTage;
            DatumAlt = m.UrlaubsanspruchBis;

            {
                if (Mitarbeiter.UrlaubsanspruchBis == DatumNeu)
                    NichtMoeglichGrund = string.Format("Ende des Urlaubsjahres von {0} kann nicht auf {1:d} verschoben werden, da es bereits dort liegt.\n", Mitarbeiter, DatumNeu);
                else if (DatumNeu < Mitarbeiter.PlusMinusKorrDatum)
                    NichtMoeglichGrund = string.Format("Ende des Urlaubsjahres von {0} kann nicht auf {1:d} verschoben werden, da Datum vor dem letzten Stunenübertrag ({2:d}) liegt.\n", Mitarbeiter, DatumNeu, Mitarbeiter.PlusMinusKorrDatum);
                else if (DatumNeu > Mitarbeiter.PlusMinusKorrDatum.AddYears(1).AddDays(1))
                    NichtMoeglichGrund = string.Format("Ende des Urlaubsjahres von {0} kann nicht auf {1:d} verschoben werden, da Datum mehr als 1 Jahr nach dem letzten Stunenübertrag ({2:d}) liegt.\n", Mitarbeiter, DatumNeu, Mitarbeiter.PlusMinusKorrDatum);
                else if (!m.isNslAktiv(d))
                    NichtMoeglichGrund = string.Format("Ende des Urlaubsjahres von {0} kann nicht auf {1:d} verschoben werden, da Mitarbeiter laut Arbeitsvereinbarungen zu dieser Zeit nicht aktiv ist. Tipp: Das Datum kann über die Mitarbeiterstammdaten manuell auf dieses Datum gesetzt werden.\n", Mitarbeiter, DatumNeu);
                else if (Program.ConfigServer.UrlaubInStunden)
                    VeraenderungAliquot = UrlaubsanspruchStunden.UrlaubBisVerschiebenVeraenderung(d, m);
                else
                    VeraenderungAliquot = UrlaubsanspruchTage.UrlaubBisVerschiebenVeraenderung(d, m);
            }
        }

        /// <summary>
        /// Throws if the change was already applied or NichtMoeglichGrund is set. With speichern
        /// false, the employee is changed in memory and marked as modified, but it is neither saved
        /// nor archived.
        /// </summary>
        public void Ausfuehren(bool speichern, bool showUserEditor)
        {
            if (this.abgeschlossen)
                throw new InvalidOperationException("Urlaub-Berechnungs-Funktion kann nicht wiederholt aufgerufen werden.");

            KorrekturErfassungAbgebrochen = false;
            if (string.IsNullOrEmpty(NichtMoeglichGrund))
            {
                if (showUserEditor)
                {
                    // The editor starts from the proposal and the old balance. Its computed
                    // after-value must equal StandNeu; otherwise the operation stops before
                    // anything is changed.
                    UrlaubsKorrekturEditor uke = new UrlaubsKorrekturEditor()
                    {
                        Korrektur = VeraenderungAliquot,
                        ResturlaubVorher = StandAlt,
                        Datum = DatumNeu,
                        Mitarbeiter = Mitarbeiter
                    };
                    if (uke.ResturlaubNachher != StandNeu)
                        throw new InvalidOperationException("Fehler in UrlaubsKorrekturEditor");
                    // A null result means cancel: the employee is left untouched and abgeschlossen
                    // stays false, so Bericht reports an unsaved, cancelled calculation.
                    if (null == AktionParameters.ShowDialog(uke, "Urlaub Korrektur", "Urlaub korrigieren"))
                    {
                        KorrekturErfassungAbgebrochen = true;
                        return;
                    }
                    VeraenderungTatsaechlich = uke.Korrektur;
                }

                if (Program.ConfigServer.UrlaubInStunden)
                    Mitarbeiter.PlusMinusUrlaubKorrektur = StandNeu;
                else
                    Mitarbeiter.PlusMinusUrlaubKorrekturTage = StandNeu;
                Mitarbeiter.UrlaubsanspruchBis = DatumNeu;
                Mitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;

                if (speichern)
                {
                    Mitarbeiter.Speichern();
                    // abgeschlossen must be set before Bericht is read for the archive, because
                    // Bericht throws while the operation is neither completed nor cancelled.
                    this.abgeschlossen = true;
                    BerichtInArchivSpeichern(Mitarbeiter, Bericht);
                }
                else this.abgeschlossen = true;
            }
            else
            {
                throw new InvalidOperationException(NichtMoeglichGrund);
            }
        }

        /// <summary>
        /// Does nothing when no archive path is configured. The file name combines a timestamp, the
        /// employee ID and only the letters of Bezeichnung; for example, "Team-3 B" becomes
        /// "TeamB". A write failure is shown in a message box rather than thrown.
        /// </summary>
        public static void BerichtInArchivSpeichern(BOMitarbeiter m, string bericht)
        {
            if (!string.IsNullOrEmpty(Program.ConfigServer.NetzwerkpfadDatenarchivierung))
            {
                var f = Path.Combine(Program.ConfigServer.NetzwerkpfadDatenarchivierung,
                    string.Format("{0:yyyyMMdd_hhmmss}_UrlaubKorrektur_{1}_{2}.log", DateTime.Now, m.ID, new string(m.Bezeichnung.Where(char.IsLetter).ToArray())));
                try
                {
                    File.WriteAllText(f, bericht, Encoding.UTF8);
                    MessageBox.Show("Bericht wurde automatisch im Archiv unter '" + f + "' gespeichert.");
                }
                catch (Exception)
                {
                    MessageBox.Show("Bericht konnte nicht automatisch im Archiv unter '" + f + "' gespeichert werden.");
                }
            }
        }

        public string Kurzbericht
        {
            get
            {
                return string.Format("{0}: Ende des Urlaubsjahres verändert sich von {1:d} auf {2:d}. Der Resturlaubsanspruch ändert sich um {3:0.##} {4} (von {5:0.##} auf {6:0.##}).",
                    Mitarbeiter, DatumAlt, DatumNeu, VeraenderungTatsaechlich, Program.ConfigServer.UrlaubInStunden ? "Stunden" : "Tage", StandAlt, StandNeu);
            }
        }

        /// <summary>
        /// Accepts only two states: completed without cancel, or not completed after cancel.
        /// Reading it before Ausfuehren therefore throws.
        /// </summary>
        public string Bericht
        {
            get
            {
                string r;
                r = Kurzbericht;
                if (this.abgeschlossen && !KorrekturErfassungAbgebrochen)
                {
                    r += string.Format("\r\n\r\nÄnderung wurde übernommen am {0}. ", DateTime.Now);
                    if (VeraenderungTatsaechlich != VeraenderungAliquot)
                        r += string.Format("Es erfolgte eine manuelle Korrektur. Der aliquote Korrekturvorschlag lag bei {0:0.##} {1}.", VeraenderungAliquot, Program.ConfigServer.UrlaubInStunden ? "Stunden" : "Tage");
                    else
                        r += "Die Korrektur entspricht dem aliquoten Anspruch im Zeitraum.";
                }
                else if (!this.abgeschlossen && KorrekturErfassungAbgebrochen)
                    r += string.Format("\r\n\r\nErrechnet am {0:d} (noch nicht gespeichert, Korrektur-Erfassung abgebrochen)", DateTime.Now);
                else
                    throw new InvalidOperationException(string.Format("Urlaub-Berechnungs-Bericht hat ungültige Kombination festgestellt: abgeschlossen: {0} | KorrekturErfassungAbgebrochen: {1}", this.abgeschlossen, KorrekturErfassungAbgebrochen));

                return r;
            }
        }

        /// <summary>
        /// Runs a permission check, then a date dialog prefilled with the current end date. It then
        /// shows either the reason the move is impossible or a Yes/No confirmation with the short
        /// report. On Yes, the change is applied with saving and the editor, and the full report is
        /// shown, including after a cancel.
        /// </summary>
        public static void GUIEinzeln(BOMitarbeiter m)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Urlaubsanspruchdatum verschieben"))
                return;

            ParameterDatum p = new ParameterDatum() { Datum = m.UrlaubsanspruchBis };
            {
                if (null == AktionParameters.ShowDialog(p, "Neues Datum festlegen", "Geben Sie ein neues Urlaub-Bis Datum an."))
                    return;
            }
            UrlaubsanspurchAendern uk = new UrlaubsanspurchAendern(m, p.Datum);
            if (!string.IsNullOrEmpty(uk.NichtMoeglichGrund))
                MessageBox.Show(uk.NichtMoeglichGrund);
            else if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show("Lassen Sie Sich die Veränderung sicherheitshalber unterschreiben.\n\n" + uk.Kurzbericht + "\n\nFortfahren?", "Fortfahren?", MessageBoxButtons.YesNo))
            {
                uk.Ausfuehren(true, true);
                TextMultiline.Show(uk.Bericht, "Urlaubskorrektur", "Urlaubskorrektur Bericht", true, Program.Hauptfenster);
            }
        }

        /// <summary>
        /// Returns the start of the vacation year containing stichtag. Example with the year ending
        /// 31 Mar: stichtag 15 Feb 2024 precedes 1 Apr 2024, so the result is 1 Apr 2023.
        /// </summary>
        public static DateTime GetUrlStartByStichtag(DateTime anyUrlStop, DateTime stichtag)
        {
            DateTime d = GetUrlStartImJahrX(anyUrlStop, stichtag.Year);
            if (stichtag >= d)
                return d;
            else
                return GetUrlStartImJahrX(anyUrlStop, stichtag.Year - 1);
        }

        /// <summary>
        /// Returns the end of the vacation year containing stichtag. Example with the year ending
        /// 31 Mar: stichtag 15 May 2024 is after 31 Mar 2024, so the result is 31 Mar 2025.
        /// </summary>
        public static DateTime GetUrlStopByStichtag(DateTime anyUrlStop, DateTime stichtag)
        {
            DateTime d = GetUrlStopImJahrX(anyUrlStop, stichtag.Year);
            if (stichtag <= d)
                return d;
            else
                return GetUrlStopImJahrX(anyUrlStop, stichtag.Year + 1);
        }


        public static DateTime GetNextUrlStop(DateTime lastUrlStop)
        {
            return GetUrlStopImJahrX(lastUrlStop, lastUrlStop.Year + 1);
        }

        public static DateTime GetUrlStopImJahrX(DateTime anyUrlStop, int jahr)
        {
            return Tools.Time.Year.getCompareableDateOtherYear(anyUrlStop, jahr, true);
        }

        /// <summary>
        /// The start is the day after that year's end. A rollover into jahr+1 is accepted only as 1
        /// Jan, which comes from a 31 Dec end, and is moved back one year; for example, an end of
        /// 31 Dec 2024 yields 1 Jan 2024. Any other rollover throws.
        /// </summary>
        public static DateTime GetUrlStartImJahrX(DateTime anyUrlStop, int jahr)
        {
            DateTime r = GetUrlStopImJahrX(anyUrlStop, jahr).AddDays(1);
            if (r.Year == jahr + 1)
            {
                if (r.Month == 1 && r.Day == 1)
                    return r.AddYears(-1);
                else
                    throw new InvalidOperationException("Fehler bei GetUrlStartImJahrX");
            }
            else
                return r;
        }

        /// <summary>
        /// Defaults the date to 31 Dec of the current year and builds one instance per selected
        /// employee. It shows a single confirmation listing the accepted short reports and the
        /// skipped reasons. It then applies only the feasible changes, with saving and without the
        /// editor, so each uses its pro-rata proposal.
        /// </summary>
        public static void GUIStapel()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Urlaubsanspruchdatum verschieben"))
                return;

            DatumMitarbeiters p = new DatumMitarbeiters() { Datum = new DateTime(DateTime.Now.Year, 12, 31) };
            {
                if (null == AktionParameters.ShowDialog(p, "Mitarbeiter und neues Datum auswählen", "Geben Sie ein neues Urlaub-Bis Datum an."))
                    return;
            }

            var uks = p.Mitarbeiter.Select(x => new UrlaubsanspurchAendern(x, p.Datum)).ToList();
            string notPossibleReasons = string.Empty;
            string accepted = string.Empty;
            foreach (var uk in uks)
                if (!string.IsNullOrEmpty(uk.NichtMoeglichGrund))
                    notPossibleReasons += uk.NichtMoeglichGrund;
                else
                    accepted += uk.Kurzbericht + "\n";
            if (Cliver.Message.YesNo("Lassen Sie Sich die Veränderung sicherheitshalber unterschreiben.\n\n" + accepted + "\n\nÜbersprungen:\n\n" + notPossibleReasons + "\n\nFortfahren?"))
                foreach (var uk in uks.Where(x => string.IsNullOrEmpty(x.NichtMoeglichGrund)))
                    uk.Ausfuehren(true, false);
        }
    }
}
