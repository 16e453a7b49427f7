/*
 * Opens a modal checkbox tree over Program.Stamm with the given objects pre-checked, and returns
 * the checked objects of type T as a set when the user confirms with OK, or null otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    public static class StammdatenAuswahlDialogGeneric<T>
        where T : datenbankKlasse
    {

        public static HashSet<T> ShowDialog(IEnumerable<T> objects,
                                                         string Ueberschrift,
                                                         string Beschreibung,
                                                         bool showcontrolbox = true)
        {



            StammdatenAuswahlDialog fw = new StammdatenAuswahlDialog();

            fw.controllStammdatenTree1.ShowCheckBoxes = true;
            fw.controllStammdatenTree1.Datasource = Program.Stamm;

            // The status entries are shown only if at least one passed object is a
            // BOEinteilungStatus.
            if (objects.OfType<BOEinteilungStatus>().Any())
            {
                fw.controllStammdatenTree1.ShowEinteilungStatuse = true;
            }


            // An empty sequence skips the refresh, pre-checking and selection, which also keeps
            // First() from throwing.
            if (objects.Any())
            {
                fw.controllStammdatenTree1.AnsichtUpdaten(true);
                fw.controllStammdatenTree1.setCheckedObjekte(objects);
                fw.controllStammdatenTree1.SelectNodeByObjekt(objects.First(), true);
            }



            fw.Text = Ueberschrift;
            fw.Kurzbeschreibung = Beschreibung;
            fw.ControlBox = showcontrolbox;
            if (fw.ShowDialog() == DialogResult.OK)
            {
                // Checked objects that are not a T are left out.
                return fw.controllStammdatenTree1.getCheckedObjekte().OfType<T>().ToHashSet();
            }
            else
            {
                // Null means the dialog was not confirmed; a confirmed dialog with nothing checked
                // gives an empty set instead.
                return null;
            }





        }
    }
}
