/*
 * Applies the versioned SQL scripts from the versionen dictionary to a database, or renders them
 * as one script text. Each version's script is split into batches at GO lines, because GO is not
 * executable SQL for SqlCommand. update runs versions in ascending order and records the reached
 * version after each one.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Transactions;
using System.Data.SqlClient;
using System.Collections.Generic;
using Tools.Database;

namespace Personaleinsatzplaner
{
    public static partial class UpdateDatenbank
    {
        private static Dictionary<int, string> Versionen => versionen;

        /// <summary>
        /// Runs every version strictly above _vonVersion up to _aufVersion, in order. From 10 to 13
        /// it runs 11, 12 and 13. Each version runs in its own transaction scope, so a failure at
        /// 12 rolls back 12, leaves 11 committed, and returns false.
        /// </summary>
        public static bool update(int _vonVersion, int _aufVersion, DatenZentrum dz)
        {
            BODBVersion datenbankVersionThis = dz.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.FirstOrDefault();
            
			// Databases past the delivery version can be upgraded only once the version row allows
			// it.
			if (_vonVersion > statischeVariablen.DATENBANKVERSION_AUSLIEFERUNG && !datenbankVersionThis.UpdateAufEllemex2020Erlauben)
			{
				MessageBox.Show("Update von " + dz.DBName + " nicht möglich. Der Super-Admin muss sich zuerst anmelden und das große Ellemex Update freigeben.");
				return false;
			}

			foreach (KeyValuePair<int, string> v in Versionen.Where(x => x.Key > _vonVersion && x.Key <= _aufVersion).OrderBy(x => x.Key))
            {
                try
                {
                    // RemoveEmptyEntries drops empty pieces, such as the one after a trailing GO.
                    string[] batches = v.Value.Split(batchDelimiter, System.StringSplitOptions.RemoveEmptyEntries);

                    using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, DatenbankAustausch.GetTimeoutTimeSpan(600)))
                    {
                        using (var xConnection = new SqlConnection(dz.SqlConnString))
                        {
                            xConnection.Open();

                            foreach (string batch in batches)
                            {
                                SqlCommand aCommand = new SqlCommand(batch, xConnection);
                                aCommand.ExecuteNonQuery();
                            }
                        }


                        datenbankVersionThis.DatenbankVersionDatum = System.DateTime.Now.Date;
                        datenbankVersionThis.DatenbankVersion = v.Key;
                        datenbankVersionThis.DatenbankStatus = BOStatus.saved;
                        dz.DBVersion.InDBUpdaten(datenbankVersionThis);

                        // Complete is reached only after all batches and the version row were
                        // written. An exception skips it, and the scope rolls back.
                        scope.Complete();
                    }


                }
                catch (System.Exception ex)
                {
                    Cliver.Message.Error("Update von Datenbank " + dz.DBName + " auf Version " + v.Key + " kann nicht durchgeführt werden." + "\n" +
                        "Fehlermeldung:" + "\n" + ex.Message);
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Each batch is followed by the first delimiter, a GO on its own line, so the text can be
        /// run by tools that understand GO. The final UPDATE sets the version to _aufVersion and
        /// has no GO after it.
        /// </summary>
        public static string GetSqlMigrationScript(int _vonVersion, int _aufVersion)
        {
            StringBuilder ba = new StringBuilder();
            foreach (KeyValuePair<int, string> v in Versionen.Where(x => x.Key > _vonVersion && x.Key <= _aufVersion).OrderBy(x => x.Key))
            {
                string[] batches = v.Value.Split(batchDelimiter, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string batch in batches)
                {
                    ba.AppendLine(batch);
                    ba.AppendLine(batchDelimiter.First());
                }
            }
            ba.AppendLine(@"UPDATE tbl_system_Version SET DatenbankVersion = " + _aufVersion);
            return ba.ToString();
        }

        /// <summary>
        /// Matches GO in three casings, either alone on its line or followed by a space.
        /// </summary>
        public static string[] batchDelimiter = new string[]{Environment.NewLine + @"GO" + Environment.NewLine,
                                                             Environment.NewLine + @"Go" + Environment.NewLine,
                                                             Environment.NewLine + @"go" + Environment.NewLine,
                                                             Environment.NewLine + @"GO " ,
                                                             Environment.NewLine + @"Go " ,
                                                             Environment.NewLine + @"go " };
    }
}
