/*
 * Produces HTML timesheets for a single employee by running a planning control inside a visible
 * but disabled form and exporting its grid. The constructor shows the form, each GetHtml call
 * re-filters the shared control and converts its grid, and Dispose releases both, so instances
 * should be created, queried any number of times, then disposed.
 */
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using static ToolSammlung.GridData;

namespace Personaleinsatzplaner.Presentation.Forms
{
    public class StundenblattPrinter : IDisposable
    {
        /// <summary>
        /// Host window for the control; it stays open from the constructor until Dispose.
        /// </summary>
        StandardVorlage cpForm = new StandardVorlage();

        /// <summary>
        /// Fill docks the control to the 900 by 600 host form set in the constructor.
        /// </summary>
        controllPersonaleinsatz cp = new controllPersonaleinsatz
        {
            EventsSindRegistriert = false,
            Dock = System.Windows.Forms.DockStyle.Fill
        };

        public StundenblattPrinter()
        {
            cpForm.Controls.Add(cp);
            // The form is shown but accepts no input while timesheets are generated.
            cpForm.Enabled = false;
            cpForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            cpForm.Width = 900;
            cpForm.Height = 600;
            cpForm.Text = "Stundenblätter werden generiert. Dies kann einige Minuten dauern...";
            cpForm.Show();
        }

        public string GetHtml(DateTime pStartDatum, DateTime pStopDatum, BOMitarbeiter pMitarbeiter, BOPlanansichtmodus pAnsicht, Dictionary<String, String> styleList, bool includeStyleList)
        {
            // The filter covers only the given employee and date range; the branch and department
            // lists are passed empty.
            cp.SetFilter(new EventArtsAuswahlFilter
                (pStartDatum,
                pStopDatum,
                new List<BOFiliale>(),
                new List<BOAbteilung>(),
                new List<BOMitarbeiter> { pMitarbeiter },
                pAnsicht,
                Program.Stamm), true);

            // Only these seven columns of cp.grid are exported, in this order, without a heading
            // or full document, so the result is an HTML fragment the caller must embed.
            var t = new TagesplanungGridToHTMLConverter(true).GridToHtml(
                            pGrid: cp.grid,
                            Ueberschrift: String.Empty,
                            CreateFullHtmlDokument: false,
                            pPfadByteOrderMarksDateien: statischeVariablen.Pfade.DruckBilderCache,
                            pStylesByCSSClass: true,
                            pColList: new List<string>
                                    {
                                        cp.ColumnBeschriftung.Name,
                                        cp.ColumnBerechnung.Name ,
                                        cp.ColumnNormalstunden.Name ,
                                        cp.ColumnStundenwert.Name,
                                        cp.ColumnUeberstundenzuschlag.Name,
                                        cp.ColumnUrlaub.Name,
                                        cp.ColumnAufgaben.Name
                                    }, styleList, includeStyleList);


            // The legend is appended after the table only when the view's settings ask for it.
            if (pAnsicht.Einstellungen.DruckLegendeEinteilungstatus)
            {
                // Black-and-white views show the legend on one line with abbreviations; colour views
                // as a table with coloured cells.
                t += LegendeGenerator<BOEinteilungStatus>.GetLegendeAsHtml(cp.GetGezeichneteEinteilungStati(), einzeiler: cp.AnsichtModus.Einstellungen.ShowSchwarzWeiss, kuerzel: true, farbe: cp.AnsichtModus.Einstellungen.ShowSchwarzWeiss == false);
            }


            return t;
        }
        public void Dispose()
        {
            // The control is disposed before its host form is closed.
            cp.Dispose();
            // Mono ignores Close() on a disabled form: the window stayed for the rest of the session.
            if (AllUserSettings.IstMono)
                cpForm.Enabled = true;
            cpForm.Close();
        }
    }
}
