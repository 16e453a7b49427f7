/*
 * Builds and maintains a tree explorer over the master data in Program.Stamm. A fixed set of
 * category root nodes is kept as fields, and the overloaded AddZurAnsicht methods fill them under
 * the control of the Show flags and the "show only active" checkbox. AnsichtUpdaten rebuilds the
 * whole tree and then tries to restore the previous selection and the checked objects. It runs on
 * load, on each DataChanged event from Program.Stamm and whenever the inactive checkbox toggles.
 * Every node carries its object, date, role or folder label in Tag, and tag lookups compare by
 * reference. Checking one node spreads the check to every other node holding the same object or
 * the same employee.
 */
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation;
using View = Personaleinsatzplaner.Presentation.View;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tools.Database;
using Tools.Enums;
using Tools.Time;
using Personaleinsatzplaner.BusinessModell.Interfaces;

namespace Personaleinsatzplaner
{
	public partial class ControllStammdatenTree : controllCollapsable
	{
		/// <summary>
		/// Subscribes to or unsubscribes from Program.Stamm.DataChanged only when the value really
		/// changes, so setting true twice never adds the handler twice. The constructor turns it on
		/// outside design mode and Dispose turns it off again.
		/// </summary>
		public bool EventsRegistriert {
			get { return eventsRegistriert; }
			set {
				if (eventsRegistriert != value) {
					eventsRegistriert = value;

					if (eventsRegistriert) {
						Program.Stamm.DataChanged += Stammdaten_DatenChangedEvent;
					} else {
						Program.Stamm.DataChanged -= Stammdaten_DatenChangedEvent;
					}
				}
			}
		}
		/// <summary>
		/// Backing field for EventsRegistriert; it starts false so the first assignment of true
		/// actually subscribes.
		/// </summary>
		bool eventsRegistriert = false;

		/// <summary>
		/// Used by the Load handler and the data-change handler to build the image list and to tag
		/// the Filialen root, so it must be set before the control loads outside design mode.
		/// </summary>
		public DatenZentrum Datasource { get; set; }

		/// <summary>
		/// When true, a double-click opens the selected object's own editor through GUIEditieren.
		/// </summary>
		public bool EditOnDoppelklick { get; set; }

		/// <summary>
		/// Returns null when nothing is selected or when the selected node is a root, folder, year
		/// or date node, because those carry strings, collections, DateTime values or no Tag at
		/// all.
		/// </summary>
		public datenbankKlasse SelectedDatenbankKlasse {
			get {
				return this.treeView1.SelectedNode?.Tag as datenbankKlasse;
			}
		}

		/// <summary>
		/// The Show flags are only read when Hauptknotenzeichnen and AnsichtGenerierenAlle run, so
		/// changing one has no visible effect until the next AnsichtUpdaten.
		/// </summary>
		public bool ShowAbonnements { get; set; }

		/// <summary>
		/// Departments hang under branch nodes and employees hang under department nodes, so the
		/// setter keeps that chain consistent. Turning departments on also turns branches on, and
		/// turning departments off also turns employees off. For example, setting ShowMitarbeiter
		/// to true with everything false goes through ShowAbteilungen = true, which in turn sets
		/// ShowFilialen = true.
		/// </summary>
		public bool ShowAbteilungen {
			get { return showAbteilungen; }
			set {
				if (value != showAbteilungen) {
					if (value == true && ShowFilialen == false) {
						ShowFilialen = true;
					} else if (value == false && ShowMitarbeiter == true) {
						ShowMitarbeiter = false;
					}

					showAbteilungen = value;
				}
			}
		}
		/// <summary>
		/// Backing field for ShowAbteilungen; only the coupled setters change it.
		/// </summary>
		bool showAbteilungen = false;
		public bool ShowAbteilungstypen { get; set; }
		public bool ShowFirmen { get; set; }
		public bool ShowAnsichtModi { get; set; }
		public bool ShowAufgaben { get; set; }
		public bool ShowQualifikationen { get; set; }
		public bool ShowAufgabentypen { get; set; }
		public bool ShowBenutzerGruppen { get; set; }
		public bool ShowBeschaeftigungstypen { get; set; }
		public bool ShowStaatsbuergerschaften { get; set; }
		public bool ShowAufenthaltstitel { get; set; }
		public bool ShowAufenthaltsgenehmigungen { get; set; }

		/// <summary>
		/// Maps straight to the tri-state checkboxes of the tree. While it is false,
		/// getCheckedObjekte returns an empty list and setCheckedObjekte returns without doing
		/// anything.
		/// </summary>
		public bool ShowCheckBoxes {
			get { return treeView1.UseTriStateCheckBoxes; }
			set { treeView1.UseTriStateCheckBoxes = value; }
		}
		public bool ShowEinteilungStatuse { get; set; }
		public bool ShowFeiertage { get; set; }
		/// <summary>
		/// Turning branches off also turns departments off, and through that setter employees as
		/// well. Turning branches on changes nothing else, because branches depend on no other
		/// flag.
		/// </summary>
		public bool ShowFilialen {
			get { return showFilialen; }
			set {
				if (value != showFilialen) {
					if (value == false && ShowAbteilungen == true) {
						ShowAbteilungen = false;
					}

					showFilialen = value;
				}
			}
		}
		bool showFilialen = false;
		public bool ShowFilialenmitverwaltung { get; set; }
		public bool ShowKontextmenue { get; set; }
		/// <summary>
		/// Turning employees on forces departments on, and that in turn forces branches on, because
		/// employee nodes are attached under department nodes found inside TN_Filialen.
		/// </summary>
		public bool ShowMitarbeiter {
			get { return showMitarbeiter; }
			set {
				if (value != showMitarbeiter) {
					if (value == true && ShowAbteilungen == false) {
						ShowAbteilungen = true;
					}

					showMitarbeiter = value;
				}
			}
		}
		bool showMitarbeiter = false;

		public bool ShowMitarbeiterZusaetzlicheAbteilungen { get; set; }

		public bool ShowNormalstundenVerteilung { get; set; }

		/// <summary>
		/// Stored inverted in the "Inaktive" checkbox. Assigning a different value changes Checked,
		/// which raises CheckedChanged, so the checkbox handler rebuilds the tree as a side effect
		/// of the setter.
		/// </summary>
		public bool ShowNurAktive {
			get { return !this.checkBoxShowInAktive.Checked; }
			set {
				this.checkBoxShowInAktive.Checked = !value;
			}
		}
		public bool ShowUeberstundenZuschlaege { get; set; }
		public bool ShowVorlagenEinteilungen { get; set; }
		public bool ShowTrainings { get; set; }
		public bool ShowZeitstempelRegelungen { get; set; }
		public bool ShowRegionen { get; set; }
		public bool ShowFeiertagRegionZuweisungen { get; set; }
		public bool ShowBesetzungsprofile { get; set; }
		public bool ShowMinimalbesetzungen { get; set; }
		public bool ShowHierarchie { get; set; }
		public bool ShowDatums { get; set; }
		public bool ShowMitarbeiterInAbteilungRolle { get; set; }
		public bool ShowOeffnungszeitenSets { get; set; }
		public bool Durchsuchbar { get; set; }

		/// <summary>
		/// Creates the search window lazily and bound to treeView1, and creates a new one once the
		/// previous window has been disposed.
		/// </summary>
		public StammdatenSuche Suchfenster {
			get {
				if (suchfenster == null || suchfenster.IsDisposed) {
					suchfenster = new StammdatenSuche(this.treeView1);
				}

				return suchfenster;
			}
			set {
				suchfenster = value;
			}
		}

		/// <summary>
		/// Root nodes are created once per control and re-attached by Hauptknotenzeichnen. Their
		/// Tag is their label string, so they are told apart from data nodes by type and compared
		/// by reference.
		/// </summary>
		private TreeNode tN_Abonnements = new TreeNode("Abonnements") { Tag = "Abonnements" };
		private TreeNode tN_Abteilungstypen = new TreeNode("Abteilungstypen") { Tag = "Abteilungstypen" };
		private TreeNode tN_Firmen = new TreeNode("Firmen") { Tag = "Firmen" };
		private TreeNode tN_AnsichtModi = new TreeNode("Einteilungs-Ansichtmodi") { Tag = "Einteilungs-Ansichtmodi" };
		private TreeNode tN_Aufgabentypen = new TreeNode("Aufgabentypen") { Tag = "Aufgabentypen" };
		private TreeNode tN_BenutzerGruppen = new TreeNode("Benutzergruppen") { Tag = "Benutzergruppen" };
		private TreeNode tN_Beschaeftigungstypen = new TreeNode("Beschäftigungstpyen") { Tag = "Beschäftigungstpyen" };
		private TreeNode tN_EinteilungStatuse = new TreeNode("Statusse") { Tag = "Statusse" };
		private TreeNode tN_Feiertage = new TreeNode("Feiertage") { Tag = "Feiertage" };
		private TreeNode tN_Filialen = new TreeNode("Filialen") { Tag = "Filialen" };
		private TreeNode tN_UeberstundenZueschlaege = new TreeNode("Stundenzuschläge") { Tag = "Stundenzuschläge" };
		private TreeNode tN_Tagessaetze = new TreeNode("Tagessätze") { Tag = "Tagessätze" };
		private TreeNode tN_VorlagenEinteilungen = new TreeNode("Vorlagen Einteilungen") { Tag = "Vorlagen Einteilungen" };
		private TreeNode tN_Trainings = new TreeNode("Trainings/Qualifikationen") { Tag = "Trainings/Qualifikationen" };
		private TreeNode tN_ZeitstempelRegeln = new TreeNode("Zeitstempel Regelungen") { Tag = "Zeitstempel Regelungen" };
		private TreeNode tN_Regionen = new TreeNode("Regionen") { Tag = "Regionen" };
		private TreeNode tN_Besetzungsprofile = new TreeNode("Tagesumsatzverlauf") { Tag = "Tagesumsatzverlauf" };
		private TreeNode tN_MitarbeiterHierarchie = new TreeNode("Hierarchie") { Tag = "Hierarchie" };
		private TreeNode tN_Datums = new TreeNode("Letzter Übertrag") { Tag = "Letzter Übertrag" };
		private TreeNode tN_MitarbeiterRolle = new TreeNode("Rolle") { Tag = "Rolle" };
		private TreeNode tN_Tagesprofile = new TreeNode("Öffnungszeiten-Regel-Sets") { Tag = "Öffnungszeiten-Regel-Sets" };
		private TreeNode tN_Staatsbuergerschaften = new TreeNode("Staatsbürgerschaften") { Tag = "Staatsbürgerschaften" };
		private TreeNode tN_Aufenthaltstitel = new TreeNode("Aufenthaltstitel") { Tag = "Aufenthaltstitel" };

