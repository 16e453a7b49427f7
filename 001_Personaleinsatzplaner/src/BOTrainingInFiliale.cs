/*
 * Links a training or qualification to a branch and marks on which weekdays it applies there.
 * getAktivAmWochentag maps a DayOfWeek to the matching flag, and getAufagenInFiliale uses it to
 * narrow a list to one branch on one weekday. New unsaved records are pre-filled so that Monday
 * through Saturday are active, while Sunday keeps its unset value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

using Personaleinsatzplaner.Interface;

using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
	/// <summary>
	/// welche Tätigkeit <br/>
	/// in welcher Filiale <br/>
	/// am welchen Wochentag
	/// </summary>
	[TypeConverter (typeof (DatenbankKlassenConverter <BOTrainingInFiliale>))]
	[Category ("Was")]
	[BeiProgrammstartLaden]
	[DefaultProperty ("Training")]
	public class BOTrainingInFiliale : datenbankKlasse, IDatenfeldFiliale
	{
		/// <summary>
		/// Both string forms dereference Training, and ToStringUserReadable also dereferences
		/// Filiale, so they need those references set.
		/// </summary>
		override public string ToString ()
		{
			return string.Format ("{0} ({1})", Training.Bezeichnung, ID);
		}
		override public string ToStringUserReadable ()
		{
			return string.Format ("{0} in {1}", Training.Bezeichnung, Filiale.Bezeichnung);
		}

		public BOTrainingInFiliale ()
		{
		}

		[DisplayName ("Qualifikation")]
		[Required (ErrorMessage = "Auswahl erforderlich")]
		public BOTraining Training { set; get; }

		[Required (ErrorMessage = "Auswahl erforderlich")]
		public BOFiliale Filiale { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("1. Montags")]
		public bool Montags { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("2. Dienstags")]
		public bool Dienstags { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("3. Mittwochs")]
		public bool Mittwochs { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("4. Donnerstags")]
		public bool Donnerstags { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("5. Freitags")]
		public bool Freitags { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("6. Samstags")]
		public bool Samstags { set; get; }

		[TypeConverter (typeof (BooleanconverterDE))]
		[DisplayName ("7. Sonntags")]
		public bool Sonntags { set; get; }

		#region DB-interface

		override public string GruppenName
		{
			get
			{ return "Erforderte Qualifikation"; }
		}

		override public IBOContainer GetGetParentListe (DatenZentrum datenZentrum)
		{
			return datenZentrum.TrainingsInFilialen;
		}

		[Browsable (false)]
		public BOTrainingInFiliale Self => this;

		override public string TabellenName => "tbl_stamm_training_filiale";

		/// <summary>
		/// Any value outside the seven named days returns false.
		/// </summary>
		public bool getAktivAmWochentag (DayOfWeek _dow)
		{
			switch (_dow)
			{
				case DayOfWeek.Monday:
					return Montags;
				case DayOfWeek.Tuesday:
					return Dienstags;
				case DayOfWeek.Wednesday:
					return Mittwochs;
				case DayOfWeek.Thursday:
					return Donnerstags;
				case DayOfWeek.Friday:
					return Freitags;
				case DayOfWeek.Saturday:
					return Samstags;
				case DayOfWeek.Sunday:
					return Sonntags;
				default:
					return false;
			}
		}

		/// <summary>
		/// The branch test uses == on BOFiliale and so follows whatever equality that type defines.
		/// The returned sequence is lazy: the filter runs again each time it is enumerated.
		/// </summary>
		public static IEnumerable<BOTrainingInFiliale> getAufagenInFiliale (IEnumerable<BOTrainingInFiliale> pUnfiltered, BOFiliale pAgency, DayOfWeek pDayOfWeek)
		{
			return pUnfiltered.Where (x => x.Filiale == pAgency && x.getAktivAmWochentag (pDayOfWeek));
		}

		public override void StandardWerteVorausfuellen (DatenZentrum datenZentrum)
		{
			// Only records not yet saved get defaults, so an existing record never has its stored
			// weekday choices overwritten. Base defaults are applied first, then Monday through
			// Saturday are set true, while Sonntags is left as it was.
			if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
				return;
			base.StandardWerteVorausfuellen (datenZentrum);
			Montags = true;
			Dienstags = true;
			Mittwochs = true;
			Donnerstags = true;
			Freitags = true;
			Samstags = true;
		}
		#endregion
	}
}
