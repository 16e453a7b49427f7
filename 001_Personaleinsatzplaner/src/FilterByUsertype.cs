/*
 * Selects records whose BenutzerGruppe matches a given BOBenutzertyp. The in-memory filter and the
 * SQL statement both compare by ID.
 */
using Personaleinsatzplaner.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByUsertype<T> : FilterBy<T>
            where T : datenbankKlasse, IDatenfeldBenutzerGruppe, new()
    {
        private BOBenutzertyp usertype;
        public FilterByUsertype(BOBenutzertyp pUsertype)
        {
            usertype = pUsertype;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Compares IDs, so any instance carrying the same ID matches; a record with a null
            // BenutzerGruppe throws.
            return pToBeFiltered.Cast<T>().Where(t => t.BenutzerGruppe.ID == usertype.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The ID is appended as a bare number to the BenutzerGruppe condition.
            return "select * from " + pContainer.TableName + " where BenutzerGruppe = " + usertype.ID;
        }
    }
}
