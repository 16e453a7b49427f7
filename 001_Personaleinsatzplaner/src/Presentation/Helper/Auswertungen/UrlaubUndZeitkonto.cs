/*
 * Lists employees whose combined time balance and vacation balance at a reference date lies
 * outside a tolerance band, and shows them as a chart report. ReportViewerBefuellen works on the
 * shared parameter object. It first drops employees whose last carry-over lies after the reference
 * date. In day mode it also drops employees without weekly hours. Overtime comes from
 * GetPlusMinusStunden and vacation from an hour-based or day-based calculator, chosen by server
 * configuration, and both are converted to the selected unit before they are added. isValid
 * prepares the same parameter object beforehand: it fills an empty selection with active employees
 * and removes those with a later carry-over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cliver;
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Presentation.Reports;
using Tools;
using Tools.Enums;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class UrlaubUndZeitkonto : IAuswertung
    {
        /// <summary>
        /// Defaults: today as reference date, an empty selection (later filled with all active
        /// employees), tolerance 10, overhang mode, unit days, both accounts shown.
        /// </summary>
        private ParameterUrlaubUndZeitkonto parameterUrlaubUndZeitkonto =
            new ParameterUrlaubUndZeitkonto
            {
                Datum = DateTime.Now.Date,
                Mitarbeiter = new List<BOMitarbeiter>(),
                Tolleranzbereich = 10,
                Datasource = Program.Stamm,
                Modus = UrlaubanspruchMode.Ueberhang,
                TageOderStunden = PlusMinusInStundenOderTagen.Tage,
                Zeitkonto = true,
                Urlaubskonto = true
            };

        public void ReportViewerBefuellen(ReportViewer _rv)
        {
            var _p = parameterUrlaubUndZeitkonto;

            #region Neue Monatssalden werden erst am 2. des monats berechnet, daher wird am 1. des Monats, der PlusMinusKorrDatum=stichtag sein wird(wie wenn es nichts noch zu berechnendes theoretisch nach stichtag gäbe!), der berechnete Stand auf den 2. des Monats korrigiert

            // True only when the reference date is the last day of a month. For example, the 31st
            // plus one day is the 1st, so the flag is true, while the 30th of a 31-day month gives
            // false. The flag is passed to GetPlusMinusStunden and also suppresses the
            // fixed-monthly-hours note in the title.
            var tage = (_p.Datum.AddDays(1).Day == 1);

            #endregion

            List<PlusMinusStunden> l = new List<PlusMinusStunden>();

            //stellt sicher, dass alle über gegebenen zeitraum ermittelbar sind (ohne den stichtag zu verwenden, den man wissen will)
            //ansonsten bspw. resturlaub nur von 1 tag ermittelbar - somit wäre userfreundliche anzeige nicht möglich.
            var minDatum = _p.Mitarbeiter.Min(x => x.PlusMinusKorrDatum);

            var noensES = _p.Datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(minDatum, _p.Datum, _p.Mitarbeiter), true).Values;
            var noentage = _p.Datasource.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterTag>(minDatum, _p.Datum, _p.Mitarbeiter), true).Values;

            #region leere Parameter automatisch aufulen

            // An empty selection means all active employees.
            if (_p.Mitarbeiter == null || _p.Mitarbeiter.Count == 0)
            { _p.Mitarbeiter = _p.Datasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList(); }

            #endregion

            #region entferne mitarbeiter, die letzten stundenübertrag nach stichtag haben

            // Employees whose last carry-over is after the reference date cannot be evaluated at
            // that date. The user is told and they are removed. Except builds a new list, so the
            // parameter then holds a different list object.
            var entfernte = _p.Mitarbeiter.Where(x => x.PlusMinusKorrDatum > _p.Datum).ToList();

            if (entfernte.Count > 0)
            {
                Message.Inform(string.Format("Folgende Mitarbeiter werden übersprungen, da ihr letzter Stundenübertrag nach Stichtag {0:d} liegt.\n{1}", _p.Datum, string.Join(", ", entfernte.Select(x => x.ToStringUserReadable()).ToArray())));
                _p.Mitarbeiter = _p.Mitarbeiter.Except(entfernte).ToList();
            }
            #endregion
            
            #region Mitarbeiter ohne hinterlegte Wochenstunden werden entfernt

            // Only day mode needs this, because hours are converted to work days using the
            // weekly-hours entry valid on the reference date.
            if (_p.TageOderStunden == PlusMinusInStundenOderTagen.Tage)
            {
                var abzugleich = _p.Mitarbeiter.Where(x => !(x.GetNormalStundenEintragFuerTag(_p.Datum).HatNormalstundenBzwArbeitszeitHinterlegt)).ToList();

                if (abzugleich.Count() > 0)
                {
                    Message.Inform(
                   string.Format("Folgende Mitarbeiter werden übersprungen, da sie per {0:d} keine Wochenstunden hinterlegt haben:\n{1}",
                      _p.Datum,
                      string.Join(", ", abzugleich.Select(x => x.ToStringUserReadable()).ToArray())));

                    _p.Mitarbeiter = _p.Mitarbeiter.Except(abzugleich).ToList();
                }
            }

            #endregion
            // With no employees left, the list stays empty and the report shows no rows with a sum
            // of 0.
            if (_p.Mitarbeiter.Count > 0)
            {
                // Only one calculator is built, for all employees at the reference date, and which
                // one depends on UrlaubInStunden. Both stay null when Urlaubskonto is off; they
                // are only indexed inside Urlaubskonto checks that match the same configuration
                // branch.
                UrlaubsStundenRechner u = null;
                UrlaubsTageRechner uTag = null;

                if (_p.Urlaubskonto)
                {
                    if (Program.ConfigServer.UrlaubInStunden)
                    { u = new UrlaubsStundenRechner(Program.Stamm, _p.Datum, _p.Mitarbeiter, true); }
                    else
                    { uTag = new UrlaubsTageRechner(Program.Stamm, _p.Datum, _p.Mitarbeiter, true); }
                }

                foreach (BOMitarbeiter m in _p.Mitarbeiter)
                {
                    // Stays 0 when the time account is switched off, so only vacation counts.
                    decimal zeitKonto = 0;

                    if (_p.Zeitkonto)
                    { zeitKonto = m.GetPlusMinusStunden(_p.Datum, false, tage); }

                    decimal urlaubsKonto = 0;
                    decimal gesamtkonto;

                    // Hour mode: the hour calculator gives hours directly, while day-calculator
                    // results are converted to hours through the employee's normal-hours entry. A
                    // conversion without a value counts as 0.
                    if (_p.TageOderStunden == PlusMinusInStundenOderTagen.Stunden)
                    {
                        #region Rechenregeln Stunden..Gesamtkonto

                        if (_p.Urlaubskonto)
                        {
                            if (Program.ConfigServer.UrlaubInStunden)
                            {
                                urlaubsKonto = _p.Modus == UrlaubanspruchMode.Ueberhang ? u[m, _p.Datum].NeuerStandUeberhang : u[m, _p.Datum].NeuerStand;
                            } else {
                                var r = uTag[m, _p.Datum];

                                urlaubsKonto = (_p.Modus == UrlaubanspruchMode.Ueberhang ? r.NormalstundenEintrag.ConvertArbeitsTageToStunden(r.NeuerStandUeberhang).GetValueOrDefault() : r.NormalstundenEintrag.ConvertArbeitsTageToStunden(r.NeuerStand).GetValueOrDefault());
                            }
                        }

                        gesamtkonto = zeitKonto + urlaubsKonto;
                        #endregion
                    }
                    else
                    {
                        #region Rechenregeln Tage..Gesamtkonto

                        // Day mode: overtime hours become work days via the normal hours valid on
                        // the reference date. .Value needs a result, which is why employees
                        // without weekly hours were removed above.
                        zeitKonto = BONormalstunden.getAusMitarbeiterFuerDatum(m, _p.Datum).ConvertStundenToArbeitsTage(zeitKonto).Value;

                        if (_p.Urlaubskonto)
                        {
                            if (Program.ConfigServer.UrlaubInStunden)
                            {
                                // The hour calculator also exposes its balances as days, so no
                                // conversion is done here.
                                urlaubsKonto = (_p.Modus == UrlaubanspruchMode.Ueberhang ? u[m, _p.Datum].NeuerStandUeberhangTage : u[m, _p.Datum].NeuerStandTage);
                            }
                            else
                            {
                                var r = uTag[m, _p.Datum];
                                // Day calculator values are already in days.
                                urlaubsKonto = (_p.Modus == UrlaubanspruchMode.Ueberhang ? r.NeuerStandUeberhang : r.NeuerStand);
                            }
                        }
                        gesamtkonto = zeitKonto + urlaubsKonto;
                        #endregion
                    }

                    #region aus toleranzbereich rausfallen -> liste

                    // Both bounds are inclusive: with tolerance 10, balances of 10 and -10 are
                    // listed, 9.5 and -9.5 are not. Days and hours use the same tolerance number.
                    if (gesamtkonto <= (_p.Tolleranzbereich * -1) || gesamtkonto >= _p.Tolleranzbereich)
                    {
                      l.Add(new PlusMinusStunden()
                      { Bezeichnung = m.Bezeichnung,
                        ID = m.ID,
                        PlusMinusStundenKorrektur = gesamtkonto
                      });
                    }
                    #endregion
                }
            }

            #region Auswertung=Liste sortieren + ausgabe -> Diagramm /Report

            // Ascending order puts the largest deficits first. The sum covers only listed
            // employees, not those inside the tolerance band.
            var liste = l.OrderBy(x => x.PlusMinusStundenKorrektur);
            var summe = liste.Sum(x => x.PlusMinusStundenKorrektur);

            // Example with both accounts, overhang mode and hours: "Urlaubsüberhang &
            // Zeitausgleich per <date> in Stunden (Summe: -12)". The sum is formatted without
            // decimals.
            string titel = string.Empty;

            if (_p.Urlaubskonto)
            { titel += (_p.Modus == UrlaubanspruchMode.Simpel ? "Resturlaub" : "Urlaubsüberhang"); }
            if (_p.Urlaubskonto && _p.Zeitkonto)
            { titel += " & "; }
            if (_p.Zeitkonto)
            { titel += "Zeitausgleich"; }
            if (_p.Zeitkonto || _p.Urlaubskonto)
            {
                titel += string.Format(" per {0:d} in {1} (Summe: {2:0}", _p.Datum, (_p.TageOderStunden == PlusMinusInStundenOderTagen.Stunden ? "Stunden" : "Tagen"), summe);

                // The note on fixed monthly hours is added only when the reference date is not a
                // month's last day and some selected employee has a nonzero MonatsStundenFix in
                // any normal-hours entry.
                if (!tage)
                {
                    if (_p.Mitarbeiter.Any(x => x.NormalStunden.Any(z => z.MonatsStundenFix != 0)))
                    { titel += "; basierend auf Wochenstunden-Verteilung (nicht Monats-Fixstunden)"; }
                }
                titel += ")";
            }

            var reportParameter = new List<ReportParameter>()
             { new ReportParameter("Titel", titel) };

            // The rows are bound as dataset "dbQuelle" and the title as report parameter "Titel".
            ReportViewerHelper.UpdateReportViewerSource(_rv, "dbQuelle", liste, "Personaleinsatzplaner.Presentation.Reports.PlusMinusStunden.rdlc", reportParameter, GetBezeichnung());

            #endregion
        }

        /// <summary>
        /// für anzeige in wombo-box - bezeichnung
        /// </summary>
        /// <returns></returns>
        public string GetBezeichnung()
        {
            return "Urlaub- & Zeitkonto [Diagramm]";
        }
        /// <summary>
        /// für erstellung paramererfenster
        /// </summary>
        /// <returns></returns>
        public IParameterValidierung GetParameter()
        { return parameterUrlaubUndZeitkonto; }

        public string GetBeschreibung()
        { return ""; }

        #region STAMMBAUM-KONFIG
        /// <summary>
        /// Only the second, third and fourth roots are made visible.
        /// </summary>
        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        { controllStammdatenTree1.SetVisibleRoots(false, true, true, true, false, false, false); }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        { controllStammdatenTree1.setCheckedObjekte(parameterUrlaubUndZeitkonto.Mitarbeiter); }
        #endregion

        public Berechtigungstypen GetBerechtigungstyp()
        { return Berechtigungstypen.AuswertungUnsensibelEinsehen; }

        /// <summary>
        /// Replaces the selection with the checked employees; an empty result is later turned into
        /// all active employees.
        /// </summary>
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        { parameterUrlaubUndZeitkonto.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter(); }

        /// <summary>
        /// Chart row; PlusMinusStundenKorrektur holds the combined balance in the chosen unit, days
        /// or hours.
        /// </summary>
        public class PlusMinusStunden
        {
            public string Bezeichnung { get; set; }

            public int ID { get; set; }

            public decimal PlusMinusStundenKorrektur { get; set; }
        }

        public enum PlusMinusInStundenOderTagen
        {
            Tage,
            Stunden
        }

        /// <summary>
        /// EnumTypeConverter with the display-name attributes shows Simpel as "Resturlaub" and
        /// Ueberhang as "Überhang" in the parameter grid.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum UrlaubanspruchMode
        {
            [EnumConstantDisplayName("Resturlaub")]
            Simpel,
            [EnumConstantDisplayName("Überhang")]
            Ueberhang
        }

        /// <summary>
        /// Edited in a property grid. Datasource and Mitarbeiter are hidden there with
        /// Browsable(false): the selection comes from the tree and the data source from code.
        /// </summary>
        public class ParameterUrlaubUndZeitkonto : IParameterValidierung
        {
            [Browsable(false)]
            public DatenZentrum Datasource { get; set; }

            [Browsable(false)]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            [Category("Wann")]
            [DisplayName("Stichtag")]
            [Description(@"Muss >= letzter Stundenübertrag der ausgewählten Mitarbeiter sein.")]
            public DateTime Datum { get; set; }

            [Category("Wie")]
            [DisplayName("Einheit")]
            public PlusMinusInStundenOderTagen TageOderStunden { get; set; }

            [Category("Wie")]
            [DisplayName("Toleranz")]
            [Description("Werte im Toleranzbereich (egal ob +/-) werden nicht aufgelistet")]
            public int Tolleranzbereich { get; set; }

            [Category("Was - Urlaubskonto")]
            [DisplayName("Modus")]
            [Description("Resturlaub: Basiert auf letzten Übertrag und berücksichtigt Verbrauch und Neuansprüche, die bis zum Stichtag entstehen.\nÜberhang: Berechnet Verbrauch und alliquoten Anspruch bis zum Stichtag - empfohlen, wenn Urlaubsjahr nicht am 31.12 endet, sondern verschieden je nach Eintrittsdatum.")]
            public UrlaubanspruchMode Modus { get; set; }

            [Category("Was - Urlaubskonto")]
            [DisplayName("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Soll Urlaubskonto mitberücksichtigt werden?")]
            public bool Urlaubskonto { get; set; }

            [Category("Was - Stundenkonto")]
            [DisplayName("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Soll Stundenkonto mitberücksichtigt werden?")]
            public bool Zeitkonto { get; set; }

            /// <summary>
            /// Changes the object as a side effect before validating. It fills an empty selection
            /// with active employees, then removes those whose carry-over lies after the reference
            /// date. When any were removed, it returns a message naming them even if the remaining
            /// selection would be usable; an empty string means valid.
            /// </summary>
            public string isValid()
            {
                if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
                { Mitarbeiter = Datasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList(); }

                var invalid = Mitarbeiter.Where(x => x.PlusMinusKorrDatum > Datum).ToList();

                if (invalid.Count() > 0)
                {
                    Mitarbeiter.RemoveRange(invalid);
                    return string.Format("Es wurden {0} Mitarbeiter mit Saldo nach Stichtag ({1:d}) aus Auswahl entfernt ({2}) ", invalid.Count(), Datum, string.Join(",", invalid.Select(x => x.Bezeichnung).ToArray()));
                }

                // Reached only when nothing was removed; it can still hold when there are no
                // active employees at all.
                if (Mitarbeiter.Count == 0)
                { return "Keine Mitarbeiter ausgewählt"; }

                return string.Empty;
            }
        }
    }
}
