/*
 * Contract for one report: it supplies its name, description, parameter validation and required
 * permission type, fills a WinForms ReportViewer, and works with a master-data tree control.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Presentation.Forms;
using Tools;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public interface IAuswertung
    {
        IParameterValidierung GetParameter();
        string                GetBezeichnung();
        string                GetBeschreibung();
        void                  ReportViewerBefuellen            (ReportViewer _reportViewer);
        /// <summary>
        /// These three methods each take the tree control that the report's parameters are tied to.
        /// </summary>
        void                  StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1);
        void                  StammbaumLautParameterSelektieren(ControllStammdatenTree   controllStammdatenTree1);
        void                  StammbaumSelektierungUebernehmen  (ControllStammdatenTree   controllStammdatenTree1);
        Berechtigungstypen GetBerechtigungstyp();
    }
}
