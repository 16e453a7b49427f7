/*
 * Offers the "Beschäftigungsausmaß" evaluation. A parameter object starts with today's date and
 * all active employees from Program.Stamm. The tree methods copy the employee selection into the
 * master-data tree and back, and isValid checks it. ReportViewerBefuellen turns each chosen
 * employee into an AuswertungVollzeitaequivalente row for the embedded report. The parameter
 * object lives as long as this instance, so a selection made in the tree carries over between
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Tools;
using Microsoft.Reporting.WinForms;
using Tools.UITypeEditors;
using Personaleinsatzplaner.BusinessModell.DTOs;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    /// <summary>
    /// reports Auswertungen
    /// </summary>
    public class Beschaeftigungsausmass : IAuswertung
    {
#pragma warning disable S1104   // Feldnamen muss auch Propertynamen entsprechen (erleichterte Reflection)
        public class ParameterBeschaeftigungsausmass : IParameterValidierung
        {
            public DateTime Stichtag { get; set; }
            [Browsable(false)]
            public DatenZentrum Datasource {get;set;}
            [Browsable(false)]
            public List<BOMitarbeiter> Mitarbeiter {get;set;}
            /// <summary>
            /// Returns the German message of the first failed check, or an empty string when both
            /// pass; an empty employee list is reported before the date is looked at.
            /// </summary>
            public string isValid()
            {
                if (Mitarbeiter.Count == 0)
                {
                    return "Geben Sie Mitarbeiter an, für die die Auswertung erstellt werden soll";
                }
                if (!Stichtag.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                {
                    return "Stichtag ungültig";
                }
                return string.Empty;
            }

        }
#pragma warning restore S1104   // Feldnamen muss auch Propertynamen entsprechen (erleichterte Reflection)

        /// <summary>
        /// Built when the evaluation object is constructed, so Program.Stamm must already be loaded
        /// by then; the date has its time part removed, and only employees with Aktiv set are
        /// preselected.
        /// </summary>
        private ParameterBeschaeftigungsausmass parameterBeschaeftigungsausmass = new ParameterBeschaeftigungsausmass()
                                                                            {
                                                                                Stichtag = DateTime.Now.Date,
                                                                                Datasource = Program.Stamm,
                                                                                Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList()
                                                                            };
        public void ReportViewerBefuellen(ReportViewer _reportViewer)
        {
            // One row per selected employee in list order, all computed for the same Stichtag; the
            // list is materialised before it reaches the viewer.
            var report = parameterBeschaeftigungsausmass.Mitarbeiter
                .Select(x => AuswertungVollzeitaequivalente.Create(x, parameterBeschaeftigungsausmass.Stichtag, 2)).ToList();

            // Binds the rows to the embedded RDLC resource under the data-set name "Pep", with no
            // report parameters.
            ReportViewerHelper.UpdateReportViewerSource(
                _reportViewer,
                "Pep",
                report,
                "Personaleinsatzplaner.Presentation.Reports.Vollzeitequivalente.rdlc",
                new List<ReportParameter>(),
                "Vollzeitaequivalente"
            );
        }
        public string GetBeschreibung()
        {
            return "";
        }

        public string GetBezeichnung()
        {
            return "Beschäftigungsausmaß";
        }

        public IParameterValidierung GetParameter()
        {
            return parameterBeschaeftigungsausmass;
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.ShowNurAktive = true;
            // Besides limiting the tree to active entries, these seven flags choose which root
            // nodes the tree shows.
            controllStammdatenTree1.SetVisibleRoots(false, true, true, true, false, false, true);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.setCheckedObjekte(parameterBeschaeftigungsausmass.Mitarbeiter);
        }

        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungUnsensibelEinsehen;
        }

        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            // Replaces the employee list with whatever is checked now and leaves Stichtag
            // unchanged; an empty selection is caught later by isValid.
            parameterBeschaeftigungsausmass.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
        }
    }
}
