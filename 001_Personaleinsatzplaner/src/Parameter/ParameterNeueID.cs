/*
 * Generic parameter for choosing a new ID for records of type T. The constructor proposes the next
 * free ID from the cached list of a fresh T. isValid rejects negative IDs and IDs already in that
 * cache. For a taken ID, the message names the record that holds it and suggests the next free ID
 * after it.
 */
using System.ComponentModel;
using System.Linq;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class ParameterNeueID<T> : IParameterValidierung where T : datenbankKlasse, new()
    {
        public ParameterNeueID()
        {
            // The search starts at 1 with no further IDs excluded.
            NeueID = new T().GetGetParentListe(Program.Stamm).GetNextFreieIDInCache(1, Enumerable.Empty<int>());
        }

        [DisplayName("Neue ID")]
        public int NeueID { get; set; }

        public string isValid()
        {
            T vorlage = new T();
            string fehler = string.Empty;
            // Both checks run, so a single call can report several errors.
            if (NeueID < 0)
            {
                fehler += "ID muss >= 0 sein\n";
            }
            if (vorlage.GetGetParentListe(Program.Stamm).CacheContainsKey(NeueID))
            {
                // The suggestion is searched from the entered ID onward, not from 1.
                int naechsteFreieID = vorlage.GetGetParentListe(Program.Stamm).GetNextFreieIDInCache(NeueID, Enumerable.Empty<int>());
                fehler += string.Format("Die ID {0} gehört {1}. Die nächste freie ID ist: {2}\n",
                    NeueID,
                    vorlage.GetGetParentListe(Program.Stamm).getCached(NeueID).ToStringUserReadable(),
                    naechsteFreieID);
            }
            return fehler;
        }
    }
}
