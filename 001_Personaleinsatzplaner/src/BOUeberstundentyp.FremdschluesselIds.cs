/*
 * Holds the raw foreign-key integers behind the Beschaeftigungstyp, Abteilungstyp and Status
 * references of BOUeberstundentyp, with Column attributes giving their database column names.
 * Every getter and setter first checks Program.StammIsNull: while it is true the backing field is
 * read or written, otherwise the access throws. The properties are hidden from property grids, and
 * AbteilungstypId is also NotMapped.
 */
using Personaleinsatzplaner.Parameter;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Personaleinsatzplaner
{
	public partial class BOUeberstundentyp: datenbankKlasse_Stammdaten1, IComparable<BOUeberstundentyp>
	{

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DataAnnotations.Schema.Column("Beschaeftigungstyp")]
		[EntityFrameworkPropOnly]
		public int? BeschaeftigungstypId
		{
			// Reading is allowed only while Program.StammIsNull is true; in any other state the
			// getter throws before the field is touched.
			get
			{
				if (!Program.StammIsNull)
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
				return beschaeftigungstypId;
			}
			// Same gate as the getter, so a value can only be stored while Program.StammIsNull is
			// true.
			set
			{
				if (Program.StammIsNull)
				{
					beschaeftigungstypId = value;
				}
				else
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DataAnnotations.Schema.Column("Abteilungstyp")]
		[EntityFrameworkPropOnly]
		[NotMapped]
		public int? AbteilungstypId
		{
			get
			{
				if (!Program.StammIsNull)
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
				return abteilungstypId;
			}
			set
			{
				if (Program.StammIsNull)
				{
					abteilungstypId = value;
				}
				else
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
			}
		}

		[System.ComponentModel.DataAnnotations.Schema.Column("Status")]
		[System.ComponentModel.Browsable(false)]
		[EntityFrameworkPropOnly]
		public int? StatusId
		{
			get
			{
				if (!Program.StammIsNull)
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
				return statusId;
			}
			set
			{
				if (Program.StammIsNull)
				{
					statusId = value;
				}
				else
				{
					throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
				}
			}
		}

		/// <summary>
		/// Backing fields, written only through the gated setters above and null when no reference
		/// is set.
		/// </summary>
		private int? beschaeftigungstypId;
		private int? abteilungstypId;
		private int? statusId;

	}

}
