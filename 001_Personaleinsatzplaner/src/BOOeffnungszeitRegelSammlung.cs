/*
 * A named set of opening-time rules. Rules point to a set through Sammlung, and opening times
 * point to a rule through OeffnungszeitRegel, all read from the Program.Stamm caches. Users
 * allowed to change master data get a context menu with duplication and the merged creation menu
 * of a template rule already linked to this set. Duplizieren copies the set with its rules and
 * times and saves them within one TransactionScopeWithFinalEvent. GUILoeschen refuses deletion
 * while active branches use the set, offers to unlink inactive branches, and deletes child times
 * and rules before the base delete. ToDupFinderString builds a content fingerprint for comparing
 * sets.
 */
using Cliver;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{

  [TypeConverter(typeof(DatenbankKlassenConverter<BOOeffnungszeitRegelSammlung>))]
  [CategoryAttribute("Was")]
  [DisplayName("Öffnungszeiten Sammlung")]
  [DefaultPropertyAttribute("Bezeichnung")]
  [BeiProgrammstartLaden]
  public class BOOeffnungszeitRegelSammlung : datenbankKlasse_Stammdaten1, Personaleinsatzplaner.Interface.IDatenfeldAktiv, Personaleinsatzplaner.Interface.IStammdatenEintragPflicht, Personaleinsatzplaner.Interface.IDatenfeldBezeichnung
  {



    /// <summary>
    /// Starts true, matching the DefaultValue(true) declared on the property.
    /// </summary>
    bool aktiv = true;
    [Category("Eigenschaften")]
    [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
    [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
    [DefaultValue(true)]
    public bool Aktiv
    {
      get
      {
        return aktiv;
      }
      set
      {
        aktiv = value;
      }
    }

    [Category("Eigenschaften")]
    [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
    [System.ComponentModel.DataAnnotations.StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
    public string Bezeichnung { get; set; }

    public override string GruppenName
    {
      get
      {
        return "Öffnungszeiten-Regel-Set";
      }
    }

    public override ContextMenuStrip GUIKontextmenueBeiAuswahl
    {
      get
      {
        ContextMenuStrip menue;
        // Users without this permission get an empty menu, not the base menu.
        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
        {
          menue = base.GUIKontextmenueBeiAuswahl;
          menue.Items.Add("Duplizieren inkl. Untereinträge", Personaleinsatzplaner.Properties.Resources.kopieren, Duplizieren);
          // The template rule is a prepared clone of the example element with Sammlung set to this
          // set, so the items merged from its no-selection menu act on a rule belonging to this
          // set.
          var neutemplate = ((BOOeffnungszeitRegel)Program.Stamm.OeffnungszeitRegeln.BeispielElement.CloneAndPrepareForCreateNewTemplate());
          neutemplate.Sammlung = this;
          ToolStripManager.Merge(neutemplate.GUIKontextmenueOhneAuswahl, menue);
        }
        else
        {
          menue = new ContextMenuStrip();
        }
        return menue;
      }
    }

    public void Duplizieren(object sender, EventArgs e)
    {
      var p = new pText() { Text = "Neue Bezeichnung" };
      // A null result means the dialog was cancelled, and nothing is copied.
      if (Forms.AktionParameters.ShowDialog(p, "Duplizieren", "Bezeichnung des Duplikats") == null)
      {
        return;
      }
      BOOeffnungszeitRegelSammlung duplikat = (BOOeffnungszeitRegelSammlung)CloneAndPrepareForCreateNewTemplate();
      duplikat.Bezeichnung = p.Text;

      var regelnDuplikate = new List<BOOeffnungszeitRegel>();
      var zeitenDuplikat = new List<BOOeffnungszeit>();
      // Each clone is repointed at its cloned parent, so the copies form a separate tree. For
      // example, a set with 2 rules of 3 times each yields 1 + 2 + 6 new records.
      foreach (var r in Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == this))
      {
        var rDupl = (BOOeffnungszeitRegel)r.CloneAndPrepareForCreateNewTemplate();
        rDupl.Sammlung = duplikat;
        regelnDuplikate.Add(rDupl);
        foreach (var z in Program.Stamm.Oeffnungszeiten.Values.Where(x => x.OeffnungszeitRegel == r))
        {
          var zeitDupl = ((BOOeffnungszeit)z.CloneAndPrepareForCreateNewTemplate());
          zeitDupl.OeffnungszeitRegel = rDupl;
          zeitenDuplikat.Add(zeitDupl);
        }
      }

      // The set is saved first, then the rules, then the times, following the direction of the
      // references between them.
      using (var t = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, new System.Collections.IEnumerable[] { new List<BOOeffnungszeitRegelSammlung>() { duplikat }, regelnDuplikate, zeitenDuplikat }))
      {
        Program.Stamm.OeffnungszeitRegelSammlungen.AddInklInDBNeuAnlegen(duplikat);
        Program.Stamm.OeffnungszeitRegeln.AddRangeInklInDBNeuAnlegen(regelnDuplikate);
        Program.Stamm.Oeffnungszeiten.AddRangeInklInDBNeuAnlegen(zeitenDuplikat);
        t.Complete();
      }
    }

    public string ToDupFinderString()
    {
      var s = new StringBuilder();
      // Rules are sorted by their own fingerprint and times by Startzeit, so two sets with equal
      // contents give equal strings whatever the cache order.
      foreach (var r in Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == this).OrderBy(x => x.ToDupFinderDataString()))
      {
        s.Append(r.ToDupFinderDataString() + ": ");
        foreach (var z in Program.Stamm.Oeffnungszeiten.Values.Where(x => x.OeffnungszeitRegel == r).OrderBy(x => x.Startzeit))
        {
          s.Append(z.ToDupFinderDataString());
        }
      }
      return s.ToString();
    }

    public override void GUILoeschen(object sender, EventArgs e)
    {
      // This query is lazy and is re-evaluated each time it is enumerated below.
      var filialenDieses = Program.Stamm.Filialen.Values.Where(x => x.OeffnungszeitenRegelSet == this);
      var filialenAktiv = filialenDieses.Where(x => x.Aktiv);
      // Any active branch blocks deletion outright; the user gets only a message.
      if (filialenAktiv.Count() > 0)
      {
        MessageBox.Show("Löschen nicht möglich, da folgende aktive Filialen diese Öffungszeiten verwenden:\n  " + String.Join("\n  ", filialenAktiv.Select(x => x.ToString()).ToArray()));
        return;
      }
      else
      {
        List<BOFiliale> filialenInaktiv = filialenDieses.Where(x => !x.Aktiv).ToList();
        if (filialenInaktiv.Count() > 0)
        {
          // Answering no aborts the whole deletion; answering yes clears the set on those branches
          // and saves them before any child is removed.
          if (Cliver.Message.YesNo("Dieses Öffnungszeiten-Regel-Set ist derzeit bei folgenden inaktiven Filialen hinterlegt. Soll bei diesen Filialen die Öffnungszeit jetzt gelöscht werden?\n  " + String.Join("\n  ", filialenInaktiv.Select(x => x.ToString()).ToArray())))
          {
            foreach (BOFiliale f in filialenInaktiv)
            {
              f.OeffnungszeitenRegelSet = null;
              f.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Filialen.InDBUpdaten(filialenInaktiv);
          }
          else
          {
            return;
          }
        }

        List<BOOeffnungszeitRegel> regeln = Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == this).ToList();
        // Times are gathered through their rule's Sammlung, so every cached time must have a rule
        // set.
        List<BOOeffnungszeit> oeffnungszeiten = Program.Stamm.Oeffnungszeiten.Values.Where(x => x.OeffnungszeitRegel.Sammlung == this).ToList();
        // Without rules there is no prompt and nothing is removed here. Times are deleted before
        // rules because they reference them.
        if (regeln.Count() > 0)
        {
          if (Cliver.Message.YesNo("Zuerst müssen Untereinträge gelöscht werden. Sollen diese jetzt gelöscht werden?\n  " + String.Join("\n  ", regeln.Select(x => x.ToString() + "\n    " + String.Join("\n    ", oeffnungszeiten.Select(y => y.ToString()).ToArray())).ToArray())))
          {
            using (var t = new TransactionScopeWithFinalEvent(Program.Stamm, new System.Collections.IEnumerable[] { regeln, oeffnungszeiten }))
            {
              Program.Stamm.Oeffnungszeiten.RemoveRangeInklInDBLoeschen(oeffnungszeiten);
              Program.Stamm.OeffnungszeitRegeln.RemoveRangeInklInDBLoeschen(regeln);
              t.Complete();
            }
          }
          else
          {
            return;
          }
        }
      }
      // Reached only when no active branch uses the set and the user declined none of the prompts.
      base.GUILoeschen(sender, e);
    }

    public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
    {
      return datenZentrum.OeffnungszeitRegelSammlungen;
    }

    [Browsable(false)]
    public BOOeffnungszeitRegelSammlung Self => this;
    public override string TabellenName => "tbl_oeffnungszeiten_regelset";

    /// <summary>
    /// Only datenZentrum is used; the method saves a single active set named "Standard".
    /// </summary>
    public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
    {
      var sets = new List<BOOeffnungszeitRegelSammlung>();
      sets.Add(new BOOeffnungszeitRegelSammlung() { Aktiv = true, Bezeichnung = "Standard" });
      datenZentrum.OeffnungszeitRegelSammlungen.AddRangeInklInDBNeuAnlegen(sets);
    }

    public override string ToStringUserReadable()
    {
      // For example, a set named "Standard" with ID 5 gives "Standard (5)".
      return $"{Bezeichnung} ({ID})";
    }
  }
}
