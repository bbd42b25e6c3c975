/*
 * Shows the warning-threshold settings as labelled numeric fields, with the label texts taken from
 * the language manager and each field's starting value read from OWConfig.Instance. The
 * constructor first builds the controls, then sets the translated texts, then sets each field's
 * range and loads its value. The numeric fields are protected internal, so other code in the
 * assembly can read what the user entered. The Custom button opens the user horizon file if it
 * exists.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Workers;
using System.IO;

#endregion

namespace OccultWatcher.AdvancedSettings {
    public class ucWarningThreshold : UserControl {
        private IContainer components;
        private Label lblWarning;
        private Label lblMagnDrop;
        /// <summary>
        /// Holds the magnitude-drop threshold, with one decimal place and a range of 0 to 20 set in
        /// the constructor.
        /// </summary>
        protected internal NumericUpDown nudMagnDrop;
        private Label lblStarAltitude;
        protected internal NumericUpDown nudStarAltitude;
        private Label lblMoonDistance;
        protected internal NumericUpDown nudMoonDist;
        private Label lblErrInTime;
        protected internal NumericUpDown nudErrInTime;
        private Label lblMaxDur;
        protected internal NumericUpDown nudMaxDur;
        private Label lblM;
        private Label lblDeg;
        private Label lblDeg2;
        private Label lblMin;
        private Label lblSec;
        private Label lblM2;
        protected internal NumericUpDown nudStarMagn;
        private Label lblStarMagn;
        /// <summary>
        /// Set from the constructor argument; the shown code only stores it.
        /// </summary>
        private frmMain m_MainForm;
        private Button btnCustomHorizon;
        private PictureBox statusHorizon;
        private Label label1;
        /// <summary>
        /// The upper star-altitude threshold, limited to 45–90 degrees; the lower threshold in
        /// nudStarAltitude allows 0–90.
        /// </summary>
        protected internal NumericUpDown nudMaxStarAltitude;
        private Label lblStarAltitudeGreater;
        private Label label2;
        /// <summary>
        /// Steps by 5 within 5–50, so the arrows move 20 to 25, and 50 stays at 50.
        /// </summary>
        protected internal NumericUpDown nudMagnDropErrorPercentage;
        private Label lblMagnDropErrorPercentage;
        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent must run first, because it creates every label and field that the
        /// following lines assign to.
        /// </summary>
        public ucWarningThreshold(frmMain mainForm) {
            m_MainForm = mainForm;
            InitializeComponent();
            lblWarning.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Thresholds.lblWarning");
            lblMaxDur.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Thresholds.lblMaxDur");
            lblMagnDrop.Text =
                    LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Thresholds.lblMagnDrop");
            lblMagnDropErrorPercentage.Text = LanguageManagerFactory.LanguageManager.GetString(
                "AdvancedForm.Thresholds.lblMagnDropErrorPercentage");
            lblErrInTime.Text = LanguageManagerFactory.LanguageManager.GetString(
                "AdvancedForm.Thresholds.lblErrInTime");
            lblMoonDistance.Text = LanguageManagerFactory.LanguageManager.GetString(
                "AdvancedForm.Thresholds.lblMoonDistance");
            lblStarAltitudeGreater.Text = LanguageManagerFactory.LanguageManager.GetString(
                "AdvancedForm.Thresholds.lblStarAltitudeGreater");
            lblStarAltitude.Text = LanguageManagerFactory.LanguageManager.GetString(
                "AdvancedForm.Thresholds.lblStarAltitude");
            lblStarMagn.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Thresholds.lblStarMagn");
            btnCustomHorizon.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.txtHorizon"); 
            // Both magnitude unit labels use the same "m" resource key.
            lblM.Text = LanguageManagerFactory.LanguageManager.GetString("m");
            lblM2.Text = LanguageManagerFactory.LanguageManager.GetString("m");
            lblSec.Text = LanguageManagerFactory.LanguageManager.GetString("sec");
            lblMin.Text = LanguageManagerFactory.LanguageManager.GetString("min");
            // The degree labels get a literal symbol and no translated text.
            lblDeg.Text = "° ";
            lblDeg2.Text = "° ";
            // Each field gets its Minimum and Maximum before its Value. NumericUpDown throws
            // ArgumentOutOfRangeException if a Value falls outside the range, so a configured
            // value outside these bounds fails the constructor.
            nudMagnDrop.Minimum = 0;
            nudMagnDrop.Maximum = 20;
            nudMagnDrop.Value = (decimal)OWConfig.Instance.ThresholdMagDrop;          
            nudMaxDur.Minimum = 0;
            nudMaxDur.Maximum = 600;
            nudMaxDur.Value = (decimal)OWConfig.Instance.ThresholdMaxDuration;
            nudStarAltitude.Minimum = 0;
            nudStarAltitude.Maximum = 90;
            // This value and the one for nudMaxStarAltitude are assigned without a cast, unlike
            // the other thresholds.
            nudStarAltitude.Value = OWConfig.Instance.ThresholdStarAltitude;
       
            nudMaxStarAltitude.Minimum = 45;
            nudMaxStarAltitude.Maximum = 90;
            nudMaxStarAltitude.Value = OWConfig.Instance.ThresholdStarAltitudeUpper;
           
            nudMoonDist.Minimum = 0;
            nudMoonDist.Maximum = 90;
            nudMoonDist.Value = (decimal)OWConfig.Instance.ThresholdMoonDistance;
            nudErrInTime.Minimum = 0;
            nudErrInTime.Maximum = 120;
            nudErrInTime.Value = (decimal)OWConfig.Instance.ThresholdErrorInTime;
            nudStarMagn.Minimum = 0;
            nudStarMagn.Maximum = 25;
            nudStarMagn.Value = (decimal)OWConfig.Instance.ThresholdStarMagnitude;
            nudMagnDropErrorPercentage.Minimum = 5;
            nudMagnDropErrorPercentage.Maximum = 50;
            nudMagnDropErrorPercentage.Value = (decimal)OWConfig.Instance.ThresholdMagDropErrorPercentage;
        }

        /// <summary>
        /// Disposes the designer component container only when called from Dispose(), not from a
        /// finalizer. The child controls are then disposed by the base class.
        /// </summary>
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
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblMagnDrop = new System.Windows.Forms.Label();
            this.nudMagnDrop = new System.Windows.Forms.NumericUpDown();
            this.nudStarAltitude = new System.Windows.Forms.NumericUpDown();
            this.lblStarAltitude = new System.Windows.Forms.Label();
            this.nudMoonDist = new System.Windows.Forms.NumericUpDown();
            this.lblMoonDistance = new System.Windows.Forms.Label();
            this.nudErrInTime = new System.Windows.Forms.NumericUpDown();
            this.lblErrInTime = new System.Windows.Forms.Label();
            this.nudMaxDur = new System.Windows.Forms.NumericUpDown();
            this.lblMaxDur = new System.Windows.Forms.Label();
            this.lblM = new System.Windows.Forms.Label();
            this.lblDeg = new System.Windows.Forms.Label();
            this.lblDeg2 = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.lblSec = new System.Windows.Forms.Label();
            this.lblM2 = new System.Windows.Forms.Label();
            this.nudStarMagn = new System.Windows.Forms.NumericUpDown();
            this.lblStarMagn = new System.Windows.Forms.Label();
            this.btnCustomHorizon = new System.Windows.Forms.Button();
            this.statusHorizon = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nudMaxStarAltitude = new System.Windows.Forms.NumericUpDown();
            this.lblStarAltitudeGreater = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nudMagnDropErrorPercentage = new System.Windows.Forms.NumericUpDown();
            this.lblMagnDropErrorPercentage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudMagnDrop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStarAltitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMoonDist)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudErrInTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxDur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStarMagn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusHorizon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxStarAltitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMagnDropErrorPercentage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(12, 9);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(368, 13);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = "Event properties that exceed the specified thresholds will be displayed in red:";
            // 
            // lblMagnDrop
            // 
            this.lblMagnDrop.AutoSize = true;
            this.lblMagnDrop.Location = new System.Drawing.Point(12, 45);
            this.lblMagnDrop.Name = "lblMagnDrop";
            this.lblMagnDrop.Size = new System.Drawing.Size(136, 13);
            this.lblMagnDrop.TabIndex = 1;
            this.lblMagnDrop.Text = "Magnitude drop is less than";
            // 
            // nudMagnDrop
            // 
            this.nudMagnDrop.DecimalPlaces = 1;
            this.nudMagnDrop.Location = new System.Drawing.Point(203, 43);
            this.nudMagnDrop.Name = "nudMagnDrop";
            this.nudMagnDrop.Size = new System.Drawing.Size(57, 20);
            this.nudMagnDrop.TabIndex = 2;
            this.nudMagnDrop.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // nudStarAltitude
            // 
            this.nudStarAltitude.Location = new System.Drawing.Point(203, 167);
            this.nudStarAltitude.Name = "nudStarAltitude";
            this.nudStarAltitude.Size = new System.Drawing.Size(57, 20);
            this.nudStarAltitude.TabIndex = 4;
            this.nudStarAltitude.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // lblStarAltitude
            // 
            this.lblStarAltitude.AutoSize = true;
            this.lblStarAltitude.Location = new System.Drawing.Point(12, 169);
            this.lblStarAltitude.Name = "lblStarAltitude";
            this.lblStarAltitude.Size = new System.Drawing.Size(118, 13);
            this.lblStarAltitude.TabIndex = 3;
            this.lblStarAltitude.Text = "Star altitude is less than";
            // 
            // nudMoonDist
            // 
            this.nudMoonDist.Location = new System.Drawing.Point(203, 227);
            this.nudMoonDist.Name = "nudMoonDist";
            this.nudMoonDist.Size = new System.Drawing.Size(57, 20);
            this.nudMoonDist.TabIndex = 6;
            this.nudMoonDist.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // lblMoonDistance
            // 
            this.lblMoonDistance.AutoSize = true;
            this.lblMoonDistance.Location = new System.Drawing.Point(12, 229);
            this.lblMoonDistance.Name = "lblMoonDistance";
            this.lblMoonDistance.Size = new System.Drawing.Size(132, 13);
            this.lblMoonDistance.TabIndex = 5;
            this.lblMoonDistance.Text = "Moon distance is less than";
            // 
            // nudErrInTime
            // 
            this.nudErrInTime.DecimalPlaces = 1;
            this.nudErrInTime.Location = new System.Drawing.Point(203, 136);
            this.nudErrInTime.Name = "nudErrInTime";
            this.nudErrInTime.Size = new System.Drawing.Size(57, 20);
            this.nudErrInTime.TabIndex = 8;
            this.nudErrInTime.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // lblErrInTime
            // 
            this.lblErrInTime.AutoSize = true;
            this.lblErrInTime.Location = new System.Drawing.Point(12, 138);
            this.lblErrInTime.Name = "lblErrInTime";
            this.lblErrInTime.Size = new System.Drawing.Size(132, 13);
            this.lblErrInTime.TabIndex = 7;
            this.lblErrInTime.Text = "Error in time is greater then";
            // 
            // nudMaxDur
            // 
            this.nudMaxDur.DecimalPlaces = 1;
            this.nudMaxDur.Location = new System.Drawing.Point(203, 105);
            this.nudMaxDur.Name = "nudMaxDur";
            this.nudMaxDur.Size = new System.Drawing.Size(57, 20);
            this.nudMaxDur.TabIndex = 10;
            this.nudMaxDur.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // lblMaxDur
            // 
            this.lblMaxDur.AutoSize = true;
            this.lblMaxDur.Location = new System.Drawing.Point(12, 107);
            this.lblMaxDur.Name = "lblMaxDur";
            this.lblMaxDur.Size = new System.Drawing.Size(123, 13);
            this.lblMaxDur.TabIndex = 9;
            this.lblMaxDur.Text = "Max duration is less than";
            // 
            // lblM
            // 
            this.lblM.AutoSize = true;
            this.lblM.Location = new System.Drawing.Point(266, 45);
            this.lblM.Name = "lblM";
            this.lblM.Size = new System.Drawing.Size(15, 13);
            this.lblM.TabIndex = 11;
            this.lblM.Text = "m";
            // 
            // lblDeg
            // 
            this.lblDeg.AutoSize = true;
            this.lblDeg.Location = new System.Drawing.Point(266, 169);
            this.lblDeg.Name = "lblDeg";
            this.lblDeg.Size = new System.Drawing.Size(25, 13);
            this.lblDeg.TabIndex = 12;
            this.lblDeg.Text = "deg";
            // 
            // lblDeg2
            // 
            this.lblDeg2.AutoSize = true;
            this.lblDeg2.Location = new System.Drawing.Point(266, 229);
            this.lblDeg2.Name = "lblDeg2";
            this.lblDeg2.Size = new System.Drawing.Size(25, 13);
            this.lblDeg2.TabIndex = 13;
            this.lblDeg2.Text = "deg";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(266, 138);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(23, 13);
            this.lblMin.TabIndex = 14;
            this.lblMin.Text = "min";
            // 
            // lblSec
            // 
            this.lblSec.AutoSize = true;
            this.lblSec.Location = new System.Drawing.Point(266, 107);
            this.lblSec.Name = "lblSec";
            this.lblSec.Size = new System.Drawing.Size(24, 13);
            this.lblSec.TabIndex = 15;
            this.lblSec.Text = "sec";
            // 
            // lblM2
            // 
            this.lblM2.AutoSize = true;
            this.lblM2.Location = new System.Drawing.Point(266, 264);
            this.lblM2.Name = "lblM2";
            this.lblM2.Size = new System.Drawing.Size(15, 13);
            this.lblM2.TabIndex = 18;
            this.lblM2.Text = "m";
            // 
            // nudStarMagn
            // 
            this.nudStarMagn.DecimalPlaces = 1;
            this.nudStarMagn.Location = new System.Drawing.Point(203, 262);
            this.nudStarMagn.Name = "nudStarMagn";
            this.nudStarMagn.Size = new System.Drawing.Size(57, 20);
            this.nudStarMagn.TabIndex = 17;
            this.nudStarMagn.Value = new decimal(new int[] {
            4,
            0,
            0,
            65536});
            // 
            // lblStarMagn
            // 
            this.lblStarMagn.AutoSize = true;
            this.lblStarMagn.Location = new System.Drawing.Point(12, 264);
            this.lblStarMagn.Name = "lblStarMagn";
            this.lblStarMagn.Size = new System.Drawing.Size(92, 13);
            this.lblStarMagn.TabIndex = 16;
            this.lblStarMagn.Text = "Star is fainter than";
            // 
            // btnCustomHorizon
            // 
            this.btnCustomHorizon.Location = new System.Drawing.Point(294, 165);
            this.btnCustomHorizon.Name = "btnCustomHorizon";
            this.btnCustomHorizon.Size = new System.Drawing.Size(74, 23);
            this.btnCustomHorizon.TabIndex = 19;
            this.btnCustomHorizon.Text = "Custom";
            this.btnCustomHorizon.UseVisualStyleBackColor = true;
            this.btnCustomHorizon.Click += new System.EventHandler(this.btnCustomHorizon_Click);
            // 
            // statusHorizon
            // 
            this.statusHorizon.Image = global::OccultWatcher.Properties.Resources.Horizon1;
            this.statusHorizon.Location = new System.Drawing.Point(371, 169);
            this.statusHorizon.Name = "statusHorizon";
            this.statusHorizon.Size = new System.Drawing.Size(22, 15);
            this.statusHorizon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusHorizon.TabIndex = 64;
            this.statusHorizon.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(266, 199);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 67;
            this.label1.Text = "deg";
            // 
            // nudMaxStarAltitude
            // 
            this.nudMaxStarAltitude.Location = new System.Drawing.Point(203, 197);
            this.nudMaxStarAltitude.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.nudMaxStarAltitude.Minimum = new decimal(new int[] {
            45,
            0,
            0,
            0});
            this.nudMaxStarAltitude.Name = "nudMaxStarAltitude";
            this.nudMaxStarAltitude.Size = new System.Drawing.Size(57, 20);
            this.nudMaxStarAltitude.TabIndex = 66;
            this.nudMaxStarAltitude.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // lblStarAltitudeGreater
            // 
            this.lblStarAltitudeGreater.AutoSize = true;
            this.lblStarAltitudeGreater.Location = new System.Drawing.Point(12, 199);
            this.lblStarAltitudeGreater.Name = "lblStarAltitudeGreater";
            this.lblStarAltitudeGreater.Size = new System.Drawing.Size(133, 13);
            this.lblStarAltitudeGreater.TabIndex = 65;
            this.lblStarAltitudeGreater.Text = "Star altitude is greater than";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(266, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 13);
            this.label2.TabIndex = 70;
            this.label2.Text = "%";
            // 
            // nudMagnDropErrorPercentage
            // 
            this.nudMagnDropErrorPercentage.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudMagnDropErrorPercentage.Location = new System.Drawing.Point(203, 74);
            this.nudMagnDropErrorPercentage.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudMagnDropErrorPercentage.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudMagnDropErrorPercentage.Name = "nudMagnDropErrorPercentage";
            this.nudMagnDropErrorPercentage.Size = new System.Drawing.Size(57, 20);
            this.nudMagnDropErrorPercentage.TabIndex = 69;
            this.nudMagnDropErrorPercentage.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // lblMagnDropErrorPercentage
            // 
            this.lblMagnDropErrorPercentage.AutoSize = true;
            this.lblMagnDropErrorPercentage.Location = new System.Drawing.Point(12, 76);
            this.lblMagnDropErrorPercentage.Name = "lblMagnDropErrorPercentage";
            this.lblMagnDropErrorPercentage.Size = new System.Drawing.Size(162, 13);
            this.lblMagnDropErrorPercentage.TabIndex = 68;
            this.lblMagnDropErrorPercentage.Text = "Error in magn. drop is bigger than";
            // 
            // ucWarningThreshold
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nudMagnDropErrorPercentage);
            this.Controls.Add(this.lblMagnDropErrorPercentage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudMaxStarAltitude);
            this.Controls.Add(this.lblStarAltitudeGreater);
            this.Controls.Add(this.statusHorizon);
            this.Controls.Add(this.btnCustomHorizon);
            this.Controls.Add(this.lblM2);
            this.Controls.Add(this.nudStarMagn);
            this.Controls.Add(this.lblStarMagn);
            this.Controls.Add(this.lblSec);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblDeg2);
            this.Controls.Add(this.lblDeg);
            this.Controls.Add(this.lblM);
            this.Controls.Add(this.nudMaxDur);
            this.Controls.Add(this.lblMaxDur);
            this.Controls.Add(this.nudErrInTime);
            this.Controls.Add(this.lblErrInTime);
            this.Controls.Add(this.nudMoonDist);
            this.Controls.Add(this.lblMoonDistance);
            this.Controls.Add(this.nudStarAltitude);
            this.Controls.Add(this.lblStarAltitude);
            this.Controls.Add(this.nudMagnDrop);
            this.Controls.Add(this.lblMagnDrop);
            this.Controls.Add(this.lblWarning);
            this.Name = "ucWarningThreshold";
            this.Size = new System.Drawing.Size(409, 303);
            ((System.ComponentModel.ISupportInitialize)(this.nudMagnDrop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStarAltitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMoonDist)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudErrInTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxDur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStarMagn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusHorizon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxStarAltitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMagnDropErrorPercentage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Opens the user horizon file with its associated program through the shell. If the file
        /// is missing, the click does nothing.
        /// </summary>
        private void btnCustomHorizon_Click(object sender, EventArgs e) {
            if (File.Exists(UserHorizon.USER_HORIZON_FILE_NAME)) {
                System.Diagnostics.Process.Start(UserHorizon.USER_HORIZON_FILE_NAME);
            }
        }
    }
}
