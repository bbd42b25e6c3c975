namespace OccultWatcher.AdvancedSettings
{
    partial class ucObservationPlanner
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbRememberSiteName = new System.Windows.Forms.RadioButton();
            this.rbFixedSiteName = new System.Windows.Forms.RadioButton();
            this.rbOWDefaultSiteName = new System.Windows.Forms.RadioButton();
            this.tbxHomeSite = new System.Windows.Forms.TextBox();
            this.tbxMobileSite = new System.Windows.Forms.TextBox();
            this.lblHomeSite = new System.Windows.Forms.Label();
            this.lblMobileSite = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rbRememberSiteName
            // 
            this.rbRememberSiteName.AutoSize = true;
            this.rbRememberSiteName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbRememberSiteName.Location = new System.Drawing.Point(3, 26);
            this.rbRememberSiteName.Name = "rbRememberSiteName";
            this.rbRememberSiteName.Size = new System.Drawing.Size(246, 17);
            this.rbRememberSiteName.TabIndex = 13;
            this.rbRememberSiteName.Text = "Remember the last submitted site name";
            this.rbRememberSiteName.UseVisualStyleBackColor = true;
            this.rbRememberSiteName.CheckedChanged += new System.EventHandler(this.rbOWDefaultSiteName_CheckedChanged);
            // 
            // rbFixedSiteName
            // 
            this.rbFixedSiteName.AutoSize = true;
            this.rbFixedSiteName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbFixedSiteName.Location = new System.Drawing.Point(3, 49);
            this.rbFixedSiteName.Name = "rbFixedSiteName";
            this.rbFixedSiteName.Size = new System.Drawing.Size(204, 17);
            this.rbFixedSiteName.TabIndex = 14;
            this.rbFixedSiteName.Text = "User defined default site names";
            this.rbFixedSiteName.UseVisualStyleBackColor = true;
            this.rbFixedSiteName.CheckedChanged += new System.EventHandler(this.rbOWDefaultSiteName_CheckedChanged);
            // 
            // rbOWDefaultSiteName
            // 
            this.rbOWDefaultSiteName.AutoSize = true;
            this.rbOWDefaultSiteName.Checked = true;
            this.rbOWDefaultSiteName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbOWDefaultSiteName.Location = new System.Drawing.Point(3, 3);
            this.rbOWDefaultSiteName.Name = "rbOWDefaultSiteName";
            this.rbOWDefaultSiteName.Size = new System.Drawing.Size(154, 17);
            this.rbOWDefaultSiteName.TabIndex = 15;
            this.rbOWDefaultSiteName.TabStop = true;
            this.rbOWDefaultSiteName.Text = "Use default site names";
            this.rbOWDefaultSiteName.UseVisualStyleBackColor = true;
            this.rbOWDefaultSiteName.CheckedChanged += new System.EventHandler(this.rbOWDefaultSiteName_CheckedChanged);
            // 
            // tbxHomeSite
            // 
            this.tbxHomeSite.Enabled = false;
            this.tbxHomeSite.Location = new System.Drawing.Point(21, 94);
            this.tbxHomeSite.Name = "tbxHomeSite";
            this.tbxHomeSite.Size = new System.Drawing.Size(163, 20);
            this.tbxHomeSite.TabIndex = 16;
            // 
            // tbxMobileSite
            // 
            this.tbxMobileSite.Enabled = false;
            this.tbxMobileSite.Location = new System.Drawing.Point(204, 94);
            this.tbxMobileSite.Name = "tbxMobileSite";
            this.tbxMobileSite.Size = new System.Drawing.Size(163, 20);
            this.tbxMobileSite.TabIndex = 17;
            // 
            // lblHomeSite
            // 
            this.lblHomeSite.AutoSize = true;
            this.lblHomeSite.Location = new System.Drawing.Point(18, 78);
            this.lblHomeSite.Name = "lblHomeSite";
            this.lblHomeSite.Size = new System.Drawing.Size(56, 13);
            this.lblHomeSite.TabIndex = 18;
            this.lblHomeSite.Text = "Home Site";
            // 
            // lblMobileSite
            // 
            this.lblMobileSite.AutoSize = true;
            this.lblMobileSite.Location = new System.Drawing.Point(201, 78);
            this.lblMobileSite.Name = "lblMobileSite";
            this.lblMobileSite.Size = new System.Drawing.Size(59, 13);
            this.lblMobileSite.TabIndex = 19;
            this.lblMobileSite.Text = "Mobile Site";
            // 
            // ucObservationPlanner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMobileSite);
            this.Controls.Add(this.lblHomeSite);
            this.Controls.Add(this.tbxMobileSite);
            this.Controls.Add(this.tbxHomeSite);
            this.Controls.Add(this.rbOWDefaultSiteName);
            this.Controls.Add(this.rbFixedSiteName);
            this.Controls.Add(this.rbRememberSiteName);
            this.Name = "ucObservationPlanner";
            this.Size = new System.Drawing.Size(522, 353);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rbRememberSiteName;
        private System.Windows.Forms.RadioButton rbFixedSiteName;
        private System.Windows.Forms.RadioButton rbOWDefaultSiteName;
        private System.Windows.Forms.TextBox tbxHomeSite;
        private System.Windows.Forms.TextBox tbxMobileSite;
        private System.Windows.Forms.Label lblHomeSite;
        private System.Windows.Forms.Label lblMobileSite;
        private frmMain m_MainForm;
    }
}
