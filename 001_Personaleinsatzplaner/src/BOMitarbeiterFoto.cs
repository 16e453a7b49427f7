/*
 * Stores one employee photo and produces display images for employees. Images set through
 * FotoEingabe or imported from a file are scaled down when larger than 200×200 px before being
 * kept. SaveImage writes a fresh record for the employee after handling any existing one. When no
 * photo exists, GetFoto renders the employee's ID as text on a 50×50 white bitmap, lowering the
 * font size until the text fits. The GUI helpers drive file dialogs, a parameter dialog for text
 * images and a PNG export of photos to a chosen folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Text;

using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;

using Tools.Database;
using Tools.UITypeEditors;
using Tools.Images;

namespace Personaleinsatzplaner
{
	public class BOMitarbeiterFoto : datenbankKlasse, IDatenfeldMitarbeiter, IDatenfeldDatumZuletztBearbeitet
	{
		#region DBInterface

		public override string GruppenName
		{
			get
			{ return "Mitarbeiterfotos"; }
		}
		public override IBOContainer GetGetParentListe (DatenZentrum datenZentrum)
		{
			return datenZentrum.MitarbeiterFotos;
		}
		[Browsable (false)]
		public BOMitarbeiterFoto Self => this;
		public override string TabellenName => "MitarbeiterFoto";

		#endregion

		#region ForeignKeys

		/// <summary>
		/// Guarded like FotoBytes: the key can be used only while Program.StammIsNull is true.
		/// </summary>
		private int? mitarbeiterId = null;
		[Column ("Mitarbeiter")]
		[Browsable (false)]
		[EntityFrameworkPropOnly]
		public int? MitarbeiterId
		{
			get
			{
				if (!Program.StammIsNull)
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
				return mitarbeiterId;
			}
			set
			{
				if (Program.StammIsNull)
					mitarbeiterId = value;
				else
					throw new Exception ("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		/// <summary>
		/// Raw stored image bytes, mapped to column Foto, while the Image-typed Foto property is
		/// not mapped. Both accessors of FotoBytes throw unless Program.StammIsNull is true.
		/// </summary>
		private byte [] fotoBytes;
		[Column ("Foto")]
		[Browsable (false)]
		[EntityFrameworkPropOnly]
		public byte [] FotoBytes
		{
			get
			{
				if (!Program.StammIsNull)
					throw new Exception ("dieses Feld nicht von Ellemex Windows Client aus benutzen");
				return fotoBytes;
			}
			set
			{
				if (Program.StammIsNull)
					fotoBytes = value;
				else
					throw new Exception ("dieses Feld nicht von Ellemex Windows Client aus benutzen");
			}
		}
		#endregion

		[ReadOnly (true)]
		public BOMitarbeiter Mitarbeiter { set; get; }

		[Browsable (false)]
		[NotMapped]
		public Image Foto { set; get; }
		/// <summary>
		/// Canvas size for every generated text image. It is a mutable static field, so a change
		/// affects all later CreateImageFromText calls.
		/// </summary>
		public static Size DefaultSize = new Size (50, 50);
		public const int ImageMaxWidthAndHeight = 200;
		/// <summary>
		/// Used only by Import: a file larger than this is resized even when its pixel size is
		/// already within the limit.
		/// </summary>
		public const int maxImageFilesizeBytes = 30000;

		[DefaultValue (typeof (Image), null)]
		[Category ("Was")]
		[DisplayName ("Foto")]
		[Description ("Format: 1:1. Das Gesicht sollte mittig platziert sein, sodass es gut erkennbar bleibt, wenn nur ein kreisrunder Ausschnitt gezeigt wird. Empfohlen: Minimum 50 px x 50 px. Maximal 200 px x 200 px")]
		[NotMapped]
		public Image FotoEingabe
		{
			get
			{
				return Foto;
			}
			set
			{
				// A null value clears the photo without resizing. An oversized image is replaced
				// by its scaled copy before it is stored.
				if (value != null && FotoNeedsResize (value))
					value = ResizeAndCompressToMaxWidthHeight (value);
				Foto = value;
			}
		}
		[ReadOnly (true)]
		[DisplayName ("Zuletzt bearbeitet am")]
		public DateTime DatumZuletztBearbeitet { set; get; }

		public override string ToStringUserReadable ()
		{
			return string.Format ("Foto von {0}", Mitarbeiter.ToStringUserReadable ());
		}

		/// <summary>
		/// Uses the first photo found for the employee. With blass set, a stored photo is darkened
		/// by -100 through AdjustBrightness, which requires a Bitmap because of the cast. Without a
		/// photo, blass draws the ID in dark gray instead of black.
		/// </summary>
		public static Image GetFoto (BOMitarbeiter pMitarbeiter, bool blass, int fontSize)
		{
			var fsb = Program.Stamm.MitarbeiterFotos.SelectE (pMitarbeiter, true, false).FirstOrDefault ();
			if (fsb != null)
			{
				if (blass)
					return FotoFilter.AdjustBrightness ((Bitmap) fsb.Foto, -100);
				return fsb.Foto;
			}
			return CreateFotoFromMitarbeiterId (pMitarbeiter.id, blass ? Brushes.DarkGray : Brushes.Black, fontSize, true);
		}
		public static Image GetFoto (BOMitarbeiter pMitarbeiter)
		{
			// The font size comes from the digit count of this single ID; for example, ID 123
			// yields 14.
			return GetFoto (pMitarbeiter, false, BOMitarbeiterFoto.GetFontSize (new List <int> () { pMitarbeiter.ID }));
		}

		private static Image CreateImageFromText (string text, Brush textFarbe, int fontSize, FontFamily fontFamily, bool fitIntoSingleLine)
		{
			const int MinFontSize = 6;
			int width = DefaultSize.Width;
			int height = DefaultSize.Height;
			var toret = new Bitmap (width, height);
			var g = Graphics.FromImage (toret);
			g.Clear (Color.White);
			var sf = new StringFormat ();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			SizeF sizeF;
			Font font;
			// Each pass measures the text wrapped to the bitmap width. It lowers fontSize by one
			// on overflow, and by one more when single-line mode is on and the text is taller than
			// one line. The loop stops once the text fits (and is one line if required), or when
			// fontSize drops below 7. In the second case the last font tried is drawn even if it
			// still overflows. For example, a start at 16 with text too wide for 50 px tries 16,
			// 15, 14 and so on.
			do
			{
				font = new Font (fontFamily, fontSize);
				sizeF = g.MeasureString (text, font, width, sf);
				if (sizeF.Height > height || sizeF.Width > width)
					fontSize--; // the string is too big with our current size so we transform it with a smaller font
				if (fitIntoSingleLine)
				{
					var singleLineMaxHeight = GetSingleLineMaxHeight (g, font);
					if (sizeF.Height > singleLineMaxHeight)
						fontSize--; // Wenns trotz Fitting nicht einzeilig wird
				}
				if (sizeF.Height <= height && sizeF.Width <= width)
				{ // the string is smaller than the bitmap 
					if (fitIntoSingleLine)
					{
						var MeasurementInMaxWidth = g.MeasureString (text, font, width, sf);
						var tooManyLines = MeasurementInMaxWidth.Height > GetSingleLineMaxHeight (g, font);
						if (!tooManyLines)
							break; // font size is ok, OK!
					}
					else
						break; // font size is ok, OK!
				}
			} while (fontSize >= MinFontSize + 1);

			g.DrawString (text, font, textFarbe, new Rectangle (new Point (0, 0), toret.Size), sf);
			return toret;
		}
		private static float GetSingleLineMaxHeight (Graphics g, Font font)
		{
			// Height of one line for this font, measured on a two-character string with a
			// descender and an accent. Any measured text taller than this is treated as wrapping
			// onto a second line.
			return g.MeasureString ("Q´", font).Height;
		}
		private static Image CreateFotoFromMitarbeiterId (int mitarbeiterID, Brush textFarbe, int fontSize, bool fitIntoSingleLine)
		{
			return CreateImageFromText (mitarbeiterID.ToString (), textFarbe, fontSize, FontFamily.GenericSansSerif, fitIntoSingleLine);
		}

		/// <summary>
		/// Editable settings shown in the parameter dialog of GuiCreateFotoFromText.
		/// </summary>
		public class ParamTextToFoto
		{
			[Category ("Was")]
			public string Text { set; get; }
			[Browsable (false)]
			public FontFamily Schriftart { set; get; }
			[DisplayName ("Schriftgröße")]
			[Category ("Darstellung")]
			public int Schriftgroesse { set; get; }
			[DisplayName ("1 Zeile")]
			[Description ("Schriftgröße wenn nötig verkleinern (solange leserlich groß), damit es in eine Zeile passt.")]
			[TypeConverter (typeof (BooleanconverterDE))]
			[Category ("Darstellung")]
			public bool NurEineZeile { set; get; }
			[Category ("Darstellung")]
			public Color Farbe { set; get; }
		}

		/// <summary>
		/// One shared instance, so values the user changes stay as defaults for the next dialog in
		/// the same run. Only Text is reset on each call.
		/// </summary>
		private static ParamTextToFoto parameter = new ParamTextToFoto ()
		{
			Schriftgroesse = 10,
			Farbe = Color.Black,
			Schriftart = FontFamily.GenericSansSerif,
			NurEineZeile = true
		};
		public static void GuiCreateFotoFromText (BOMitarbeiter ma)
		{
			parameter.Text = ma.Bezeichnung;
			// A null dialog result means cancel, so nothing is rendered or saved.
			if (Forms.AktionParameters.ShowDialog (parameter, "Bild erzeugen", "Bezeichnung/Kürzel für Zeiterfassungsterminal") == null)
				return;
			var bitmap = CreateImageFromText (parameter.Text, new SolidBrush (parameter.Farbe), parameter.Schriftgroesse, FontFamily.GenericSansSerif, parameter.NurEineZeile);
			SaveImage (ma, bitmap);
		}
		public static void GuiAddFoto (BOMitarbeiter ma)
		{
			var open = new OpenFileDialog ();
			open.Filter = "Bilder (*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|Alle (*.*)|*.*";
			if (open.ShowDialog () == DialogResult.OK)
				Import (ma, open.FileName);
		}
		/// <summary>
		/// Sizes the font by the digit count of the largest ID: 1–2 digits give 16, 3 give 14, 4
		/// give 12 and 5 or more give 10. An empty sequence also gives 10. For example, IDs {7,
		/// 1203} have a maximum of 1203, which yields 12.
		/// </summary>
		public static int GetFontSize (IEnumerable <int> MitarbeiterIds)
		{
			if (!MitarbeiterIds.Any ())
				return 10;
			var idString = MitarbeiterIds.Max ().ToString ();
			int fontSize;
			if (idString.Length >= 5)
				fontSize = 10;
			else if (idString.Length == 4)
				fontSize = 12;
			else if (idString.Length == 3)
				fontSize = 14;
			else
				fontSize = 16; // 1 oder 2
			return fontSize;
		}

		public static bool FotoNeedsResize (Image img)
		{
			// Either side above 200 px triggers a resize; exactly 200×200 does not.
			if (img.Width > ImageMaxWidthAndHeight || img.Height > ImageMaxWidthAndHeight)
				return true;
			return false;
		}

		/// <summary>
		/// Datei wird bis zu maxSize verkleinert, wenns nicht schon kleiner ist
		/// </summary>
		public static string Import (BOMitarbeiter pMitarbeiter, string pFilePath)
		{
			var fi = new FileInfo (pFilePath);
			// Reads the whole file into memory and decodes from that stream, so the file is closed
			// before the image is used.
			var img = Image.FromStream (new System.IO.MemoryStream (System.IO.File.ReadAllBytes (pFilePath)));
			// Resizes when the file exceeds 30000 bytes or either side exceeds 200 px. For
			// example, a 150×150 file of 40000 bytes still goes through
			// ResizeAndCompressToMaxWidthHeight.
			if (fi.Length > maxImageFilesizeBytes || FotoNeedsResize (img))
				img = ResizeAndCompressToMaxWidthHeight (img);
			return SaveImage (pMitarbeiter, img);
		}
		public static string SaveImage (BOMitarbeiter pMitarbeiter, Image img)
		{
			var toret = string.Empty;
			// An existing photo record for the employee is marked changed, stamped with today's
			// date, saved and then deleted, and the message reports an update. In both cases a
			// fresh record holding the new image and today's date is saved afterwards. The
			// returned text only tells which path was taken.
			var bo = Program.Stamm.MitarbeiterFotos.SelectE (pMitarbeiter, true, true).FirstOrDefault ();
			if (bo != null)
			{
				bo.DatenbankStatus = BOStatus.geaendert;
				bo.DatumZuletztBearbeitet = DateTime.Now.Date;
				bo.Speichern ();
				bo.Loeschen (true);
				toret += "Aktualisiert: " + bo.ToStringUserReadable ();
			}
			else
				toret += "Neu: Foto für " + pMitarbeiter.ToStringUserReadable ();
			bo = new BOMitarbeiterFoto () { Mitarbeiter = pMitarbeiter };
			bo.Foto = img;
			bo.DatumZuletztBearbeitet = DateTime.Now.Date;
			bo.Speichern (true);
			return toret;
		}

		/// <summary>
		/// kann böse an den Frames knabbern beim Verkleinern von sehr großen Dateien
		/// </summary>
		public static Image ResizeAndCompressToMaxWidthHeight (Image img)
		{
			// Target size comes from LimitSize with 200 as both bounds. The resized image replaces
			// the input reference.
			var maxWhFoto = Tools.ImageHelper.LimitSize (img.Size, ImageMaxWidthAndHeight, ImageMaxWidthAndHeight);
			img = Tools.ImageHelper.ResizeImage (img, maxWhFoto.Width, maxWhFoto.Height, true);
			return img;
		}
		/// <summary>
		/// Has an event-handler signature so it can be attached to a menu item. It writes the
		/// current Foto as a PNG to the path the user picks.
		/// </summary>
		internal void LokalSpeichern (object sender, EventArgs e)
		{
			var save = new SaveFileDialog ()
			{
				Filter = "Bild (*.png)|*.png",
				DefaultExt = ".png",
				AddExtension = true
			};

			if (save.ShowDialog () == DialogResult.OK)
				this.Foto.Save (save.FileName, ImageFormat.Png);
		}

		#region Export
		public static void GuiAlleExportieren ()
		{
			GuiExportieren (Program.Stamm.MitarbeiterFotos.SelectE (true, true));
		}
		public static void GuiExportieren (IEnumerable <BOMitarbeiterFoto> bilder)
		{
			// The target folder defaults to the desktop, and a null dialog result cancels the
			// export.
			var path = new pOrdnerPfad () { Verzeichnis = Environment.GetFolderPath (Environment.SpecialFolder.Desktop) };
			if (Forms.AktionParameters.ShowDialog (path, "Export", "Geben Sie einen Zielpfad an") == null)
				return;
			// Removes every character except ASCII letters, digits, German umlauts, ß and hyphen,
			// so spaces and apostrophes disappear from names. The file is then named
			// ID_first_last.png, for example 42_<first>_<last>.png.
			var regex = new System.Text.RegularExpressions.Regex ("[^0-9a-zA-ZüäöÜÄÖß-]");
			foreach (var bild in bilder)
			{
				var strippedVorname = regex.Replace (bild.Mitarbeiter.Vorname, "");
				var strippedNachname = regex.Replace (bild.Mitarbeiter.Nachname, "");
				string filename = System.IO.Path.Combine (path.Verzeichnis, string.Format ("{0}_{1}_{2}.png", bild.Mitarbeiter.ID, strippedVorname, strippedNachname));
				bild.Foto.Save (filename, ImageFormat.Png);
			}
		}

		#endregion
	}
}
