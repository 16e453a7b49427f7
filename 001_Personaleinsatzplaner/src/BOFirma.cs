/*
 * Describes a managed company: name fields, online URLs, an editable ID, and a derived count of
 * active employees. Validation checks the privacy URL scheme before delegating to the base class.
 * Users allowed to change master data get an "ID ändern" menu entry that runs IDAendern. IDAendern
 * clones the company under a new ID, repoints employees and branches, and deletes the old row
 * inside one transaction. GUIErstelleStandardwerte seeds one default company. The nested
 * parameterNeueID refuses IDs that are already taken and names the next free one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Parameter;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary> /// Diese Klasse definiert ein von uns zu verwaltendes Unternehmen. (zB Modehaus Müller) /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOFirma>))]
    [Category("Was")]
    [DisplayName("Firma")]
    [DefaultProperty(nameof(Bezeichnung))]
    [BeiProgrammstartLaden]
    public class BOFirma : datenbankKlasse_Stammdaten1, Interface.IIDAenderbar, Interface.IStammdatenEintragPflicht, Interface.IDatenfeldBezeichnung, Interface.IDatenfeldAktiv
    {
        /// <summary> /// Gibt an ob der Eintrag bei Auflistungen standardmäßig angezeigt wird. /// </summary>
        [Category("Eigenschaften")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        /// <summary>
        /// The description promises a unique name, but only the length of 30 is enforced by this
        /// attribute.
        /// </summary>
        [Category("Eigenschaften")]
        [Description("Eindeutige Geschäfts-Bezeichnung (max. 30 Zeichen)")]
        [StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Gibt zB "Modehaus Müller" wieder
        /// </summary>
        [Category("Online")]
        [Description("Geben Sie hier den Namen ein, unter dem Sie Ihre Kunden kennen. zB 'Modehaus Müller'")]
        [DisplayName("Geschäftsbezeichnung")]
        public string Firmenname { get; set; }
        [Category("Online")]
        [Description("Geben Sie hier die Webadresse zu Ihren Datenschutzerklärung, beginnend mit 'https://' an. Inkludieren Sie in Ihrer Datenschutzerklärung bei Bedarf Ihren Ellemex Hoster als Subunternehmen/Auftragsverarbeiter.")]
        [DisplayName("Datenschutz Url")]
        public string UrlDatenschutz { get; set; }
        [Category("Online")]
        [Description("Geben Sie hier die Webadresse zu Ihrem Impressum, beginnend mit 'https://' an")]
        [DisplayName("Impressum Url")]
        public string UrlImpressum { get; set; }
        [Category("Online")]
        [Description("Geben Sie hier die Webadresse zu Ihrem Firmenlogo, beginnend mit 'https://' an.")]
        [DisplayName("Logo")]
        public string UrlLogo { get; set; }
        [Category("Online")]
        [Description("Geben Sie hier die Webadresse zu Ihrer Homepage, beginnend mit 'https://' an.")]
        [DisplayName("Homepage")]
        public string UrlHomepage { get; set; }

        /// <summary>
        /// Overridden only so the ID shows as editable in the property grid. Reading and writing go
        /// straight to the base implementation.
        /// </summary>
        [Category("Basisinformation")]
        [DisplayName("ID")]
        [Description("Eindeutige ID. Soll nach Möglichkeit ident sein mit Ihrer Warenwirtschaft / Lohnverrechnung etc.")]
        [ReadOnly(false)]
        public override int ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }

        [Category("Mapping")]
        [Description("Geben Sie hier die Mandant-ID ein, die Sie bei Ihrem Lohnbüro haben. zB bei SK-Office")]
        [DisplayName("Lohnbüro Mandant-ID")]
        [NotMapped]
        public string LohnbueroMandantId { get; set; }

        [Category("Auswertung")]
        [Description("Anzahl an derzeit aktivierten Mitarbeitern (unabhängig davon ob es aktuell eine Arbeitsvereinbarung gibt, oder nicht)")]
        [DisplayName("Mitarbeiter Anzahl")]
        public int MitarbeiterAnzahl
        {
            get
            {
                // Counts over Program.Stamm, not a passed DatenZentrum, and matches the company by
                // ID rather than by reference. An employee is counted only if Aktiv is set,
                // whether or not an agreement exists.
                return Program.Stamm.Mitarbeiter.Values.Count(x => x.Aktiv && x.Firma.ID == ID);
            }
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            if (!string.IsNullOrEmpty(UrlDatenschutz) && !UrlDatenschutz.ToLower().StartsWith("https://"))
            {
                return "Die Datenschutz Url muss mit https:// beginnen.";
            }
            return base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
        }

        public override string GruppenName
        {
            get
            {
                return "Firmen";
            }
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip tempReturn;
                // Without the StammdatenAendern right the user gets an empty menu. With it, the
                // base menu is extended by the ID change entry.
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    tempReturn = base.GUIKontextmenueBeiAuswahl;
                    if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                    {
                        // Wires the menu item to IDAendern, which runs against this instance.
                        tempReturn.Items.Add("ID ändern", Properties.Resources.bearbeiten, this.IDAendern);
                    }
                }
                else tempReturn = new ContextMenuStrip();

                return tempReturn;
            }
        }
        /// <inheritdoc />
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            // Ties the class to the Firmen container of the given data centre. ID lookups and
            // template cloning rely on this.
            return datenZentrum.Firmen;
        }

        [Browsable(false)]
        public BOFirma Self
        {
            get
            {
                return this;
            }
        }

        /// <inheritdoc />
        public override string TabellenName
        {
            get
            {
                return "tbl_Firma";
            }
        }

        /// <summary>
        /// The free-ID search starts at 1. The single company is created active and inserted into
        /// both the cache and the database in one call.
        /// </summary>
        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum,
            SMTPMailZugangsdaten mailInfo)
        {
            // Branches and employees take the first company as their default.
            datenZentrum.Firmen.AddRangeInklInDBNeuAnlegen(new List<BOFirma>
            {
                new BOFirma { ID = datenZentrum.Firmen.GetNextFreieIDInCache(1), Bezeichnung = "Firma", Firmenname = "Firma", Aktiv = true }
            });
        }
        /// <inheritdoc />
        public override string ToStringUserReadable() { return string.Format("{0} ({1})", Bezeichnung, ID); }

        public void IDAendern(object sender, EventArgs e)
        {
            var parameter = new ParameterNeueID<BOFirma>();
            object value1;
            // The dialog writes the chosen ID into parameter. A null return ends the method before
            // anything is copied or saved.
            value1 = Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(parameter, "Neue ID", "Geben Sie die neue ID ein");
            if (value1 == null) return;

            // The clone carries all fields of this company. Marking it notSaved makes the
            // following add insert it as a new row under the dialog's ID.
            BOFirma neueFirma = (BOFirma)base.Clone();
            neueFirma.DatenbankStatus = BOStatus.notSaved;
            neueFirma.ID = parameter.NeueID;
            // Both companies are enlisted in one scope with a timeout of 3600 and CriticalChange
            // set. If any step throws before Complete, the scope is disposed uncompleted. The new
            // row is inserted first and the old one deleted last, so employees and branches are
            // moved to an existing company before their old one disappears.
            using (var ts = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600),
                    new System.Collections.Generic.List<BOFirma>() { this, neueFirma })
            {
                CriticalChange = true,
            })
            {
                Program.Stamm.Firmen.AddInklInDBNeuAnlegen(neueFirma);
                // Matches by reference to this instance. ToList fixes the set before the loop
                // changes Firma, which would otherwise drop items from a lazily re-evaluated
                // query.
                List<BOMitarbeiter> liste = Program.Stamm.Mitarbeiter.Values.Where(x => x.Firma == this).ToList();
                foreach (BOMitarbeiter mitarbeiter in liste)
                {
                    mitarbeiter.Firma = neueFirma;
                    mitarbeiter.DatenbankStatus = BOStatus.geaendert;
                }
                // Marking each employee geaendert before the batch update tells the container that
                // these rows need saving.
                Program.Stamm.Mitarbeiter.InDBUpdaten(liste);
                List<BOFiliale> listeFilialen = Program.Stamm.Filialen.Values.Where(x => x.Firma == this).ToList();
                foreach (BOFiliale filiale in listeFilialen)
                {
                    filiale.Firma = neueFirma;
                    filiale.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Filialen.InDBUpdaten(listeFilialen);
                // Runs only after both reference lists are saved, so nothing still points at the
                // removed company in the cache.
                Program.Stamm.Firmen.RemoveInklInDBLoeschen(this);
                ts.Complete();
            }
        }

        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            BOFirma templateClone = (BOFirma)base.CloneAndPrepareForCreateNewTemplate();
            // The search starts at 1 with no excluded IDs, so the template gets the lowest ID that
            // is free in the cache.
            templateClone.ID = GetGetParentListe(Program.Stamm).GetNextFreieIDInCache(1, Enumerable.Empty<int>());
            return templateClone;
        }

        public class parameterNeueID
        {
            private int neueID;

            public int NeueID
            {
                get
                {
                    return neueID;
                }
                set
                {
                    // The Firmen indexer returns null for an unused ID, so a free value is stored
                    // silently.
                    if (Program.Stamm.Firmen[value] == null)
                    {
                        neueID = value;
                    }
                    else
                    {
                        // Example: with IDs 1, 2 and 3 taken, entering 2 steps through 2 and 3 and
                        // stops at 4. The message names the owner of 2 and suggests 4, and neueID
                        // keeps its old value.
                        int freieId = value;
                        while (Program.Stamm.Firmen[freieId] != null)
                        {
                            freieId++;
                        }
                        throw new Exception($"Die ID {value} gehört {Program.Stamm.Firmen[value].ToStringUserReadable()}. " +
                            $"Die nächste freie ID ist: {freieId}");
                    }
                }
            }

        }
    }
}
