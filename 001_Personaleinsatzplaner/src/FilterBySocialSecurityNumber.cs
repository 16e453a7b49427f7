/*
 * Selects records by their Sozialversicherungsnummer, a long value, either from rows held in
 * memory or through a select statement. Every record with that number is returned, not only the
 * first.
 */
using Personaleinsatzplaner.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterBySocialSecurityNumber<T> : FilterBy<T>
        where T : datenbankKlasse, IDatenfeldSozialversicherungsnummer, new()
    {
        private long socialSecurityNumber;

        public FilterBySocialSecurityNumber(long pSocialSecurityNumber)
        {
            socialSecurityNumber = pSocialSecurityNumber;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The comparison is numeric, so leading zeros play no part in a match.
            return pToBeFiltered.Cast<T>().Where(t => t.Sozialversicherungsnummer == socialSecurityNumber).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The long is appended unquoted and compared as a number in SQL.
            return "select * from " + pContainer.TableName + " where Sozialversicherungsnummer = " + socialSecurityNumber;
        }
    }
}
