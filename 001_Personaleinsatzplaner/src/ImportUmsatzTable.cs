/*
 * Reads sales lines from a DataTable supplied by a subclass. Each row needs the columns LocalDate,
 * Employee, Agency, Turnover, Items, Vouchers and NewCustomers. Department, DepartmentType, Stunde
 * and StundenMinute are optional: missing department columns become -1, and missing hour columns
 * leave those fields unset. The first row that fails to convert is logged with all its values and
 * the exception is rethrown, which ends the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// <summary>Generischer Umsatzimport</summary>
    public abstract class ImportUmsatzTable : ImportUmsatzAction
    {
        public abstract DataTable GetTable();

        public ImportUmsatzTable(DatenZentrum pDatasource, bool pDeleteOld, bool pAddInsteadOfReplaceDifferingValues) : base(pDatasource, pDeleteOld, pAddInsteadOfReplaceDifferingValues)
        {
        }

        public override List<SimpleLine> GetSimpleLines()
        {
            List<SimpleLine> ret = new List<SimpleLine>();

            DataTable table = this.GetTable();
            int rowcount = table.Rows.Count;
            // Optional columns are checked once for the table, not per row.
            var departmentExists = table.Columns.Contains("Department");
            var departmentTypeExists = table.Columns.Contains("DepartmentType");
            var hourExists = table.Columns.Contains("Stunde");
            var minExists = table.Columns.Contains("StundenMinute");

            // Walks the rows from last to first, so ret is in reverse table order; ExecuteImpl
            // sorts the lines afterwards, and Row keeps the table index.
            for (int i = table.Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = table.Rows[i];
                SimpleLine line = new SimpleLine();
                try
                {
                    // The time of day is dropped so lines group by calendar date; the cell must
                    // hold a DateTime or the cast throws.
                    line.Date = ((DateTime)dr["LocalDate"]).Date;
                    line.EmployeeId = Convert.ToInt32(dr["Employee"]);
                    line.AgencyId = Convert.ToInt32(dr["Agency"]);
                    line.DepartmentId = departmentExists ? Convert.ToInt32(dr["Department"]) : -1;
                    line.DepartmentTypeId = departmentTypeExists ? Convert.ToInt32(dr["DepartmentType"]) : -1;
                    // Same rounding as ImportUmsatzModel.Sales, e.g. 9.995 becomes 10.00; the cell
                    // must hold a decimal for the unboxing cast to succeed.
                    line.Sales = Math.Round((decimal)dr["Turnover"], 2, MidpointRounding.AwayFromZero);
                    line.ItemCount = Convert.ToInt32(dr["Items"]);
                    line.ReceiptCount = Convert.ToInt32(dr["Vouchers"]);
                    line.NewCustomersCount = Convert.ToInt32(dr["NewCustomers"]);
                    if (minExists)
                        line.Minute = Convert.ToInt32(dr["StundenMinute"]);
                    if (hourExists)
                        line.Stunde = Convert.ToInt32(dr["Stunde"]);
                    line.Row = i;
                    ret.Add(line);

                    this.ImportReport.Add($"Zeile {i} wird geparst", (i / rowcount), LogType.Debug);
                }
                catch (Exception ex)
                {
                    var zeile = String.Join(", ", dr.ItemArray.Select(x => x.ToString()).ToArray());
                    this.ImportReport.Add($"Fehler beim verarbeiten der Zeile {i} ({zeile}): {ex.ToString()} - {ex.Message}", (i / rowcount), LogType.Error);
                    // Rethrowing keeps the stack trace and stops at the first bad row; lines read
                    // before it are not returned.
                    throw;
                }
            }
            return ret;
        }
    }
}
