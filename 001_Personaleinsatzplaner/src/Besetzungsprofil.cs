/*
 * Besetzungsprofil is a master-data entry with an active flag and a label, kept in the data
 * centre's Besetzungsprofile container. Its units (Besetzungsprofileinheit) live in a separate
 * container and point back to it by reference. If the user holds StammdatenAendern, its context
 * menu adds the menu for a new unit and a batch editor. The batch editor exports the units as text
 * lines, lets the user edit them, and re-imports them, with optional grouping of similar entries.
 * The static GetTagesProfil overloads spread a department day's turnover over time slots, weighted
 * by the entries of the minimum-staffing day profile.
 */
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    [TypeConverter(typeof(DatenbankKlassenConverter<Besetzungsprofil>)), Category("Wie"),BeiProgrammstartLaden]
    public class Besetzungsprofil : datenbankKlasse_Stammdaten1 , IDatenfeldAktiv, IDatenfeldBezeichnung, IStammdatenEintragPflicht
    {

        /// <summary>
        /// GUIErstelleStandardwerte gives this label to the profile it creates, and
        /// getStandardBesetzungsprofil prefers profiles that carry it.
        /// </summary>
        public const string StandardBezeichnung = "Standard";

        #region Eigenschaften

        [Category("Eigenschaften"), Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?"), TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE)), DefaultValue(true)]
        public bool Aktiv { get; set; }

        #endregion Eigenschaften

        #region Interface IDatenfeldBezeichnung

        public string Bezeichnung { get; set; }

        #endregion Interface IDatenfeldBezeichnung

        #region IStammdatenEintragPflicht Members

        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Personaleinsatzplaner.Parameter.SMTPMailZugangsdaten mailInfo)
        {
            // Adds one active profile labelled Standard through AddInklInDBNeuAnlegen; of the
            // parameters, only datenZentrum is read here.
            datenZentrum.Besetzungsprofile.AddInklInDBNeuAnlegen(new Besetzungsprofil()
            {
                 Aktiv =true,
                  Bezeichnung = StandardBezeichnung
            });
        }

        #endregion

        #region datenbankKlasse

        [Browsable(false)]
        public override string GruppenName
        {
            get { return "Besetzungsprofile"; }
        }

        /// <summary>
        /// Gibt die Liste in dem datenZentrum zurück, von dem die Klasse die Instanz ist
        /// </summary>
        /// <param name="datenZentrum"></param>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Besetzungsprofile;
        }

        [Browsable(false)]
        public override string TabellenName
        {
            get { return "Besetzungsprofil"; }
        }

        #endregion datenbankKlasse

        #region Kontextmenue

        /// <summary>
        /// Erzeugt die GUI-Elemente, wenn ein Besetzungsprofil ausgewählt ist.
        /// </summary>
        /// <remarks><seealso cref="datenbankKlasse.GUIKontextmenueOhneAuswahl"/></remarks>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // Starts from the base menu so its generic entries stay; the additions below
                // depend on the current user's StammdatenAendern permission.
                ContextMenuStrip Menu = base.GUIKontextmenueBeiAuswahl;

                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    // Clones a template unit from the container's example element and points it at
                    // this profile before merging its no-selection menu, so actions from that menu
                    // start from a unit tied to this profile.
                    var sub = (Besetzungsprofileinheit)Program.Stamm.Besetzungsprofileinheiten.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    sub.Besetzungsprofil = this;
                    ToolStripManager.Merge(sub.GUIKontextmenueOhneAuswahl, Menu);

                    var tsm = new ToolStripMenuItem("Einheiten-Stapel");
                    tsm.Click += new EventHandler(tsmi_Click);
                    Menu.Items.Add(tsm);
                }
                return Menu;
            }
        }

        /// <summary>
        /// Erzeugt einen standardisierte Bezeichnung
        /// 
        /// zb für Automatisches Benennen
        /// </summary>
        /// <param name="abteilung"></param>
        /// <param name="dayOfWeek"></param>
        /// <returns></returns>
        public static string GetBezeichnung(BOAbteilung abteilung, DayOfWeek dayOfWeek)
        {
            // Joins the department label (branch first), the weekday number, and the first two
            // letters of the current culture's day name; under a German culture, Monday ends in
            // "Mo".
            return string.Format("{0}_{1}_{2}", abteilung.BezeichnungMitFilialeVorangestellt, dayOfWeek.DayOfWeekToGermanHumanNumber(), Application.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek).Substring(0, 2));
        }

        #region Eigenschaften für Profile

        private void tsmi_Click(object sender, EventArgs e)
        {
            // The units come sorted by Startzeit, are exported to text lines, and are shown in a
            // multi-line editor.
            var bisher = GetSubEinheiten(Program.Stamm);
            var zuSpeichern = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.exportProfileinheiten(bisher);

            var zuSpeichernNeu = Tools.Controls.MultiLineEditor.EditText(zuSpeichern);
            // Units are replaced only when the editor returns something other than the exported
            // value; passing null makes SubsSpeichernMitGlaetten ask the user about grouping.
            if (zuSpeichern != zuSpeichernNeu)
                SubsSpeichernMitGlaetten(null, bisher, zuSpeichernNeu);
        }

        /// <summary>
        /// Imports the lines as units of this profile once with no tolerance and once for each
        /// tolerance from 0.01 to 0.05. It then swaps the old units for the chosen list. A null
        /// percentage asks the user, 1 to 5 pick the matching import, and any other value, 0
        /// included, keeps the ungrouped list.
        /// </summary>
        public void SubsSpeichernMitGlaetten(int? aehnlicheGruppierenProzent, List<Besetzungsprofileinheit> SubEintraegeBisher, string[] zuSpeichern)
        {
            var neu = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0, this);

            var neu_1 = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0.01m, this);
            var neu_2 = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0.02m, this);
            var neu_3 = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0.03m, this);
            var neu_4 = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0.04m, this);
            var neu_5 = Personaleinsatzplaner.Aktionen.Schnittstellen.TagesbesucherprofilImportExport.importProfileinheiten(zuSpeichern, 0.05m, this);

            // If even the 5% import has no fewer entries than the ungrouped one, no choice is
            // offered and the ungrouped list is saved.
            if (neu_5.Count < neu.Count)
            {
                if (!aehnlicheGruppierenProzent.HasValue)
                {
                    var auswahl = new string[]{"0% -> Keine Glättung",
                    string.Format("1% -> {0} Einträge", neu_1.Count),
                    string.Format("2% -> {0} Einträge", neu_2.Count),
                    string.Format("3% -> {0} Einträge", neu_3.Count),
                    string.Format("4% -> {0} Einträge", neu_4.Count),
                    string.Format("5% -> {0} Einträge", neu_5.Count)};

                    // The answer is used directly as the percentage; the options are listed in
                    // order from 0% to 5%, and 0 is the default.
                    aehnlicheGruppierenProzent = Cliver.Message.Ask(string.Format("Sollen sehr ähnliche gruppiert werden?\n\nDerzeit {0} Einträge.\n\nGruppieren, wenn zwei aufeinander folgende Einträge weniger als x%/Stunde unterschiedlich sind?\n(Idente werden immer gruppiert)", neu.Count), 0, auswahl);
                }


                // A null answer skips the switch and leaves the ungrouped list in place.
                if (aehnlicheGruppierenProzent.HasValue)
                {
                    switch (aehnlicheGruppierenProzent)
                    {
                        case 1:
                            neu = neu_1;
                            break;
                        case 2:
                            neu = neu_2;
                            break;
                        case 3:
                            neu = neu_3;
                            break;
                        case 4:
                            neu = neu_4;
                            break;
                        case 5:
                            neu = neu_5;
                            break;
                    }
                }

            }

            // Removal and addition share one scope that is given both lists; Complete is reached
            // only if neither call throws.
            using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(Program.Stamm, SubEintraegeBisher, neu))
            {
                Program.Stamm.Besetzungsprofileinheiten.RemoveRangeInklInDBLoeschen(SubEintraegeBisher);
                Program.Stamm.Besetzungsprofileinheiten.AddRangeInklInDBNeuAnlegen(neu);

                ts.Complete();
            }
        }

        public List<Besetzungsprofileinheit> GetSubEinheiten(DatenZentrum datenZentrum)
        {
            // Matches units whose Besetzungsprofil is this very instance and sorts them by
            // Startzeit; this sorted order is what the export and the batch editor receive.
            return datenZentrum.Besetzungsprofileinheiten.Values.Where(x => x.Besetzungsprofil == this).OrderBy(x => x.Startzeit).ToList();
        }


        public static Besetzungsprofil getStandardBesetzungsprofil(DatenZentrum datenZentrum)
        {
            // Looks only at profiles without units and ranks them: active first, then the one
            // labelled Standard, then lowest ID. It returns null if every profile has units.
            // Descending order on a bool puts true first.
            return datenZentrum.Besetzungsprofile.Values.Where(x => x.GetSubEinheiten(datenZentrum).Count == 0).OrderByDescending(x => x.Aktiv).ThenByDescending(x => x.Bezeichnung == StandardBezeichnung).ThenBy(x => x.ID).FirstOrDefault();
        }

        #endregion

        #endregion

        #region Berechnungen


        /// <summary>
        /// Ermittelt den empfohlenen Umsatz nach Stunden 
        /// </summary>
        /// <returns>Key: Zeit, Value: Umsatz</returns>
        public static Dictionary<decimal, decimal> GetTagesProfil(List<BOEinteilungAbteilung> pEinteilungAbts, decimal pStartzeit, decimal pStopzeit, decimal pAbstand)
        {
            // Adds the per-department profiles slot by slot, so equal slot starts from several
            // departments add up their turnover.
            Dictionary<decimal, decimal> data = new Dictionary<decimal, decimal>();
            foreach (var eas in pEinteilungAbts)
            {
                var values = GetTagesProfil(eas, pStartzeit, pStopzeit, pAbstand);

                // A department whose single profile is null contributes nothing.
                if (values != null)
                {
                    foreach (var item in values)
                    {
                        if (!data.ContainsKey(item.Key))
                        {
                            data.Add(item.Key, item.Value);
                        }
                        else
                        {
                            data[item.Key] += item.Value;
                        }
                    }
                }
            }

            // If no department produced a slot, the result is null rather than an empty
            // dictionary.
            if (data.Count > 0)
                return data;
            
            return null;
        }

        /// <summary>
        /// Ermittelt den empfohlenen Umsatz nach Stunden 
        /// </summary>
        /// <param name="ea"></param>
        /// <returns>Key: Zeit, Value: Umsatz</returns>
        public static Dictionary<decimal, decimal> GetTagesProfil(BOEinteilungAbteilung ea, decimal pStartzeit, decimal pStopzeit, decimal pAbstand)
        {
            // Each Verlauf entry gets an hourly rate, its share of all shares times the day
            // turnover divided by its Dauer. Each slot then sums overlap times rate. Example:
            // entries 8–12 with share 1 and 12–16 with share 3, and turnover 800, give rates 50
            // and 150 per hour. The slot from 11 to 13 gets 1·50 + 1·150 = 200.
            Dictionary<decimal, decimal> data = new Dictionary<decimal, decimal>();
            if (ea != null)
            {
            
                    var MindestbesetzungProfil = new Personaleinsatzplaner.Berechnungen.MindestbesetzungUmsatzTagesverlauf(ea.Abteilung, ea.Datum);

                    //ermittelt die Summe aller Umsatzanteile
                    var punkteGesamt = MindestbesetzungProfil.Verlauf.Sum(x => x.Umsatzanteil);

                    // Expected turnover is used when positive; otherwise the planned turnover is
                    // used.
                    var tagesumsatz = ea.UmsatzErwartet > 0 ? ea.UmsatzErwartet : ea.UmsatzPlan;
                    // With zero total shares the rate would divide by zero, so no slots are made
                    // and null is returned.
                    if(punkteGesamt > 0)
                    {
                        var proPunkteinheit = MindestbesetzungProfil.Verlauf.Select(x => new { Einheit = x, UmsatzProStunde = x.Umsatzanteil / punkteGesamt * tagesumsatz / x.Dauer }).ToList();

                        // Keys are slot starts; pAbstand must be positive or the loop never ends.
                        // The last slot may run past pStopzeit, e.g. 8 to 9 in steps of 0.75 gives
                        // slots at 8 and 8.75.
                        for (var t= pStartzeit ; t < pStopzeit; t += pAbstand)
                        {
                            var tStop = t + pAbstand;
                            // The four tests take entries that start in the slot, end in it, cover
                            // its start, or cover its end. For entries with Startzeit before
                            // Stopzeit, this is exactly the set that overlaps the slot.
                            var proPunkteinheit_filtered = proPunkteinheit.Where(x =>
                                (x.Einheit.Startzeit >= t && x.Einheit.Startzeit < tStop) ||
                                (x.Einheit.Stopzeit > t && x.Einheit.Stopzeit <= tStop)||
                                (t >= x.Einheit.Startzeit && t < x.Einheit.Stopzeit) ||
                                (tStop > x.Einheit.Startzeit && tStop <= x.Einheit.Stopzeit)
                                );

                            decimal umsatz = 0;

                            foreach (var item in proPunkteinheit_filtered)
                            {
                                // Clips the entry to the slot: the overlap runs from the later
                                // start to the earlier stop.
                                var startzeit_by_PunkteEinheit_oder_Profilzeitpunkt = item.Einheit.Startzeit > t ? item.Einheit.Startzeit : t;
                                var dauer_by_PunkteEinheit_oder_Profilzeitfenster = (Math.Min(item.Einheit.Stopzeit, tStop) - startzeit_by_PunkteEinheit_oder_Profilzeitpunkt);
                                umsatz += dauer_by_PunkteEinheit_oder_Profilzeitfenster * item.UmsatzProStunde;
                            }

                            // Slots with no overlapping entry are still added, with turnover 0.
                            data.Add(t, umsatz);
                        }
                    }
                }

            if (data.Count > 0)
                return data;

            return null;
        }

        #endregion Berechnungen

    }
}
