/*
 * Adds three things to the base record class: a permission gate on the selection menu, a fallback
 * that deactivates an entry when deleting it fails with an SQL error, and a 'Bezeichnung (ID)'
 * display text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Model-Klasse für die Model-Typen die im Menu => Stammdaten/Entwicklungswerkzeug/Zuschlaege/Einsatzkategorien/EinteilungKategorien/Dienstleistungskategorien/Urlaubsvertretung? verwendet werden
    /// </summary>
    public abstract class datenbankKlasse_Stammdaten1 : datenbankKlasse
    {
        /// <summary>
        /// Kontextmenü
        /// </summary>
        [Browsable(false)]
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                
                // Users without StammdatenAendern get an empty strip, so no actions appear at all.
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                    return base.GUIKontextmenueBeiAuswahl;
                else
                    return new ContextMenuStrip();
            }
        }

        /// <summary>
        /// Wird bei einer Lösch-Aktion aus dem Kontextmenü aufgerufen
        /// </summary>
        public override void GUILoeschen(object sender, EventArgs e)
        {
            try
            {
                // The base already handles SQL error 547 with a message, so only other SQL errors
                // reach this catch. Records with an Aktiv flag are then deactivated and saved as
                // changed; all others rethrow.
                base.GUILoeschen(sender, e);
            }
            catch (System.Data.SqlClient.SqlException)
            {
                if (this is IDatenfeldAktiv)
                {
                    MessageBox.Show("Löschen schlug fehl, da wohl andere Elemente auf diesen Eintrag verweisen. Eintrag wird auf inaktiv gesetzt.");
                    (this as IDatenfeldAktiv).Aktiv = false;
                    this.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    this.Speichern();
                }
                else
                    throw;
            }
        }

        public override string ToString()
        {
            IDatenfeldBezeichnung me = this as IDatenfeldBezeichnung;
            // Without a name the text is just ' (ID)', e.g. ' (7)'.
            return $"{me?.Bezeichnung ?? string.Empty} ({ID})";
        }
    }
}
