/*
 * Shows a single-column list of business objects. Laden replaces the items, sorted by display
 * text, and stores each object in its item's Tag. Picking an item raises AuswahlEvent with that
 * object. A right click, when ShowKontextMenue is set, shows the item's own menu, or the first
 * loaded object's menu for empty space. A resize keeps the column as wide as the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.ControllsUser
{
    /// <summary>
    /// Foldable list of business objects, e.g. the children of the node picked in the master-data
    /// tree. Picking an entry raises AuswahlEvent; with ShowKontextMenue a right click opens the
    /// object's own context menu (or the "new" menu of the list's kind on empty space).
    /// </summary>
    [DefaultEvent("AuswahlEvent")]
    public class controllListViewFuerDatenKlasse : controllCollapsable
    {
        public delegate void OnAuswahlEventHandler(datenbankKlasse _auswahl);

        public event OnAuswahlEventHandler AuswahlEvent;

        private IContainer components;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        /// <summary>
        /// Holds the last loaded list; the context menu for empty space is taken from its first
        /// element.
        /// </summary>
        private List<datenbankKlasse> geladen = new List<datenbankKlasse>();

        public controllListViewFuerDatenKlasse()
        {
            InitializeComponent();
        }

        public bool ShowKontextMenue { get; set; }

        public System.Windows.Forms.View View
        {
            get { return listView1.View; }
            set { listView1.View = value; }
        }

        public void Laden(List<datenbankKlasse> liste)
        {
            // A null list is treated as empty, which just clears the view.
            geladen = liste ?? new List<datenbankKlasse>();
            listView1.BeginUpdate();
            listView1.Items.Clear();
            foreach (datenbankKlasse dk in geladen.OrderBy(x => x.ToStringUserReadable()))
            {
                ListViewItem item = new ListViewItem(dk.ToStringUserReadable()) { Tag = dk };
                // Inactive objects are shown in grey.
                if (dk is Interface.IDatenfeldAktiv aktiv && !aktiv.Aktiv)
                    item.ForeColor = System.Drawing.Color.Gray;
                listView1.Items.Add(item);
            }
            listView1.EndUpdate();
            // Called directly so the column fits right after loading, even without a resize event.
            listView1_Resize(null, EventArgs.Empty);
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires while the selection is briefly empty, so a move to
            // another item can fire twice. Only the call with exactly one selected item raises the
            // event.
            if (listView1.SelectedItems.Count == 1)
                AuswahlEvent?.Invoke(listView1.SelectedItems[0].Tag as datenbankKlasse);
        }

        private void listView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || !ShowKontextMenue) return;
            ListViewItem item = listView1.GetItemAt(e.X, e.Y);
            ContextMenuStrip menu = (item?.Tag as datenbankKlasse)?.GUIKontextmenueBeiAuswahl;
            // On empty space the first loaded object supplies the "new" menu; with nothing loaded
            // no menu is shown.
            if (item == null && geladen.Count > 0)
                menu = geladen[0].GUIKontextmenueOhneAuswahl;
            // A missing or empty menu is not shown.
            if (menu != null && menu.Items.Count > 0)
                menu.Show(listView1, e.Location);
        }

        private void listView1_Resize(object sender, EventArgs e)
        {
            // Only the Details view has a visible column. Its width is the client width minus 4,
            // with a minimum of 50.
            if (listView1.View == System.Windows.Forms.View.Details)
                columnHeader1.Width = Math.Max(50, listView1.ClientSize.Width - 4);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 16);
            this.listView1.Margin = new System.Windows.Forms.Padding(0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(250, 184);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseClick);
            this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
            // 
            // controllListViewFuerDatenKlasse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "controllListViewFuerDatenKlasse";
            this.Size = new System.Drawing.Size(250, 200);
            this.Ueberschrift = "Liste";
            this.Controls.SetChildIndex(this.listView1, 0);
            this.ResumeLayout(false);
        }
    }
}
