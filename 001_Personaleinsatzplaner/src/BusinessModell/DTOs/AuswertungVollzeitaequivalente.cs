/*
 * Builds one report row of full-time equivalents for an employee on a given reference date. Weekly
 * hours come from the employee's normal-hours entry for that date, and the branch and employment
 * type are copied in as text.
 */
using System;

namespace Personaleinsatzplaner.BusinessModell.DTOs
{
    public class AuswertungVollzeitaequivalente
    {

        public static AuswertungVollzeitaequivalente Create(BOMitarbeiter mitarbeiter, DateTime stichtag, int kommastellen)
        {

            var res = new AuswertungVollzeitaequivalente()
            {
                Mitarbeiter = mitarbeiter.NachnameVorname
                ,Wochenstunden = mitarbeiter.GetNormalStundenEintragFuerTag(stichtag).WochenStundenKontrollzahl

            };
            // A missing branch name becomes an empty string.
            res.Filiale = mitarbeiter.ParentFiliale.Bezeichnung??"";
            res.FilialFarbe = mitarbeiter.ParentFiliale.FarbeName;
            res.Beschaeftigungsart = mitarbeiter.Beschaeftigungstyp.Bezeichnung;
            // Rounds to the nearest ten with midpoints going up: 35 becomes 40 and 34 becomes 30.
            res.WochenstundenGerundet = Math.Round(res.Wochenstunden / 10, 0, MidpointRounding.AwayFromZero) * 10;
			// Uses Math.Round's default banker's rounding, so 30 hours against 40 with one decimal
			// gives 0.75, which rounds to 0.8. A configured weekly norm of 0 throws
			// DivideByZeroException.
			res.VollzeitAequivalente = Math.Round(res.Wochenstunden / Program.ConfigServer.NormaleWochenstundenanzahl, kommastellen);

			return res;
        }

		public decimal VollzeitAequivalente { get; set; }
		public decimal Wochenstunden { get; set; }
		public decimal WochenstundenGerundet { get; set; }
		public string Mitarbeiter { get; set; }

        public string Filiale { get; set; }
        public string FilialFarbe { get; set; }
        public string Beschaeftigungsart { get; set; }
    }
}
