/*
 * Abstract base for every record the planner keeps in the database: it carries the numeric ID, a
 * sync status and a per-instance reference number, and sends ID checks, saving and deleting
 * through the container returned by GetGetParentListe. Context-menu handlers (new, edit, delete,
 * activate) check permissions and then open dialogs or call Speichern and Loeschen. Speichern
 * validates with isEigenschaftenKomplett and chooses insert or update from DatenbankStatus.
 * Permission checks return an empty string when the action is allowed and a reason text otherwise.
 * Reflection helpers copy property values between instances and into DataRows.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Tools.Reflections;
using static Personaleinsatzplaner.Forms.PropGridDatenklasse;
using Tools;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Jedes Ergebnis aus der Datenbank wird in einem Element dieser Liste gelegt. Kann im Datenbank Kontext verwendet werden.
    /// </summary>
    public abstract class datenbankKlasse : IComparable<datenbankKlasse>, IComparable, ICloneable, ISelfAsDK
    {
        /// <summary>
        /// Gruppenname wird bsp. im Fehlerfall verwendet um die DB-Klasse kurz, aber fast eindeutig zu identifizieren.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public abstract string GruppenName { get; }
        /// <summary>
        /// Returns the container that owns records of this type in the given DatenZentrum; the ID
        /// duplicate check, insert, update, delete and SQL export all go through it.
        /// </summary>
        public abstract IBOContainer GetGetParentListe(DatenZentrum datenZentrum);

        /// <summary>
        /// Das ist der Tabellen namen, das wird schon im MainForm definiert  (auch wenn es OOP nicht schön ist, ist OOP aber nicht zweckmäßig :) )
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public abstract string TabellenName { get; }

        /// <summary>
        /// True, wenn die Zuordnung zu Mitarbeiter oder Abteilung fehlt (etwa weil der Datensatz auf einen nicht mehr vorhandenen verweist).
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ZuordnungsfehlerGibtEs => (this is IDatenfeldMitarbeiter m && m.Mitarbeiter == null) || (this is IDatenfeldAbteilung a && a.Abteilung == null);

        /// <summary>
        /// Shared counter behind internalRefId: each new instance takes the next value, so unsaved
        /// objects that all have ID -1 still get distinct hash codes.
        /// </summary>
        private static int nextInternalRefID = 1;
        private int internalRefId;

        /// <summary>
        /// Zeigt wie diese Instanz mit der Datenbank synchronisiert ist.
        /// </summary>
        private Tools.Database.BOStatus datenbankStatus;

        /// <summary>
        /// Raw ID, where -1 marks a record that has not been inserted yet. Writing the field
        /// directly bypasses the checks in the ID setter, as CloneAndPrepareForCreateNewTemplate
        /// does.
        /// </summary>
        public int id;

        public datenbankKlasse()
        {
            // Post-increment: the first instance gets 1 and the counter moves on to 2.
            internalRefId = nextInternalRefID++;

            // Without a loaded Stamm the status starts as nichtSinnvoll and id keeps its default
            // of 0. With a Stamm, a new object is notSaved with ID -1, which Speichern turns into
            // an insert.
            if (Program.StammIsNull)
            {
                datenbankStatus = Tools.Database.BOStatus.nichtSinnvoll;
            }
            else
            {
                datenbankStatus = Tools.Database.BOStatus.notSaved;
                id = -1;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public datenbankKlasse SelfAsDK { get { return this; } }

        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("X Datenbankinfo X")]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Editor(typeof(Tools.UITypeEditors.DBStatusEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public Tools.Database.BOStatus DatenbankStatus
        {
            get
            {
                // Reading a nichtSinnvoll status while a Stamm is loaded throws, so that value is
                // only usable when no Stamm exists.
                if (!Program.StammIsNull && datenbankStatus == Tools.Database.BOStatus.nichtSinnvoll) throw new Exception("Windows client sollte bei neuen Objekten status immer auf created setzen");

                return datenbankStatus;
            }
            set { datenbankStatus = value; }
        }

        /// <summary>
        /// Allgemein können Objecte in Datenbank eingefügt, gelöscht oder modifiziert werden.
        /// Da bei der Reportgenerierung "Allgemein Durchschnittliche Einteilung Tag" der Ausdruck
        /// "Ich würde gerne eine Person wählen, die zum Wunschzeitpunkt auch Einteilbar ist" eingefügt wird, 
        /// der aber nur im Vorfeld auf einzelner Basis Dynamisch erstellt wird.
        /// Um dies Bereits im vorfeld zu sehen kann auf dieses Variable zurückgegriffen werden, diese muss dabei aber wahrscheinlich überschrieben werden
        /// => public override bool isManualyDeletable { get { return false } }
        /// </summary>
        virtual internal bool isManualyDeletable { get { return true; } }
        /// <summary>
        /// siehe comment von isManualyDeletable;
        /// Allerdings verhält sich dies wie bei Book: Man Kann das Book löschen, aber es kann nicht eingefügt werden es wird bei bedarf automatisch erstellt
        /// </summary>
        virtual internal bool isManualyInsertable { get { return true; } }
        /// <summary>
        /// siehe comment von isManualyDeletable;
        /// Allerdings verhält sich dies wie bei Book: Man kann das Object nicht bearbeiten es wird bei bedarf automatisch erstellt
        /// </summary>
        virtual internal bool isManualyEditable { get { return true; } }

        /// <summary>
        /// Kontextmenü
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // Each read builds a fresh strip. It starts from the no-selection menu, which may
                // hold a 'new' item, and then appends the actions for the selected item.
                ContextMenuStrip k = GUIKontextmenueOhneAuswahl;
                if (isManualyDeletable)
                {
                    if (string.IsNullOrEmpty(isBenutzerLoeschBerechtigt()))
                        k.Items.Add("Eintrag löschen", Properties.Resources.loeschen, GUILoeschen);
                }
                if (this.isManualyEditable && string.IsNullOrEmpty(isBenutzerLoeschBerechtigt()))
                    k.Items.Add("Eintrag bearbeiten", Properties.Resources.bearbeiten, GUIEditieren);


                // The activate/deactivate toggle appears only for types with an Aktiv flag, never
                // for BOFeiertag, and for BORegion even when it is not editable. Its text and icon
                // follow the current flag, e.g. Aktiv true shows 'Deaktivieren' with the delete
                // icon.
                if (this is IDatenfeldAktiv && !(this is BOFeiertag) && (this.isManualyEditable || this is BORegion))
                    if (string.IsNullOrEmpty(isBenutzerLoeschBerechtigt()))
                        k.Items.Add((this as IDatenfeldAktiv).Aktiv ? "Deaktivieren" : "Aktivieren", (this as IDatenfeldAktiv).Aktiv ? Properties.Resources.loeschen : Properties.Resources.hackerl, AktivStatusWechseln);

                // The SQL insert dump is offered only in development mode and only to super
                // administrators.
                if (Program.entwicklungsmodus && Program.BenutzerAktuell.IsSuperAdministrator)
                {
                    k.Items.Add("SQL-Insert Befehl", Properties.Resources.kopieren, SQLInsertBefehlAusgeben);
                }

                return k;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual ContextMenuStrip GUIKontextmenueOhneAuswahl
        {
            get
            {
                // Tag carries the owning object, so handlers can reach the record from the strip.
                ContextMenuStrip k = new ContextMenuStrip();
                k.Tag = this;

                // The 'new' entry needs the type to allow manual inserts and the save-permission
                // check to return no objection.
                if (isManualyInsertable && string.IsNullOrEmpty(isBenutzerZumSpeichernBerechtigt()))
                    k.Items.Add(GetGUIContextMenuItemNeuString(), Properties.Resources.neu, GUINeu);

                return k;
            }
        }

        /// <summary>
        /// E.g. a GruppenName of 'Filiale' gives 'Neuer Filiale Eintrag'.
        /// </summary>
        public string GetGUIContextMenuItemNeuString()
        {
            return "Neuer " + GruppenName + " Eintrag";
        }

        /// <summary>
        /// ID
        /// </summary>
        [System.ComponentModel.Category("X Datenbankinfo X")]
        [System.ComponentModel.ReadOnly(true)]
        public virtual int ID
        {
            get { return id; }
            // Which changes are accepted depends on the status. Saved objects take any value.
            // NotSaved objects need a value >= 0 that is not already in the container's cache:
            // going from -1 to 5 passes when no cached record has ID 5, while -3 or a taken 5
            // throws. NichtSinnvoll is allowed only without a Stamm, and every other status
            // throws. Assigning the current value does nothing.
            set
            {
                if (value != id)
                {
                    if (DatenbankStatus == Tools.Database.BOStatus.saved)
                    {
                        id = value;
                    }
                    else if (DatenbankStatus == Tools.Database.BOStatus.notSaved)
                    {
                        bool zielIdInZufulassigemBereich = value >= 0;
                        datenbankKlasse exist = GetGetParentListe(Program.Stamm).getCached(value);
                        if (zielIdInZufulassigemBereich && exist == null)
                        {
                            id = value;
                        }
                        else if (!zielIdInZufulassigemBereich)
                        {
                            throw new Exception("ID muss >= 0 sein.");
                        }
                        else if (exist != null)
                        {
                            throw new Exception("ID bereits vergeben an " + exist.ToString());
                        }
                    }
                    else if (DatenbankStatus == Tools.Database.BOStatus.nichtSinnvoll)
                    {
                        if (Program.StammIsNull /*nicht sinnvoll wird nur im windows client für den begriff "nicht gesetzt" bzw "noch nie" verwendet*/)
                            id = value;
                        else
                            throw new Exception("DatenbankStatus muss im windows client immer gesetzt werden. nur für entity framwork darf dieser Wert verwendet werden.");
                    }
                    else
                    {
                        throw new Exception("ID kann in diesem Modus nicht geändert werden! Versuchen Sie es mit dem Befehl 'ID ändern'");
                    }
                }
            }
        }

        virtual public void AktivStatusWechseln(object sender, EventArgs e)
        {
            // Without StammdatenAendern the toggle stops here. Otherwise it runs forced, and any
            // failure, including validation errors from Speichern, is shown in a message box
            // instead of propagating.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Aktivstatus umschalten"))
                return;

            try
            {
                AktivStatusWechseln(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehlgeschlagen!\nGrund:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Flips the Aktiv flag, marks the object geaendert and saves. If saving throws, the flag
        /// stays flipped in memory. force skips only the save-permission check, not validation. The
        /// instance must implement IDatenfeldAktiv.
        /// </summary>
        public void AktivStatusWechseln(bool force)
        {
            (this as IDatenfeldAktiv).Aktiv = !(this as IDatenfeldAktiv).Aktiv;
            DatenbankStatus = Tools.Database.BOStatus.geaendert;
            Speichern(force);
        }

        /// <summary>
        /// MemberwiseClone is shallow: referenced objects such as a linked employee are shared with
        /// the copy, while id, status and internalRefId are copied as values.
        /// </summary>
        virtual public object Clone() { return this.MemberwiseClone(); }

        /// <summary>
        /// Turns the copy into an insert template with status notSaved and id -1. Both are set
        /// directly, so the ID setter's checks do not run, and a later Speichern on the copy
        /// inserts a new row.
        /// </summary>
        virtual public datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            datenbankKlasse vorlage = (datenbankKlasse) Clone();
            vorlage.DatenbankStatus = Tools.Database.BOStatus.notSaved;
            vorlage.id = -1;
            return vorlage;
        }

        /// <summary>
        /// Orders by ID only, so unsaved objects (ID -1) sort before saved ones, whatever their
        /// table.
        /// </summary>
        virtual public int CompareTo(datenbankKlasse other)
        {
            return this.ID.CompareTo(other.ID);
        }

        public int CompareTo(object obj)
        {
            return ID.CompareTo(((datenbankKlasse)obj).ID);
        }

        public override bool Equals(object obj)
        {
            // Two records are equal when their ID and table match. For unsaved objects (ID -1),
            // their ToLongString texts must match as well, so two blank templates of one type
            // count as equal while two differently filled ones do not.
            datenbankKlasse dk = obj as datenbankKlasse;
            if (dk != null)
            {
                if (this.ID != dk.ID)
                    return false;
                else if (this.TabellenName != dk.TabellenName)
                    return false;
                else if ((this.ID == -1) && (this.ToLongString() != dk.ToLongString()))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The table name's hash is scaled by 100000 and then the ID is added, or internalRefId for
        /// unsaved objects. In C#'s default unchecked context the multiplication wraps instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ID == -1)
                return (this.TabellenName.GetHashCode() * 100000) + internalRefId;
            else
                return (this.TabellenName.GetHashCode() * 100000) + this.ID;
        }

        virtual public void GUIEditieren(object sender, EventArgs e)
        {
            ShowDialog(Rueckgabemodus.SpeichernUndOriginalAusgeben, this);
        }

        virtual public datenbankKlasse GUIEditierenMitRueckgabe(object sender, EventArgs e)
        {
            return ShowDialog(Rueckgabemodus.SpeichernUndOriginalAusgeben, this);
        }

        public virtual void GUILoeschen(object sender, EventArgs e)
        {
            // Deletion runs unforced after the user confirms, so Loeschen still applies the
            // delete-permission check.
            if (DialogResult.Yes == MessageBox.Show("Wollen Sie folgenden Eintrag wirklich löschen?\n\n" + ToStringUserReadable(), "Löschen bestätigen", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                try
                {
                    this.Loeschen(false);
                }
                catch (SqlException exSql)
                {
                    // SQL Server error 547 is a constraint conflict and is reported as the entry
                    // still being referenced. Every other SQL error is rethrown to the caller.
                    if (exSql.Number == 547)
                    { //element wird noch von anderen gebraucht
                        MessageBox.Show("Element wird noch von anderen Elementen benötigt.\n\n" + exSql.Message, "Löschen nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                        throw;
                }
            }
        }


        /// <summary>
        /// Methode die vor der Son. Eingabe aufgerufen wird. Meist um bestimmte Standard Felder auf TRUE zu inizialisieren
        /// </summary>
        public virtual void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Defaults are applied only to the example element of a container (new records are
            // cloned from it), so loaded or copied data is never overwritten.
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved) return;

            if (this is IDatenfeldAktiv)
                (this as IDatenfeldAktiv).Aktiv = true;
        }

        virtual public void GUINeu(object sender, EventArgs e)
        {
            GUINeuMitRueckgabewert(sender, e);
        }

        /// <summary>
        /// The template source is chosen in this order: a menu item whose Tag is exactly this type,
        /// then a sender of exactly this type, else this object. Subtypes do not match, because
        /// GetType is compared for equality. The copy, not the source, goes to the dialog.
        /// </summary>
        virtual public object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            datenbankKlasse vorlage;
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if ((mnu != null) && (mnu.Tag != null) && (mnu.Tag.GetType() == this.GetType()))
            {
                vorlage = ((datenbankKlasse)mnu.Tag).CloneAndPrepareForCreateNewTemplate();
            }
            else if ((sender != null) && (sender.GetType() == this.GetType()))
            {
                vorlage = ((datenbankKlasse)sender).CloneAndPrepareForCreateNewTemplate();
            }
            else
                vorlage = this.CloneAndPrepareForCreateNewTemplate();

            return ShowDialog(Rueckgabemodus.SpeichernUndOriginalAusgeben, vorlage);
        }

        public string isEigenschaftenKomplett()
        {
            // Overload that uses the global Stamm and allows database lookups; the base check
            // ignores both arguments.
            return isEigenschaftenKomplett(true, Program.Stamm);
        }

        /// <summary>
        /// Test ob die Eigeschaften dieser Klasse zum Speichern in DB komplett sind.
        /// Objektreferenzen müssen dabei nach FremdID gesetzt sein.
        /// </summary>
        /// <returns></returns>
        public virtual string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // The base check is annotation validation only; overrides receive the flag and
            // DatenZentrum for any further checks.
            return ValidatePropertiesByAnnotations(this);
        }

        /// <summary>
        /// Prüft properties auf "Required" und "MinLenght" und "MaxLenght" Annotations
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ValidatePropertiesByAnnotations(object o)
        {
            var ctx = new ValidationContext(o);
            var results = new List<ValidationResult>();
            // Passing true validates all properties, so range and length attributes count as well
            // as Required. An empty result means valid. Each failure adds one line of the form
            // 'display name: message', e.g. a Required name left empty yields one such line.
            bool valid = Validator.TryValidateObject(o, ctx, results, true);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!valid)
            {
                foreach (ValidationResult result in results)
                {
                    // The display name is taken from the first property named in each result.
                    string name = GetPropertyDisplayName.GetNiceDisplayName(o.GetType().GetProperty(result.MemberNames.First()));
                    sb.AppendLine(name + ": " + result.ErrorMessage);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Copies the writable public properties of _type from _source to _target, then repeats for
        /// each base type. Both objects are marked saved during the copy, so the ID setter takes
        /// the source ID without the duplicate check. Afterwards the source gets its own status
        /// back and the target takes the source's original status. With tollerant, differing
        /// runtime types are allowed and failing properties are skipped.
        /// </summary>
        public static void KlassenDatenUeberspielen(datenbankKlasse _source, datenbankKlasse _target, Type _type, bool tollerant)
        {
            Tools.Database.BOStatus sourceStatus = _source.DatenbankStatus;
            if (_source.DatenbankStatus != Tools.Database.BOStatus.saved)
                _source.DatenbankStatus = Tools.Database.BOStatus.saved;

            _target.DatenbankStatus = Tools.Database.BOStatus.saved;
            Type sourceRealType = _source.GetType();
            Type targetRealType = _target.GetType();
            if (sourceRealType != targetRealType && !tollerant)
            {
                throw new Exception("ungleiche Typen können keine Daten austauschen");
            }

            foreach (System.Reflection.PropertyInfo propertyInfo in _type.GetProperties())
            {
                try
                {
                    if (propertyInfo.CanWrite)
                    {
                        // Properties marked EntityFrameworkPropOnly are copied only when one of
                        // the two statuses reads nichtSinnvoll.
                        if ((System.Attribute.GetCustomAttribute(propertyInfo, typeof(EntityFrameworkPropOnly)) as EntityFrameworkPropOnly) == null || _source.DatenbankStatus == Tools.Database.BOStatus.nichtSinnvoll || _target.DatenbankStatus == Tools.Database.BOStatus.nichtSinnvoll)
                        {
                            if (propertyInfo.GetValue(_source, null) != null)
                                propertyInfo.SetValue(_target, propertyInfo.GetValue(_source, null), null);
                            else
                                propertyInfo.SetValue(_target, null, null);
                        }
                    }
                }
                catch (Exception)
                {
                    // Only a tollerant copy swallows a property failure and moves on to the next
                    // property.
                    if (!tollerant) throw;
                }
            }

            if (_source.DatenbankStatus != sourceStatus)
                _source.DatenbankStatus = sourceStatus;

            _target.DatenbankStatus = sourceStatus;
            // Walks up the hierarchy; the chain ends at object, whose BaseType is null.
            if (_type.BaseType != null)
                KlassenDatenUeberspielen(_source, _target, _type.BaseType, tollerant);
        }

        /// <summary>
        /// Checks the database first: if the row is already gone, it tells the user and returns.
        /// Otherwise a forced call deletes directly, and an unforced call deletes only when there
        /// is no permission objection and returns silently if there is one.
        /// </summary>
        public virtual void Loeschen(bool _force)
        {
            if (GetGetParentListe(Program.Stamm).getFromDB(this.ID,false) == null)
            {
                MessageBox.Show(String.Format("Der Eintrag {0} konnte nicht gelöscht werden, da er scheinbar schon zuvor gelöscht wurde. Arbeiten gerade mehrere Personen am selben Plan?", this.ToStringUserReadable()), "Wurde schon gelöscht", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (_force || string.IsNullOrEmpty(isBenutzerLoeschBerechtigt()))
                GetGetParentListe(Program.Stamm).RemoveInklInDBLoeschen(this);
        }

        /// <summary>
        /// Returns an empty string when deletion is allowed, else the reason. Scheduling and
        /// time-comparison records are judged by BerechtigungsCheck from their employee, date,
        /// status and branch. All other types need StammdatenAendern.
        /// </summary>
        public string isBenutzerLoeschBerechtigt()
        {
            if (this is BOEinteilungMitarbeiterStunde ||
                this is BOEinteilungMitarbeiterTag ||
                this is BOEinteilungMitarbeiterAufgabe ||
                this is BOEinteilungMitarbeiterBeschreibung ||
                this is ZeitvergleichAbgeschlossen
                )
            {
                BOMitarbeiter m = ((IDatenfeldMitarbeiter)this).Mitarbeiter;
                DateTime d = ((IDatenfeldDatum)this).Datum;
                IDatenfeldStatus status = this as IDatenfeldStatus;
                IDatenfeldFiliale filiale = this as IDatenfeldFiliale;
                IDatenfeldAbteilung abteilung = this as IDatenfeldAbteilung;
                // The branch comes from the record's own Filiale, else from its Abteilung's
                // Filiale; without either interface it stays null.
                BOFiliale f = filiale?.Filiale ?? abteilung?.Abteilung.Filiale;

                return new BerechtigungsCheck(m, d, status?.Status, f, false).isBerechtigtEinwand();
            }
            else
                return Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) ? "" : Berechtigungstypen.StammdatenAendern.GetFullErrorMessage("Löschen von " + GetGetParentListe(Program.Stamm).ContainerName);
        }

        //erzeugt einen Select Befehl
        public string SelectSqlCommand(string _where)
        {
            // The where text is appended verbatim, and null or empty gives no Where clause. E.g.
            // 'ID = 5' produces 'Select * From <TabellenName> Where ID = 5'.
            string cmd = "Select * From " + this.TabellenName;
            if (!string.IsNullOrEmpty(_where))
                cmd += " Where " + _where;
            return cmd;
        }

        /// <summary>
        /// Über Reflection mittels der Eigenschaft zu erachtete Werte von _sender auslesen und in die Zielzeile schreiben. So lassen sich alle Kindersklasse von Datenbankklasse in ein DataSet kippen.
        /// </summary>
        /// <param name="_sender"></param>
        /// <param name="_eigenschaft"></param>
        /// <param name="_zielZeile"></param>
        public void SetCellByReflection(object _sender, string _eigenschaft, DataRow _zielZeile)
        {
            //wert der Eigenschaft ermitteln
            System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(_eigenschaft);
            // The property is looked up on this object's type but read from _sender, so _sender
            // must be of a compatible type. A name that matches no property leaves pinfo null and
            // the call fails.
            object pinfoval = pinfo.GetValue(_sender, null);

            //wert zuweisen
            if (pinfoval == null)
                _zielZeile[_eigenschaft] = DBNull.Value;
            else if (_zielZeile.Table.Columns[_eigenschaft].DataType == pinfo.PropertyType) _zielZeile[_eigenschaft] = pinfoval;
            else
            {
                //TypeConverter kurz finden
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(pinfo.PropertyType);
                if (converter == null) throw new Exception("Es fehlt ein TypeConverter für " + _eigenschaft);

                // Values are written in this order: null becomes DBNull, and a value whose type
                // matches the column is assigned as is. Otherwise the property type's
                // TypeConverter must convert to the column type, e.g. a bool into a string column
                // becomes 'True'; if it cannot, the call throws.
                if (converter.CanConvertTo(_zielZeile.Table.Columns[_eigenschaft].DataType))
                {
                    var val = converter.ConvertTo(pinfoval, _zielZeile.Table.Columns[_eigenschaft].DataType);
                    _zielZeile[_eigenschaft] = val;
                }else
                    throw new Exception(String.Format("Es wurde kein passender (gesucht: {0}) TypeConverter gefunden für {1}", pinfoval.GetType(), _eigenschaft));
            }
        }

        /// <summary>
        /// Objekt in Datenbank Speichern
        /// </summary>
        virtual public void Speichern(object sender, EventArgs e)
        {
            Speichern();
        }

        /// <summary>
        /// Every Speichern overload ends in Speichern(bool, DatenZentrum); this one is unforced and
        /// uses the global Stamm.
        /// </summary>
        public void Speichern()
        {
            Speichern(false);
        }

        internal void Speichern(bool _force)
        {
            Speichern(_force, Program.Stamm);
        }

        /// <summary>
        /// Validation runs first and throws even for forced saves; force then skips the permission
        /// check. The status decides the action: ganzNeu is rejected as temporary, notSaved is
        /// inserted through the container, and every other status, including saved, is sent as an
        /// update.
        /// </summary>
        internal void Speichern(bool _force, DatenZentrum dz)
        {
            //prüfe ob eigenschaften komplett sind
            string eigenschaftenInorrekt = isEigenschaftenKomplett(true, dz);
            if (!string.IsNullOrEmpty(eigenschaftenInorrekt))
                throw new Exception($"{ToStringUserReadable()}\n\n{eigenschaftenInorrekt}\n\nObjekt kann so nicht gespeichert werden. Überprüfen Sie ob alle Felder richtig ausgefüllt sind!");

            //bin ich speichernberechtigt?
            string notAllowed = _force ? "" : isBenutzerZumSpeichernBerechtigt();
            if (_force || string.IsNullOrEmpty(notAllowed))
            {
                switch (DatenbankStatus)
                {
                    case Tools.Database.BOStatus.ganzNeu:
                        {
                            throw new Exception($"{this} ist ein temporäres Objekt und kann nicht gespeichert werden");
                        }
                    case Tools.Database.BOStatus.notSaved:
                        {
                            GetGetParentListe(dz).AddInklInDBNeuAnlegen(this);
                            break;
                        }
                    default:
                        {
                            GetGetParentListe(dz).InDBUpdaten(this);
                            break;
                        }
                }
            }
            else
                throw new InvalidOperationException($"Dem Benutzer '{Program.BenutzerAktuell?.Mitarbeiter.Bezeichnung}' fehlen Berechtigungen um Objekte vom Typ {GruppenName} zu speichern. {notAllowed}");
        }

        //prüft ob der benutzer eingaben bei diesem Objekt machen darf
        public string isBenutzerZumSpeichernBerechtigt()
        {
            // Same contract as the delete check, where an empty string means allowed. Sessions are
            // always allowed, and scheduling and time records go through BerechtigungsCheck.
            // Carry-over records need DarfMonatuebertragen, and everything else needs
            // StammdatenAendern.
            if (this is BOSitzung)
                return "";
            else if (this is BOEinteilungMitarbeiterStunde ||
                this is BOEinteilungMitarbeiterTag ||
                this is BOEinteilungMitarbeiterAufgabe ||
                this is BOZeitstempel ||
                this is BOZeitaufzeichnung ||
                this is BOEinteilungMitarbeiterBeschreibung ||
                this is ZeitvergleichAbgeschlossen)
            {
                IDatenfeldMitarbeiter datenfeldMitarbeiter = (IDatenfeldMitarbeiter)this;
                BOMitarbeiter m = datenfeldMitarbeiter.Mitarbeiter;
                DateTime d = ((IDatenfeldDatum)datenfeldMitarbeiter).Datum;
                IDatenfeldFiliale filiale = this as IDatenfeldFiliale;
                IDatenfeldAbteilung abteilung = this as IDatenfeldAbteilung;
                IDatenfeldStatus status = this as IDatenfeldStatus;
                // Unlike the delete check, the branch falls back one step further, to the
                // employee's department's branch, when the record has neither its own Filiale nor
                // an Abteilung.
                BOFiliale f = filiale?.Filiale ?? abteilung?.Abteilung.Filiale ?? datenfeldMitarbeiter.Mitarbeiter.Abteilung.Filiale;

                return new BerechtigungsCheck(m, d, status?.Status, f, false).isBerechtigtEinwand();
            }else if(this is BOUebertrag ||
                this is BOUebertragKorrektur)
            {
                return Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen) ? "" : Berechtigungstypen.DarfMonatuebertragen.GetFullErrorMessage("Speichern von " + GetGetParentListe(Program.Stamm).ContainerName);
            }
            else
                return Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) ? "" : Berechtigungstypen.StammdatenAendern.GetFullErrorMessage("Speichern von " + GetGetParentListe(Program.Stamm).ContainerName);
        }

        /// <summary>
        /// SQL-Insert Befehl für dieses Objekt ausgeben
        /// </summary>
        public void SQLInsertBefehlAusgeben(object sender, EventArgs e)
        {
            // Shows the container's insert statement for this object in a multiline text window
            // owned by the main form.
            TextMultiline.Show(GetGetParentListe(Program.Stamm).getInsertCommand(this), "SQL-Insert: " + ToStringUserReadable(), "So können Daten manuel in DB eingespielt werden", false, Program.Hauptfenster);
        }

        /// <summary>
        /// Wandel ein Object mit Hilfe von Reflections in einen String um (zum debuggen nützlich).
        /// </summary>
        /// <returns></returns>
        public string ToLongString()
        {
            try
            {
                //lese alle lessbare felder aus die keine Datumsstring, ICollections oder Objecte sind (da werden viel zu viele Daten gelessen)
                var propertiesSorted = Tools.Reflections.ReadProperties.GetInstancePublicPropertyValueInfosSorted(this, dontDitIValue: true, dontDitListsValues: true, dontDitDatesValues: true, dontDitComplexObjectsValues: true);

                //erstelle für jedes Propertie ein String "Bezeichnung: Wert/Value"
                string[] strings = propertiesSorted.Select(x => x.Key + ": " + x.Value).ToArray();
                //gebe alles zurück
                return string.Join("; ", strings);
            }catch(Exception ex)
            {
                // A reflection failure becomes 'Fehler: ' plus the message rather than an
                // exception, so callers such as Equals always receive a string.
                return "Fehler: " + ex.Message;
            }
        }

        /// <summary>
        /// Plain ID text, e.g. '42', or '-1' for an unsaved object.
        /// </summary>
        override public string ToString()
        {
            return ID.ToString();
        }

        /// <summary>
        /// Wandel ein Object möglichst Anwender freundlich in einen String um
        /// </summary>
        /// <returns></returns>
        virtual public string ToStringUserReadable()
        {
            // Named records read 'Bezeichnung (ID)', e.g. 'Lager (7)'; all others fall back to the
            // property dump of ToLongString.
            if (this is IDatenfeldBezeichnung)
            {
                return $"{((IDatenfeldBezeichnung)this).Bezeichnung} ({ID})";
            }
            return this.ToLongString();
        }

        /// <summary>
        /// Überschreibt die Felder des Objektinstanz mit denen anderen Instanz
        /// </summary>
        /// <param name="_source"></param>
        /// <param name="tollerant"></param>
        public virtual void UebernehmenVon(datenbankKlasse _source, bool tollerant)
        {
            // Copies along this object's runtime type and its base types. The target first takes
            // the source's status; anything other than notSaved is then marked geaendert, so the
            // next Speichern updates the row instead of inserting one.
            KlassenDatenUeberspielen(_source, this, this.GetType(), tollerant);

            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
                DatenbankStatus = Tools.Database.BOStatus.geaendert;
        }

        /// <summary>
        /// schreibt die Inhalte aus diese Object in ein DataRow
        /// </summary>
        /// <param name="_datarow"></param>
        public void UpdateDatensatzZeile(DataRow _datarow)
        {
            // Every column name in the row's table must name a public property of this object;
            // each value is converted as SetCellByReflection describes.
            for (int i = 0; i < _datarow.Table.Columns.Count; i++)
            {
                this.SetCellByReflection(this, _datarow.Table.Columns[i].ColumnName, _datarow);
            }
        }
    }
}
