/*
 * Loads the result of one SQL select into a DataSet and writes changes back through the same
 * SqlDataAdapter. The constructor opens the connection and loads at once, while NeuerThread is
 * still false and no LadenFertig handler can be attached yet. Later Laden and Speichern calls run
 * either inline or on a BackgroundWorker behind a Warten form, and report success through their
 * events. All of them share the table "tabelle1", which DataTable, FirstDataRow and FirstDataCell
 * read, and the open connection that Dispose closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Personaleinsatzplaner.Enumeration;
using Tools.Controls;
using Tools.Security;

namespace Personaleinsatzplaner
{
    public class DatenbankAustausch : IDisposable
    {
        /// <summary>
        /// Returns the larger of 60 seconds and maxSeconds, so 30 gives 60 seconds and 90 gives 90
        /// seconds.
        /// </summary>
        public static TimeSpan GetTimeoutTimeSpan(int maxSeconds)
        {
            var sqlTimeout = 60;
            var resultSeconds = sqlTimeout > maxSeconds ? sqlTimeout : maxSeconds;
            return TimeSpan.FromSeconds(resultSeconds);
        }


        public DataSet DataSet { get; set; }
        /// <summary>
        /// The first table of the DataSet, which after a load is the one filled as "tabelle1"; null
        /// while the DataSet holds no table.
        /// </summary>
        public DataTable DataTable =>
            DataSet.Tables.Count > 0 ? DataSet.Tables[0] : null;

        /// <summary>
        /// The first column of the first row, or null when there is no row or no column or the
        /// value is DBNull, so callers need only a null check.
        /// </summary>
        public object FirstDataCell =>
            FirstDataRow != null && DataTable.Columns.Count > 0 && !(FirstDataRow[0] is DBNull) ? FirstDataRow[0] : null;

        public DataRow FirstDataRow =>
            DataTable != null && DataTable.Rows.Count > 0 ? DataTable.Rows[0] : null;

        public bool NeuerThread { get; set; }

        public Form ParentForm { get; set; }

        public SqlCommandBuilder SqlCommandBuilder { get; set; }

        private SqlDataAdapter adapter = new SqlDataAdapter();
        private BackgroundWorker bwLaden;
        private BackgroundWorker bwSpeichern;
        private Warten fw;
        private SqlConnection conn;

        public DatenbankAustausch(string _sqlAbfrageString, string connString)
        {
            DataSet = new DataSet();

            conn = new SqlConnection(connString);
            conn.Open();
            adapter.SelectCommand = new SqlCommand(_sqlAbfrageString, conn);

            // The select command waits at least 60 seconds: a connection timeout of 15 gives 60,
            // one of 120 gives 120.
            adapter.SelectCommand.CommandTimeout = conn.ConnectionTimeout > 60
                ? conn.ConnectionTimeout
                : 60;
            // The builder attaches to the adapter and derives its insert, update and delete
            // commands from the select when Update runs in bwSpeichern_DoWork.
            SqlCommandBuilder = new SqlCommandBuilder(adapter);
            Laden();
        }

        public event DatenbankAustauschLadenFertig LadenFertig;

        public event DatenbankAustauschSpeichernFertig SpeichernFertig;

        public void Dispose()
        {
            conn.Close();
            conn.Dispose();
            GC.SuppressFinalize(this);
        }

        public void Laden()
        {
            if (NeuerThread)
            {
                // The Warten form stays open until the completion handler closes it; each call
                // creates a fresh worker.
                fw = new Warten();
                fw.Show();
                bwLaden = new BackgroundWorker();
                bwLaden.DoWork += bwLaden_DoWork;
                bwLaden.RunWorkerCompleted += bwLaden_RunWorkerCompleted;
                bwLaden.RunWorkerAsync();
            }
            else
            {
                // Inline path: the null arguments make the completion handler skip its error
                // check, and an exception from the load reaches the caller before that handler
                // runs.
                bwLaden_DoWork(null, null);
                bwLaden_RunWorkerCompleted(null, null);
            }
        }

        /// <summary>
        ///     Speichert die DatenSet-Tabelle in lokaler Datei
        /// </summary>
        public void SpeichernAlsDateiLokal(DataFileFormat format, string targetFile)
        {
            // Formats other than Xml and Csv write nothing.
            switch (format)
            {
                case DataFileFormat.Xml:
                    var writerSettings = new XmlWriterSettings();
                    writerSettings.Encoding = Encoding.UTF8;
                    writerSettings.Indent = true;
                    using (var writer = XmlWriter.Create(targetFile, writerSettings))
                    {
                        DataTable.WriteXml(writer);
                    }

                    break;
                case DataFileFormat.Csv:
                    using (var writer = new StreamWriter(targetFile, false, Encoding.UTF8))
                    {
                        // Header line: column captions joined by ';', with no separator after the
                        // last one.
                        for (var i = 0; i < DataTable.Columns.Count; i++)
                        {
                            writer.Write(DataTable.Columns[i].Caption);
                            if (i + 1 != DataTable.Columns.Count)
                                writer.Write(";");
                        }

                        writer.Write(writer.NewLine);
                        for (var i = 0; i < DataTable.Rows.Count; i++)
                        {
                            for (var j = 0; j < DataTable.Rows[i].ItemArray.Length; j++)
                            {
                                // Each value is written via ToString and trimmed, so DBNull
                                // becomes an empty field and a row (1, " Ab ") becomes "1;Ab".
                                writer.Write(DataTable.Rows[i].ItemArray[j].ToString().Trim());
                                if (j + 1 != DataTable.Rows[i].ItemArray.Length)
                                    writer.Write(";");
                            }

                            writer.Write(writer.NewLine);
                        }
                    }

                    break;
            }
        }

        public void Speichern()
        {
            if (NeuerThread)
            {
                fw = new Warten();
                fw.Show();
                bwSpeichern = new BackgroundWorker();
                bwSpeichern.DoWork += bwSpeichern_DoWork;
                bwSpeichern.RunWorkerCompleted += bwSpeichern_RunWorkerCompleted;
                bwSpeichern.RunWorkerAsync();
            }
            else
            {
                bwSpeichern_DoWork(null, null);
                bwSpeichern_RunWorkerCompleted(null, null);
            }
        }

        private void bwLaden_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Fills the table named "tabelle1", creating it on first use; rows from an earlier
                // load are not cleared first.
                adapter.Fill(DataSet, "tabelle1");
            }
            catch (Exception ex)
            {
                Logger.writeToLogfile(ex);
                // The error is logged and wrapped; on a worker it ends up in e.Error, inline it
                // propagates to the caller.
                throw new Exception("Fehler beim Daten laden aus Datenbank!", ex);
            }
        }

        private void bwLaden_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The wait form is closed before the error check so it also closes after a failed
            // load; LadenFertig is raised only when no error was recorded.
            if (NeuerThread) fw.Close();
            if (e != null && e.Error != null) return;
            RaiseLadenFertigEvent();
        }

        private void bwSpeichern_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                adapter.Update(DataSet, "tabelle1");
            }
            catch (Exception ex)
            {
                Logger.writeToLogfile(ex);
                throw;
            }
        }

        private void bwSpeichern_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (NeuerThread) fw.Close();
            if (e != null && e.Error != null) return;
            RaiseSpeichernFertigEvent();
        }

        private void RaiseLadenFertigEvent()
        {
            if (LadenFertig != null) LadenFertig();
        }

        private void RaiseSpeichernFertigEvent()
        {
            if (SpeichernFertig != null) SpeichernFertig();
        }

        public delegate void DatenbankAustauschLadenFertig();

        public delegate void DatenbankAustauschSpeichernFertig();
    }
}
