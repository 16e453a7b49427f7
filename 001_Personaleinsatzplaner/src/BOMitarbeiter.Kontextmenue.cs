/*
 * Builds the right-click menus for a single employee and runs the assistants that those menus
 * start. With an employee selected, the menu's items depend on the current user's permissions, the
 * employee's state, the calling form and the plan context. The assistants cover entry, maternity
 * leave, department moves, photos and user accounts. They work on the global data store
 * `Program.Stamm` and on this employee's working agreements (`BONormalstunden`). The entry
 * assistant is added only to the no-selection menu and is removed from the selection menu. The
 * `normalstunden` array is loaded lazily by `GetNormalStunden` and stays cached until the setter
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Drawing;
using Cliver;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Properties;
using Message = Cliver.Message;

namespace Personaleinsatzplaner
{
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>,
        IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung,
        IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {
        /// <summary>
        /// Returns an empty menu when nobody is logged in. Users with the master-data permission
        /// get the base selection menu extended with the assistants, photo and user items. Users
        /// without it start from an empty menu. All users then get the plan-navigation item and,
        /// depending on permissions, the hours preview and the master-data items.
        /// </summary>
        public ContextMenuStrip GetGUIKontextmenueBeiAuswahl(DateTime EinsatzplanStart, DateTime
            EinsatzplanStop, BOAbteilung EinsatzplanAbteilung, Form parentForm)
        {
            if (Program.BenutzerAktuell == null)
                return new ContextMenuStrip();

            ContextMenuStrip m;
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
            {
                m = base.GUIKontextmenueBeiAuswahl;

                // Walks backwards so that removing an item does not shift the indexes still to be
                // visited. It drops the entry-assistant item, which belongs only to the menu
                // without a selection.
                for (int i = m.Items.Count - 1; i >= 0; i--)
                    if (m.Items[i].Text == eintrittAssistenString)
                        m.Items.Remove(m.Items[i]);
                // Re-entry is offered if any one of these holds: the employee is inactive,
                // `isNslAktiv` is false for now, or the last plus/minus correction date lies
                // before the date one year ago. For example, a correction dated thirteen months
                // back qualifies even for an active employee.
                if(!Aktiv || !isNslAktiv(DateTime.Now) || PlusMinusKorrDatum < DateTime.Now.AddYears(-1).Date) 
                    m.Items.Add("Wieder-Eintritt Assistent", Resources.hackerl, GuiWiedereintritt);
                m.Items.Add("Austritt Assistent", IconHelper.MarkImageAsDeleted(Resources.Person), MitarbeiterAustritt);
                m.Items.Add("Mutterschutz (+ Karenz) Assistent", IconHelper.MarkImageAsDeleted(Resources.Person), MitarbeiterMutterschutz);
                ToolStripMenuItem ueberLng = new ToolStripMenuItem("Stundenüberträge", Resources.Stundenabrechnung);
                m.Items.Add(ueberLng);
                ueberLng.DropDownItems.Add("Salden Historie", Resources.Auswertung, delegate (object x, EventArgs z) { BOUebertrag.ReportZeile.GUIPrint(this); });
                ueberLng.DropDownItems.Add("Korrekturen Historie", Resources.Auswertung, delegate (object x, EventArgs z) { BOUebertragKorrektur.ReportZeile.GUIPrint(this); });
                ueberLng.DropDownItems.Add("Stundenübertrag zurücksetzen", Resources.zuruecksetzen, StundenuebertragZuruecksetzen);
                ueberLng.DropDownItems.Add("Urlaubsanspruch nachrechnen", Resources.Stundenabrechnung, delegate (object x, EventArgs z) {
                    Personaleinsatzplaner.Berechnungen.UrlaubsberichtJeMitarbeiter.GuiStartUrlaubStundenNachrechnen(this);
                });

                // The move submenu lists every active department except the employee's own. They
                // are sorted by the branch's ID and then by name.
                ToolStripMenuItem verschieben = new ToolStripMenuItem("Verschieben...", Resources.verschieben);
                foreach (BOAbteilung abteilung in Program.Stamm.Abteilungen.get(new FilterByActive<BOAbteilung>(true)).Values.OrderBy(x => x.Filiale.ID).ThenBy(x => x.Bezeichnung))
                {
                    if (abteilung == Abteilung)
                        continue;
                    // `Tag` carries the target department so that the shared
                    // `mitarbeiterVerschieben` handler knows where to move the employee.
                    ToolStripItem verschiebenIn = new ToolStripMenuItem()
                    {
                        Tag = abteilung,
                        Text = abteilung.BezeichnungMitFilialeVorangestellt,
                        Image = Resources.Team,
                    };
                    verschiebenIn.Click += new EventHandler(mitarbeiterVerschieben);
                    verschieben.DropDownItems.Add(verschiebenIn);
                }
                m.Items.Add(verschieben);

                m.Items.Add("ID ändern", Resources.bearbeiten, IDAendern);
                m.Items.Add("Mitarbeiter zusammenführen", Resources.komprimieren, MitarbeiterZusammenfuehren);
                m.Items.Add("Urlaub-Bis verändern", Resources.Freizeit, UrlaubBisAndern);
                m.Items.Add("DSGVO Auskunft", null, DsgvoAuskunft);
                var druckePraeferenzenBtn = new ToolStripMenuItem("Arbeitszeitpräferenzen drucken");
                druckePraeferenzenBtn.Click += new EventHandler(DruckePraeferenzen);
                // The print icon is read from the resources of `controllPersonaleinsatz` under the
                // key `printToolStripButton.Image`. Magenta pixels are drawn transparent.
                druckePraeferenzenBtn.Image = ((System.Drawing.Image)(new System.ComponentModel.ComponentResourceManager(typeof(controllPersonaleinsatz)).GetObject("printToolStripButton.Image")));
                druckePraeferenzenBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
                m.Items.Add(druckePraeferenzenBtn);

                // Only the first photo returned by `SelectE` is used. If one exists, it can be
                // edited, deleted or saved locally; otherwise the submenu offers to add one from a
                // file or generate one from text.
                BOMitarbeiterFoto foto = Program.Stamm.MitarbeiterFotos.SelectE(this, true, false).FirstOrDefault();
                if (foto != null)
                {
                    ToolStripMenuItem fotoT = new ToolStripMenuItem("Foto", foto.Foto);
                    m.Items.Add(fotoT);
                    fotoT.DropDownItems.Add("Bearbeiten", Resources.bearbeiten, foto.GUIEditieren);
                    fotoT.DropDownItems.Add("Löschen", Resources.loeschen, foto.GUILoeschen);
                    fotoT.DropDownItems.Add("Speichern", Resources.save, foto.LokalSpeichern);                   
                }
                else
                {
                    ToolStripMenuItem fotoT = new ToolStripMenuItem("Foto hinzufügen", Resources.neu);
                    m.Items.Add(fotoT);
                    fotoT.DropDownItems.Add("Datei auswählen", Resources.oeffnen, (object s, EventArgs e) => { BOMitarbeiterFoto.GuiAddFoto(this); });                    
                    fotoT.DropDownItems.Add("Aus Text generieren", Resources.neu, (object s, EventArgs e) => { BOMitarbeiterFoto.GuiCreateFotoFromText(this); });
                }

                // If the employee already has a user account, that account's own menu items are
                // shown under a "Benutzer" submenu. Otherwise an item to create a new account
                // linked to this employee is offered.
                BOBenutzer mitBenutzer = GetBenutzer(Program.Stamm);
                if (mitBenutzer != null)
                {
                    ToolStripMenuItem benutzerT = new ToolStripMenuItem("Benutzer", Resources.User);
                    m.Items.Add(benutzerT);
                    // `ToArray` takes a snapshot first. Adding a tool strip item to another
                    // collection removes it from its previous owner, so the source collection must
                    // not be enumerated while the items move.
                    benutzerT.DropDownItems.AddRange(mitBenutzer.GUIKontextmenueBeiAuswahl.Items.Cast<ToolStripMenuItem>().ToArray());
                }
                else
                {
                    m.Items.Add("Benutzer anlegen", IconHelper.AddStarToUpperRight(Resources.User), new BOBenutzer(this).GUINeu);
                }
                                
            }
            else
            {
                // Without the master-data permission, the menu holds only the items added below.
                m = new ContextMenuStrip();
            }
            // The plus/minus hours preview requires the permission to view sensitive evaluations.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen))
            {
                m.Items.Add("± Stunden Vorschau", Resources.question_symbol, ShowPlusMinusInfoVorschauHeute);
            }
            // Without a department context, the item opens this employee's timesheet for the given
            // range. With one, it opens that single department's plan for the same range.
            if (EinsatzplanAbteilung == null)
            {
                m.Items.Add("Stundenblatt einsehen", Resources.Einsatzplanung_Mitarbeiter, delegate (object s, EventArgs e)
                {
                    Forms.Einsatzplanung.OpenFormAndNavigateToStundenblatt(this, EinsatzplanStart, EinsatzplanStop);
                });
            }
            else
            {
                m.Items.Add("Abteilungsplan einsehen", Resources.Einsatzplanung_Filiale, delegate (object s, EventArgs e)
                {
                    Forms.Einsatzplanung.OpenFormAndNavigateToPlan(EinsatzplanStart, EinsatzplanStop, new List<BOAbteilung> { EinsatzplanAbteilung });
                });
            }
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
            {
                // Inside the master-data form, a new working agreement is offered. Anywhere else,
                // the item navigates to this employee in that form instead.
                if (parentForm is Personaleinsatzplaner.Forms.Stammdatenverwaltung)
                {
                    m.Items.Add(new ToolStripSeparator());
                    List<BONormalstunden> ns = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == this).ToList();
                    // The new agreement starts the day after the latest existing agreement ends,
                    // or on the entry date if there is none. If the latest agreement already ends
                    // at `SUPPORTED_DATETIME_MAX`, the day after would exceed it, so the next
                    // lines clamp it back to that maximum.
                    DateTime abNslDatum = ns.Count() != 0 ? ns.Max(x => x.DatumStop).AddDays(1) : Eintrittinfirma;
                    if (abNslDatum > statischeVariablen.SUPPORTED_DATETIME_MAX)
                        abNslDatum = statischeVariablen.SUPPORTED_DATETIME_MAX;
                    // The prepared agreement runs open-ended to the supported maximum.
                    // `GUIFreienZeitraumNeuDefinieren` is bound to it and runs only when the item
                    // is clicked.
                    BONormalstunden normalStundeNeueArbeitsvereinbarung = new BONormalstunden()
                    {
                        Mitarbeiter = this,
                        DatumStart = abNslDatum,
                        DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX
                    };
                    m.Items.Add("Neue Arbeitsvereinbarung", Resources.neu, normalStundeNeueArbeitsvereinbarung.GUIFreienZeitraumNeuDefinieren);
                }
                else
                {
                    m.Items.Add("In Stammdaten öffnen", Resources.Stammdaten, delegate (object s, EventArgs o)
                    {
                        Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(this, false, true);
                    });
                }
            }
            return m;
        }

        /// <summary>
        /// Starts the employee work-time preference survey for this employee, which the menu labels
        /// as printing the preferences.
        /// </summary>
        private void DruckePraeferenzen(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Berechnungen.UmfrageMitarbeiterPraeferenzen.Start(this);
        }

        /// <summary>
        /// Adds the entry assistant to the base menu shown when no employee is selected.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueOhneAuswahl
        {
            get
            {
                ContextMenuStrip m = base.GUIKontextmenueOhneAuswahl;
                m.Items.Add(eintrittAssistenString, IconHelper.AddStarToUpperRight(Resources.Person), MitarbeiterEintritt);
                
                return m;
            }
        }

        /// <summary>
        /// Runs the entry steps in order, each using the result of the one before. If employee
        /// creation returns no `BOMitarbeiter`, nothing else runs.
        /// </summary>
        private void MitarbeiterEintritt(object sender, EventArgs e)
        {            
            MessageBox.Show("Folgende Schritte werden nun der Reihe nach gestartet:\n" +
                "1. Mitarbeiter anlegen\n2. Arbeitsvereinbarung anlegen\n3. Feiertage eintragen\n4. Benutzer anlegen (optinal - zB für Zeiterfassung)");
            object o = GUINeuMitRueckgabewert(sender, e);
            BOMitarbeiter m = o as BOMitarbeiter;
            if (m != null)
            {
                // The first working agreement starts on the entry date and is open-ended. The user
                // may cancel it, in which case `normalstundeNeu` is null.
                BONormalstunden n = new BONormalstunden()
                {
                    Mitarbeiter = m,
                    DatumStart = m.Eintrittinfirma,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX
                };
                BONormalstunden normalstundeNeu = n.GUINeuMitRueckgabewert(null, null) as BONormalstunden;
                // Holidays are applied only if the employment type grants holiday entitlement, an
                // agreement was actually created, and the last plus/minus correction is less than
                // twelve months old. Cancelling the parameter dialog (null result) skips applying
                // them.
                if(m.Beschaeftigungstyp.Feiertagsanspruch) 
                { 
                    if (normalstundeNeu != null)
                    {
                        if (m.PlusMinusKorrDatum.AddMonths(12) > DateTime.Now)
                        {
                            var f = BOFeiertag.CreateNewFeiertagAnwendenDefaultParams();
                            f.Mitarbeiter = new List<BOMitarbeiter> { m };
                            if (Forms.AktionParameters.ShowDialog(f, "Feiertagstatus auswählen", "Wählen Sie den Feiertagstatus der auf alle Feiertage seit letztem Stundenübertrag angwendet werden soll!") != null)
                                BOFeiertag.AlleKuenftigenFeiertageAnweden(f);
                        }
                    }
                }
                // The `SuperLangeWochenende` calculation runs only when a start month greater than
                // zero is set.
                if (m.SuperLangeWochenendeStartMonat > 0)
                {
                    new Personaleinsatzplaner.Berechnungen.SuperLangeWochenende().Start();
                }
                // The user-account step is always offered, even if the agreement or holiday steps
                // were cancelled.
                new BOBenutzer(m).GUINeu(sender, e);
                MessageBox.Show("Assistent abgeschlossen.");
            }
        }

        private void StundenuebertragZuruecksetzen(object sender, EventArgs e)
        {
            BOUebertrag.GUIStundenstaendeZuerucksetzenEinzelnerMa(
                this
                );
        }

        /// <summary>
        /// The default lengths are 6 weeks before birth when `IstDeutschland` is true and 8
        /// otherwise, and 8 weeks after birth in both cases. In days that is 42 or 56 before and 56
        /// after. Each confirmation below treats a "Yes" answer as a request to cancel.
        /// </summary>
        private void MitarbeiterMutterschutz(object sender, EventArgs e)
        {
            var wochenMutterschutzVorGeburt = Program.ConfigServer.IstDeutschland ? 6 : 8;
            var wochenMutterschutzNachGeburt = 8;
            var mutterschutzTageVorGeburtGesetz = wochenMutterschutzVorGeburt * 7;
            var mutterschutzTageNachGeburtGesetz = wochenMutterschutzNachGeburt * 7;
            var parameter = new Personaleinsatzplaner.Parameter.ParameterMutterschutzGeburtsDatum()
            {
                MutterschutzTageVorGeburt = mutterschutzTageVorGeburtGesetz,
                MutterschutzTageNachGeburt = mutterschutzTageNachGeburtGesetz
            };

            // A null result means the parameter dialog was cancelled.
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(parameter, "Geburtsdatum und Co", "Geben Sie Infos zum Mutterschutz an.") == null)
                return;

            // A shorter span before birth always asks for confirmation. A longer span asks only if
            // early release from duty is not marked.
            if (parameter.MutterschutzTageVorGeburt < mutterschutzTageVorGeburtGesetz
                && Message.YesNo($"Sicher dass Dienstfreistellung {parameter.MutterschutzTageVorGeburt} Tage ({(decimal)parameter.MutterschutzTageVorGeburt / 7:n2} Wochen) vor Geburt beginnen soll? Sollte Mutterschutz vor Geburt normalerweise nicht {wochenMutterschutzVorGeburt} Wochen betragen? Möchten Sie jetzt abbrechen?"))
                return;
            else if (parameter.MutterschutzTageVorGeburt > mutterschutzTageVorGeburtGesetz
                && !parameter.FruehzeitigeDienstfreistellung
                && Message.YesNo($"Sicher dass Dienstfreistellung {parameter.MutterschutzTageVorGeburt} Tage ({(decimal)parameter.MutterschutzTageVorGeburt / 7:n2} Wochen) vor Geburt beginnen soll? Sollte Mutterschutz vor Geburt normalerweise nicht {wochenMutterschutzVorGeburt} Wochen betragen? Wenn es passt - zB weil es sich um eine frühzeitige Dienstfreistellung (zB gesundheitsbedingt) handelt, klicken Sie auf 'Nein'. Möchten Sie jetzt abbrechen?"))
                return;
            // A longer span after birth always asks for confirmation. A shorter span asks only if
            // early release from duty is not marked.
            if (parameter.MutterschutzTageNachGeburt > mutterschutzTageNachGeburtGesetz
                && Message.YesNo($"Sicher dass Dienstfreistellung {parameter.MutterschutzTageNachGeburt} Tage ({(decimal)parameter.MutterschutzTageNachGeburt / 7:n2} Wochen) nach Geburt enden soll? Sollte Mutterschutz nach Geburt normalerweise nicht {wochenMutterschutzNachGeburt} Wochen betragen? Möchten Sie jetzt abbrechen?"))
                return;
            else if (parameter.MutterschutzTageNachGeburt < mutterschutzTageNachGeburtGesetz
                && !parameter.FruehzeitigeDienstfreistellung
                && Message.YesNo($"Sicher, dass Dienstfreistellung {parameter.MutterschutzTageNachGeburt} Tage ({(decimal)parameter.MutterschutzTageNachGeburt / 7:n2} Wochen) nach Geburt enden soll? Sollte Mutterschutz nach Geburt normalerweise nicht {wochenMutterschutzNachGeburt} Wochen betragen? Wenn es passt - zB weil es sich um eine verlängerte Dienstfreistellung (zB gesundheitsbedingt wegen Kaiserschnitt) handelt, klicken Sie auf 'Nein'. Möchten Sie jetzt abbrechen?"))
                return;
            if (Message.YesNo($"Möchten Sie wirklich im Zeitraum von {parameter.DatumBeginn:d} bis {parameter.DatumEnde:d} bestehende Arbeitsvereinbarungen anpassen? Hinterlegter Urlaubsanspruch bleibt erhalten, aber keine Arbeitszeit (Wochenstunden / Fixe Monatsstunden). Alternativ können Sie auch einen Status für Mutterschutz (ähnlich wie Krank) hinterlegen. Dies wirkt sich auf (Kosten-)Auswertungen unterschiedlich aus."))
            {
                // Picks this employee's agreements that overlap the leave period. The four
                // boundary checks catch agreements starting inside it, ending inside it, or
                // enclosing its start or its end.
                List<BONormalstunden> mitNormalstd = Program.Stamm.Normalstunden.SelectE(this, true, true).Where(x => x.DatumStart.IsBetweenIE(parameter.DatumBeginn.Date, parameter.DatumEnde.Date) || x.DatumStop.IsBetweenEI(parameter.DatumBeginn.Date, parameter.DatumEnde.Date)
                    || parameter.DatumBeginn.Date.IsBetweenIE(x.DatumStart, x.DatumStop) || parameter.DatumEnde.Date.IsBetweenEI(x.DatumStart, x.DatumStop)).ToList();
                // Without any overlapping agreement there is nothing to adjust, so the assistant
                // stops.
                if (mitNormalstd.Count == 0)
                {
                    MessageBox.Show($"Es gibt während des Mutterschutzes keine Arbeitsvereinbarungen. Das ist seltsam. Aktion wird abgebrochen.");
                    return;
                }

                // Compares the days with holiday entitlement against the total leave length, which
                // is after + before + 1. For example, 56 + 56 + 1 = 113 days. Fewer entitled days,
                // or none at all, asks whether to cancel.
                var urlaubsTage = BONormalstunden.CountTageMitUrlaubsanspruch(this, parameter.DatumBeginn, parameter.DatumEnde);
                if (urlaubsTage == 0)
                {
                    if (Message.YesNo($"Es gibt im Zeitraum des Mutterschutzes ({parameter.DatumBeginn:d} - {parameter.DatumEnde:d}) keinen Urlaubsanspruch. Das ist seltsam. Möchten Sie jetzt abbrechen?"))
                        return;
                }
                else
                {
                    var tageMutterschutz = parameter.MutterschutzTageNachGeburt + parameter.MutterschutzTageVorGeburt + 1;
                    if (urlaubsTage < tageMutterschutz)
                    {
                        if (Message.YesNo($"Im Zeitraum des Mutterschutzes ({parameter.DatumBeginn:d} - {parameter.DatumEnde:d} = {tageMutterschutz} Tage) gibt es nur für {urlaubsTage} Tage einen Urlaubsanspruch. Das ist seltsam. Möchten Sie jetzt abbrechen?"))
                            return;
                    }

                }
                

                // Each overlapping agreement is cloned and clipped to its intersection with the
                // leave period. For example, an agreement running from entry to the supported
                // maximum becomes one covering exactly `DatumBeginn` to `DatumEnde`. The clone
                // keeps its holiday settings, has all hour values set to zero, and is saved over
                // the existing data.
                foreach (var normalstd in mitNormalstd)
                {
                    var normalstdNeu = (BONormalstunden)normalstd.Clone();
                    normalstdNeu.DatumStart = (new[] { normalstd.DatumStart, parameter.DatumBeginn }).Max();
                    normalstdNeu.DatumStop = (new[] { normalstd.DatumStop, parameter.DatumEnde }).Min();
                    // A start after the stop means the agreement does not actually intersect the
                    // period. The code aborts with an exception rather than saving an inverted
                    // range.
                    if (normalstdNeu.DatumStart > normalstdNeu.DatumStop)
                        throw new InvalidOperationException("Fehler beim Anpassen der Arbeitsvereinbarung für Mutterschutz. Zeitraum darf nicht negativ sein.");
                    normalstdNeu.Wochenstunden = 0;
                    normalstdNeu.WochenStundenKontrollzahl = 0;
                    normalstdNeu.MonatsStundenFix = 0;                    
                    normalstdNeu.Anmerkung = "Mutterschutz";
                    normalstdNeu.GUISaveOverridingExisting(false);
                }

                // If requested, the exit assistant overload runs with the end of maternity leave
                // as the exit date.
                if (parameter.AustrittNachMutterschutz)
                {
                    MitarbeiterAustritt(parameter.DatumEnde);
                }
            }
        }

        /// <summary>
        /// Shows the GDPR data report for this employee in a multiline text window owned by the
        /// main window.
        /// </summary>
        private void DsgvoAuskunft(object sender, EventArgs e)
        {
            Personaleinsatzplaner.Forms.TextMultiline.Show(Personaleinsatzplaner.Berechnungen.DSGVO_Auskunft_Mitarbeiter.GetAuskunft(this), "DSGVO Auskunft", "Gespeicherte Daten", true, Program.Hauptfenster);
        }

        /// <summary>
        /// Gives direct access to the cached agreement array without loading it. `NotMapped` keeps
        /// the property out of persistence, and `Browsable(false)` hides it from property grids.
        /// </summary>
        [Browsable(false)]
        [NotMapped]
        public BONormalstunden[] NormalStunden
        {
            get
            {
                return normalstunden;
            }
            set
            {
                normalstunden = value;
            }
        }

        /// <summary>
        /// Loads the agreement array through `UpdateNormalStundenListe` only when the cache is
        /// null. Later calls return the same array until the setter replaces it.
        /// </summary>
        public BONormalstunden[] GetNormalStunden(DatenZentrum datenZentrum)
        {
            if (normalstunden == null)
                UpdateNormalStundenListe(datenZentrum);
            return normalstunden; 
        }
        /// <summary>
        /// Returns the agreement that applies on today's date.
        /// </summary>
        [Browsable(false)]
        public BONormalstunden NormalStundenAktuell
        {
            get
            {
                return BONormalstunden.getAusMitarbeiterFuerDatum(this, DateTime.Now.Date);
            }
        }
        /// <summary>
        /// Returns the agreement that applies on the entry date.
        /// </summary>
        [Browsable(false)]
        public BONormalstunden NormalStundenAmEintrittstag
        {
            get
            {
                 return BONormalstunden.getAusMitarbeiterFuerDatum(this, this.Eintrittinfirma); 
            }
        }

        /// <summary>
        /// Returns the agreement with the latest start date among all of this employee's
        /// agreements, or null if there are none.
        /// </summary>
        [Browsable(false)]
        public BONormalstunden GetNormalStundeneintragHoechstesDatum(DatenZentrum dz)
        {
            return dz.Normalstunden.Values.Where(x => x.Mitarbeiter == this).OrderBy(x => x.DatumStart).LastOrDefault();
        }

        [Browsable(false)]
        public BOMitarbeiter Self
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Employees are stored in the data center's `Mitarbeiter` collection, which serves as this
        /// object's parent list.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Mitarbeiter;
        }
    }
}
