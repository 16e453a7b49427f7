/*
 * Builds a forecast of cost, planned revenue and present hours per employee and department for a
 * chosen period. Gui checks permission and asks for the period and employees. It then takes each
 * employee's totals for the whole period and splits them across that employee's departments by
 * share. Each employee and department pair becomes one auswertungszeile, and the rows go to the
 * table report helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Toolsammlung;

using ToolSammlung;
using Tools.Database;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UmsatzMitarbeiterVorschauPlanCheck
    {
        /// <summary>
        /// One row per employee and department, with each amount already scaled to that
        /// department's share.
        /// </summary>
        public class auswertungszeile
        {
            [System.Xml.Serialization.XmlElement(Order = 0)]
            public string Abteilung { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 1)]
            public string Mitarbeiter { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 2)]
            [System.ComponentModel.DisplayName("% Ma. in Abt.")]
            public decimal AnteilAbteilung { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 3)]
            [System.ComponentModel.DisplayName("Std. Anwesend")]
            public decimal StundenAufDerFlaecheAbwesenheitsfaktorVermindert { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 4)]
            [System.ComponentModel.DisplayName("Kosten")]
            public decimal KostenAufDerFlaeche { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 5)]
            [System.ComponentModel.DisplayName("Umsatz Plan")]
            public decimal UmsatzPlan { get; set; }
            /// <summary>
            /// Cost per planned revenue, computed on every read and rounded with RoundUpTo2Digits.
            /// It is null when planned revenue is zero, to avoid division by zero. Example: cost
            /// 6000 and revenue 20000 give 0.30.
            /// </summary>
            [System.Xml.Serialization.XmlElement(Order = 6)]
            public decimal? PKU { get { return UmsatzPlan == 0 ? (decimal?)null : (KostenAufDerFlaeche / UmsatzPlan).RoundUpTo2Digits(); } }
        }

        public static void Gui()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Vorschau PKU"))
                return;

            // The default period is the current calendar year, from 1 January to 31 December.
            var param = new Parameter.VonBisMitarbeiters()
            {
                Stopdatum = new DateTime(DateTime.Now.Year, 12, 31),
                Startdatum = new DateTime(DateTime.Now.Year, 1, 1),
                WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true
            };
            if (Forms.AktionParameters.ShowDialog(param, "Mitarbeiter-Umsatzplan",
                "Wählen Sie einen Zeitraum und Mitarbeiter aus") == null)
                return;

            var abteilungenLT = Program.Stamm.EinteilungAbteilung.SelectE(param.Startdatum, param.Stopdatum, true, true).ToLookup(x => x.Abteilung);
            var filialenLT = Program.Stamm.EinteilungFiliale.SelectE(param.Startdatum, param.Stopdatum, true, true).ToLookup(x => x.Filiale);

            var retList = new List<auswertungszeile>();
            foreach (var ma in param.Mitarbeiter)
            {
                var maKosten = BONormalstunden.GetKostenFuerZeitraum(ma, param.Startdatum, param.Stopdatum);
                // Revenue and hours are scaled by the configured attendance factor, while costs
                // are not. Example: a factor of 0.9 and 1000 normal hours give 900 hours.
                var maUmsatz = BONormalstunden.GetSollLeistungFuerZeitraum(ma, param.Startdatum, param.Stopdatum) * Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
                var maStunden = BONormalstunden.GetNormalstundenFuerZeitraum(ma, param.Startdatum, param.Stopdatum, false) * Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
                // Each pair's key is the department and its value is the employee's share in it.
                // Example: costs of 10000 and a share of 0.6 give KostenAufDerFlaeche 6000 after
                // rounding to a whole number.
                foreach (var abtTuple in BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(ma))
                {
                    retList.Add(new auswertungszeile()
                    {
                        Mitarbeiter = ma.Bezeichnung,
                        Abteilung = abtTuple.Key.Bezeichnung,
                        AnteilAbteilung = abtTuple.Value,
                        KostenAufDerFlaeche = (maKosten * abtTuple.Value).RoundToInt(),
                        UmsatzPlan = (maUmsatz * abtTuple.Value).RoundToInt(),
                        StundenAufDerFlaecheAbwesenheitsfaktorVermindert = (maStunden * abtTuple.Value).RoundToInt()
                    });
                }
            }

            // The sum list is empty, so the report has no total row, and the explanation text is
            // empty.
            TableReportHelper<auswertungszeile>.GUIAskUser(new List<TableReportWriter<auswertungszeile>.TRWDataSet>
            { new TableReportWriter<auswertungszeile>.TRWDataSet
            { DataList = retList, SumList = new List<auswertungszeile>() } },
                true, "", $"Vorschau {param.Startdatum:d}-{param.Stopdatum:d}", true, true);
        }
    }
}
