/*
 * Shows any object in a property grid as a modal dialog and returns the grid's selected object
 * when the user applies, or null otherwise. Each ShowDialog call builds a new form, loads the
 * object into the grid, sets the title, description and control box, then blocks until the form
 * closes. The apply button first runs the object's own check if it implements
 * Tools.IParameterValidierung, and the dialog closes with OK only when that check returns no
 * message.
 */
using Cliver;
using Message = Cliver.Message;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    public class AktionParameters : StandardVorlage
    {
        private Button button1;
        private Button buttonAnwenden;
        private IContainer components;
        private Tools.Controls.ExtendedPropertyGrid propertyGrid1;

        public AktionParameters()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
            toolStripBeschreibung.Visible = true;
        }

        /// <summary>
        /// Shorthand for the full overload with the control box shown.
        /// </summary>
        public static object ShowDialog(object o, string Ueberschrift, string Beschreibung = "")
        {
            return ShowDialog(o, Ueberschrift, Beschreibung, true);
        }

        public static object ShowDialog(object o, string Ueberschrift, string Beschreibung, bool showcontrolbox)
        {
            AktionParameters f = new AktionParameters();
            f.propertyGrid1.SelectedObject = o;
            f.Text = Ueberschrift;
            f.Kurzbeschreibung = Beschreibung;
            f.ControlBox = showcontrolbox;
            // Only the apply button sets OK, so closing the window any other way returns null.
            if (f.ShowDialog() == DialogResult.OK)
            {
                return f.propertyGrid1.SelectedObject;
            }
            else
                return null;
        }

        private void buttonAnwenden_Click(object sender, EventArgs e)
        {
            if (this.propertyGrid1.SelectedObject is Tools.IParameterValidierung)
            {
                string message = ((Tools.IParameterValidierung)this.propertyGrid1.SelectedObject).isValid();
                if (!string.IsNullOrEmpty(message))
                {
                    // Redraw the grid so it shows the object's current values before the error box
                    // appears; the dialog stays open for corrections.
                    this.propertyGrid1.Refresh();
                    Message.Error(message);
                    return;
                }
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            button1 = new Button();
            propertyGrid1 = new Tools.Controls.ExtendedPropertyGrid();
            buttonAnwenden = new Button();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(302, 183);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 13;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // propertyGrid1
            // 
            propertyGrid1.Dock = DockStyle.Fill;
            propertyGrid1.Location = new System.Drawing.Point(0, 25);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.Size = new System.Drawing.Size(385, 238);
            propertyGrid1.TabIndex = 0;
            // 
            // buttonAnwenden
            // 
            buttonAnwenden.Dock = DockStyle.Bottom;
            buttonAnwenden.Location = new System.Drawing.Point(0, 263);
            buttonAnwenden.Name = "buttonAnwenden";
            buttonAnwenden.Size = new System.Drawing.Size(385, 26);
            buttonAnwenden.TabIndex = 15;
            buttonAnwenden.Text = "Anwenden";
            buttonAnwenden.UseVisualStyleBackColor = true;
            buttonAnwenden.Click += buttonAnwenden_Click;
            // 
            // AktionParameters
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(385, 289);
            Controls.Add(propertyGrid1);
            Controls.Add(buttonAnwenden);
            Controls.Add(button1);
            Name = "AktionParameters";
            Text = "Aktionsparameter";
            Load += AktionParameters_Load;
            Controls.SetChildIndex(button1, 0);
            Controls.SetChildIndex(buttonAnwenden, 0);
            Controls.SetChildIndex(propertyGrid1, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AktionParameters_Load(object sender, EventArgs e)
        {
            if (AllUserSettings.IstMono)
                return;
            // Sends two Tab keystrokes on load to move keyboard focus on from the first control.
            // This is skipped when AllUserSettings.IstMono is set.
            SendKeys.Send("{TAB}");
            SendKeys.Send("{TAB}");
        }

        #endregion
    }
}
