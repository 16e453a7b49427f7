/*
 * Builds a text report for 8 December: who worked that day, the summed service hours, the bonus of
 * paid time off each person is owed, and the compensation already planned in a later window.
 * Settings live in one static AchterDezParam instance, so values entered in the dialog persist
 * between runs within the process, while the defaults are computed once at class initialization.
 * The result is shown in a multiline text window.
 */
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Dialoge;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using Tools;

namespace Personaleinsatzplaner.Toolsammlung
{
    public static class DiverseAuswertungen
    {
        static public void AchterDezemberMitarbeiterliste()
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Auswertung 8. Dezember") == false)
                return;

            // The dialog edits the shared parameter object in place. A null result means the user
            // cancelled.
            var d = Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(parameter, "Auswertung für Abrechnung 8.12", "Wem gebührt Zuschlag für unter bzw über 4 Stunden Arbeit?");
            if (d == null) return;

            var datum = parameter.Datum;
            var resString = new StringBuilder();
            var eins = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(datum, true, true);

            // Without a selection, every employee scheduled that day is evaluated.
            var eins_filterByMA = eins;
            if(parameter.Mitarbeiter != null && parameter.Mitarbeiter.Count > 0)
            {
                 eins_filterByMA = eins.Where(x => parameter.Mitarbeiter.Contains(x.Mitarbeiter));
            }

            // Each key is an employee, and the entries are their assignments with the chosen
            // compensation status inside the window. A lookup returns an empty sequence for an
            // unknown key, so the sums below give 0 for employees with no compensation.
            var erfuellteAusgleiche = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameter.AusgleichStart, parameter.AusgleichStop, new List<BOEinteilungStatus>() { parameter.AusgleichStatus }, true, true)
		        .ToLookup(x => x.Mitarbeiter);

            resString.AppendFormat("Folgende ausgewählte Mitarbeiter arbeiten am {0:d}", datum).AppendLine();
            resString.AppendLine("Mitarbeiter;Summe der Dauer der Leistungszeit;Anspruch auf bezahlte Freizeit;Geplanter Ausgleich des Anspruchs auf bezahlte Freizeit");

