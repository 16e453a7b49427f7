/*
 * A filter keeps only records last edited by one employee, both in memory through getCache and as
 * an SQL query through getSqlWhere, and exposes that employee as a one-element Mitarbeiters list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
  public class FilterByEditor<T> : FilterBy<T>, Interface.IDatenfeldMitarbeiters
     where T: datenbankKlasse, Personaleinsatzplaner.Interface.IDatenfeldZuletztBearbeitetVon, new()
  {
    BOMitarbeiter employee;
    private List<BOMitarbeiter> employees;

    public FilterByEditor(BOMitarbeiter pEmployee)
    {
      employee = pEmployee;
    }

    public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
    {
      // Records without an editor are excluded; ToDictionary throws on duplicate IDs.
      return pToBeFiltered.Cast<T>().Where(t => t.ZuletztBearbeitetVon != null && t.ZuletztBearbeitetVon.ID == employee.ID).ToDictionary(p => p.ID);
    }


    public override string getSqlWhere(BOContainer<T> pContainer)
    {
      // Returns a complete SELECT, not only a WHERE clause, with the numeric employee ID appended.
      string sql = "select * from " + pContainer.TableName + " where ZuletztBearbeitetVon = " + employee.ID + " ";
      return sql;
    }

    public IEnumerable<BOMitarbeiter> Mitarbeiters
    {
      get
      {
        // The list is built once on first access and reused afterwards.
        if (employees == null)
        {
          employees = new List<BOMitarbeiter> { employee };
        }
        return employees;
      }
    }
  }
}
