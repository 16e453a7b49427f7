/*
 * Search window that filters either the nodes of a TreeView or a list of datenbankKlasse objects
 * by a case-insensitive substring and lists the hits grouped by GruppenName. The constructor
 * decides the mode: tree mode selects the matching node in the tree, and list mode writes the
 * chosen object's ID into a target text box. Suchen rebuilds the list box when the search button
 * is pressed or, with live search checked, on every text change. GeheZuMarkiertemSuchergebnis
 * applies the selection on click, on double click (which then closes the window) and after the
 * first hit is auto-selected. Group headers are plain strings in the list box, while hits are
 * suchErgebnis items.
 */
using Cliver;
using Personaleinsatzplaner.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    public class StammdatenSuche : StandardVorlage
    {
        /// <summary>
        /// Receives the ID of the selected object. It is null in tree mode.
        /// </summary>
        private System.Windows.Forms.TextBox idZielTextbox;
        /// <summary>
        /// When set, Suchen searches this tree and ignores the object list.
        /// </summary>
        private System.Windows.Forms.TreeView zuDurchsuchen;
        private List<datenbankKlasse> zuDurchsuchenObjektliste;
        private Button buttonSchliessen;
        private Button buttonSuchen;
        private CheckBox checkBoxAutoselectFirstResult;
        private CheckBox checkBoxLiveSuche;

        public StammdatenSuche(List<datenbankKlasse> _zuDurchsuchenObjektliste, TextBox _zielTextBox)
        {
            InitializeComponent();
            zuDurchsuchenObjektliste = _zuDurchsuchenObjektliste;
            idZielTextbox = _zielTextBox;
        }

        public StammdatenSuche(System.Windows.Forms.TreeView _zuDurchsuchenderTreeview)
        {
            InitializeComponent();
            zuDurchsuchen = _zuDurchsuchenderTreeview;
        }

        /// <summary>
        /// Flattens the tree depth-first with each node before its descendants. For example, root A
        /// with children B and C, where B has child D, gives A, B, D, C. An empty collection gives
        /// an empty list.
        /// </summary>
        public static List<System.Windows.Forms.TreeNode> alleTreeNodes(System.Windows.Forms.TreeNodeCollection _suchenIn)
        {
            List<System.Windows.Forms.TreeNode> TreeNodeInTreeView = new List<System.Windows.Forms.TreeNode>();
            foreach (System.Windows.Forms.TreeNode elt in _suchenIn)
            {
                TreeNodeInTreeView.Add(elt);
                if (elt.Nodes.Count > 0)
                {
                    foreach (System.Windows.Forms.TreeNode x in alleTreeNodes(elt.Nodes))
                    {
                        TreeNodeInTreeView.Add(x);
                    }
                }
            }
            return TreeNodeInTreeView;
        }

        private void buttonSchliessen_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonSuchen_Click(object sender, EventArgs e)
        {
            Suchen();
        }

        /// <summary>
        /// Acts only when exactly one item is selected. A selected group header is a string, so the
        /// as-casts yield null and nothing happens. If both targets are set, both are updated.
        /// </summary>
        private void GeheZuMarkiertemSuchergebnis(bool focus)
        {
            if (listBox1.SelectedItems.Count == 1)
            {
                if (zuDurchsuchen != null)
                {
                    suchErgebnis sE = listBox1.SelectedItems[0] as suchErgebnis;
                    if (sE != null)
                    {
                        zuDurchsuchen.SelectedNode = sE.treeNode;
                        if (focus)
                            zuDurchsuchen.Focus();
                    }
                }
                if (idZielTextbox != null)
                {
                    suchErgebnis ausgewaehlt = listBox1.SelectedItems[0] as suchErgebnis;
                    if (ausgewaehlt != null && ausgewaehlt.objekt != null)
                    {
                        idZielTextbox.Text = ausgewaehlt.objekt.ID.ToString();
                    }
                }
            }

        }

        private void listBox1_Click(object sender, EventArgs e)
        {
            GeheZuMarkiertemSuchergebnis(true);
        }

        /// <summary>
        /// A right click opens the context menu of the selected hit's object at the mouse position
        /// inside the list box.
        /// </summary>
        private void listBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && listBox1.SelectedItems.Count > 0)
            {
                suchErgebnis sE = listBox1.SelectedItems[0] as suchErgebnis;
                if (sE != null && sE.objekt != null)
                    sE.objekt.GUIKontextmenueBeiAuswahl.Show((System.Windows.Forms.Control)sender, e.Location);
            }
        }

        /// <summary>
        /// Both sides are upper-cased, so "mei" matches "Meier". Empty text matches every node or
        /// object. A hit whose object is already listed is skipped, so each object appears once.
        /// </summary>
        public void Suchen()
        {
            listBox1.Items.Clear();
            string eS = textBox1.Text.ToUpper();
            List<suchErgebnis> ergebnisListe = new List<suchErgebnis>();

            if (zuDurchsuchen != null)
            {
                foreach (System.Windows.Forms.TreeNode tn in alleTreeNodes(zuDurchsuchen.Nodes))
                {
                    if (tn.Text.ToUpper().Contains(eS))
                    {
                        suchErgebnis se = new suchErgebnis(tn);
                        if (!ergebnisListe.Any(x => x.objekt == se.objekt))
                            ergebnisListe.Add(se);
                    }
                }
            }
            else if (zuDurchsuchenObjektliste != null)
            {
                foreach (datenbankKlasse l in zuDurchsuchenObjektliste)
                {
                    if (l.ToLongString().ToUpper().Contains(eS))
                    {
                        if (!ergebnisListe.Any(x => x.objekt == l))
                            ergebnisListe.Add(new suchErgebnis(l));
                    }
                }
            }

            // Hits without an object are dropped. Groups whose first hit is a BOMitarbeiter come
            // first, then BOFiliale, then BOAbteilung, and the rest follow alphabetically by group
            // name.
            var Sortiert = ergebnisListe.Where(x => x.objekt != null).GroupBy(x => x.objekt.GruppenName).OrderByDescending(x => x.First().objekt is BOMitarbeiter).ThenByDescending(x => x.First().objekt is BOFiliale).ThenByDescending(x => x.First().objekt is BOAbteilung).ThenBy(x => x.Key);

            // With only one group, the hits are listed without a header. With no groups, the list
            // stays empty.
            if (Sortiert.Count() == 1)
            {
                foreach (suchErgebnis s in ergebnisListe)
                {
                    listBox1.Items.Add(s);
                }
            }
            else if (Sortiert.Count() > 1)
            {
                foreach (var eintrag in Sortiert)
                {
                    listBox1.Items.Add(eintrag.Key);
                    foreach (suchErgebnis s in eintrag)
                    {
                        listBox1.Items.Add(s);
                    }
                }
            }

            // Selects the first real hit and skips header strings. Passing false keeps keyboard
            // focus in this window, so typing can go on.
            if (this.checkBoxAutoselectFirstResult.Checked && listBox1.Items.Count > 0)
            {
                for (int i = 0; i < listBox1.Items.Count; i++)
                {
                    if (listBox1.Items[i] is suchErgebnis)
                    {
                        listBox1.SelectedIndex = i;
                        break;
                    }
                }
                this.GeheZuMarkiertemSuchergebnis(false);
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (checkBoxLiveSuche.Checked)
            {
                this.Suchen();
            }
        }

        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            GeheZuMarkiertemSuchergebnis(true);
            this.Close();
        }

        /// <summary>
        /// Index is -1 when the list is empty. Header strings get a silver background to set them
        /// apart from hits.
        /// </summary>
        private void listBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                e.DrawBackground();
                Graphics g = e.Graphics;
                if (listBox1.Items[e.Index] is string)
                    g.FillRectangle(new SolidBrush(Color.Silver), e.Bounds);

                e.Graphics.DrawString(listBox1.Items[e.Index].ToString(), e.Font, Brushes.Black, e.Bounds, StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Wraps one hit: either a tree node, whose Tag supplies the object if it is a
        /// datenbankKlasse, or a bare object from the list.
        /// </summary>
        public class suchErgebnis
        {
            public System.Windows.Forms.TreeNode treeNode = null;
            public datenbankKlasse objekt = null;

            public suchErgebnis(System.Windows.Forms.TreeNode _treeNode)
            {
                treeNode = _treeNode;
                if (this.treeNode.Tag != null && this.treeNode.Tag is datenbankKlasse)
                {
                    this.objekt = (datenbankKlasse)this.treeNode.Tag;
                }
            }

            public suchErgebnis(datenbankKlasse _objekt)
            {
                objekt = _objekt;
            }

            /// <summary>
            /// A tree hit shows its text and then its path with the node's own text removed. For
            /// example, node "Meier" with path "Nord\Meier" gives "Meier   |   Nord\)".
            /// </summary>
            public override string ToString()
            {
                if (this.treeNode != null && this.treeNode.TreeView != null)
                    return this.treeNode.Text + "   |   " + this.treeNode.FullPath.Replace(this.treeNode.Text, "") + ")";
                else if (this.objekt != null)
                    return this.objekt.ToString();
                // Neither a node in a tree nor an object is present.
                return "-";
            }
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StammdatenSuche));
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            label2 = new Label();
            textBox1 = new TextBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            buttonSuchen = new Button();
            buttonSchliessen = new Button();
            label1 = new Label();
            listBox1 = new ListBox();
            checkBoxLiveSuche = new CheckBox();
            checkBoxAutoselectFirstResult = new CheckBox();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 3);
            tableLayoutPanel1.Controls.Add(label1, 0, 1);
            tableLayoutPanel1.Controls.Add(listBox1, 0, 2);
            tableLayoutPanel1.Controls.Add(checkBoxLiveSuche, 0, 4);
            tableLayoutPanel1.Controls.Add(checkBoxAutoselectFirstResult, 0, 5);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 25);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 53F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            tableLayoutPanel1.Size = new Size(414, 360);
            tableLayoutPanel1.TabIndex = 13;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 27.94613F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 72.05387F));
            tableLayoutPanel2.Controls.Add(label2, 0, 0);
            tableLayoutPanel2.Controls.Add(textBox1, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(3, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Size = new Size(408, 27);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new Point(3, 0);
            label2.Name = "label2";
            label2.Size = new Size(108, 27);
            label2.TabIndex = 0;
            label2.Text = "Suchen nach:";
            // 
            // textBox1
            // 
            textBox1.Dock = DockStyle.Fill;
            textBox1.Location = new Point(117, 3);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(288, 20);
            textBox1.TabIndex = 1;
            textBox1.TextChanged += textBox1_TextChanged;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.Controls.Add(buttonSuchen, 0, 0);
            tableLayoutPanel3.Controls.Add(buttonSchliessen, 1, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(3, 266);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.Size = new Size(408, 47);
            tableLayoutPanel3.TabIndex = 1;
            // 
            // buttonSuchen
            // 
            buttonSuchen.Dock = DockStyle.Fill;
            buttonSuchen.Image = Resources.verbindung_suchen;
            buttonSuchen.ImageAlign = ContentAlignment.MiddleLeft;
            buttonSuchen.Location = new Point(3, 3);
            buttonSuchen.Name = "buttonSuchen";
            buttonSuchen.Size = new Size(198, 41);
            buttonSuchen.TabIndex = 0;
            buttonSuchen.Text = "Suchen";
            buttonSuchen.UseVisualStyleBackColor = true;
            buttonSuchen.Click += buttonSuchen_Click;
            // 
            // buttonSchliessen
            // 
            buttonSchliessen.DialogResult = DialogResult.Cancel;
            buttonSchliessen.Dock = DockStyle.Fill;
            buttonSchliessen.Image = Resources.abbrechen;
            buttonSchliessen.ImageAlign = ContentAlignment.MiddleLeft;
            buttonSchliessen.Location = new Point(207, 3);
            buttonSchliessen.Name = "buttonSchliessen";
            buttonSchliessen.Size = new Size(198, 41);
            buttonSchliessen.TabIndex = 1;
            buttonSchliessen.Text = "Schließen";
            buttonSchliessen.UseVisualStyleBackColor = true;
            buttonSchliessen.Click += buttonSchliessen_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new Point(3, 33);
            label1.Name = "label1";
            label1.Size = new Size(408, 33);
            label1.TabIndex = 2;
            label1.Text = "Suchergebnisse:";
            // 
            // listBox1
            // 
            listBox1.Dock = DockStyle.Fill;
            listBox1.DrawMode = DrawMode.OwnerDrawFixed;
            listBox1.FormattingEnabled = true;
            listBox1.Location = new Point(3, 69);
            listBox1.Name = "listBox1";
            listBox1.ScrollAlwaysVisible = true;
            listBox1.Size = new Size(408, 191);
            listBox1.TabIndex = 3;
            listBox1.Click += listBox1_Click;
            listBox1.DrawItem += listBox1_DrawItem;
            listBox1.DoubleClick += listBox1_DoubleClick;
            listBox1.MouseUp += listBox1_MouseUp;
            // 
            // checkBoxLiveSuche
            // 
            checkBoxLiveSuche.AutoSize = true;
            checkBoxLiveSuche.Checked = true;
            checkBoxLiveSuche.CheckState = CheckState.Checked;
            checkBoxLiveSuche.Location = new Point(3, 319);
            checkBoxLiveSuche.Name = "checkBoxLiveSuche";
            checkBoxLiveSuche.Size = new Size(77, 16);
            checkBoxLiveSuche.TabIndex = 4;
            checkBoxLiveSuche.Text = "LiveSuche";
            checkBoxLiveSuche.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoselectFirstResult
            // 
            checkBoxAutoselectFirstResult.AutoSize = true;
            checkBoxAutoselectFirstResult.Checked = true;
            checkBoxAutoselectFirstResult.CheckState = CheckState.Checked;
            checkBoxAutoselectFirstResult.Location = new Point(3, 341);
            checkBoxAutoselectFirstResult.Name = "checkBoxAutoselectFirstResult";
            checkBoxAutoselectFirstResult.Size = new Size(232, 16);
            checkBoxAutoselectFirstResult.TabIndex = 5;
            checkBoxAutoselectFirstResult.Text = "Erstes Suchergebnis automatisch anwählen";
            checkBoxAutoselectFirstResult.UseVisualStyleBackColor = true;
            // 
            // StammdatenSuche
            // 
            AcceptButton = buttonSuchen;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonSchliessen;
            ClientSize = new Size(414, 385);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "StammdatenSuche";
            ShowInTaskbar = false;
            Text = "Suchen";
            TopMost = true;
            Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
        private IContainer components;
        private Label label1;
        private Label label2;
        private ListBox listBox1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TextBox textBox1;
    }
}
