/*
 * Shows a read-only key/value grid built from a dictionary passed in by the caller, plus a final
 * row holding the current UTC time. The window and grid positions are restored through
 * PositionMemento when the form is built and saved when it closes.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.Config.Translations;

#endregion

namespace OccultWatcher {
    public class frmAdminStuff : System.Windows.Forms.Form {
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.dgvAdminStuff = new System.Windows.Forms.DataGridView();
            this.KeyCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAdminStuff)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvAdminStuff
            // 
            this.dgvAdminStuff.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAdminStuff.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.KeyCol,
            this.ValCol});
            this.dgvAdminStuff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAdminStuff.Location = new System.Drawing.Point(0, 0);
            this.dgvAdminStuff.Name = "dgvAdminStuff";
            this.dgvAdminStuff.Size = new System.Drawing.Size(439, 214);
            this.dgvAdminStuff.TabIndex = 0;
            // 
            // KeyCol
            // 
            this.KeyCol.HeaderText = "Key";
            this.KeyCol.Name = "KeyCol";
            this.KeyCol.ReadOnly = true;
            this.KeyCol.Width = 160;
            // 
            // ValCol
            // 
            this.ValCol.HeaderText = "Value";
            this.ValCol.Name = "ValCol";
            this.ValCol.ReadOnly = true;
            this.ValCol.Width = 200;
            // 
            // frmAdminStuff
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(439, 214);
            this.Controls.Add(this.dgvAdminStuff);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmAdminStuff";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Service Monitor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmAdminStuff_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAdminStuff)).EndInit();
            this.ResumeLayout(false);

        }

        #region Windows Form Designer generated code

        private IContainer components;
        private System.Windows.Forms.DataGridView dgvAdminStuff;
        private System.Windows.Forms.DataGridViewTextBoxColumn KeyCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValCol;

        public frmAdminStuff(Dictionary<string, string> serviceInfo) {
            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
            // Makes one row per dictionary entry plus one for the time. With 3 entries this makes
            // 4 rows: the loop fills rows 0–2 and leaves i at 3 for the "Now" row.
            dgvAdminStuff.Rows.Insert(0, serviceInfo.Count + 1);
            int i = 0;
            foreach (string key in serviceInfo.Keys) {
                dgvAdminStuff.Rows[i].Cells[0].Value = key;
                dgvAdminStuff.Rows[i].Cells[1].Value = serviceInfo[key];
                i++;
            }
            dgvAdminStuff.Rows[i].Cells[0].Value = "Now";
            // Converts local time to UTC and formats it with the current culture's default
            // date-time pattern.
            dgvAdminStuff.Rows[i].Cells[1].Value = DateTime.Now.ToUniversalTime().ToString() + " UTC";
            // Runs after InitializeComponent so that the form and grid exist before their saved
            // positions are applied.
            OccultWatcher.Config.PositionMemento.LoadControlPosition(this);
            OccultWatcher.Config.PositionMemento.LoadControlPosition(dgvAdminStuff);
        }

        #endregion

        /// <summary>
        /// Saves the grid first and the form second, the reverse of the loading order.
        /// </summary>
        private void frmAdminStuff_FormClosed(object sender, FormClosedEventArgs e) {
            OccultWatcher.Config.PositionMemento.SaveControlPosition(dgvAdminStuff);
            OccultWatcher.Config.PositionMemento.SaveControlPosition(this);
        }
    }
}
