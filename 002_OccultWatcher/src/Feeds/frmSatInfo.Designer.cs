namespace OccultWatcher.Feeds
{
    partial class frmSatInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		protected internal System.Windows.Forms.Panel pnlDrawing;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.PrintDialog printDialog;
		private System.Drawing.Printing.PrintDocument printDocument;

		/// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.pnlDrawing = new System.Windows.Forms.Panel();
			this.btnPrint = new System.Windows.Forms.Button();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.pnlDrawing.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlDrawing
			// 
			this.pnlDrawing.Controls.Add(this.btnPrint);
			this.pnlDrawing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlDrawing.Location = new System.Drawing.Point(0, 0);
			this.pnlDrawing.Name = "pnlDrawing";
			this.pnlDrawing.Size = new System.Drawing.Size(742, 473);
			this.pnlDrawing.TabIndex = 0;
			this.pnlDrawing.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDrawing_Paint);
			// 
			// btnPrint
			// 
			this.btnPrint.Location = new System.Drawing.Point(593, 12);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(137, 23);
			this.btnPrint.TabIndex = 0;
			this.btnPrint.Text = "Print Event Info";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// printDialog
			// 
			this.printDialog.Document = this.printDocument;
			this.printDialog.UseEXDialog = true;
			// 
			// printDocument
			// 
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			this.printDocument.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.printDocument_QueryPageSettings);
			// 
			// frmSatInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 473);
			this.Controls.Add(this.pnlDrawing);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSatInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmSatInfo";
			this.pnlDrawing.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
    }
}
