/*
 * Builds a cost report with one row per combination of training and employee, and hands it to the
 * report viewer with the Training.rdlc layout. The rows come from all training assignments. For
 * each combination it sums travel costs, subsidies, time costs, voluntary social expenses and
 * training costs. Time costs take only the hour and day entries on training dates whose status is
 * in parameterTraining.Statusse. That status list starts as the active statuses flagged for
 * training recommendation. It is later replaced by the statuses checked in the master-data tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tools;
using Microsoft.Reporting.WinForms;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class Trainings : IAuswertung
    {
        /// <summary>
        /// The defaults are read from Program.Stamm when the instance is created, not when the
        /// report runs.
        /// </summary>
        private ParameterTraining parameterTraining =
            new ParameterTraining
            {
                Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.TrainingZuteilungEmpfehlen).ToList(),
            };

        public void ReportViewerBefuellen(ReportViewer _reportViewer)
        {
            // The report uses the statuses held in the parameter at call time. GetTrainingsDaten
            // throws if that list is empty, so isValid is expected to have rejected an empty
            // selection first.
            var trainings = GetTrainingsDaten(parameterTraining.Statusse);
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "TrainingKosten", trainings, "Personaleinsatzplaner.Presentation.Reports.Training.rdlc", GetBezeichnung());
        }

        /// <summary>
        /// Static, so it can be called without a report instance; every figure is computed from the
        /// lists loaded here, and an empty status list raises ArgumentException before anything is
        /// loaded.
        /// </summary>
        public static List<TrainingKosten> GetTrainingsDaten(IEnumerable<BOEinteilungStatus> stati)
        {
            if (stati.Count() <= 0)
            { throw new ArgumentException("Es wurde kein Schulungs-Status angegeben"); }

            // liste Training
            var trainings= Program.Stamm.Training.get(new FilterByAll<BOTraining>()).Values;
            
            // liste mitarbeiternaTraining
            var mtL = Program.Stamm.EinteilungMitarbeiterTraining.get(new FilterByAll<BOEinteilung_mitarbeiter_training>()).Values;

            // liste der schulungsdaten
            var schulungen = mtL.Select(x => x.Datum).Distinct();

            // alle EMS die im gegebenen zeitraum auch im schulungsmodus waren
            var esL = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDatesStatusse<BOEinteilungMitarbeiterStunde>(schulungen, stati)).Values;

            // alle ETT die im gegebenen zeitraum als ausfall, bzw nicht beliefert, krank & schulung gemeldet sind -> werden in anzahl oder ani nicht als "anwesend" gezählt (blindschulung)
            var etL = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByDatesStatusse<BOEinteilungMitarbeiterTag>(schulungen, stati)).Values;

            // Gruppe nach Mitarbeiter-Training
            var l = mtL.GroupBy(x => (x.Training, x.Mitarbeiter));

            List<TrainingKosten> r = new List<TrainingKosten>();

            // Each group is one employee's attendance of one training across all its dates. Two
            // dates of the same training therefore give a single row with summed amounts.
            foreach (var ll in l)
            {
                // Subsidy is the row's own subsidy plus its share of the total subsidy, negated so
                // it appears as a cost reduction: 100 own plus 50 share gives -150. The share
                // methods receive the full assignment list (mtL) to work out the portion. Time
                // costs are rounded to two decimals after summing, not per entry.
                r.Add(new TrainingKosten
                {
                    Mitarbeiter = ll.Key.Mitarbeiter.Bezeichnung,
                    Training = ll.Key.Training.Bezeichnung,
                    Reisekosten = ll.Sum(c => c.Reisekosten),
                    Foerderung = (ll.Sum(c => c.Foerderung) + ( ll.Sum(c=> c.GetAnteiligeGesamtFoerderung(mtL)))) * -1,
                    Zeitkosten = (ll.Sum(c => c.GetZeitkosten(esL, etL))).RoundTo2Digits(),
                    FreiwilligerSozialaufwand = ll.Sum(c => c.GetAnteiligeFreiwilligerSozialaufwand(mtL)),
                    Schulungskosten = ll.Sum(c => c.GetAnteiligeSchulungskosten(mtL)),

                    Anbieter = ll.Key.Training.Anbieter,
                    Auszeichnung = ll.Key.Training.Auszeichnung,
                    Beschreibung = ll.Key.Training.Beschreibung,
                    Ort = ll.Key.Training.Ort,
                    Privat = ll.Key.Training.Privat ? "Ja" : "Nein",
                    Typ = ll.Key.Training.Typ,
                    Trainer = ll.Key.Training.Trainer,

                });
            }

            return r;
        }

        /// <summary>
        /// für anzeige in wombo-box - beschreibung
        /// </summary>
        /// <returns></returns>
        public string GetBeschreibung()
        { return ""; }

        /// <summary>
        /// für anzeige in wombo-box - bezeichnung
        /// </summary>
        /// <returns></returns>
        public string GetBezeichnung()
        {
            // The same text is also passed to the report viewer in ReportViewerBefuellen.
            return "Schulungen";
        }

        /// <summary>
        /// für erstellung paramererfenster
        /// </summary>
        /// <returns></returns>
        public IParameterValidierung GetParameter()
        {
            // Returns the shared instance, so edits made in the parameter window change what the
            // next ReportViewerBefuellen uses.
            return parameterTraining;
        }

        #region STAMMBAUM-KONFIG
        /// <summary>
        /// Only the first visibility flag is true; all other roots are hidden.
        /// </summary>
        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        { controllStammdatenTree1.SetVisibleRoots(true, false, false, false, false, false, false); }

        /// <summary>
        /// Pushes the current status list into the tree's checks; StammbaumSelektierungUebernehmen
        /// does the reverse.
        /// </summary>
        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        { controllStammdatenTree1.setCheckedObjekte(parameterTraining.Statusse); }
        #endregion

        public Berechtigungstypen GetBerechtigungstyp()
        { return Berechtigungstypen.AuswertungUnsensibelEinsehen; }

        /// <summary>
        /// Replaces the whole list with the checked statuses; an empty selection makes isValid
        /// fail.
        /// </summary>
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        { parameterTraining.Statusse = controllStammdatenTree1.getCheckedStatuse().ToList(); }

        /// <summary>
        /// Row type bound to the "TrainingKosten" dataset of the report; Privat is carried as the
        /// text "Ja" or "Nein".
        /// </summary>
        public class TrainingKosten
        {
            public string Training { get; set; }
            public string Mitarbeiter { get; set; }

            public decimal Reisekosten { get; set; }
            public decimal Foerderung { get; set; }
            public decimal Schulungskosten { get; set; }
            public decimal Zeitkosten { get; set; }
            public decimal FreiwilligerSozialaufwand { get; set; }

            public string Beschreibung { get; set; }
            public string Auszeichnung { get; set; }

            public string Typ { get; set; }
            public string Anbieter { get; set; }
            public string Trainer { get; set; }
            public string Ort { get; set; }
            public string Privat { get; set; }
        }

        public class ParameterTraining : IParameterValidierung
        {
            [Browsable(false)]
            public List<BOEinteilungStatus> Statusse { get; set; }

            public string isValid()
            {
                // An empty string means valid; any other text is the message to show.
                if (Statusse.Count() <= 0)
                { return "Achtung, bitte geben Sie an bei welchen Statussen es sich um Schulungen handelt"; }

                return "";
            }
        }
    }
}