		/// <summary>
		/// Read-only accessors so callers can reach the roots, for example to search below one of
		/// them or to add nodes under it.
		/// </summary>
		public TreeNode TN_Abonnements { get { return tN_Abonnements; } }
		public TreeNode TN_Abteilungstypen { get { return tN_Abteilungstypen; } }
		public TreeNode TN_Firmen { get { return tN_Firmen; } }
		public TreeNode TN_Staatsburgerschaften { get { return tN_Staatsbuergerschaften; } }
		public TreeNode TN_Aufenthaltstitel { get { return tN_Aufenthaltstitel; } }
		public TreeNode TN_AnsichtModi { get { return tN_AnsichtModi; } }
		public TreeNode TN_Aufgabentypen { get { return tN_Aufgabentypen; } }
		public TreeNode TN_BenutzerGruppen { get { return tN_BenutzerGruppen; } }
		public TreeNode TN_Beschaeftigungstypen { get { return tN_Beschaeftigungstypen; } }
		public TreeNode TN_EinteilungStatuse { get { return tN_EinteilungStatuse; } }
		public TreeNode TN_Feiertage { get { return tN_Feiertage; } }
		public TreeNode TN_Filialen { get { return tN_Filialen; } }
		public TreeNode TN_UeberstundenZueschlaege { get { return tN_UeberstundenZueschlaege; } }
		public TreeNode TN_Tagessaetze { get { return tN_Tagessaetze; } }
		public TreeNode TN_VorlagenEinteilungen { get { return tN_VorlagenEinteilungen; } }
		public TreeNode TN_Trainings { get { return tN_Trainings; } }
		public TreeNode TN_ZeitstmepelRegelungen { get { return tN_ZeitstempelRegeln; } }
		public TreeNode TN_Regionen { get { return tN_Regionen; } }
		public TreeNode TN_Besetzungsprofile { get { return tN_Besetzungsprofile; } }
		public TreeNode TN_MitarbeiterHierarchie { get { return tN_MitarbeiterHierarchie; } }
		public TreeNode TN_Datums { get { return tN_Datums; } }
		public TreeNode TN_MitarbeiterRolle { get { return tN_MitarbeiterRolle; } }
		public TreeNode TN_Tagesprofile { get { return tN_Tagesprofile; } }

		/// <summary>
		/// The Show flags still hold their defaults at this point, so this first drawing attaches
		/// no roots; the real tree appears when the Load handler calls AnsichtUpdaten.
		/// </summary>
		public ControllStammdatenTree()
		{
			InitializeComponent();

			Hauptknotenzeichnen();

			// The designer has no loaded master data, so the DataChanged subscription is skipped
			// there.
			if (!Program.DesignMode) {
				this.EventsRegistriert = true;
			}
		}

		/// <summary>
		/// Date nodes are matched later in AddZurAnsicht(BOMitarbeiter) by unboxing Tag and
		/// comparing it with PlusMinusKorrDatum, so each distinct date needs exactly one node here.
		/// </summary>
		public void AddZurAnsicht(DateTime d)
		{
			TN_Datums.Nodes.Add(CreateTreenode(d));
		}

		/// <summary>
		/// Role nodes are matched later by casting Tag back to the role value, so every role used
		/// by a shown employee must be added before the employees.
		/// </summary>
		public void AddZurAnsicht(RolleInnerhalbAbteilung r)
		{
			TN_MitarbeiterRolle.Nodes.Add(CreateTreenode(r));
		}
		public void AddZurAnsicht(BOBenutzertyp d)
		{
			TN_BenutzerGruppen.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOBeschaeftigungstyp d)
		{
			TN_Beschaeftigungstypen.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOAufgabentyp d)
		{
			TN_Aufgabentypen.Nodes.Add(CreateTreenode(d));
		}
		/// <summary>
		/// A department appears here and again under its branch, which is one reason check states
		/// are mirrored across nodes. OrderBy on the Aktiv flag sorts false first, so inactive
		/// departments, when shown, come before active ones.
		/// </summary>
		public void AddZurAnsicht(BOAbteilungstyp d)
		{
			var abteilungstypNode = CreateTreenode(d);
			TN_Abteilungstypen.Nodes.Add(abteilungstypNode);
			if (ShowAbteilungen) {
				var q = Program.Stamm.Abteilungen.Values
					.Where(x => x.AbteilungsTyp == d && (x.Aktiv || !ShowNurAktive))
					.OrderBy(x => x.Aktiv)
					.ThenBy(x => x.Bezeichnung);

				foreach (BOAbteilung a in q) {
					var n = CreateTreenode(a);
					abteilungstypNode.Nodes.Add(n);
				}
			}
		}
		public void AddZurAnsicht(BOFirma d)
		{
			TN_Firmen.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOStaatsbuergerschaft d)
		{
			TN_Staatsburgerschaften.Nodes.Add(CreateTreenode(d));
		}
		/// <summary>
		/// The caller passes the permits already grouped by title through a lookup. Inside each
		/// title they are sorted by stop date and then by the Aktiv flag, which puts inactive
		/// permits first within equal dates.
		/// </summary>
		public void AddZurAnsicht(BOAufenthaltstitel d, IEnumerable<BOAufenthaltsgenehmigung> subAufenthaltsgenehmigungen)
		{
			var n = CreateTreenode(d);
			TN_Aufenthaltstitel.Nodes.Add(n);
			if (ShowAufenthaltsgenehmigungen) {
				foreach (var dd in subAufenthaltsgenehmigungen
						 .Where(x => x.Aktiv || !ShowNurAktive)
						 .OrderBy(x => x.Stopdatum)
						 .ThenBy(x => x.Aktiv)) {
					n.Nodes.Add(CreateTreenode(dd));
				}
			}

		}
		public void AddZurAnsicht(BOStatustyp d)
		{
			TN_EinteilungStatuse.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOUeberstundentyp d)
		{
			TN_UeberstundenZueschlaege.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOTagessatz d)
		{
			TN_Tagessaetze.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOFeiertag d)
		{
			TN_Feiertage.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOEinteilngsVorlage d)
		{
			TN_VorlagenEinteilungen.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOAbonnement d)
		{
			TN_Abonnements.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOPlanansichtmodus d)
		{
			TN_AnsichtModi.Nodes.Add(CreateTreenode(d));
		}
		public void AddZurAnsicht(BOZeitstempelRegel d)
		{
			TN_ZeitstmepelRegelungen.Nodes.Add(CreateTreenode(d));
		}
		/// <summary>
		/// With inactives hidden, only holiday assignments dated today or later are listed. The
		/// "Feiertage" folder is created on the first matching assignment, so a region without any
		/// gets no folder at all.
		/// </summary>
		public void AddZurAnsicht(BORegion fr)
		{
			var region = CreateTreenode(fr);
			TN_Regionen.Nodes.Add(region);
			if (ShowFeiertagRegionZuweisungen) {
				foreach (BOFeiertagRegion frz in Program.Stamm.FeiertagRegionZuweisungen.Values.Where(x => x.Region == fr && (x.Feiertag.Datum >= DateTime.Now.Date || !ShowNurAktive)).OrderBy(x => x.Feiertag.Datum)) {
					GetOrCreateSubkategorie(RegionFeiertageOrdnerBezeichnung, region.Nodes).Nodes.Add(CreateTreenode(frz));
				}
			}
		}
		/// <summary>
		/// Places a training in one of three spots. If it has no participants at all, it goes into
		/// the "Ohne Zuordnung" folder, which is inserted at the top. If the newest date among the
		/// shown participants is at least three calendar years back, it goes into the older folder;
		/// otherwise it goes directly under the root. For example, in year Y a newest date in Y-3
		/// stays at the top level and one in Y-4 moves into the folder. When every participant is
		/// filtered out as inactive, DefaultIfEmpty yields year 1, so the training also lands in
		/// the older folder.
		/// </summary>
		public void AddZurAnsicht(BOTraining t)
		{
			var tn = CreateTreenode(t);

			var teilnehmerAlle = t.GetSubTrainingZuteilungen(false);
			var teilnehmer = teilnehmerAlle.Where(x => x.Mitarbeiter.Aktiv || !ShowNurAktive);
			if (teilnehmerAlle.Count() == 0) {
				var sub = GetOrCreateSubkategorie(TrainingOhneZuordnung, TN_Trainings.Nodes, true, t.GruppenName);
				sub.Nodes.Add(tn);
			} else if (teilnehmer.Select(x => x.Datum).DefaultIfEmpty().Max().Year >= DateTime.Now.Year - 3) {
				TN_Trainings.Nodes.Add(tn);
			} else {
				var sub = GetOrCreateSubkategorie(TraeiningLaengerAls3Jahre, TN_Trainings.Nodes, true, t.GruppenName);
				sub.Nodes.Add(tn);
			}

			// One child per distinct participation date, in the order in which each date first
			// appears; the DateTime Tag lets the context menu offer day-specific actions for such
			// nodes.
			foreach (var datumGruppe in from x in teilnehmer group x by x.Datum) {
				TreeNode datumNode = new TreeNode(datumGruppe.Key.ToShortDateString()) { Tag = datumGruppe.Key, ImageKey = t.GruppenName };
				tn.Nodes.Add(datumNode);

				foreach (BOEinteilung_mitarbeiter_training zuteilung in datumGruppe) {
					datumNode.Nodes.Add(CreateTreenode(zuteilung));
				}
			}
		}
		/// <summary>
		/// Each staffing profile lists its units, which come from GetSubEinheiten against
		/// Program.Stamm.
		/// </summary>
		public void AddZurAnsicht(Besetzungsprofil bp)
		{
			var bpNode = CreateTreenode(bp);
			TN_Besetzungsprofile.Nodes.Add(bpNode);

			foreach (Besetzungsprofileinheit bpe in bp.GetSubEinheiten(Program.Stamm)) {
				bpNode.Nodes.Add(CreateTreenode(bpe));
			}
		}
		/// <summary>
		/// A status with a group goes under that group's node. That node must already exist, so
		/// Statustypen are added first, and the status filter in AnsichtGenerierenAlle drops
		/// statuses of inactive groups whenever inactive groups are hidden.
		/// </summary>
		public void AddZurAnsicht(BOEinteilungStatus es)
		{
			(es.Gruppe == null ? TN_EinteilungStatuse : GetNodeByTag(es.Gruppe, TN_EinteilungStatuse.Nodes)).Nodes.Add(CreateTreenode(es));
		}

