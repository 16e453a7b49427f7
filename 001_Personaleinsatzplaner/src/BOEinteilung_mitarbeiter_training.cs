/*
 * Represents one employee's assignment to a training on a calendar date and supplies that
 * assignment's share of training costs. Validation appends date-specific messages to the base
 * result. Ordering sorts by date, then employee, then training. The context menu gains a timesheet
 * action when the current user holds the matching permission. The cost-share methods divide a
 * training's total amounts by how many entries in a supplied list refer to the same training.
 * GetZeitkosten adds up the hour-based and day-based full-cost values of the same employee on the
 * same date, taken from two supplied lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows.Forms;

using Personaleinsatzplaner.Interface;

using Tools.Database;

namespace Personaleinsatzplaner
{
	[BeiProgrammstartLaden]
	public class BOEinteilung_mitarbeiter_training : datenbankKlasse
			, IComparable <BOEinteilung_mitarbeiter_training>, IDatenfeldTraining, IDatenfeldDatum, IDatenfeldMitarbeiter
	{
		#region ForeignKeys

		/// <summary>
		/// Raw foreign-key value, reached only through MitarbeiterId. Its getter and setter both
		/// throw unless Program.StammIsNull is true, so code running with a loaded Stamm has to use
		/// the Mitarbeiter navigation property instead.
		/// </summary>
		private int? mitarbeiterId = null;
		[Column ("Mitarbeiter")]
		[Browsable (false)]
		[EntityFrameworkPropOnly]
		public int? MitarbeiterId
		{
			get
			{
				if (!Program.StammIsNull)
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
				return mitarbeiterId;
			}
			set
			{
				if (Program.StammIsNull)
					mitarbeiterId = value;
				else
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}

		/// <summary>
		/// Guarded the same way as MitarbeiterId: the key can be read or set only while
		/// Program.StammIsNull is true.
		/// </summary>
		private int? trainingId = null;
		[Column ("Training")]
		[Browsable (false)]
		[EntityFrameworkPropOnly]
		public int? TrainingId
		{
			get
			{
				if (!Program.StammIsNull)
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
				return trainingId;
			}
			set
			{
				if (Program.StammIsNull)
					trainingId = value;
				else
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		#endregion

		/// <summary>
		/// Datum muss 00:00:00 lauten
		/// </summary>
		[Category ("Wann")]
		public DateTime Datum { set; get; }

		[Required (ErrorMessage = "Auswahl erforderlich")]
		public BOTraining Training { set; get; }

		[Required (ErrorMessage = "Auswahl erforderlich")]
		public BOMitarbeiter Mitarbeiter { set; get; }

		[Category ("Kosten")]
		[DisplayName ("Variable Kurs-Kosten")]
		[Description ("Reisekosten, variable Teilnehmer/Termin-Kosten")]
		[Range (0, int.MaxValue, ErrorMessage = "Muss >= 0 sein.")]
		public decimal Reisekosten { set; get; }

		[DisplayName ("Variable Kurs-Förderung")]
		[Category ("Kosten")]
		[Range (0, int.MaxValue, ErrorMessage = "Muss >= 0 sein.")]
		public decimal Foerderung { set; get; }

		#region DB-interface

		/// <summary>
		/// Builds on the base message string, and each failed date rule appends its own line, so no
		/// addition means the date passed. For example, a valid day at 08:30 adds only the
		/// time-of-day message.
		/// </summary>
		override public string isEigenschaftenKomplett (bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
		{
			string surely = base.isEigenschaftenKomplett (pChecksWithDbGetsAllowed, datenZentrum);
			// Any nonzero time part counts, down to a single 100-ns tick past midnight.
			if (Datum.TimeOfDay.Ticks != 0)
				surely += "Datum darf keine Uhrzeit enthalten\n";
			if (Datum < statischeVariablen.SUPPORTED_DATETIME_MIN)
				surely += "Datum zu klein\n";
			if (Datum > statischeVariablen.SUPPORTED_DATETIME_MAX)
				surely += "Datum zu groß\n";
			return surely;
		}

		override public string ToStringUserReadable ()
		{
			return string.Format ("{0} am {1:d}: {2}", Mitarbeiter.ToStringUserReadable (), Datum, Training.Bezeichnung);
		}
		override public string ToString ()
		{
			return string.Format ("{0} -> {1} ({2:d})", Mitarbeiter.Bezeichnung, Training.Bezeichnung, Datum);
		}
		/// <summary>
		/// Dates decide first; employee and then training only break ties. other, Mitarbeiter and
		/// Training must all be non-null for the comparison to run.
		/// </summary>
		public int CompareTo (BOEinteilung_mitarbeiter_training other)
		{
			if (Datum != other.Datum)
				return Datum.CompareTo (other.Datum);
			if (Mitarbeiter != other.Mitarbeiter)
				return Mitarbeiter.CompareTo (other.Mitarbeiter);
			return Training.CompareTo (other.Training);
		}

		override public string GruppenName
		{
			get
			{ return "Trainingszuteilung"; }
		}

		public override ContextMenuStrip GUIKontextmenueBeiAuswahl
		{
			get
			{
				// Starts from the base menu and only appends to it, so without the permission the
				// base menu comes back unchanged.
				var toret = base.GUIKontextmenueBeiAuswahl;

				if (Program.BenutzerAktuell.IsBerechtigt (Berechtigungstypen.EinteilungFremdEinsehen))
					toret.Items.Add ("Stundenblatt einsehen", Properties.Resources.oeffnen, stundenBlattOeffnen);

				return toret;
			}
		}
		public void stundenBlattOeffnen (object sender, EventArgs e)
		{
			// Datum is passed as both start and end, so the timesheet opens on the single
			// assignment day.
			Personaleinsatzplaner.Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt (Mitarbeiter, Datum, Datum);
		}
		override public IBOContainer GetGetParentListe (DatenZentrum datenZentrum)
		{
			return datenZentrum.EinteilungMitarbeiterTraining;
		}
		override public string TabellenName => "tbl_einteilung_mitarbeiter_training";

		#endregion

		#region Für Liste Schulungskosten Snapshot

		/// <summary>
		/// angenommen 600.- kostet eine Prüfung und 6 Kandidaten, dann hier 100.-
		/// </summary>
		internal decimal GetAnteiligeGesamtFoerderung (IEnumerable <BOEinteilung_mitarbeiter_training> mtL)
		{
			// Counts the list entries that share this training and splits the total evenly. For
			// example, a Foerderung of 600 with six matching entries gives 100. The list needs at
			// least one match, normally this entry itself, because dividing a decimal by a zero
			// count throws DivideByZeroException.
			int chancen = mtL.Count (x => x.Training == this.Training);
			return this.Training.Foerderung / chancen;
		}
		internal decimal GetAnteiligeSchulungskosten (IEnumerable <BOEinteilung_mitarbeiter_training> mtL)
		{
			// Same even split as the subsidy share, applied to the training's Schulungskosten.
			int chancen = mtL.Count (x => x.Training == this.Training);
			return this.Training.Schulungskosten / chancen;
		}
		internal decimal GetAnteiligeFreiwilligerSozialaufwand (IEnumerable <BOEinteilung_mitarbeiter_training> mtL)
		{
			// Same even split, applied to FreiwilligerSozialaufwand.
			int chancen = mtL.Count (x => x.Training == this.Training);
			return this.Training.FreiwilligerSozialaufwand / chancen;
		}
		/// <summary>
		/// anteilige WertzuVollkosten von MitarbeiterStunde und MitarbeiterTag am trainingstermin
		/// </summary>
		internal decimal GetZeitkosten (IEnumerable <BOEinteilungMitarbeiterStunde> esL, IEnumerable <BOEinteilungMitarbeiterTag> etL)
		{
			// Matching uses exact DateTime equality, so an hour or day entry on the same day but
			// carrying a time part does not match a midnight Datum. Empty filters add zero to the
			// sum.
			var ms = esL.Where (x => x.Datum == Datum && x.Mitarbeiter == Mitarbeiter);
			var mt = etL.Where (x => x.Datum == Datum && x.Mitarbeiter == Mitarbeiter);
			return ms.Sum (x => x.StundenWertZuVollKosten) + mt.Sum (x => x.GetStundenWertZuVollKosten ());
		}
		#endregion
	}
}
