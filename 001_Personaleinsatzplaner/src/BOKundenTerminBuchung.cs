/*
 * A customer appointment booking record holds contact data, the appointment date, decimal start
 * and stop times, a department and an assigned employee, with property-grid attributes marking
 * most fields read-only. The raw Mitarbeiter and Abteilung ID columns work only while
 * Program.StammIsNull is true; otherwise both their getter and setter throw, so other code goes
 * through the Mitarbeiter and Abteilung references instead. MitarbeiterEingabe is the editable
 * front for Mitarbeiter and ignores changes once the employee is fixed by customer wish.
 * isEigenschaftenKomplett returns an error text or null, and ToStringUserReadable builds a
 * one-line summary.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Cliver;
using Tools;
using Tools.UITypeEditors;
using System.Drawing.Design;

namespace Personaleinsatzplaner
{
  [TypeConverter(typeof(DatenbankKlassenConverter<BOKundenTerminBuchung>))]
  [CategoryAttribute("Was")]
  public class BOKundenTerminBuchung : datenbankKlasse, Interface.IDatenfeldMitarbeiter, Interface.IDatenfeldDatum,Interface.IDatenfeldAbteilung
  {
    #region Datenbank-Felder
    [Required(ErrorMessage = "Mail erforderlich")]
    [DisplayName("3. Mail")]
    [Category("Wer - Kunde")]
    [ReadOnly(true)]
    public String Mail { get; set; }
    [DisplayName("4. Telefon")]
    [Category("Wer - Kunde")]
    [ReadOnly(true)]
    public String Telefon { get; set; }

    [Required]
    [ReadOnly(true)]
    [Description("Wann wurde Anfrage gestellt")]
    [Category("Eigenschaften")]
    public DateTime BuchungsDatum { get; set; }

    private int? mitarbeiterId;
    [Column("Mitarbeiter")]
    [Browsable(false)]
    [EntityFrameworkPropOnly]
    public int? MitarbeiterId
    {
      get
      {
        if (!Program.StammIsNull)
        {
          throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        }
        return mitarbeiterId;
      }
      set
      {
        if (Program.StammIsNull)
        {
          mitarbeiterId = value;
        }
        else
        {
          throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        }
      }
    }

    private int? abteilungId;
    [Column("Abteilung")]
    [Browsable(false)]
    [EntityFrameworkPropOnly]
    public int? AbteilungId
    {
      get
      {
        if (!Program.StammIsNull)
        {
          throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        }
        return abteilungId;
      }
      set
      {
        if (Program.StammIsNull)
        {
          abteilungId = value;
        }
        else
        {
          throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
        }
      }
    }

    [DisplayName("Mitarbeiter")]
    [Category("Wer - Mitarbeiter")]
    [NotMapped]
    public BOMitarbeiter MitarbeiterEingabe
    {
      get
      {
        return Mitarbeiter;
      }
      set
      {
        // An empty Mitarbeiter can always be filled, even with the flag set. Once an employee is
        // set and MitarbeiterFixerKundenwunsch is true, the assignment is silently dropped and the
        // old employee stays.
        if (Mitarbeiter == null || !MitarbeiterFixerKundenwunsch)
        {
          Mitarbeiter = value;
        }
      }
    }

    [Browsable(false)]
    public BOMitarbeiter Mitarbeiter { get; set; }

    [DisplayName("Mitarbeiter = Kundenwunsch")]
    [Category("Wer - Mitarbeiter")]
    [ReadOnly(true)]
    [TypeConverter(typeof(BooleanconverterDE))]
    public bool MitarbeiterFixerKundenwunsch { get; set; }

    [Required(ErrorMessage = "Bitte geben Sie Ihren Nachnamen an.")]
    [DisplayName("2. Nachname")]
    [Category("Wer - Kunde")]
    [ReadOnly(true)]
    public String NachName { get; set; }

    [Required(ErrorMessage = "Bitte wählen Sie eine Startzeit aus.")]
    [Category("Wann")]
    [ReadOnly(true)]
    [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
    [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
    public Decimal StartZeit { get; set; }

    [Required]
    [Category("Wann")]
    [ReadOnly(true)]
    [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
    [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
    public Decimal StopZeit { get; set; }

    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
    [StringLength(500, ErrorMessage = "Die Anmerkung darf max. 500 Zeichen lang sein.")]
    [Category("Wie")]
    [ReadOnly(true)]
    public String Anmerkung { get; set; }

    [Category("Eigenschaften")]
    [ReadOnly(true)]
    public DateTime? StornoDatum { get; set; }

    [Required]
    [ReadOnly(true)]
    [Category("Wo")]
    public BOAbteilung Abteilung { get; set; }

    [Required(ErrorMessage = "Bitte wählen Sie ein Datum aus.")]
    [Category("Wann")]
    [ReadOnly(true)]
    [Description("Wann findet Termin statt")]
    public DateTime Datum { get; set; }

    [DisplayName("1. Vorname")]
    [Category("Wer - Kunde")]
    [ReadOnly(true)]
    [Required(ErrorMessage = "Bitte geben Sie Ihren Vornamen an.")]
    public String VorName { get; set; }

    private bool datenschutzAkzeptiert;
    /// <summary>
    /// The bool is validated through its string form, so only true ("True") passes and false
    /// ("False") yields the consent error.
    /// </summary>
    [RegularExpression("True", ErrorMessage = "Datenschutzerklärung bitte akzeptieren")]
    [NotMapped]
    [Browsable(false)]
    public bool DatenschutzAkzeptiert { get => datenschutzAkzeptiert; set => datenschutzAkzeptiert = value; }
    #endregion

    #region Helper
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public override int ID { get => base.ID; set => base.ID = value; }
    #endregion

    /// <summary>
    /// Returns null when the record counts as complete, otherwise the first error text found.
    /// </summary>
    public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
    {
      // A missing contact channel is reported only for today or later; a past booking without mail
      // and phone falls through.
      if (String.IsNullOrEmpty(Mail) && String.IsNullOrEmpty(Telefon))
      {
        if (Datum >= DateTime.Now.Date)
        {
          return "Bitte eine Kontaktmöglichkeit (Mail oder Telefon) angeben";
        }
      }
      // Anmerkung is normalized to empty on the record itself before any further checks run.
      if(Anmerkung==null)
        Anmerkung = string.Empty;
      // Bookings dated before today return null here, so the base checks never run on them. For
      // example, yesterday's booking with no contact data counts as complete.
      if (Datum < DateTime.Now.Date)
      {
        return null;
      }
      return base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
    }

    #region Spezialisierungen
    public override string GruppenName => "Kundenterminbuchung";
    [Browsable(false)]
    public BOKundenTerminBuchung Self => this;
    public override string TabellenName => "KundenTerminBuchungen";
    public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
    {
      return datenZentrum.KundenTerminBuchungen;
    }
    #endregion
    public BOKundenTerminBuchung() { }

    public override string ToStringUserReadable()
    { 
      var builder = new System.Text.StringBuilder();
      // Blank entries are dropped, so with no phone, mail or remark the text shows empty
      // parentheses "()".
      var kontaktDaten = new string[] { Telefon, Mail, Anmerkung }.Where(x => !string.IsNullOrEmpty(x));
      // A null value interpolates as nothing, so the " bei ..." suffix appears only when an
      // employee is set.
      string strMitarbeiter = Mitarbeiter!=null ? $" bei {Mitarbeiter}" : null;
      // Abteilung must be set, because it is dereferenced without a check. The ddd day name
      // follows the current culture.
      builder.Append($"Kundentermin {VorName} {NachName} ({String.Join(", ", kontaktDaten)}) in {Abteilung.BezeichnungMitFilialeVorangestellt} am {Datum:ddd dd.MM.yyyy}: {StartZeit.ToTimeStringRoundedHmm()}-{StopZeit.ToTimeStringRoundedHmm()}{strMitarbeiter}");
      return builder.ToString();
    }
  }
}
