/*
 * Provides the trainings-per-employee evaluation, driven entirely by the status list in
 * parameterTraining. That list pre-checks the master-data tree and is replaced by the checked
 * statuses. ReportViewerBefuellen passes the list to Trainings.GetTrainingsDaten and binds the
 * returned rows to the TrainingPerMitarbeiter report.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Presentation;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Presentation.Reports;
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class TrainingsJeMitarbeiter : IAuswertung
    {
        #region IAuswertung
        public void ReportViewerBefuellen(ReportViewer _reportViewer)
        {
            List<Trainings.TrainingKosten> _res = Trainings.GetTrainingsDaten(parameterTraining.Statusse);
            // TrainingKosten must match the data set name in the report definition.
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "TrainingKosten", _res, $"Personaleinsatzplaner.Presentation.Reports.TrainingPerMitarbeiter.rdlc", GetBezeichnung());
        }

        public string GetBeschreibung()
        {
            return "";
        }

        public string GetBezeichnung()
        {
            return "Schlungen je Mitarbeiter";
        }

        public IParameterValidierung GetParameter() { return parameterTraining; }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.SetVisibleRoots(true, false, false, false, false, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.setCheckedObjekte(parameterTraining.Statusse);
        }
        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungUnsensibelEinsehen;
        }
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            parameterTraining.Statusse = controllStammdatenTree1.getCheckedStatuse();
        }
        #endregion

        /// <summary>
        /// Each new instance starts with the active statuses marked TrainingZuteilungEmpfehlen.
        /// Program.Stamm must therefore be loaded before an instance is constructed.
        /// </summary>
        Trainings.ParameterTraining parameterTraining = new Trainings.ParameterTraining
        {
            Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.TrainingZuteilungEmpfehlen).ToList()
        };
    }
}
