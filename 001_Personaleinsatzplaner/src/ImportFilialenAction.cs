/*
 * Imports branch (Filiale) master data from a DataTable that a subclass supplies. ExecuteImpl
 * first tries a database backup and stops if that backup fails, then hands the table to Import.
 * Import walks the rows, updates branches already present in DataSource.Filialen or creates new
 * ones, and collects them in two lists. Both lists are then written inside one transaction scope,
 * and the counts go to the import report.
 */
namespace Personaleinsatzplaner
{
	public abstract class ImportFilialenAction:Personaleinsatzplaner.Aktionen.ImportAction
	{
		/// <summary>
		/// Subclasses supply the source table; Import reads the columns ID, Bezeichnung, EMail,
		/// Farbe, Inaktiv and Minimalbesetzung from each row.
		/// </summary>
		public abstract System.Data.DataTable GetTable();

		public ImportFilialenAction(DatenZentrum pDatasource):base(pDatasource)
		{
		}

		/// <summary>
		/// The backup is attempted only when the connection has backup permission; without it the
		/// import runs with no backup. If the backup throws, the exception is stored on the report
		/// and nothing is imported.
		/// </summary>
		public override void ExecuteImpl()
		{
			if(Tools.Database.Management.HasBackupPermission(DataSource.SqlConnString))
			{
				try
				{
					DataSource.CreateDBBackup("VorImportFil",false);
				}
				catch(System.Exception ex)
				{
					ImportReport.Exception = new System.Exception("Vor einem Stammdatenimport muss ein Backup erstellt werden. Prüfen Sie bitte Ihre Backup-Einstellungen oder wenden Sie Sich an den Support.",ex);
					return;
				}
			}
			ImportReport.Add("Erstelle Verbindung mit Datenquelle & Hole Daten",0,LogType.Status);
			Import(GetTable());
		}

		/// <summary>
		/// Each row is matched to an existing branch by its ID and otherwise becomes a new branch;
		/// nothing is persisted until every row has been processed.
		/// </summary>
		public void Import(System.Data.DataTable pTable)
		{
			System.Collections.Generic.List<BOFiliale> neueFilialen=new System.Collections.Generic.List<BOFiliale>();
			System.Collections.Generic.List<BOFiliale> vorhandeneFilialen=new System.Collections.Generic.List<BOFiliale>();
			_=System.Linq.Enumerable.ToList(DataSource.Filialen.Values);
			// The rows are processed from the last one back to the first.
			for(int zeile=pTable.Rows.Count-1;zeile>=0;zeile--)
			{
				ImportReport.Add(string.Format("Verarbeite Zeile {0}",zeile),zeile/pTable.Rows.Count,LogType.Status);
				System.Data.DataRow dataRow=pTable.Rows[zeile];
				int id=(int)dataRow["ID"];
				BOFiliale filiale=DataSource.Filialen[id];
				string bezeichnung=Personaleinsatzplaner.Aktionen.Aktion_Aufraeumen.GetBereinigterMitarbeiterName((string)dataRow["Bezeichnung"]);
				string pMail=dataRow["EMail"].ToString();
				string farbeText=dataRow["Farbe"].ToString();
				// The source flags inactive branches, so the value is inverted to get Aktiv.
				bool pAktiv=!System.Convert.ToBoolean(dataRow["Inaktiv"]);
				int minimalbesetzung=(int)dataRow["Minimalbesetzung"];
				System.TimeSpan pZeit=Tools.Time.Hour.convertStringToTime(dataRow["MontagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MontagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MontagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MontagNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DienstagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DienstagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DienstagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DienstagNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MittwochVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MittwochVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MittwochNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["MittwochNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DonnerstagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DonnerstagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DonnerstagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["DonnerstagNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["FreitagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["FreitagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["FreitagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["FreitagNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SamstagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SamstagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SamstagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SamstagNaStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SonntagVoStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SonntagVoStop"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SonntagNaStart"].ToString());
				Tools.Time.Hour.convertStringToTime(dataRow["SonntagNaStop"].ToString());
				if(filiale==null)
				{
					// New branches start with a default scheduling window from 8 to 19. Their
					// display rank equals their ID.
					filiale=new BOFiliale
					{
						ID=id,
						EinteilungStartStandard=8,
						EinteilungStopStandard=19
					};
					neueFilialen.Add(filiale);
					filiale.AnzeigeRang=id;
				}
				else
				{
					// Existing branches are flagged as changed so that InDBUpdaten writes them
					// back.
					filiale.DatenbankStatus=Tools.Database.BOStatus.geaendert;
					vorhandeneFilialen.Add(filiale);
				}
				// An invalid address leaves the current mail unchanged. A branch that still has no
				// mail falls back to the configured reply address.
				if(Tools.CheckMailAdress.IsValidEmail(pMail))
				{
					filiale.Mail=pMail;
				}
				if(string.IsNullOrEmpty(filiale.Mail))
				{
					filiale.Mail=Program.ConfigServer.AntwortMail;
				}
				filiale.Aktiv=pAktiv;
				// Names longer than 20 characters are cut, e.g. a 25-character name keeps its
				// first 20. A null name stays null.
				filiale.Bezeichnung=((bezeichnung?.Length>20) ? bezeichnung.Substring(0,20) : bezeichnung);
				if(filiale.Region==null)
				{
					filiale.Region=DataSource.Regionen.ErstesElement;
				}
				// A minimal staffing of 0 keeps the value the branch already has.
				if(minimalbesetzung!=0)
				{
					filiale.Minimalbesetzung=minimalbesetzung;
				}
				if(!string.IsNullOrEmpty(farbeText))
				{
					try
					{
						// Farbe is expected as "R,G,B", e.g. "255,128,0" gives [255,128,0] and a
						// lightened version of that colour. A non-number or a count other than
						// three leaves the colour unchanged, because the exception is swallowed.
						int[] farbWerte=System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(farbeText.Split(','),(System.Func<string,int>)((string x) => System.Convert.ToInt32(x))));
						if(farbWerte.Length==3)
						{
							System.Drawing.Color cOrginal=System.Drawing.Color.FromArgb(farbWerte[0],farbWerte[1],farbWerte[2]);
							filiale.Farbe=Tools.Colors.Contrast.GetLightColorVersion(cOrginal,true);
						}
					}
					catch(System.Exception)
					{
					}
				}
				_=filiale.Farbe;
				// Any colour that is not a named colour at this point is replaced by white.
				if(!filiale.Farbe.IsNamedColor)
				{
					filiale.Farbe=System.Drawing.Color.White;
				}
				_=pZeit.Ticks;
				filiale.isEigenschaftenKomplett(false,Program.Stamm);
			}
			// Updates and inserts share one scope, which receives both lists. Complete is called
			// only after both writes have returned.
			using(Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent transactionScopeWithFinalEvent=new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(DataSource,new System.Collections.IEnumerable[]{vorhandeneFilialen,neueFilialen}))
			{
				DataSource.Filialen.InDBUpdaten(vorhandeneFilialen);
				DataSource.Filialen.AddRangeInklInDBNeuAnlegen(neueFilialen);
				transactionScopeWithFinalEvent.Complete();
			}
			// The report shows how many branches were updated and how many were created.
			ImportReport.Add($"Es wurden {vorhandeneFilialen.Count} vorhandene Filialen durch Import aktualisiert",50,LogType.Report);
			ImportReport.Add($"Es wurden {neueFilialen.Count} neue Filialen importiert",100,LogType.Report);
		}
	}
}
