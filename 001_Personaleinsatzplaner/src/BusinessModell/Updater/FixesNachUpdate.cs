/*
 * Corrects employment-type break settings after an update. PausenUmstellungKorrektur clears the
 * long break wherever it duplicates the short break exactly, and writes each changed type back.
 * PausenRegelNeuFix runs this for every configuration file under the common application data
 * folder whose path contains "Kunden". It then prints each type reported incomplete, and waits for
 * input.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using Personaleinsatzplaner.BusinessModell;
using Tools.Database;
using System.Text;
using System.IO;

namespace Personaleinsatzplaner.BusinessModell.Updater
{
	class FixesNachUpdate
	{
		public static void PausenUmstellungKorrektur( DatenZentrum dz )
		{
			// Runs only from database version 309 on, and checks only the first DBVersion entry.
			if ( dz.DBVersion == null || dz.DBVersion.Values.Count == 0 || dz.DBVersion.Values.First().DatenbankVersion < 309)
			{
				return;
			}
			try
			{
				foreach (var item in dz.Beschaeftigungstypen.Values)
				{
					if (item.DauerLangePause == item.DauerKurzePause && 
						item.LangePauseAbStd == item.KurzePauseAbStd && 
						item.KurzePauseAbstandVerpflichtend == item.LangePauseAbstandVerpflichtend)
					{
						// wir dürfen nur den einen korrigieren und nicht den anderen, der bekommt sonst 0 Std!
						// daher entweder den einen Std.
						if (item.DauerLangePause != 0 || item.LangePauseAbStd > 0)
						{
							item.DauerLangePause = 0;
							item.LangePauseAbStd = 0;
							item.LangePauseAbstandVerpflichtend = false;
							// The status must be set to geaendert before the item is written back.
							item.DatenbankStatus = BOStatus.geaendert;
							dz.Beschaeftigungstypen.InDBUpdaten(item);
						}
					}
				}
			} catch (Exception)
			{
				// The first failure ends the loop, and the user sees only this message.
				MessageBox.Show("Fehler beim aktualisieren der Pauseneinstellungen an die neue Programmversion. Bitte an Support wenden: +43 660 000 00 00");
			}
		}

		private static void PausenRegelNeuFix()
		{
			StringBuilder s = new StringBuilder();
			
			var files = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories).Where(x=>x.FullName.Contains("Kunden"));
			foreach (var settingFile in files)
			{
				Console.WriteLine(settingFile.FullName);
				DatenZentrum dz = new DatenZentrum(AllUserSettings.Konfigdatei.Oeffnen(settingFile.FullName).VerbindungszeichenFolgeEllemexEntschluesselt);
				dz.Beschaeftigungstypen.CacheAll(true);
				PausenUmstellungKorrektur( dz );
				foreach (var item in dz.Beschaeftigungstypen.Values)
				{
					string pl = item.isEigenschaftenKomplett(false,dz);
					if (string.IsNullOrEmpty(pl) == false)
					{
						s.AppendLine("  " + settingFile.Name + ": " + item.Bezeichnung + ": " + pl);
					}
				}
			}
			
			Console.WriteLine(s);
			Console.ReadLine(); 
		}
	}
}
