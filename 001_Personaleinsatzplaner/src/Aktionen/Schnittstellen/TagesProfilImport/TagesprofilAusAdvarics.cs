/*
 * Builds daily sales profiles from the Advarics sales interface. ImportFromAdvarics first shows
 * the shared DefaultParam in a dialog and stops if it is cancelled. It then fetches sales for the
 * chosen inclusive date range, filters them, maps cash points to department types, and converts
 * them into an import model. If employees are missing the import stops; otherwise the result goes
 * to TagesprofilJeAbteilungAusProhandel for review and saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Personaleinsatzplaner.Forms;
using Tools;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen.TagesProfilImport
{
    class TagesprofilAusAdvarics
    {
        public class Param : IParameterValidierung
        {
            [DisplayName("24. und 31.12 überspringen")]
            [Description("Am 24.12 und 31.12 wird oft nur halbtags gearbeitet. Es wird daher empfohlen diese Tage zu überspringen")]
            [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            public bool Ueberspringe24Und31Dezember { get; set; }

            [DisplayName("Start")]
            [Description("Empfehlung für Zeitraum: Letzten 3 Jahre")]
            [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            public DateTime StartInkl { get; set; }

            [DisplayName("Stop")]
            [Description("Empfehlung für Zeitraum: Letzten 3 Jahre")]
            [TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
            public DateTime StopInkl { get; set; }

            public string isValid()
            {
                string summary = string.Empty;
                if (this.StopInkl < this.StartInkl)
                {
                    summary += "Ungültiger (negativer) Zeitraum\n";
                }
                return summary;
            }
        }
        /// <summary>
        /// Built once in the static constructor, passed to the dialog and then read for the import.
        /// </summary>
        public static Param DefaultParam;

        static TagesprofilAusAdvarics()
        {
            // Defaults cover the last three years up to today, with the December days skipped.
            DefaultParam = new Param()
            {
                StartInkl = DateTime.Now.AddYears(-3).Date,
                StopInkl = DateTime.Now.Date,
                Ueberspringe24Und31Dezember = true
            };
        }

        public static void ImportFromAdvarics()
        {
            if (AktionParameters.ShowDialog(DefaultParam, "Konfig", "Geben Sie bitte folgende Information an") == null)
            {
                return;
            }

            List<Advarics.AdvaricsSales> daten = Advarics.GetAdvaricsSales(DefaultParam.StartInkl, DefaultParam.StopInkl, Program.ConfigServer.WawiAdvaricsUrlBase, Program.ConfigServer.WawiAdvaricsAuth, null);
            // Only rows with SP above zero are used; all other rows are dropped before any further
            // step.
            daten = daten.Where(x => x.SP > 0).ToList();
            if (DefaultParam.Ueberspringe24Und31Dezember)
            {
                // Am 24.12 und 31.12 wird oft nur halbtags gearbeitet.
                daten = daten.Where(x => x.SalesDateTime.Date.Month != 12 || ((x.SalesDateTime.Date.Day != 31) && (x.SalesDateTime.Date.Day != 24))).ToList();
            }
            var simpleDaten = Advarics.ConvertToSimpleLine(daten, Program.ConfigServer.Map_CashPoint_Abteilungstyp, false);

            var import = new ImportUmsatzConverter(Program.Stamm, simpleDaten);
            var importModel = import.GenerateFromSimple();
            // Any employee id without a match in the master data blocks the whole import. The
            // message lists one id per line, and nothing is handed on.
            if (importModel.MissingEmployeeIds.Any())
            {
                Cliver.Message.Error($"Folgende Mitarbeiter müssen in Ellemex noch angelegt werden:\n\n{string.Join("\n",importModel.MissingEmployeeIds.Select(x=>x.ToString()).ToArray())}");
                return;
            }
            TagesprofilJeAbteilungAusProhandel.TagesVerlaufNeuUebernehmenGui(importModel.Ergebnis, 5);
        }
    }
}
