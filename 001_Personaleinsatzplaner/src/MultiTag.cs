/*
 * Collects the business objects shown in one DataGridView cell and attaches them to the cell
 * through its Tag. Each static Set overload reuses an existing MultiTag on the cell or replaces
 * any other Tag with a new one, then appends the object to the matching list. The hour and day
 * assignment overloads also add a warning to the cell's ErrorText when more than one assignment is
 * present. GuiSelectElementToEdit reads the editable lists back and, when several objects share
 * the cell, asks the user to pick one.
 */
using Cliver;
using System;
using System.Collections.Generic;
using System.Linq;
using Warning = System.String;

namespace Personaleinsatzplaner
{
    public class MultiTag
    {
        public List<BOEinteilungMitarbeiterStunde> StundenEinteilungen { get; set; }

        public List<BOEinteilungMitarbeiterTag> TagEinteilungen { get; set; }

        public List<BOZeitaufzeichnung> Anwesenheitszeit { get; set; }

        public List<BOZeitstempel> Zeitstempel { get; set; }

        public List<BOKundenTerminBuchung> KundenTerminBuchung { get; set; }


        /// <summary>
        /// Appended to a cell at most once; the Contains check prevents repeats on later Set calls.
        /// </summary>
        private static readonly Warning warnmeldungBeiUeberschneidung = "Kann nicht gelöscht werden da mehrere Elemente";

        public MultiTag()
        {
            TagEinteilungen = new List<BOEinteilungMitarbeiterTag>();
            StundenEinteilungen = new List<BOEinteilungMitarbeiterStunde>();
            Anwesenheitszeit = new List<BOZeitaufzeichnung>();
            Zeitstempel = new List<BOZeitstempel>();
            KundenTerminBuchung = new List<BOKundenTerminBuchung>();
        }

        public static void Set(System.Windows.Forms.DataGridViewCell dgvc, BOEinteilungMitarbeiterStunde o)
        {
            if (!(dgvc.Tag is MultiTag))
                dgvc.Tag = new MultiTag();

            MultiTag mt = (MultiTag)dgvc.Tag;
            mt.StundenEinteilungen.Add(o);

            // Warns when either the hour list or the day list holds more than one entry, e.g. on
            // the second hour assignment added to a cell.
            if (mt.StundenEinteilungen.Count > 1 || mt.TagEinteilungen.Count > 1)
            {
                var warning = warnmeldungBeiUeberschneidung;
                if (!dgvc.ErrorText.Contains(warning))
                {
                    dgvc.ErrorText += warning;
                }
            }
        }

        public static void Set(System.Windows.Forms.DataGridViewCell dgvc, BOEinteilungMitarbeiterTag o)
        {
            if (!(dgvc.Tag is MultiTag))
                dgvc.Tag = new MultiTag();

            MultiTag mt = (MultiTag)dgvc.Tag;
            mt.TagEinteilungen.Add(o);

            // The day overload checks only hour assignments, so two day assignments in one cell
            // add no warning here, though a later hour Set would add it.
            if (mt.StundenEinteilungen.Count > 1)// zum löschen müssen alle jeweils selektiv behandelt werden. Unmöglich für Tagesobjekte zu entscheiden.
            {
                var warning = warnmeldungBeiUeberschneidung;
                if (!dgvc.ErrorText.Contains(warning))
                {
                    dgvc.ErrorText += warning;
                }
            }

        }

        public static void Set(System.Windows.Forms.DataGridViewCell dgvc, BOZeitaufzeichnung o)
        {
            if (!(dgvc.Tag is MultiTag))
                dgvc.Tag = new MultiTag();

            MultiTag mt = (MultiTag)dgvc.Tag;
            // Presence times, stamps and bookings never add a warning.
            mt.Anwesenheitszeit.Add(o);
        }

        public static void Set(System.Windows.Forms.DataGridViewCell dgvc, BOZeitstempel o)
        {
            if (!(dgvc.Tag is MultiTag))
                dgvc.Tag = new MultiTag();

            MultiTag mt = (MultiTag)dgvc.Tag;
            mt.Zeitstempel.Add(o);
        }

        public static void Set(System.Windows.Forms.DataGridViewCell dgvc, BOKundenTerminBuchung o)
        {
            if (!(dgvc.Tag is MultiTag))
                dgvc.Tag = new MultiTag();

            MultiTag mt = (MultiTag)dgvc.Tag;
            mt.KundenTerminBuchung.Add(o);
        }


        /// <summary>
        /// Zeitstempel entries are not included, so stamps are never offered for editing.
        /// </summary>
        public List<datenbankKlasse> GetAllEditable()
        {
            List<datenbankKlasse> li = new List<datenbankKlasse>();

            li.AddRange(TagEinteilungen);
            li.AddRange(StundenEinteilungen);
            li.AddRange(Anwesenheitszeit);
            li.AddRange(KundenTerminBuchung);

            return li;
        }


        public datenbankKlasse GuiSelectElementToEdit()
        {
            var li = GetAllEditable();
            if (li.Count == 0)
                return null;

            if (li.Count == 1)
                return li.First();

            // Keys come from ToStringUserReadable; two objects with the same readable text make
            // ToDictionary throw ArgumentException.
            Dictionary<String, datenbankKlasse> dict = li.ToDictionary(x => x.ToStringUserReadable(), x => x);
            string[] zeits = dict.Keys.ToArray();
            // The returned Choice indexes zeits, so the object whose text sits at that position is
            // returned; any value below 0 returns null.
            int Choice = Cliver.Message.Ask("Eintrag auswählen", 0, zeits);
            if (Choice > -1)
            {
                var x = zeits[Choice];
                return dict[x];
            }
            return null;
        }



    }
}
