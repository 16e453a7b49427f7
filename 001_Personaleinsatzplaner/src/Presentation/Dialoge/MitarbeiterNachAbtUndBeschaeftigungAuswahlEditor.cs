/*
 * Defines five selection editors for BOMitarbeiter that differ only in which Show flags they set
 * on the ControllStammdatenTree returned by InitControl. All five set ShowFilialen,
 * ShowAbteilungen and ShowMitarbeiter. The others add further flags such as
 * ShowBeschaeftigungstypen, ShowFirmen, ShowDatums or ShowMitarbeiterInAbteilungRolle.
 */
using System.Windows.Forms.Design;

namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor : ObjektAuswahlEditor<BOMitarbeiter>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowFilialen = true, ShowAbteilungen = true, ShowMitarbeiter = true, ShowBeschaeftigungstypen = true };
        }
    }

    public class MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor : ObjektAuswahlEditor<BOMitarbeiter>
    {
        public override ControllStammdatenTree InitControl()
        {
            // Widest set here: besides ShowBeschaeftigungstypen and ShowFirmen it also enables
            // ShowStaatsbuergerschaften, ShowAufenthaltstitel, ShowAufenthaltsgenehmigungen,
            // ShowRegionen and ShowBenutzerGruppen.
            return new ControllStammdatenTree() { ShowFilialen = true, ShowAbteilungen = true, ShowMitarbeiter = true, ShowBeschaeftigungstypen = true, ShowFirmen = true, ShowStaatsbuergerschaften = true, ShowAufenthaltstitel = true
            , ShowAufenthaltsgenehmigungen = true, ShowRegionen = true, ShowBenutzerGruppen = true };
        }
    }
    
    public class MitarbeiterNachAbtUndBeschaeftigungUndFirmaUndBenutzertypUndRolleAuswahlEditor : ObjektAuswahlEditor<BOMitarbeiter>
    {
        public override ControllStammdatenTree InitControl()
        {
            // Shares ShowBenutzerGruppen with the editor above, but adds
            // ShowMitarbeiterInAbteilungRolle in place of ShowStaatsbuergerschaften,
            // ShowAufenthaltstitel, ShowAufenthaltsgenehmigungen and ShowRegionen.
            return new ControllStammdatenTree()
            {
                ShowFilialen = true, ShowAbteilungen = true, ShowMitarbeiter = true, ShowBeschaeftigungstypen = true,
                ShowFirmen = true, ShowMitarbeiterInAbteilungRolle = true, ShowBenutzerGruppen = true
            };
        }
    }

    public class MitarbeiterNachAbtUndBeschaeftigungUndFirmaUndUebertragDatumAuswahlEditor : ObjektAuswahlEditor<BOMitarbeiter>
    {
        public override ControllStammdatenTree InitControl()
        {
            // Same base set as the Beschaeftigung-plus-Firma editor, with ShowDatums added and no
            // group or role flags.
            return new ControllStammdatenTree() { ShowFilialen = true, ShowAbteilungen = true, ShowMitarbeiter = true, ShowBeschaeftigungstypen = true, ShowFirmen = true, ShowDatums = true };
        }
    }

    public class MitarbeiterNachAbtAuswahlEditor : ObjektAuswahlEditor<BOMitarbeiter>
    {
        public override ControllStammdatenTree InitControl()
        {
            // Narrowest variant, with no ShowBeschaeftigungstypen: only the three flags that every
            // editor in this file sets.
            return new ControllStammdatenTree() { ShowFilialen = true, ShowAbteilungen = true, ShowMitarbeiter = true};
        }
    }
}