            // Only assignments whose status counts as service time are summed per employee. Only
            // hours strictly above the threshold earn ZuschlagDarueber: with threshold 4, 4.0
            // hours earns 4 and 4.5 hours earns 8.
            var mitDutyHours = eins_filterByMA.Where(x => x.Status.Leistungszeit).GroupBy(x => x.Mitarbeiter).OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Sum(y => y.StundenDauer))
                                    .ToDictionary(x => x.Key, x => (Stundendauer: x.Value, Zuschlag: x.Value > parameter.Stundengrenze ? parameter.ZuschlagDarueber : parameter.ZuschlagDarunter));
            foreach(var dutyHours in mitDutyHours)
            {
	            // Columns match the header above: name; hours; +bonus; compensated hours.
	            var ausgleich = $"{dutyHours.Key.Bezeichnung};{dutyHours.Value.Stundendauer:###0.00};+{dutyHours.Value.Zuschlag};{erfuellteAusgleiche[dutyHours.Key].Sum(x => x.StundenAngerechnet):###0.00}";
	            resString.AppendLine(ausgleich);
            }

            resString.AppendLine();
            var dutyHoursSum = mitDutyHours.Sum(x => x.Value.Stundendauer);
            var dutyHoursBonusTotal = mitDutyHours.Sum(x => x.Value.Zuschlag);
            var mitAusgleichedHoursTotal = mitDutyHours.Select(x => x.Key).Distinct().Sum(x => erfuellteAusgleiche[x].Sum(y => y.StundenAngerechnet));
            // The summary line is written only when some bonus exists. Example: two employees with
            // 6 and 3 hours earn 8 + 4 = 12 against 9 hours, which gives 133.33%. If 6 hours are
            // compensated, the share is 50.00%.
            if(dutyHoursBonusTotal > 0)
            {
                decimal dutyHrsToBoundPercent = dutyHoursBonusTotal / dutyHoursSum;
                decimal bonusToAusgleichedPercent = mitAusgleichedHoursTotal / dutyHoursBonusTotal;
                resString.AppendLine($"Summe;{dutyHoursSum};{dutyHoursBonusTotal} (Entspricht {dutyHrsToBoundPercent:P2} Zuschlag);{mitAusgleichedHoursTotal} ({bonusToAusgleichedPercent:P2})");
            }

            resString.AppendLine();
            resString.AppendLine("Hinweise zur Behandlung des 8. Dezember in Österreich: https://hilfe.example/sonderfall-8-dezember-in-oesterreich");

            /// Prüfung auf mitarbeiter die am 8.12 nicht eingeteilt sind aber einen Ausgleich haben
			
			var mitarbeiterDieAm8DezEingeplantWaren = eins.Select(x => x.Mitarbeiter).Distinct().ToHashSet();
			// Each remaining lookup group is an employee with compensation entries but no
			// assignment on the day, and each entry is listed.
			var mitarbeiterAuchAusgleichAberNichtAm8DezEingeplant = erfuellteAusgleiche.Where(x => !mitarbeiterDieAm8DezEingeplantWaren.Contains(x.Key));
            if(mitarbeiterAuchAusgleichAberNichtAm8DezEingeplant.Count() > 0)
            {
                resString.AppendLine();
				resString.AppendLine("Achtung: folgende Mitarbeiter haben bezahlten Ausgleich eingeplant, obwohl Sie am 8.12 nicht eingeplant waren.");
				foreach(var mitAusgleichOhne8Dez in mitarbeiterAuchAusgleichAberNichtAm8DezEingeplant)
				foreach(var ausgleich in mitAusgleichOhne8Dez)
				{
					resString.AppendLine(ausgleich.ToStringUserReadable());
				}
			}

			// This check runs only when a selection is active. It lists the scheduled employees
			// who were left out of the selection.
			if(parameter.Mitarbeiter != null && parameter.Mitarbeiter.Count > 0)
			{
				var MitarbeitInListeDieAm8DezNichtEingeplantWaren = mitarbeiterDieAm8DezEingeplantWaren.Except(parameter.Mitarbeiter).ToList();
				resString.AppendLine();
				resString.AppendLine("Hinweis: folgende Mitarbeiter sind am 8.12 eingeplant, in der aktuellen Auswertung jedoch nicht enthalten.");
				foreach(var x in MitarbeitInListeDieAm8DezNichtEingeplantWaren)
				{
					resString.AppendLine(x.ToStringUserReadable());
				}
			}

            TextMultiline.Show(resString.ToString(), "8. Dezember Sonderbehandlung", "Folgende Mitarbeiter arbeiteten am 8.12", true, Program.Hauptfenster);
        }

        /// <summary>
        /// Before July, the report refers to the previous year's December. Run in March, it uses 8
        /// Dec of the previous year and a window from 9 Dec to 31 Mar of the current year. Run in
        /// September, it uses 8 Dec this year through 31 Mar next year. The default status is the
        /// first active one whose name contains "8.12", and it may be null.
        /// </summary>
        static AchterDezParam parameter = new AchterDezParam
        {
            Datum =  new DateTime(System.DateTime.Now.Year - (System.DateTime.Now.Month < 7 ? 1 : 0) ,12,8), // 8. dez ist sicher vor Neujahr
            Stundengrenze = 4,
            ZuschlagDarueber = 8,
            ZuschlagDarunter = 4,
            AusgleichStart = (new DateTime(System.DateTime.Now.Year - (System.DateTime.Now.Month < 7 ? 1 : 0), 12, 8)).AddDays(1), // 9.dez ist sicher vor Neujahr
            AusgleichStop = new DateTime(System.DateTime.Now.Year + (System.DateTime.Now.Month >= 7 ? 1 : 0), 3, 31), // 31.03 ist sicher nach Neujahr
            AusgleichStatus = Program.Stamm.Statusse.Values.FirstOrDefault(x => x.Aktiv && x.Bezeichnung.ToLower().Contains("8.12")),
        };

        /// <summary>
        /// Attributes control how the properties appear and are edited in a property grid.
        /// </summary>
        public class AchterDezParam : ParameterDatum, Tools.IParameterValidierung
        {
            [TypeConverter(typeof(MitarbeiterListConverter))]
            [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            public decimal Stundengrenze { get; set; }
            
            [DisplayName("Zuschlag darunter")]
            public decimal ZuschlagDarunter { get; set; }

            [DisplayName("Zuschlag darüber")]
            public decimal ZuschlagDarueber { get; set; }

            [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOEinteilungStatus>))]
            [Category("Ausgleich")]
            [DisplayName("Ausgleich-Status")]
            [Description("Status für den Ausgleich des bezahlten Freizeit-Anspruches")]
            public BOEinteilungStatus AusgleichStatus { get; set; }

            [Category("Ausgleich")]
            [DisplayName("Ausgleich-Start")]
            [Description("Zeitraum in dem der bezahlte Freizeit-Anspruch eingelöst wird")]
            public DateTime AusgleichStart { get; set; }

            [Category("Ausgleich")]
            [DisplayName("Ausgleich-Stop")]
            [Description("Zeitraum in dem der bezahlte Freizeit-Anspruch eingelöst wird")]
            public DateTime AusgleichStop { get; set; }

            /// <summary>
            /// This hides the base isValid rather than overriding it. It first requires a status,
            /// then a window that does not end before it starts, and then defers to the base
            /// checks.
            /// </summary>
            public new string isValid()
            {
                if(AusgleichStatus == null)
                {
                    return @"Bitte geben Sie einen 'Ausgleich-Status' an. Mehr Infos dazu unter: https://hilfe.example/sonderfall-8-dezember-in-oesterreich";
                }
                if(AusgleichStop < AusgleichStart)
                {
                    return @"Datum für Ausgleich-Start darf nicht größer als für Ausgleich-Stop sein.";
                }
                return base.isValid();
            }
        }

    }
    
}
