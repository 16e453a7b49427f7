/*
 * Holds a read-only record of the database and master-data version numbers, the version date, an
 * update-in-progress flag, a hidden update path and one consent flag. The generic editing routes
 * are overridden. Editing and deleting only show a message box, and creating a new entry throws.
 * As a result, these methods never change, remove or add the record.
 */
using System.ComponentModel;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using System;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    [BeiProgrammstartLaden]
    public class BODBVersion : datenbankKlasse
    {
        [ReadOnly(true)]
        public int DatenbankVersion { get; set; }

        [ReadOnly(true)]
        public DateTime DatenbankVersionDatum { get; set; }

        [ReadOnly(true)]
        public int StammdatenVersion { get; set; }

        /// <summary>
        /// Unlike the other visible properties, this one has no ReadOnly attribute, so it is the
        /// only value here that the property grid lets the user change.
        /// </summary>
        [ReadOnly(true)]
        [Description("Ellemex 2020 basiert auf neuem .net Framework. Dieses " +
                     "ist mit veralteten Betriebssystem " +
                     "(zB Windows XP und Windows Vista) nicht mehr kompatibel. " +
                     "Sind Sie bereit für die Umstellung?")]
        [DisplayName("Bereit für Ellemex 2020")]
        [Category("Sicherheit")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool UpdateAufEllemex2020Erlauben { get; set; }

        [Browsable(false)]
        public string OnlineUpdatePfad { get; set; }

        public override string GruppenName => "Datenbankversion";

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.DBVersion;
        }

        [Browsable(false)]
        public BODBVersion Self => this;

        public override string TabellenName => "tbl_system_Version";

        [ReadOnly(true)]
        public bool WirdGeradeUpgedatet { get; set; }

        public override void GUIEditieren(object sender, EventArgs e)
        {
            MessageBox.Show("Kann nicht editiert werden");
        }

        public override void GUILoeschen(object sender, EventArgs e)
        {
            MessageBox.Show("Kann nicht gelöscht werden");
        }

        /// <summary>
        /// Throws instead of returning an object, so a caller that expects a new entry gets an
        /// exception rather than null.
        /// </summary>
        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            throw new Exception("Kann keine neuen Einträge dieser Art anlegen");
        }

        /// <summary>
        /// Even a forced delete is refused: the flag is ignored and the base delete is never
        /// called.
        /// </summary>
        public override void Loeschen(bool _force)
        {
            MessageBox.Show("Kann nicht gelöscht werden");
        }
    }
}
