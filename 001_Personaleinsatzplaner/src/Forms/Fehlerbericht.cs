/*
 * Shows an error-report dialog for an exception and an optional screenshot, and pre-fills the
 * reply address from the current user, the superadministrator or the personnel manager. The report
 * text is rebuilt on every read, so the preview window and the sent mail both use the current
 * field contents. Sending mails the report, reports the outcome and closes the form. Closing,
 * whether after sending or cancelling, runs the exit-or-restart logic in the FormClosed handler.
 * The static helpers start the remote-maintenance program next to the assembly, offering a
 * download when it is missing or older than the configured minimum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Personaleinsatzplaner.Toolsammlung;

namespace Personaleinsatzplaner.Forms
{
	public class Fehlerbericht : Form
	{
		/// <summary>
		/// May be null. It is only attached or previewed while the screenshot checkbox is checked.
		/// </summary>
		private Bitmap screenshot = null;
		private Exception exception;

		private Button buttonAbbrechen;
		private Button buttonSenden;
		private IContainer components = null;
		private GroupBox groupBox1;
		private Label label2;
		private Label label4;
		private Label labelBeschreibung;
		private LinkLabel linkLabel1;
		private TextBox textBoxFehlersituation;
		private TextBox textBoxMail;
		private CheckBox checkBoxIncludeImage;
		private ToolTip toolTip1;
		private Label label1;
		private Label label3;
		private LinkLabel linkLabel2;
		private PictureBox pictureBox1;

		public Fehlerbericht(Exception ex, Bitmap _screenshot)
		{
			screenshot = _screenshot;
			exception = ex;
			InitializeComponent();



			// The first non-empty address wins, and each return keeps lower-ranked sources from
			// overwriting it. If no source has an address, the box stays empty.
			if (Program.BenutzerAktuell != null && !string.IsNullOrEmpty(Program.BenutzerAktuell.Mitarbeiter.Email))
			{
				textBoxMail.Text = Program.BenutzerAktuell.Mitarbeiter.Email;
				return;
			}

			if (!(Program.ConfigServer?.Superadministrator is null) && !string.IsNullOrEmpty(Program.ConfigServer.Superadministrator.Email))
			{
				textBoxMail.Text = Program.ConfigServer.Superadministrator.Email;
				return;
			}

			if (!(Program.ConfigServer?.Personalverwalter is null) && !string.IsNullOrEmpty(Program.ConfigServer.Personalverwalter.Email))
			{
				textBoxMail.Text = Program.ConfigServer.Personalverwalter.Email;
			}
		}

		public string kompletterFehlerBericht
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendFormat("InfoAn: {0}", textBoxMail.Text).AppendLine();
				stringBuilder.AppendFormat("Fehlersituation: {0}", textBoxFehlersituation.Text).AppendLine();

				stringBuilder.AppendLine();

				// With a null exception the report holds only the two header lines and a blank
				// line, with no system report or stack trace.
				if (exception != null)
				{
					stringBuilder.AppendLine().AppendLine("----------").AppendLine();
					stringBuilder.AppendLine(new Toolsammlung.SystemReport().ToString());
					stringBuilder.AppendLine().AppendLine("----------").AppendLine();
					stringBuilder.AppendLine(exception.ToString());
				}


				return stringBuilder.ToString();
			}
		}

		public void Senden()
		{
			try
			{
				// Only an unchecked box triggers the question. The answer is written back into the
				// checkbox, so a yes here also affects any later preview.
				if (!checkBoxIncludeImage.Checked)
				{
					checkBoxIncludeImage.Checked = Cliver.Message.YesNo("Wollen Sie einen Screenshot mitsenden damit wir das Problem besser nachvollziehen können?");
				}
				// A null Program.Stamm leaves the database-name slot empty, which gives two
				// consecutive slashes in the subject.
				var subject = string.Format("Fehlerbericht von Ellemex/{0}/{1:yyyyMMdd-HHmm}", Program.Stamm?.DBName, DateTime.Now);
				// The screenshot is handed to the attachment helper only when the box is checked;
				// otherwise null is passed.
				var mailer = new Mailer(kompletterFehlerBericht, subject, new List<string>() { "office@helpdesk.example" }, false, SupportKontakt.GetAnhangPfade(checkBoxIncludeImage.Checked ? screenshot : null));
				mailer.Senden();
				MessageBox.Show("Die Program-Entwickler entschuldigen sich für die Unanehmlichkeiten und danken für Ihren Fehlerbericht!\nMit dem Absenden des Fehlerberichtes leisten Sie einen wichtigen Beitrag für die Verbesserung des Programms!", "Senden erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Bericht konnte nicht versendet werden.\n\nGrund:\n" + ex.Message, "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			this.Close();
		}

		private void buttonSenden_Click(object sender, EventArgs e)
		{
			this.Senden();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// In the time-recording start mode with a hidden main window, the application exits.
		/// Otherwise it restarts, unless the user picks the second option and passes the support
		/// password check. An answer of 0 or below restarts at once because the password check is
		/// short-circuited; a failed check also restarts.
		/// </summary>
		private void ErrorForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (
				Program.StartParameter != null
			 && Program.StartParameter.StartModul == StartParams.StartModulZeiterfassungString
			 && Program.Hauptfenster != null
			 && !Program.Hauptfenster.Visible
				)
			{
				MessageBox.Show("Das Programm wird jetzt geschlossen.");
				Application.Exit();
				return;
			}

			int answer = Cliver.Message.Ask("Das Programm wird jetzt neu gestartet.", 1, "OK", "Neustart abbrechen (erfordert Ellemex-Supporter)" );
			if (
				answer <= 0
			 ||	!dialogAnmelden.CheckSupportPWOK("Nur Ellemex Supporter kann Neustart verhindern.")
				)
			{
				Application.Restart();
			}
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The preview window is modeless and not owned by this form. The picture box reuses
			// the same bitmap reference as the screenshot field.
			Form form = new Form();
			form.Text = "Fehlerberichtinhalt";
			form.ShowIcon = false;
			form.SizeGripStyle = SizeGripStyle.Hide;
			form.Size = new Size(500, 600);
			TextBox tb = new TextBox();
			tb.BackColor = Color.White;
			tb.Text = kompletterFehlerBericht;
			tb.ReadOnly = true;
			form.Controls.Add(tb);
			tb.Multiline = true;
			tb.ScrollBars = ScrollBars.Both;
			tb.Dock = DockStyle.Fill;

			if (checkBoxIncludeImage.Checked)
			{
				PictureBox p = new PictureBox();
				p.BackgroundImage = screenshot;
				p.BackgroundImageLayout = ImageLayout.Zoom;
				p.Dock = DockStyle.Top;
				p.Height = 300;
				form.Controls.Add(p);
			}


			form.Show();
		}

		private void linkLabel2_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenPCVisitOrDownloadPage();
		}

		public static void OpenPCVisitOrDownloadPage()
		{
			// The existence check runs after the update step because that step may have just
			// downloaded the file. If the file is still missing, the support web page is opened
			// instead.
			string pcvisitPath = Path.Combine( Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) , statischeVariablen.PCVisitExe);
			UpdateFernwartungBeiBedarf(pcvisitPath);
			if (File.Exists(pcvisitPath))
			{
				Process.Start(pcvisitPath);
			}
			else
			{
				Process.Start("https://www.helpdesk.example/support");
			}
		}

		public static void UpdateFernwartungBeiBedarf(string pcvisitPath)
		{
			try
			{
				if (File.Exists(pcvisitPath))
				{
					FileVersionInfo pcVisitVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(pcvisitPath);
					Version productVersion = new Version(pcVisitVersion.ProductVersion);
					Version fileVersion = new Version(pcVisitVersion.FileVersion);
					Version minVersion = new Version(statischeVariablen.FernwartungMinVersion);
					// A download is offered if either the product version or the file version is
					// below the minimum. For example, a minimum of 20.1 against a product version
					// of 19.5 triggers the offer. Unparsable version strings throw and end up in
					// the catch, so no download is offered.
					if ((minVersion > productVersion || minVersion > fileVersion) && Cliver.Message.YesNo("PCVisit jetzt im Hintergrund herunter laden?\nMinimal benötigte Version: " + statischeVariablen.FernwartungMinVersion + "\nProdukt-Version: " + pcVisitVersion.ProductVersion + "\nDatei-Version" + pcVisitVersion.FileVersion))
					{
						DownloadNewPcVisit(pcvisitPath);
					}
				}
				else
				if (Cliver.Message.YesNo("PCVisit jetzt im Hintergrund herunter laden?"))
				{
					DownloadNewPcVisit(pcvisitPath);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Update PCVisit fehlgeschlagen: " + e.Message);
			}
		}

		public static void DownloadNewPcVisit(string localTargetPath)
		{
			WebClient webClient = new WebClient();
			// The target directory is created first, and an existing file is overwritten.
			// Exceptions propagate to the caller.
			Directory.CreateDirectory(Path.GetDirectoryName(localTargetPath));
			webClient.DownloadFile(statischeVariablen.FernwartungUrl, localTargetPath);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// ControlBox is off, so the two buttons are the visible ways to close the form, and both
		/// end in FormClosed.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Fehlerbericht));
			this.textBoxFehlersituation = new TextBox();
			this.labelBeschreibung = new Label();
			this.label2 = new Label();
			this.linkLabel1 = new LinkLabel();
			this.buttonAbbrechen = new Button();
			this.label4 = new Label();
			this.textBoxMail = new TextBox();
			this.groupBox1 = new GroupBox();
			this.checkBoxIncludeImage = new CheckBox();
			this.buttonSenden = new Button();
			this.toolTip1 = new ToolTip(this.components);
			this.label1 = new Label();
			this.label3 = new Label();
			this.linkLabel2 = new LinkLabel();
			this.pictureBox1 = new PictureBox();
			this.groupBox1.SuspendLayout();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxFehlersituation
			// 
			this.textBoxFehlersituation.Location = new Point(6, 60);
			this.textBoxFehlersituation.Multiline = true;
			this.textBoxFehlersituation.Name = "textBoxFehlersituation";
			this.textBoxFehlersituation.Size = new Size(266, 46);
			this.textBoxFehlersituation.TabIndex = 0;
			// 
			// labelBeschreibung
			// 
			this.labelBeschreibung.AutoSize = true;
			this.labelBeschreibung.Location = new Point(9, 107);
			this.labelBeschreibung.Name = "labelBeschreibung";
			this.labelBeschreibung.Size = new Size(150, 13);
			this.labelBeschreibung.TabIndex = 1;
			this.labelBeschreibung.Text = "Keine Panik, wir schaffen das!";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 44);
			this.label2.Name = "label2";
			this.label2.Size = new Size(260, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Sie können hier noch die Fehlersituation beschreiben:";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new Point(176, 345);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new Size(114, 13);
			this.linkLabel1.TabIndex = 3;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Fehlerbericht einsehen";
			this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// buttonAbbrechen
			// 
			this.buttonAbbrechen.Image = Personaleinsatzplaner.Properties.Resources.abbrechen;
			this.buttonAbbrechen.ImageAlign = ContentAlignment.MiddleLeft;
			this.buttonAbbrechen.Location = new Point(66, 371);
			this.buttonAbbrechen.Name = "buttonAbbrechen";
			this.buttonAbbrechen.Size = new Size(109, 43);
			this.buttonAbbrechen.TabIndex = 5;
			this.buttonAbbrechen.Text = "Nicht senden";
			this.buttonAbbrechen.TextAlign = ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.buttonAbbrechen, "Bitte Fehler melden um Weiterentwicklung von Ellemex zu unterstützen!");
			this.buttonAbbrechen.UseVisualStyleBackColor = true;
			this.buttonAbbrechen.Click += new EventHandler(this.button2_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(3, 114);
			this.label4.Name = "label4";
			this.label4.Size = new Size(61, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Antwort an:";
			// 
			// textBoxMail
			// 
			this.textBoxMail.Location = new Point(70, 111);
			this.textBoxMail.Name = "textBoxMail";
			this.textBoxMail.Size = new Size(202, 20);
			this.textBoxMail.TabIndex = 9;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxIncludeImage);
			this.groupBox1.Controls.Add(this.textBoxFehlersituation);
			this.groupBox1.Controls.Add(this.textBoxMail);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new Point(12, 204);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(278, 139);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "optional";
			// 
			// checkBoxIncludeImage
			// 
			this.checkBoxIncludeImage.AutoSize = true;
			this.checkBoxIncludeImage.Location = new Point(6, 19);
			this.checkBoxIncludeImage.Name = "checkBoxIncludeImage";
			this.checkBoxIncludeImage.Size = new Size(268, 17);
			this.checkBoxIncludeImage.TabIndex = 10;
			this.checkBoxIncludeImage.Text = "Screenshot mitschicken (Ist große Hilfe für Support)";
			this.checkBoxIncludeImage.UseVisualStyleBackColor = true;
			// 
			// buttonSenden
			// 
			this.buttonSenden.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.buttonSenden.Image = Personaleinsatzplaner.Properties.Resources.Mail;
			this.buttonSenden.ImageAlign = ContentAlignment.MiddleLeft;
			this.buttonSenden.Location = new Point(181, 371);
			this.buttonSenden.Name = "buttonSenden";
			this.buttonSenden.Size = new Size(109, 43);
			this.buttonSenden.TabIndex = 4;
			this.buttonSenden.Text = "Senden";
			this.buttonSenden.TextAlign = ContentAlignment.MiddleRight;
			this.buttonSenden.UseVisualStyleBackColor = true;
			this.buttonSenden.Click += new EventHandler(this.buttonSenden_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 12F);
			this.label1.Location = new Point(8, 68);
			this.label1.Name = "label1";
			this.label1.Size = new Size(268, 20);
			this.label1.TabIndex = 11;
			this.label1.Text = "Oje, das hätte nicht passieren sollen.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new Point(8, 140);
			this.label3.Name = "label3";
			this.label3.Size = new Size(244, 20);
			this.label3.TabIndex = 12;
			this.label3.Text = "Jetzt anrufen: ";
			// 
			// linkLabel2
			// 
			this.linkLabel2.AutoSize = true;
			this.linkLabel2.Location = new Point(9, 173);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new Size(261, 13);
			this.linkLabel2.TabIndex = 13;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Software für Fernwartung starten (pcvisit)";
			this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked_1);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Personaleinsatzplaner.Properties.Resources.errorSmiley;
			this.pictureBox1.Location = new Point(127, 23);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.TabIndex = 14;
			this.pictureBox1.TabStop = false;
			// 
			// Fehlerbericht
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(302, 424);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.linkLabel2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonAbbrechen);
			this.Controls.Add(this.buttonSenden);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.labelBeschreibung);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Fehlerbericht";
			this.ShowIcon = false;
			this.Text = "Mail an Support";
			this.FormClosed += new FormClosedEventHandler(this.ErrorForm_FormClosed);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
