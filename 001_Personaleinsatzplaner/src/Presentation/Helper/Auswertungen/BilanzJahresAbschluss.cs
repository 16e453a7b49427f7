/*
 * Supplies the year-end balance evaluation to the report viewer. The parameter object returned by
 * GetParameter is the shared state. StammbaumFuerParameterKonfigurieren sets up the master-data
 * tree, StammbaumLautParameterSelektieren pre-checks the parameter's employees in it, and
 * StammbaumSelektierungUebernehmen writes the checked employees back into it.
 * ReportViewerBefuellen then reads the employees, cut-off date and Springer flag from that object
 * and has the Berechnungen calculation build the result rows, which it binds to the embedded
 * report.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Presentation;
using Personaleinsatzplaner.Presentation.Reports;
using System.Collections.Generic;
using System.Windows.Forms;
using Tools;
using static Personaleinsatzplaner.Berechnungen.BilanzJahresabschluss;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class BilanzJahresAbschluss : IAuswertung
    {
        #region IAuswertung
        /// <summary>
        /// The parameter is read when this runs, so the tree selection must already have been taken
        /// over; otherwise the report uses the employee list the parameter held before.
        /// </summary>
        public void ReportViewerBefuellen(ReportViewer _rv)
        {
            ParameterBilanzJahresabschluss _param = GetParameter() as ParameterBilanzJahresabschluss;
            List<BOMitarbeiter> _mas = _param.Mitarbeiter;
            System.DateTime _dt = _param.Stichtag;
            bool _springer = _param.Springerabteilungen;

            // This refers to the calculation type in Personaleinsatzplaner.Berechnungen, not to
            // this class, because the names differ in the case of one letter. Rows are requested
            // sorted by Bezeichnung.
            List<Personaleinsatzplaner.Berechnungen.BilanzJahresabschluss> _jsnlist = BilanzJahresabschluss.Calculate(_mas, _dt, _springer, SortByBezeichnungID.Bezeichnung);

            // DataSet1 must match the data set name in the report definition, and the empty
            // parameter list means SetParameters is skipped.
            ReportViewerHelper.UpdateReportViewerSource(_rv, "DataSet1", _jsnlist, $"Personaleinsatzplaner.Presentation.Reports.BilanzJahresabschluss.rdlc", new List<ReportParameter>(), GetBezeichnung());
        }

        public string GetBeschreibung()
        {
            return string.Empty;
        }

        public string GetBezeichnung()
        {
            return "Jahresabschluss";
        }

        public IParameterValidierung GetParameter()
        {
            return param;
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.SetVisibleRoots(false, true, true, true, false, true, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            ParameterBilanzJahresabschluss _param = GetParameter() as ParameterBilanzJahresabschluss;

            controllStammdatenTree1.setCheckedObjekte(_param.Mitarbeiter);
        }
        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungSehrSensibelEinsehen;
        }
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            ParameterBilanzJahresabschluss _param = GetParameter() as ParameterBilanzJahresabschluss;

            _param.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
        }
        #endregion
    }
}
