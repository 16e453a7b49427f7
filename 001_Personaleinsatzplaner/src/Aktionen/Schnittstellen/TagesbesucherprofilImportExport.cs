/*
 * Converts staffing profile units to and from lines of the form start;stop;revenue share;minimum
 * staffing, and starts a per-department import of revenue curves from an external database.
 * importProfileinheiten merges adjacent lines with a similar hourly share into one unit, and
 * exportProfileinheiten writes each unit back as one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Aktionen.Schnittstellen.TagesProfilImport;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen
{    
    public class TagesbesucherprofilImportExport
    {
        /// <summary>
        /// Parsing stops at the first line that does not have exactly four fields. Numbers are
        /// parsed with the current culture, and an empty share or staffing field counts as 0. A
        /// line whose start equals its stop throws DivideByZeroException.
        /// </summary>
        public static List<Besetzungsprofileinheit> importProfileinheiten(string[] pInputZeilen, decimal pMaxGrouping, Besetzungsprofil besetzungsprofil)
        {
            var einheiten = new List<Besetzungsprofileinheit>();

            Besetzungsprofileinheit einheit = null;

            List<decimal> umsatzanteilJeStunde = null;
            foreach (var zeile in pInputZeilen)
            {
                string[] splitZeile = zeile.Split(';');
                if (splitZeile.Length != 4)
                {
                    break;
                }

                decimal zeilenStart = Decimal.Parse(splitZeile[0]);
                decimal zeilenStopp = Decimal.Parse(splitZeile[1]);
                decimal dauer = zeilenStopp - zeilenStart;
                decimal umsatzanteil = string.IsNullOrEmpty(splitZeile[2]) ? 0m : Decimal.Parse(splitZeile[2]);
                decimal UmsatzAnteilProStd = umsatzanteil / dauer;
                int mindestbesetzung = string.IsNullOrEmpty(splitZeile[3]) ? 0 : Int32.Parse(splitZeile[3]);

                // A line joins the current unit only if it starts where the unit stops, has the
                // same minimum staffing, and its share per hour lies within pMaxGrouping of every
                // hourly share merged so far. Example with pMaxGrouping 0.01: 9;10;0.05;2 and
                // 10;11;0.055;2 merge into 9–11 with share 0.105. Then 11;12;0.07;2 differs from
                // 0.05 by 0.02 and starts a new unit.
                if (einheit != null && einheit.Stopzeit == zeilenStart && umsatzanteilJeStunde.All(x => Math.Abs(x - UmsatzAnteilProStd) <= pMaxGrouping) && einheit.Mindestbesetzung == mindestbesetzung)
                {
                    umsatzanteilJeStunde.Add(UmsatzAnteilProStd);
                    einheit.Umsatzanteil += umsatzanteil;
                    einheit.Stopzeit = zeilenStopp;
                }
                else
                {
                    einheit = new Besetzungsprofileinheit
                    {
                        Startzeit = zeilenStart,
                        Stopzeit = zeilenStopp,
                        Umsatzanteil = umsatzanteil,
                        Mindestbesetzung = mindestbesetzung,
                        Besetzungsprofil = besetzungsprofil
                    };
                    einheiten.Add(einheit);
                    // The new unit's own share per duration seeds the comparison list for the
                    // lines that follow.
                    umsatzanteilJeStunde = new List<decimal>
                    {
                        einheit.Umsatzanteil / einheit.Dauer
                    };
                }
            }
            return einheiten;
        }

        public static string[] exportProfileinheiten(List<Besetzungsprofileinheit> pInputEinheiten)
        {
            // Values are formatted with the current culture, matching how importProfileinheiten
            // parses them.
            return pInputEinheiten.Select(x => $"{x.Startzeit};{x.Stopzeit};{x.Umsatzanteil};{x.Mindestbesetzung}").ToArray();
        }

        public static void GUIAbteilungsumsatzverlaufImportieren()
        {
            // Returns at once unless the current user is allowed to change master data.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Besetzungsprofil aus Hiltes 4000 importieren")) { return; }

            ParameterAbteilungen parameter = new ParameterAbteilungen();
            object tmp = AktionParameters.ShowDialog(parameter,
                "Abteilung-Umsatzverlauf aktualisieren",
                "Geben Sie eine (oder mehrere) Zielabteilungen an.");

            if (tmp == null) return;

            // At least one department and a configured connection string are required before any
            // department is touched. The selected departments are then updated one after another.
            if(parameter.Abteilungen == null || parameter.Abteilungen.Count == 0)
            {
                MessageBox.Show("Mindestens eine Abteilung auswählen.");
                return;
            }

            if (string.IsNullOrEmpty(Program.ConfigServer.ConnectionStringHiltes))
            {
                MessageBox.Show("Hinterlegen Sie in den Einstellungen Zugangsdaten zur Hiltes Fashion Datenbank");
                return;
            }

            foreach(BOAbteilung a in parameter.Abteilungen)
            {
                TagesprofilJeAbteilungAusHiltes.createOrUpdateDepartmentFromFashion4000(a);
            }
        }

    }
}