		/// <summary>
		/// A user goes under their group node, or directly under the root when they have no group,
		/// and is then moved into a sub-folder for the simple or the extended access mode when one
		/// applies. The group node must already exist, and the user filter in AnsichtGenerierenAlle
		/// allows only users without a group or with an active group while inactives are hidden.
		/// </summary>
		public void AddZurAnsicht(BOBenutzer es)
		{
			var node = es.BenutzerGruppe == null ? TN_BenutzerGruppen : GetNodeByTag(es.BenutzerGruppe, TN_BenutzerGruppen.Nodes);
			if (es.Ellemex2GoZugang == BOBenutzer.P2gFreischalteModus.EinfacherZugang)
				node = GetOrCreateSubkategorie(P2gZugangEinfachBezeichnung, node.Nodes);
			else if (es.Ellemex2GoZugang == BOBenutzer.P2gFreischalteModus.ErweiterterZugang)
				node = GetOrCreateSubkategorie(P2gZugangErweitertBezeichnung, node.Nodes);
			node.Nodes.Add(CreateTreenode(es));
		}
		/// <summary>
		/// Spreads one opening-time set over up to four grouping levels: validity period,
		/// start/stop date range, holiday or workday, and weekday rules, with the opening times
		/// below each rule. A level adds an intermediate node only when it has more than one group;
		/// otherwise the next level attaches directly to the parent. For example, one validity key
		/// with two date ranges creates no validity node but two date nodes.
		/// </summary>
		public void AddZurAnsicht(BOOeffnungszeitRegelSammlung tagesprofilSammlung)
		{
			var tagesprofilNode = CreateTreenode(tagesprofilSammlung);
			tagesprofilNode.ImageKey = tagesprofilSammlung.GruppenName;
			TN_Tagesprofile.Nodes.Add(tagesprofilNode);
			// With inactives hidden, rules and times are kept only when their rule is marked
			// ShowDefault.
			var orList = Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == tagesprofilSammlung && (x.ShowDefault || !ShowNurAktive)).ToList();
			// A lookup returns an empty sequence for a missing key, so a rule without opening
			// times simply gets no child nodes.
			var oezByOrLookup = (from oez in Program.Stamm.Oeffnungszeiten.Values where oez.OeffnungszeitRegel.ShowDefault || !ShowNurAktive select oez).ToLookup(x => x.OeffnungszeitRegel);
			var og = new BOOeffnungszeitRegel.OeffnungszeitGrouper.OGMain(orList, null, Program.Stamm);
			// Gültig von/bis
			foreach (var item in og.GueltigVonBis) {
				var gueltigVonBisNode = tagesprofilNode;
				if (og.GueltigVonBis.Count() > 1) {
					// A null key becomes "[Standard]"; any other key uses its own ToString text.
					gueltigVonBisNode = tagesprofilNode.Nodes.Add(item.Key != null ? item.Key.ToString() ?? "" : "[Standard]");
					gueltigVonBisNode.ImageKey = tagesprofilSammlung.GruppenName;
				}
				// Datums-Start/Stop
				foreach (var item2 in item.Value.DatumStartStop) {
					var startStopNode = gueltigVonBisNode;
					if (item.Value.DatumStartStop.Count() > 1) {
						// A null key gives equal nulls on both sides and then "[Standard]"; an
						// equal start and stop give a single "dd.MM" label, and anything else
						// gives a "dd.MM-dd.MM" range.
						startStopNode = gueltigVonBisNode.Nodes.Add(item2.Key?.Startdatum == item2.Key?.Stopdatum ? item2.Key == null ? "[Standard]" : $"{item2.Key.Startdatum:dd.MM}" : $"{item2.Key.Startdatum:dd.MM}-{item2.Key.Stopdatum:dd.MM}");
						startStopNode.ImageKey = tagesprofilSammlung.GruppenName;
					}
					// Feiertags/Nicht Feiertags
					foreach (var item3 in item2.Value.NurFeiertagGruppen) {
						var nurFeiertagsNode = startStopNode;
						if (item2.Value.NurFeiertagGruppen.Count() > 1) {
							// A null value becomes "[Standard]", true becomes "Feiertag" and false
							// becomes "Werktag".
							nurFeiertagsNode = startStopNode.Nodes.Add(item3.Key.HasValue ? item3.Key.Value ? "Feiertag" : "Werktag" : "[Standard]");
							nurFeiertagsNode.ImageKey = tagesprofilSammlung.GruppenName;
						}
						// Wochentage
						var wochentagProfile = item3.Value.WochentagDows.SelectMany(x => x.Value).Distinct().OrderBy(x => x.Bezeichnung);
						foreach (var wtp in IMultipleWeekdaysHelper<BOOeffnungszeitRegel>.SortByWochentag(wochentagProfile))
						{
							var wtpNode = CreateTreenode(wtp);
							nurFeiertagsNode.Nodes.Add(wtpNode);

							var oeRegelZeiten = (from oez in oezByOrLookup[wtp] orderby oez.Startzeit select oez);
							foreach (var oeRegelZeit in oeRegelZeiten)
							{
								var oeNode = CreateTreenode(oeRegelZeit);
								wtpNode.Nodes.Add(oeNode);
							}
						}
					}
				}
			}
			// verteilt über 4 Ebenen
		}
		/// <summary>
		/// Fills a branch node with its departments and, below each department, its minimal
		/// staffing and additional-department employees. It then adds task, qualification and
		/// co-managed-branch folders. Sub-folders are created only when at least one entry exists.
		/// When regions are shown, it also lists the branch under its region.
		/// </summary>
		public void AddZurAnsicht(BOFiliale f)
		{
			var fNode = CreateTreenode(f);
			TN_Filialen.Nodes.Add(fNode);

			if (ShowAbteilungen) {
				var q = Program.Stamm.Abteilungen.Values
					.Where(x => x.Filiale == f && (x.Aktiv || !ShowNurAktive))
					.OrderBy(x => x.Aktiv)
					.ThenBy(x => x.Bezeichnung);
				foreach (var a in q) {
					var aNode = CreateTreenode(a);
					fNode.Nodes.Add(aNode);

					// Wochentag is passed to GetDayName, so it is a DayOfWeek. Sorting puts Sunday
					// (value 0) first, and the weekday folders are created in that order beneath a
					// single Minimalbesetzung folder.
					if (ShowMinimalbesetzungen) {
						var mvs = Program.Stamm.Minimalvorlage.Values
							.Where(x => x.Abteilung == a && (x.Mitarbeiter.Aktiv || !ShowNurAktive))
							.OrderBy(x => x.Wochentag)
							.ThenBy(x => x.IntervallStart)
							.ThenBy(x => x.IntervallWochen)
							.ThenBy(x => x.Mitarbeiter)
							.ThenBy(x => x.Training)
							.ThenBy(x => x.AbteilungsRolle)
							.ThenBy(x => x.Startzeit);
						foreach (var mv in mvs) {
							TreeNode minimalNode = GetOrCreateSubkategorie(MinimalbesetzungOrdnerBezeichnung, aNode.Nodes);
							// The weekday folder is labelled with the current culture's day name
							// and uses the Minimalbesetzung image key rather than its own label.
							var wochentagNode = GetOrCreateSubkategorie(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(mv.Wochentag), minimalNode.Nodes, false, MinimalbesetzungOrdnerBezeichnung);
							var n = CreateTreenode(mv);
							wochentagNode.Nodes.Add(n);
						}
					}
					if (ShowMitarbeiterZusaetzlicheAbteilungen) {
						var msz = Program.Stamm.MitarbeiterZusatzabteilungen.Values
							.Where(x => x.Abteilung == a)
							.OrderBy(x => x.Mitarbeiter.Bezeichnung);
						foreach (var m in msz) {
							var n = CreateTreenode(m);
							GetOrCreateSubkategorie(SpringerOrdnerBezeichnung, aNode.Nodes).Nodes.Add(n);
						}
					}
				}
			}
			if (ShowAufgaben) {
				var q = Program.Stamm.AufgabenInFilialen.Values
					.Where(x => x.Filiale == f)
					.OrderBy(x => x.Aufgabe.Bezeichnung);
				foreach (var a in q) {
					var n = CreateTreenode(a);
					GetOrCreateSubkategorie(AufgabenOrdnerBezeichnung, fNode.Nodes).Nodes.Add(n);
				}
			}
			if (ShowQualifikationen) {
				var q = Program.Stamm.TrainingsInFilialen.Values
					.Where(x => x.Filiale == f)
					.OrderBy(x => x.Training.Bezeichnung);
				foreach (var a in q) {
					var n = CreateTreenode(a);
					GetOrCreateSubkategorie(QualifikationenOrdnerBezeichnung, fNode.Nodes).Nodes.Add(n);
				}
			}
			if (ShowFilialenmitverwaltung) {
				foreach (BOFilialeMitverwaltung fmv in Program.Stamm.Filialemitverwaltungen.Values
						 .Where(x => x.FilialeUebergeordnet == f)
						 .OrderBy(x => x.FilialeUntergeordnet.Bezeichnung)) {
					var frees = CreateTreenode(fmv);
					GetOrCreateSubkategorie(MitverwalteteFilialeOrdnerBezeichnung, fNode.Nodes).Nodes.Add(frees);
				}
			}
			// The region node must already exist, so regions are built before branches. Inactive
			// regions are skipped here in the same way that they were left out of the region list
			// while inactives are hidden.
			if (ShowRegionen) {
				if (f.Region.Aktiv || !ShowNurAktive) {
					var tnRegion = GetNodeByTag(f.Region, this.TN_Regionen.Nodes);
					var organisations = GetOrCreateSubkategorie(FilialenOrdnerBezeichnung, tnRegion.Nodes);
					organisations.Nodes.Add(CreateTreenode(f));
				}
			}
		}
		/// <summary>
		/// Adds the same employee once under every enabled category, each as a separate node
		/// holding the same object. Every lookup below expects its category node to have been built
		/// earlier in AnsichtGenerierenAlle.
		/// </summary>
		public void AddZurAnsicht(BOMitarbeiter m)
		{
			if (ShowDatums) {
				var n = CreateTreenode(m);
				// First throws when no date node matches. The date nodes come from the same
				// employee set, so every shown employee has one.
				TN_Datums.Nodes.Cast<TreeNode>().First(x => (DateTime)x.Tag == m.PlusMinusKorrDatum).Nodes.Add(n);
			}
			if (ShowAbteilungen && (m.Abteilung.Aktiv || !ShowNurAktive)) {
				var tn = CreateTreenode(m);
				// The department node is searched inside TN_Filialen, so it exists only when its
				// branch and the department itself passed their filters.
				GetNodeByTag(m.Abteilung, TN_Filialen.Nodes).Nodes.Add(tn);
				if (ShowNormalstundenVerteilung) {
					BONormalstunden[] nsls = m.GetNormalStunden(Program.Stamm)
						.Where(nsl => nsl.DatenbankStatus != BOStatus.deleted)
						.ToArray();
					// The visible window runs from the earlier of PlusMinusKorrDatum and the start
					// of the current month up to the end of the next month. An agreement that
					// overlaps this window is shown directly, while agreements that end before it
					// or start after it are counted as old or future.
					DateTime dtMin = m.PlusMinusKorrDatum < aktuellesMonat.StartOfMonth ? m.PlusMinusKorrDatum : aktuellesMonat.StartOfMonth;
					DateTime dtMax = aktuellesMonat.NextMonth.StopOfMonth;
					var nsls_ValidInView = nsls.Where(x => x.DatumStop >= dtMin && x.DatumStart <= dtMax).ToList();
					var nsls_Old = nsls.Where(x => x.DatumStop < dtMin).ToList();
					var nsls_Future = nsls.Where(x => x.DatumStart > dtMax).ToList();
					// More than three old agreements collapse into one placeholder node that holds
					// the list in its Tag and is expanded on selection. For example, five old
					// agreements give one placeholder, and two give two plain nodes.
					if (nsls_Old.Count > 3) {
						var n = new TreeNode(AvsAltAnzeigenString) { Tag = nsls_Old };
						tn.Nodes.Add(n);
					} else {
						foreach (var nsl in nsls_Old) {
							tn.Nodes.Add(CreateTreenode(nsl));
						}
					}
					foreach (var nsl in nsls_ValidInView) {
						tn.Nodes.Add(CreateTreenode(nsl));
					}
					if (nsls_Future.Count > 3) {
						var n = new TreeNode(AvsZukunftAnzeigenString) { Tag = nsls_Future };
						tn.Nodes.Add(n);
					} else {
						foreach (var nsl in nsls_Future) {
							tn.Nodes.Add(CreateTreenode(nsl));
						}
					}
				}
			}
			if (ShowZeitstempelRegelungen && (m.ZeitstempelRegelung.Aktiv || !ShowNurAktive)) {
				var n = CreateTreenode(m);
				GetNodeByTag(m.ZeitstempelRegelung, TN_ZeitstmepelRegelungen.Nodes).Nodes.Add(n);
			}
			if (ShowBeschaeftigungstypen && (m.Beschaeftigungstyp.Aktiv || !ShowNurAktive)) {
				var n = CreateTreenode(m);
				GetNodeByTag(m.Beschaeftigungstyp, TN_Beschaeftigungstypen.Nodes).Nodes.Add(n);
			}
			if (ShowFirmen && (m.Firma.Aktiv || !ShowNurAktive)) {
				var n = CreateTreenode(m);
				GetNodeByTag(m.Firma, TN_Firmen.Nodes).Nodes.Add(n);
			}
			if (ShowRegionen && (m.Region.Aktiv || !ShowNurAktive)) {
				var n = CreateTreenode(m);
				var tnRegion = GetNodeByTag(m.Region, this.TN_Regionen.Nodes);
				// This folder label is a literal, so it is matched by reference to the interned
				// string that every call here shares.
				var organisations = GetOrCreateSubkategorie("Mitarbeiter", tnRegion.Nodes);
				organisations.Nodes.Add(n);
			}
			if (ShowMitarbeiterInAbteilungRolle) {
				var n = CreateTreenode(m);
				// Role nodes were created from the distinct roles of the same employee set, so
				// First finds one for every shown employee.
				TN_MitarbeiterRolle.Nodes.Cast<TreeNode>().First(x => (RolleInnerhalbAbteilung)x.Tag == m.AbteilungsRolle).Nodes.Add(n);
			}
			// A citizenship is optional, so employees without one are left out of that category.
			if (ShowStaatsbuergerschaften && m.Staatsbuergerschaft != null && (m.Staatsbuergerschaft.Aktiv || !ShowNurAktive)) {
				var n = CreateTreenode(m);
				GetNodeByTag(m.Staatsbuergerschaft, TN_Staatsburgerschaften.Nodes).Nodes.Add(n);
			}
		}
		/// <summary>
		/// Adds an employee and then, recursively, everyone whose superior is that employee. Roots
		/// are employees who are their own superior, and the check x.VorgesetzterMa != x keeps such
		/// a root from being added again as its own subordinate. With inactives hidden, a
		/// subordinate needs to be active and to sit in an active department and an active branch.
		/// </summary>
		public void AddZurAnsichtMaHierarchie(BOMitarbeiter m, TreeNode tn)
		{
			var n = CreateTreenode(m);
			tn.Nodes.Add(n);
			var q = Program.Stamm.Mitarbeiter.Values
				.Where(x => x.VorgesetzterMa == m && x.VorgesetzterMa != x && (x.Aktiv && x.Abteilung.Aktiv && x.ParentFiliale.Aktiv || !ShowNurAktive))
				.OrderBy(x => x.Aktiv)
				.ThenBy(x => x.Bezeichnung);
			foreach (var maHier in q) {
				AddZurAnsichtMaHierarchie(maHier, n);
			}
		}
		/// <summary>
		/// Clears the children of every root and then refills them. The order of the blocks
		/// matters, because later blocks attach nodes under earlier ones. Regions come before
		/// branches and employees, branches before employees, employment types, time stamp rules,
		/// companies and citizenships before employees, group types before users, status types
		/// before statuses, and dates and roles before employees. Each "orderby x.Aktiv" lists
		/// inactive entries before active ones.
		/// </summary>
		public void AnsichtGenerierenAlle()
		{
			TN_BenutzerGruppen.Nodes.Clear();
			TN_Filialen.Nodes.Clear();
			TN_Abteilungstypen.Nodes.Clear();
			TN_Firmen.Nodes.Clear();
			TN_Aufgabentypen.Nodes.Clear();
			TN_Beschaeftigungstypen.Nodes.Clear();
			TN_EinteilungStatuse.Nodes.Clear();
			TN_UeberstundenZueschlaege.Nodes.Clear();
			TN_Tagessaetze.Nodes.Clear();
			TN_Feiertage.Nodes.Clear();
			TN_VorlagenEinteilungen.Nodes.Clear();
			TN_Abonnements.Nodes.Clear();
			TN_AnsichtModi.Nodes.Clear();
			TN_Trainings.Nodes.Clear();
			TN_ZeitstmepelRegelungen.Nodes.Clear();
			TN_Regionen.Nodes.Clear();
			TN_Besetzungsprofile.Nodes.Clear();
			TN_MitarbeiterHierarchie.Nodes.Clear();
			TN_Datums.Nodes.Clear();
			TN_MitarbeiterRolle.Nodes.Clear();
			TN_Tagesprofile.Nodes.Clear();
			TN_Staatsburgerschaften.Nodes.Clear();
			TN_Aufenthaltstitel.Nodes.Clear();

			if (ShowRegionen) {
				foreach (BORegion fr in from x in Program.Stamm.Regionen.Values
										where x.Aktiv || !ShowNurAktive
										orderby x.Aktiv, x.Bezeichnung
										select x) {
					AddZurAnsicht(fr);
				}
			}
			if (ShowBeschaeftigungstypen) {
				foreach (BOBeschaeftigungstyp d in from x in Program.Stamm.Beschaeftigungstypen.Values
												   where x.Aktiv || !ShowNurAktive
												   orderby x.Aktiv, x.Bezeichnung
												   select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowBenutzerGruppen) {
				foreach (BOBenutzertyp d in from x in Program.Stamm.Benutzergruppen.Values
											where x.Aktiv || !ShowNurAktive
											orderby x.Aktiv, x.Bezeichnung
											select x) {
					AddZurAnsicht(d);
				}
				// With inactives hidden, a user stays when their employee is active or they are a
				// time-recording or super-administrator user, and when their group is active or
				// missing. Users are sorted by the Aktiv flag, then by descending access mode,
				// then by employee name.
				foreach (BOBenutzer d in from x in Program.Stamm.Benutzer.Values
										 where (x.Mitarbeiter.Aktiv || x.IsZeiterfassungsUser || x.IsSuperAdministrator) && (x.BenutzerGruppe == null || x.BenutzerGruppe.Aktiv) || !ShowNurAktive
										 orderby x.Mitarbeiter.Aktiv, x.Ellemex2GoZugang descending, x.Mitarbeiter.Bezeichnung
										 select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowStaatsbuergerschaften) {
				foreach (BOStaatsbuergerschaft d in from x in Program.Stamm.Staatsbuergerschaften.Values
													where x.Aktiv || !ShowNurAktive
													orderby x.Aktiv, x.Bezeichnung
													select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowAufenthaltstitel) {
				// The permits are grouped once per rebuild so that each title gets its own permits
				// without scanning the whole collection again.
				var aufenthaltsgenehmigungen = Program.Stamm.Aufenthaltsgenehmigungen.Values.ToLookup(x => x.Aufenthaltstitel);
				foreach (BOAufenthaltstitel d in from x in Program.Stamm.Aufenthaltstitel.Values
												 where x.Aktiv || !ShowNurAktive
												 orderby x.Aktiv, x.Bezeichnung
												 select x) {
					AddZurAnsicht(d, aufenthaltsgenehmigungen[d]);
				}
			}
			if (ShowZeitstempelRegelungen) {
				foreach (BOZeitstempelRegel d in from x in Program.Stamm.ZeitstempelRegelungen.Values
												 where x.Aktiv || !ShowNurAktive
												 orderby x.Aktiv, x.Bezeichnung
												 select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowFirmen) {
				foreach (BOFirma d in from x in Program.Stamm.Firmen.Values
									  where x.Aktiv || !ShowNurAktive
									  orderby x.Aktiv, x.Bezeichnung
									  select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowFilialen) {
				foreach (BOFiliale f in from x in Program.Stamm.Filialen.Values
										where x.Aktiv || !ShowNurAktive
										orderby x.Aktiv, x.Bezeichnung
										select x) {
					AddZurAnsicht(f);
				}
			}
			if (ShowAbteilungstypen) {
				foreach (BOAbteilungstyp bt in from x in Program.Stamm.Abteilungstypen.Values
											   where x.Aktiv || !ShowNurAktive
											   orderby x.Aktiv, x.Bezeichnung
											   select x) {
					AddZurAnsicht(bt);
				}
			}
			if (ShowAufgabentypen) {
				foreach (BOAufgabentyp at in from x in Program.Stamm.Aufgabentypen.Values
											 where x.Aktiv || !ShowNurAktive
											 orderby x.Aktiv, x.Bezeichnung
											 select x) {
					AddZurAnsicht(at);
				}
			}
			if (ShowEinteilungStatuse) {
				foreach (BOStatustyp s in from x in Program.Stamm.Statustypen.Values
										  where x.Aktiv || !ShowNurAktive
										  orderby x.Aktiv, x.Bezeichnung
										  select x)
				{
					AddZurAnsicht(s);
				}
				foreach (BOEinteilungStatus s in from x in Program.Stamm.Statusse.Values
												 where (x.Aktiv && (x.Gruppe == null || x.Gruppe.Aktiv)) || !ShowNurAktive
												 orderby x.Aktiv, x.Bezeichnung
												 select x) {
					AddZurAnsicht(s);
				}
			}
			if (ShowUeberstundenZuschlaege) {
				foreach (BOUeberstundentyp d in from x in Program.Stamm.Ueberstundentypen.Values
												where x.Aktiv || !ShowNurAktive
												orderby x.Aktiv, x.Bezeichnung
												select x) {
					AddZurAnsicht(d);
				}
				// Daily rates have no active filter and are sorted by priority only.
				foreach (BOTagessatz d in from x in Program.Stamm.Tagessaetze.Values
										  orderby x.Prioritaet
										  select x) {
					AddZurAnsicht(d);
				}
			}
			if (ShowFeiertage) {
				foreach (BOFeiertag feiertag in from x in Program.Stamm.Feiertage.Values
												where x.ShowAsAktiv || !ShowNurAktive
												orderby x.Datum, x.Bezeichnung
												select x) {
					AddZurAnsicht(feiertag);
				}
			}
			if (ShowVorlagenEinteilungen) {
				foreach (BOEinteilngsVorlage vl in from x in Program.Stamm.EinteilungsVorlagen.Values
												   orderby x.Funktionstaste, x.Status, x.Von
												   select x) {
					AddZurAnsicht(vl);
				}
			}
			if (ShowAbonnements) {
				foreach (BOAbonnement abo in from x in Program.Stamm.BenachrichtigungsAbonnements.Values
											 orderby x.Mailadresse
											 select x) {
					AddZurAnsicht(abo);
				}
			}
			if (ShowAnsichtModi) {
				foreach (BOPlanansichtmodus pam in from x in Program.Stamm.Plantoolansichtmodi.Values
												   where x.Aktiv || !ShowNurAktive
												   orderby x.Aktiv, x.Bezeichnung
												   select x) {
					AddZurAnsicht(pam);
				}
			}
			if (ShowTrainings) {
				foreach (BOTraining pam in from x in Program.Stamm.Training.Values
										   orderby x.Bezeichnung
										   select x) {
					AddZurAnsicht(pam);
				}
			}
			if (ShowBesetzungsprofile) {
				foreach (Besetzungsprofil bp in from x in Program.Stamm.Besetzungsprofile.Values
												where x.Aktiv || !ShowNurAktive
												orderby x.Aktiv, x.Bezeichnung
												select x) {
					AddZurAnsicht(bp);
				}
			}
			// This lazy query is re-evaluated each time it is enumerated. An employee counts as
			// active only when the employee, their department and their parent branch are all
			// active.
			var maOrNotInAktive = Program.Stamm.Mitarbeiter.Values.Where(x => (x.Aktiv && x.Abteilung.Aktiv && x.ParentFiliale.Aktiv) || !ShowNurAktive);
			if (ShowMitarbeiterInAbteilungRolle) {
				foreach (RolleInnerhalbAbteilung array in (from x in maOrNotInAktive
														   select x.AbteilungsRolle).Distinct().OrderBy(x => x)) {
					AddZurAnsicht(array);
				}
			}
			if (ShowDatums) {
				foreach (DateTime datum in (from x in maOrNotInAktive
											select x.PlusMinusKorrDatum).Distinct().OrderBy(x => x)) {
					AddZurAnsicht(datum);
				}
			}
			if (ShowMitarbeiter) {
				foreach (BOMitarbeiter m in from x in maOrNotInAktive
											orderby x.Aktiv, x.Bezeichnung
											select x) {
					AddZurAnsicht(m);
				}
			}
			if (ShowHierarchie) {
				foreach (BOMitarbeiter m in from x in maOrNotInAktive
											where x.VorgesetzterMa == x
											orderby x.Aktiv, x.Bezeichnung
											select x) {
					AddZurAnsichtMaHierarchie(m, TN_MitarbeiterHierarchie);
				}
			}
			if (ShowOeffnungszeitenSets) {
				// Opening-time sets are not sorted here, so they appear in the order in which the
				// collection yields them.
				foreach (BOOeffnungszeitRegelSammlung os in from os in Program.Stamm.OeffnungszeitRegelSammlungen.Values
															where os.Aktiv || !ShowNurAktive
															select os) {
					AddZurAnsicht(os);
				}
			}
		}

		/// <summary>
		/// Treats the refresh as caused by changed data, so a selected inactive item turns the
		/// display of inactives on instead of moving the selection away.
		/// </summary>
		public void AnsichtUpdaten()
		{
			AnsichtUpdaten(false);
		}
		/// <summary>
		/// Captures the checked objects, the selected node and its parent path before the rebuild,
		/// because the rebuild replaces every data node with a new instance.
		/// </summary>
		public void AnsichtUpdaten(bool ohneDatenaenderung)
		{
			List<datenbankKlasse> oldChecked = getCheckedObjekte();
			TreeNode zuletzt = this.treeView1.SelectedNode;
			TreeNode zuletztParent = this.treeView1.SelectedNode?.Parent;
			string parentpfad = zuletztParent?.FullPath ?? string.Empty;

			// When the selected object is inactive but inactives are hidden, a checkbox toggle
			// moves the selection to the nearest ancestor without an inactive tag. After a data
			// change, ShowNurAktive is switched off instead, which also rebuilds the tree once
			// through the checkbox handler.
			if (ShowNurAktive && zuletzt?.Tag is IDatenfeldAktiv && !((IDatenfeldAktiv)zuletzt.Tag).Aktiv) {
				if (ohneDatenaenderung) {
					var parent = zuletztParent;
					while (parent.Tag is IDatenfeldAktiv && !((IDatenfeldAktiv)parent.Tag).Aktiv) {
						parent = parent.Parent;
					}
					zuletzt = parent;
					zuletztParent = null;
				} else {
					ShowNurAktive = false;
				}
			}
			// BeginUpdate and EndUpdate bracket the full rebuild so the tree is not repainted for
			// every node that is added.
			treeView1.BeginUpdate();
			Hauptknotenzeichnen();
			AnsichtGenerierenAlle();
			treeView1.EndUpdate();

			if (zuletzt?.Tag != null) {
				// Versucht, eine möglichst gleiche Zeile nach der Aktualisierung wieder auszuwählen
				TreeNode tnAuswahl = treeView1.GetChildren(treeView1.Nodes).OrderByDescending(x => x.Tag == zuletzt.Tag).ThenByDescending(x => CountMatchingCharsFromStart(x.FullPath, parentpfad)).ThenByDescending(x => x.FullPath.Length).FirstOrDefault();
				if (tnAuswahl == null && zuletztParent?.Tag != null) {
					tnAuswahl = GetNodeByTag(zuletztParent.Tag, this.treeView1.Nodes);
					if (tnAuswahl != null) {
						tnAuswahl.ExpandAll();
					}
				}
				// For minimal staffing and working-hour agreements, the selection falls back to
				// the weekday folder, the department folder or the employee's newest agreement
				// node.
				if (tnAuswahl == null) {
					// prüfen, ob zumindest der Knoten des Elternelements noch existiert
					if (zuletzt.Tag is Minimalvorlage minimalvorlage) {
						TreeNode tnAbteilung = GetNodeByTag(minimalvorlage.Abteilung, this.treeView1.Nodes);
						if (tnAbteilung != null) {
							var tnMinimalBesetzungsOrdner = GetNodeByTag(MinimalbesetzungOrdnerBezeichnung, tnAbteilung.Nodes);
							if (tnMinimalBesetzungsOrdner != null) {
								tnAuswahl = GetNodeByTag(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(minimalvorlage.Wochentag), tnMinimalBesetzungsOrdner.Nodes);
								if (tnAuswahl != null) {
									tnAuswahl.ExpandAll();
								} else {
									tnMinimalBesetzungsOrdner.Expand();
								}
							}
						}
					} else if (zuletzt.Tag is BONormalstunden normalstunden) {
						TreeNode tnNormalstundenAv = GetNodeByTag(normalstunden.Mitarbeiter, this.treeView1.Nodes);
						if (tnNormalstundenAv != null) {
							// The agreement with the highest ID for that employee is taken as the
							// newest one, and it is selected if its node is present under the
							// employee.
							var normalstundenNachMitarbeiter = from x in Program.Stamm.Normalstunden.Values where x.Mitarbeiter == normalstunden.Mitarbeiter orderby x.ID select x;
							if (GetNodeByTag(normalstundenNachMitarbeiter.LastOrDefault(), tnNormalstundenAv.Nodes) is TreeNode neuerAvElement) {
								tnAuswahl = neuerAvElement;
							} else {
								tnAuswahl = tnNormalstundenAv;
							}
						}
					}
				}
				this.treeView1.SelectedNode = tnAuswahl ?? TN_Filialen;
			}
			// Checks are restored through setCheckedObjekte, which may also turn on the display of
			// inactives when one of the saved objects is inactive.
			if (oldChecked != null && treeView1.UseTriStateCheckBoxes) {
				setCheckedObjekte(oldChecked);
			}

			// An open search window is asked to search again so that its hits refer to the newly
			// created nodes.
			if (suchfenster != null && suchfenster.Visible) {
				suchfenster.Suchen();
			}
		}

		/// <summary>
		/// The node text comes from the object's ToString and the icon key from View. The same key
		/// is used for the selected image so the icon does not change when the node is selected.
		/// </summary>
		public TreeNode CreateTreenode(datenbankKlasse _dk)
		{
			var ret = new TreeNode(_dk.ToString()) { Tag = _dk };
			var imgKey = View.getImageListIconsExplorerKey(_dk);
			ret.ImageKey = imgKey;
			ret.SelectedImageKey = imgKey;
			return ret;
		}

		/// <summary>
		/// Date nodes use the fixed format yyyy-MM-dd and the calendar icon, and keep the DateTime
		/// value in Tag for the employee lookup.
		/// </summary>
		private TreeNode CreateTreenode(DateTime _date)
		{
			var ret = new TreeNode(_date.ToString("yyyy-MM-dd")) { Tag = _date };
			var imgKey = View.getImageListIconsExplorerKeyForCalendar;
			ret.ImageKey = imgKey;
			ret.SelectedImageKey = imgKey;
			return ret;
		}

		/// <summary>
		/// Uses the role's display name and falls back to the enum name when GetDisplayName returns
		/// null.
		/// </summary>
		private TreeNode CreateTreenode(RolleInnerhalbAbteilung _rolle)
		{
			var ret = new TreeNode(_rolle.GetDisplayName() ?? _rolle.ToString()) { Tag = _rolle };
			var imgKey = View.getImageListIconsExplorerKeyForMaInAbtRolle;
			ret.ImageKey = imgKey;
			ret.SelectedImageKey = imgKey;
			return ret;
		}

		public List<BOAbteilung> getCheckedAbteilungen()
		{
			return getCheckedObjekte().OfType<BOAbteilung>().ToList();
		}

		public List<BOFiliale> getCheckedFilialen()
		{
			// The same branch or employee can be checked in several nodes, and the result is
			// reduced to distinct objects.
			return getCheckedObjekte().OfType<BOFiliale>().Distinct().ToList();
		}

		public List<BOUeberstundentyp> getCheckedUeberstundentypen()
		{
			return getCheckedObjekte().OfType<BOUeberstundentyp>().ToList();
		}

		public List<BOMitarbeiter> getCheckedMitarbeiter()
		{
			return getCheckedObjekte().OfType<BOMitarbeiter>().Distinct().ToList();
		}

		public List<BOEinteilungStatus> getCheckedStatuse()
		{
			return getCheckedObjekte().OfType<BOEinteilungStatus>().ToList();
		}

		/// <summary>
		/// Returns an empty list in the designer or without checkboxes. Otherwise it collects the
		/// Tags of the checked nodes, skips roots, folders and date nodes whose Tags are not
		/// database objects, and removes duplicates.
		/// </summary>
		public List<datenbankKlasse> getCheckedObjekte()
		{
			if (Program.DesignMode || !treeView1.UseTriStateCheckBoxes) {
				return new List<datenbankKlasse>();
			}

			return this.treeView1.GetCheckedChildren(this.treeView1.Nodes).Select(x => x.Tag).OfType<datenbankKlasse>().Distinct().ToList();
		}

		/// <summary>
		/// Depth-first, pre-order search that returns the first node whose Tag is the same
		/// reference as the given object, or null when there is none. Because the comparison is
		/// object ==, it never calls Equals.
		/// </summary>
		public static TreeNode GetNodeByTag(Object _tagObjekt, TreeNodeCollection _suchort)
		{
			foreach (TreeNode tn in _suchort) {
				if (tn.Tag == _tagObjekt) {
					return tn;
				}
				var tnSub = GetNodeByTag(_tagObjekt, tn.Nodes);
				if (tnSub != null) {
					return tnSub;
				}
			}
			return null;
		}

		/// <summary>
		/// A folder's Tag and its image key are both its label string.
		/// </summary>
		public static TreeNode GetOrCreateSubkategorie(string _subkategorie, TreeNodeCollection _suchort)
		{
			return GetOrCreateSubkategorie(_subkategorie, _suchort, false, _subkategorie);
		}

		/// <summary>
		/// Reuses an existing folder whose Tag is the same string reference, otherwise creates one
		/// either at the top of the collection or at its end. Equal text held in a different string
		/// instance would therefore produce a second folder.
		/// </summary>
		public static TreeNode GetOrCreateSubkategorie(string _subkategorie, TreeNodeCollection _suchort, bool InsertAtIndex0, string imageKey)
		{
			var tn = _suchort.Cast<TreeNode>().FirstOrDefault(x => x.Tag == _subkategorie);
			if (tn == null) {
				tn = new TreeNode(_subkategorie) { Tag = _subkategorie, ImageKey = imageKey };
				if (InsertAtIndex0) {
					_suchort.Insert(0, tn);
				} else {
					_suchort.Add(tn);
				}
			}
			return tn;
		}

		/// <summary>
		/// Removes all roots and attaches the enabled ones. The order of attachment here sets the
		/// display order and is independent of the order in which AnsichtGenerierenAlle fills them.
		/// Root nodes keep their old children until AnsichtGenerierenAlle clears them.
		/// </summary>
		public void Hauptknotenzeichnen()
		{
			this.treeView1.Nodes.Clear();
			if (ShowFilialen) {
				this.treeView1.Nodes.Add(TN_Filialen);
			}
			if (ShowOeffnungszeitenSets) {
				this.treeView1.Nodes.Add(TN_Tagesprofile);
			}
			if (ShowAbteilungstypen) {
				this.treeView1.Nodes.Add(TN_Abteilungstypen);
			}
			if (ShowFirmen) {
				this.treeView1.Nodes.Add(TN_Firmen);
			}
			if (ShowBeschaeftigungstypen) {
				this.treeView1.Nodes.Add(TN_Beschaeftigungstypen);
			}
			if (ShowBenutzerGruppen) {
				this.treeView1.Nodes.Add(TN_BenutzerGruppen);
			}
			if (ShowTrainings) {
				this.treeView1.Nodes.Add(TN_Trainings);
			}
			if (ShowAufgabentypen) {
				this.treeView1.Nodes.Add(TN_Aufgabentypen);
			}
			if (ShowEinteilungStatuse) {
				this.treeView1.Nodes.Add(TN_EinteilungStatuse);
			}
			if (ShowUeberstundenZuschlaege) {
				this.treeView1.Nodes.Add(TN_UeberstundenZueschlaege);
				this.treeView1.Nodes.Add(TN_Tagessaetze);
			}
			if (ShowVorlagenEinteilungen) {
				this.treeView1.Nodes.Add(TN_VorlagenEinteilungen);
			}
			if (ShowRegionen) {
				this.treeView1.Nodes.Add(TN_Regionen);
			}
			if (ShowFeiertage) {
				this.treeView1.Nodes.Add(TN_Feiertage);
			}
			if (ShowZeitstempelRegelungen) {
				this.treeView1.Nodes.Add(TN_ZeitstmepelRegelungen);
			}
			if (ShowBesetzungsprofile) {
				this.treeView1.Nodes.Add(TN_Besetzungsprofile);
			}
			if (ShowAbonnements) {
				this.treeView1.Nodes.Add(TN_Abonnements);
			}
			if (ShowAnsichtModi) {
				this.treeView1.Nodes.Add(TN_AnsichtModi);
			}
			if (ShowHierarchie) {
				this.treeView1.Nodes.Add(TN_MitarbeiterHierarchie);
			}
			if (ShowDatums) {
				this.treeView1.Nodes.Add(TN_Datums);
			}
			if (ShowMitarbeiterInAbteilungRolle) {
				this.treeView1.Nodes.Add(TN_MitarbeiterRolle);
			}
			if (ShowStaatsbuergerschaften) {
				this.treeView1.Nodes.Add(TN_Staatsburgerschaften);
			}
			if (ShowAufenthaltstitel) {
				this.treeView1.Nodes.Add(TN_Aufenthaltstitel);
			}
		}

		/// <summary>
		/// Raised from left clicks on any node that has a Tag, including folders and roots, so
		/// handlers receive strings and DateTime values as well as database objects.
		/// </summary>
		public delegate void OnObjektauswahlEventHandler(Object _auswahl);

		public event OnObjektauswahlEventHandler ObjektauswahlEvent;

		/// <summary>
		/// Raised after each selection except when a placeholder for older or future agreements was
		/// selected and expanded.
		/// </summary>
		public delegate void OnObjektSelectedChangedEventHandler(TreeNode _auwahlTN, Object _auswahl);

		public event OnObjektSelectedChangedEventHandler ObjektSelectedChangedEvent;

		public void RaiseObjektauswahlEvent(Object _auswahl)
		{
			if (ObjektauswahlEvent != null) {
				ObjektauswahlEvent(_auswahl);
			}
		}

		public void RaiseObjektSelectedChangedEvent(TreeNode _auswahlTN, Object _auswahl)
		{
			if (ObjektSelectedChangedEvent != null) {
				ObjektSelectedChangedEvent(_auswahlTN, _auswahl);
			}
		}

		/// <summary>
		/// Removes every node holding the object, because one object can appear under several
		/// roots. After each removal the search starts again from the top until no node matches.
		/// </summary>
		public void RemoveVonAnsicht(object _tagObjekt)
		{
			TreeNode tn = GetNodeByTag(_tagObjekt, treeView1.Nodes);
			if (tn != null) {
				try {
					tn.Remove();
					RemoveVonAnsicht(_tagObjekt);
				} catch (ObjectDisposedException) {
					// der hinterste im Nodesbaum ist kein OrdnerElement
				}
			}
		}

		public void SelectNodeByObjekt(object _tagObjekt, bool expand)
		{
			SelectNodeByObjekt(_tagObjekt, treeView1.Nodes, expand);
		}

		/// <summary>
		/// A null result clears the selection. Afterwards the tree takes the focus so that the
		/// selection is shown as active.
		/// </summary>
		public void SelectNodeByObjekt(object _tagObjekt, TreeNodeCollection _suchort, bool expand)
		{
			TreeNode tn = GetNodeByTag(_tagObjekt, _suchort);
			this.treeView1.SelectedNode = tn;
			if (tn != null & expand) {
				tn.Expand();
			}
			this.treeView1.Select();
		}

		/// <summary>
		/// The coupled setters run in this order, so a later flag can undo an earlier one. For
		/// example, starting from all false with employees true, departments false and branches
		/// true, employees first force departments and branches on, then departments false turns
		/// employees off again, leaving only branches on.
		/// </summary>
		public void SetVisibleRoots(Boolean pShowEinteilungStatuse, Boolean pShowMitarbeiter, Boolean pShowAbteilungen, Boolean pShowFilialen, Boolean pShowUeberstundenZuschlaege, Boolean pShowBeschaeftigungstypen, Boolean pShowFirma)
		{
			ShowEinteilungStatuse = pShowEinteilungStatuse;
			ShowMitarbeiter = pShowMitarbeiter;
			ShowAbteilungen = pShowAbteilungen;
			ShowFilialen = pShowFilialen;
			ShowUeberstundenZuschlaege = pShowUeberstundenZuschlaege;
			ShowBeschaeftigungstypen = pShowBeschaeftigungstypen;
			ShowFirmen = pShowFirma;
		}

		/// <summary>
		/// A null argument throws. Without checkboxes or in the designer the call does nothing.
		/// </summary>
		public void setCheckedObjekte(IEnumerable<datenbankKlasse> value)
		{
			if (value == null) {
				throw new ArgumentException("value not null!");
			}
			if (!treeView1.UseTriStateCheckBoxes)
				return;

			if (Program.DesignMode)
				return;
			// If a requested object is inactive while inactives are hidden, they are shown, which
			// rebuilds the tree through the checkbox handler so that the object's node exists.
			if (ShowNurAktive) {
				if (value.OfType<IDatenfeldAktiv>().FirstOrDefault(x => x.Aktiv == false) != null) {
					ShowNurAktive = false;
				}
			}
			// The node snapshot is taken after a possible rebuild so that it holds the current
			// node instances.
			var treeNodes = StammdatenSuche.alleTreeNodes(treeView1.Nodes);
			treeView1.SuspendLayout();
			// Erstmal alle outchecken
			foreach (TreeNode n in treeView1.Nodes) {
				treeView1.SetNodeCheckState(n, CheckState.Unchecked);
			}
			// Dann alle einchecken die der Auswahl entsprechen
			foreach (TreeNode n in treeNodes) {
				datenbankKlasse dk = n.Tag as datenbankKlasse;
				// A node matches when it holds the same object or when both resolve to the same
				// employee, so for instance a user's employee nodes get checked as well.
				if (value.Any(x => SelectTogether(dk, x))) {
					ProgrammaticCheckChange(CheckState.Checked, n);
				}
			}
			treeView1.ResumeLayout(true);
		}

		public bool SubnodesContain(TreeNode _parentNode, Object _suchobjekt)
		{
			bool ret = GetNodeByTag(_suchobjekt, _parentNode.Nodes) != null;
			return ret;
		}

		/// <summary>
		/// The button caption holds the state, so the first click expands everything and switches
		/// the caption to "Zuklappen".
		/// </summary>
		private void buttonEinAusKlappen_Click(object sender, EventArgs e)
		{
			string collaps = "Zuklappen";
			string expand = "Aufklappen";
			this.treeView1.BeginUpdate();
			if (buttonEinAusKlappen.Text != collaps) {
				treeView1.ExpandAll();
				buttonEinAusKlappen.Text = collaps;
			} else {
				treeView1.CollapseAll();
				buttonEinAusKlappen.Text = expand;
			}
			this.treeView1.EndUpdate();
		}

		private void checkBoxShowAktive_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.checkBoxShowInAktive.Checked) {
				// Dürfen inaktive nicht angezeigt werden, soll, falls einer ausgewählt wäre, dieser entfernt werden
				var auswahl = getCheckedObjekte();
				var inaktiveAuswahl = auswahl.OfType<IDatenfeldAktiv>().Where(x => x.Aktiv == false).ToList();
				if (inaktiveAuswahl.Any()) {
					// Im aktuellen Anzeigemodus muss genau dieses inaktive Element sichtbar werden, 
					// sonst würde erste aktive Element aus der Auswahl gesucht werden und würde ausgewählt werden
					this.setCheckedObjekte(new List<datenbankKlasse>());
					this.AnsichtUpdaten(true);
					// nach der aktualisierung kann nun diese speziellen inaktiven Elemente aus der bisherigen Auswahl entfernt werden
					var neueauswahl = auswahl.Except(inaktiveAuswahl.Cast<datenbankKlasse>());
					this.setCheckedObjekte(neueauswahl);
					string[] removedElements = inaktiveAuswahl.Select(x => x.ToString()).ToArray();
					Cliver.Message.Inform($"Folgende ausgewählte inaktive Elemente wurden ausgeblendet und sind nun nicht mehr in der Auswahl:\n{string.Join("\n", removedElements)}");
					return;
				}
			}
			this.AnsichtUpdaten(true);
		}

		/// <summary>
		/// The Filialen root gets the branch collection as its Tag in place of its label string,
		/// and the image list is built from Datasource before the first full rebuild.
		/// </summary>
		private void ControllStammdatenTree_Load(object sender, EventArgs e)
		{
			if (Program.DesignMode) {
				return;
			}
			TN_Filialen.Tag = Datasource.Filialen.Values;
			treeView1.ImageList = View.getImageListIconsExplorer(Datasource);
			checkBoxShowInAktive.Checked = !ShowNurAktive;
			AnsichtUpdaten();
		}

		/// <summary>
		/// The image list is rebuilt from Datasource whenever a changed object is a status or a
		/// branch.
		/// </summary>
		private void Stammdaten_DatenChangedEvent(Object sender, DatenZentrum.DatenChangedEventArgs e)
		{
			if (e.AllChanged.OfType<BOEinteilungStatus>().Any() || e.AllChanged.OfType<BOFiliale>().Any()) {
				treeView1.ImageList = View.getImageListIconsExplorer(Datasource);
			}

			// The first changed object that passes BeiProgrammstartLaden.Check and is not a
			// BODBVersion rebuilds the tree once and ends the handler, so one event causes at most
			// one rebuild.
			foreach (datenbankKlasse dk in e.AllChanged) {
				if (BeiProgrammstartLaden.Check(dk) && !(dk is BODBVersion)) {
					AnsichtUpdaten();

					// wenn die Auswahl auf diese Änderung passt wird diese am Ende gleich gesetzt
					if (this?.treeView1?.SelectedNode != null) {
						return;
					}
					// Entries whose DatenbankStatus is the default value come first, and among
					// them the highest ID wins. The node for that entry is selected only when the
					// rebuild left no selection.
					var neustesElement = e.AllChanged.OrderByDescending(x => x.DatenbankStatus == default(BOStatus)).ThenByDescending(x => x.ID).FirstOrDefault();
					if (neustesElement == null) {
						return;
					}
					var selection = GetNodeByTag(neustesElement, this.treeView1.Nodes);
					if (selection == null) {
						return;
					}
					if (this?.treeView1?.SelectedNode?.Tag == neustesElement) {
						return;
					}
					this.treeView1.SelectedNode = selection;
					return;
				}
			}
		}

		/// <summary>
		/// The placeholder captions double as markers: AfterSelect recognises the expandable
		/// placeholder nodes by comparing their text with these strings.
		/// </summary>
		private const String AvsAltAnzeigenString = "[ältere Arbeitsvereinbarungen anzeigen]";
		private const String AvsZukunftAnzeigenString = "[zukünftige Arbeitsvereinbarungen anzeigen]";


		/// <summary>
		/// Computed once, when the type is first used, and not refreshed afterwards. It sets the
		/// month window for the agreements shown.
		/// </summary>
		static Month aktuellesMonat = DateTimeExtensions.GetMonth(DateTime.Now);

		/// <summary>
		/// Selecting a placeholder replaces it with the agreements stored in its Tag and then
		/// returns without raising the selection event.
		/// </summary>
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Text == AvsAltAnzeigenString) {
				var ns = e.Node.Tag as List<BONormalstunden>;
				var parentNode = e.Node.Parent;
				TreeNode newYearNode;
				// With more than 55 old agreements, they are grouped into year nodes that are
				// inserted at the top in descending order. For example, years Y, Y-1 and Y-2
				// inserted at index 0 end up from the top as Y-2, Y-1, Y. Year nodes are created
				// from text only and carry no Tag.
				if (ns.Count > 55) {
					// direkt die eingeteilten geladen, das bedeutet drei + x Jahre sind dafür nötig
					foreach (var AvsNachJahr in ns.GroupBy(x => x.DatumStart.Year).OrderByDescending(x=>x.Key).ToList()) {
						newYearNode = parentNode.Nodes.Insert(0, AvsNachJahr.Key.ToString());
						foreach (var av in AvsNachJahr) {
							newYearNode.Nodes.Add(CreateTreenode(av));
						}
					}
				} else {
					// auf die reversierte Liste es umgedreht erneut drehen in der Reihenfolge absteigend
					ns.Reverse();
					foreach (var av in ns) {
						parentNode.Nodes.Insert(0, CreateTreenode(av));
					}
				}
				e.Node.Remove();
				return;
			}
			if (e.Node.Text == AvsZukunftAnzeigenString) {
				var ns = (e.Node.Tag as List<BONormalstunden>);
				var parentNode = (e.Node.Parent);
				TreeNode newYearNode;
				// Future agreements are appended at the end. With more than 55, they are put into
				// year nodes in the order in which each year first appears.
				if (ns.Count > 55) {
					// direkt die eingeteilten geladen, das bedeutet drei + x Jahre sind dafür nötig
					foreach (var AvsNachJahr in ns.GroupBy(x => x.DatumStart.Year).ToList()) {
						newYearNode = parentNode.Nodes.Add(AvsNachJahr.Key.ToString());
						foreach (var av in AvsNachJahr) {
							newYearNode.Nodes.Add(CreateTreenode(av));
						}
					}
				} else {
					foreach (var av in ns) {
						parentNode.Nodes.Add(CreateTreenode(av));
					}
				}

				e.Node.Remove();
				return;
			}

			RaiseObjektSelectedChangedEvent(e.Node, e.Node.Tag);
		}

		private void treeView1_DoubleClick(object sender, EventArgs e)
		{
			if (this.EditOnDoppelklick) {
				this.SelectedDatenbankKlasse?.GUIEditieren(null, null);
			}
		}

		private void treeView1_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+F opens the search window only when the control is searchable and the window is
			// not already visible.
			if (Durchsuchbar && e.KeyCode == Keys.F && e.Control && !Suchfenster.Visible) {
				Suchfenster.Show(this);
			}
		}

		/// <summary>
		/// Chooses the context menu for a node. Employees get a menu built for the parent form, and
		/// other database objects get their own menu. Roots get the menu of a sample element of
		/// their collection that works without a selection. Named folders get the menu of a new
		/// object prefilled with the parent branch or department, and training date nodes get a
		/// day-specific menu. Anything else yields null.
		/// </summary>
		private ContextMenuStrip getContextMenuStrip(TreeNode tn)
		{
			if (tn.Tag is BOMitarbeiter mitarbeiter) {
				return mitarbeiter.GetGUIKontextmenueBeiAuswahl(this.ParentForm);
			}
			if (tn.Tag is datenbankKlasse datenbankTreenode) {
				return datenbankTreenode.GUIKontextmenueBeiAuswahl;
			}
            else if (tn == TN_Filialen) {
				return Program.Stamm.Filialen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
			else if (tn == TN_BenutzerGruppen) {
				return Program.Stamm.Benutzergruppen.BeispielElement.GUIKontextmenueOhneAuswahl;
			}
            else if (tn == TN_Abteilungstypen) {
				return Program.Stamm.Abteilungstypen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Tagessaetze) {
				return Program.Stamm.Tagessaetze.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Firmen) {
				return Program.Stamm.Firmen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Aufgabentypen) {
				return Program.Stamm.Aufgabentypen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Beschaeftigungstypen) {
				return Program.Stamm.Beschaeftigungstypen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_UeberstundenZueschlaege) {
				return Program.Stamm.Ueberstundentypen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Feiertage) {
				return Program.Stamm.Feiertage.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_VorlagenEinteilungen) {
				return Program.Stamm.EinteilungsVorlagen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Abonnements) {
				return Program.Stamm.BenachrichtigungsAbonnements.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_AnsichtModi) {
				return Program.Stamm.Plantoolansichtmodi.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Trainings) {
				return Program.Stamm.Training.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_ZeitstmepelRegelungen) {
				return Program.Stamm.ZeitstempelRegelungen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Regionen) {
				return Program.Stamm.Regionen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Besetzungsprofile) {
				return Program.Stamm.Besetzungsprofile.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            if (tn == TN_Tagesprofile) {
				return Program.Stamm.OeffnungszeitRegelSammlungen.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Staatsburgerschaften) {
				return Program.Stamm.Staatsbuergerschaften.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_Aufenthaltstitel) {
				return Program.Stamm.Aufenthaltstitel.BeispielElement.GUIKontextmenueOhneAuswahl;
            }
            else if (tn == TN_EinteilungStatuse) {
				// The statuses root combines the menus of status types and statuses by adding the
				// second menu's items to the first one.
				var menu = Program.Stamm.Statustypen.BeispielElement.GUIKontextmenueOhneAuswahl;
				var ebr = Program.Stamm.Statusse.BeispielElement.GUIKontextmenueOhneAuswahl;
				menu.Items.AddRange(ebr.Items);
				return menu;
			}
			// Für Ordner mit datenbankKlassen als Kindelementen, kann eine Kontextmenüerstellung 
			// in der ersten else-if Struktur (weiter oben), basierend auf den Vaterelement-Namen, angehängt werden
			else if (tn.Text == AufgabenOrdnerBezeichnung) {
				var aif = new BOAufgabeInFiliale() { Filiale = tn.Parent.Tag as BOFiliale };
				return aif.GUIKontextmenueOhneAuswahl;
			} else if (tn.Text == QualifikationenOrdnerBezeichnung) {
				var tif = new BOTrainingInFiliale() { Filiale = tn.Parent.Tag as BOFiliale };
				return tif.GUIKontextmenueOhneAuswahl;
			} else if (tn.Text == MinimalbesetzungOrdnerBezeichnung) {
				var minimalvorlage = new Minimalvorlage() { Abteilung = tn.Parent.Tag as BOAbteilung };
				return minimalvorlage.GUIKontextmenueOhneAuswahl;
			} else if (tn.Text == SpringerOrdnerBezeichnung) {
				var msz = new BOMitarbeiterZusatzabteilung() { Abteilung = tn.Parent.Tag as BOAbteilung };
				return msz.GUIKontextmenueOhneAuswahl;
			} else if (tn.Tag is DateTime schulungstag && tn.Parent.Tag is BOTraining training) {
				return BOTraining.GetSchulungstagKontextmenue(schulungstag, training);
			}
			return null;
		}

		private void treeView1_MouseClick(object sender, MouseEventArgs e)
		{
			var tn = treeView1.GetNodeAt(e.X, e.Y);
			if (tn != null) {
				if (e.Button == MouseButtons.Left && tn.Tag != null) {
					this.RaiseObjektauswahlEvent(tn.Tag);
				}
				if (e.Button == MouseButtons.Right && ShowKontextmenue) {
					// The menu is attached to the node on each right click, so a null result
					// removes any menu attached earlier.
					tn.ContextMenuStrip = getContextMenuStrip(tn);
				}
			}
		}
		private void treeView1_AfterTriStateCheck(object sender, Tools.Controls.TriStateCheckBoxesTreeView.TreeViewTriStateEventArgs args)
		{
			// Nodes with the same object, or linked to the same employee, are brought to the new
			// check state, while nodes that already have the target state are skipped.
			bool xBaseValue = args.Node.Checked;
			if (args.Node.Tag is datenbankKlasse) {
				// alle checken, welche die gleichen ReferenceEquals haben
				foreach (var nextSameTn in StammdatenSuche.alleTreeNodes(this.treeView1.Nodes).Where(x => SelectTogether(x.Tag, args.Node.Tag)).ToList()) {
					if (nextSameTn.Checked != xBaseValue) {
						ProgrammaticCheckChange(args.CheckState, nextSameTn);
					}
				}
			}
		}
		/// <summary>
		/// An employee is reached through an employee node, a residence permit node or a user node,
		/// so checking a user also checks that user's employee nodes.
		/// </summary>
		static bool SelectTogether(Object baseNodeTag, object CheckNodeTag)
		{
			if (CheckNodeTag == baseNodeTag)
				return true;
			// Mitarbeiter selektion
			var mitarb = getMitarbeiterFromNode(CheckNodeTag);
			var linkedmitarb = getMitarbeiterFromNode(baseNodeTag);
			if (mitarb != null && mitarb == linkedmitarb) {
				return true;
			}
			return false;
		}
		private static BOMitarbeiter getMitarbeiterFromNode(Object treeNodeTag)
		{
			if (treeNodeTag is BOMitarbeiter linkedmitarbeiter) {
				return linkedmitarbeiter;
			} else if (treeNodeTag is BOAufenthaltsgenehmigung ag) {
				return ag.Mitarbeiter;
			} else if (treeNodeTag is BOBenutzer bn) {
				return bn.Mitarbeiter;
			}
			return null;
		}

		/// <summary>
		/// Inside the hierarchy, children are subordinates rather than parts of one selection, so
		/// only the node itself is set. Everywhere else the tree's automatic propagation applies.
		/// </summary>
		private void ProgrammaticCheckChange(CheckState cs, TreeNode n)
		{
			if (ShowHierarchie && n.FullPath.StartsWith(this.TN_MitarbeiterHierarchie.FullPath)) {
				CheckMitarbeiterInHierarchieWithoutSubsOrParents(n, cs);
			} else {
				treeView1.SetNodeCheckState(n, cs);
			}
		}

		/// <summary>
		/// Switches child and parent propagation off while it sets the node and restores both flags
		/// afterwards. The hierarchy root becomes Checked when every node GetChildren returns for
		/// it is checked, Unchecked when none is, and Indeterminate otherwise.
		/// </summary>
		private void CheckMitarbeiterInHierarchieWithoutSubsOrParents(TreeNode n, CheckState cs)
		{
			bool bak_autochild = treeView1.AutoCheckChilds;
			bool bak_autoparents = treeView1.AutoCheckParents;
			treeView1.AutoCheckChilds = false;
			treeView1.AutoCheckParents = false;
			this.treeView1.SetNodeCheckState(n, cs);
			IEnumerable<TreeNode> maHierarchieRootNodes = treeView1.GetChildren(TN_MitarbeiterHierarchie.Nodes);
			if (maHierarchieRootNodes.All(x => x.Checked)) {
				this.treeView1.SetNodeCheckState(TN_MitarbeiterHierarchie, CheckState.Checked);
			} else if (maHierarchieRootNodes.All(x => !x.Checked)) {
				this.treeView1.SetNodeCheckState(TN_MitarbeiterHierarchie, CheckState.Unchecked);
			} else {
				this.treeView1.SetNodeCheckState(TN_MitarbeiterHierarchie, CheckState.Indeterminate);
			}
			treeView1.AutoCheckChilds = bak_autochild;
			treeView1.AutoCheckParents = bak_autoparents;
		}

		/// <summary>
		/// The tree view is declared here rather than among the designer-generated fields, while
		/// InitializeComponent still creates it.
		/// </summary>
		Tools.Controls.TriStateCheckBoxesTreeView treeView1;

		/// <summary>
		/// Counts leading characters that agree and stops at the first difference or at the end of
		/// the shorter string. For example, "Filialen\A" and "Filialen\B" give 9, and an empty
		/// string gives 0.
		/// </summary>
		public static int CountMatchingCharsFromStart(string str1, string str2)
		{
			return str1.Zip(str2, (c1, c2) => c1 == c2).TakeWhile(equal => equal).Count();
		}

		private void buttonSuche_Click(object sender, EventArgs e)
		{
			// Shows the search window when it is hidden and otherwise brings it to the front.
			if (!Suchfenster.Visible) {
				Suchfenster.Show(this);
			} else {
				Suchfenster.Focus();
			}
		}

		/// <summary>
		/// Disposes the designer components, unsubscribes from DataChanged so that Program.Stamm no
		/// longer calls this control, and closes a search window if one was created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
			this.EventsRegistriert = false;
			if (suchfenster != null) {
				Suchfenster.Close();
			}
		}

		StammdatenSuche suchfenster;

		public const string TagesSaetzeString = "Tagessätze";
		/// <summary>
		/// Folder labels also serve as folder Tags. GetOrCreateSubkategorie and GetNodeByTag match
		/// them by reference, while getContextMenuStrip matches them by text.
		/// </summary>
		public const string MinimalbesetzungOrdnerBezeichnung = "Minimalbesetzung";
		public const string SpringerOrdnerBezeichnung = "Springer Mitarbeiter";
		public const string AufgabenOrdnerBezeichnung = "Aufgaben";
		public const string QualifikationenOrdnerBezeichnung = "Qualifikationen";
		public const string RegionFeiertageOrdnerBezeichnung = "Feiertage";
		/// <summary>
		/// Labels of the two access-mode folders that group users inside their user group.
		/// </summary>
		public const string P2gZugangEinfachBezeichnung = "Mit einfachem Ellemex2go Zugang";
		public const string P2gZugangErweitertBezeichnung = "Mit erweitertem Ellemex2go Zugang";
		public const string MitverwalteteFilialeOrdnerBezeichnung = "Mitverwaltete Filialen";
		public const string FilialenOrdnerBezeichnung = "Filialen";
		/// <summary>
		/// Labels of the two training folders, which are inserted at the top of the Trainings root.
		/// </summary>
		public const string TrainingOhneZuordnung = "Ohne Zuordnung";
		public const string TraeiningLaengerAls3Jahre = "Länger als 3 Jahre her";
	}
}
