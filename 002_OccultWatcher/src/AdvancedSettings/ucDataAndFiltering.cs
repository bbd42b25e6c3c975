using System;
using System.Threading;

using System.Windows.Forms;

using AlriLin.Core.Data;
using AlriLin.Core.Events;

using Shared.Notification;
using OccultWatcher.Feeds;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;

#if OW_DEBUG
#endif

namespace OccultWatcher.AdvancedSettings
{
    /// <summary>
    /// Represents the user control used in the "Data management and filtering" tab.
    /// This control is a singleton type so that it allows only one instance to be
    /// created within the application lifetime. 
    /// The singleton instance is retrieved with the Instance() method, passing as argument
    /// an initialized instance of the main form.
    /// </summary>
    public partial class ucDataAndFiltering : UserControl, INotificationReceiver, IControlMessageDeliverPolicy
    {
        #region Singleton management and initialization

        private static ucDataAndFiltering s_Instance = null;
        private static object s_SyncRoot=new Object();
        private static bool s_IsComputing = false;
        private static int s_LastUsedSpaceDays = 0;
        
        /// <summary>
        /// Returns the single ucDataAndFiltering instance.
        /// </summary>
        /// <param name="mainForm">An initialized instance of frmMain.</param>
        /// <returns>
        /// The single instance opf ucDataAndFiltering.
        /// </returns>
        public static ucDataAndFiltering Instance(frmMain mainForm)
        {
            if (s_Instance == null)
            {
                lock (s_SyncRoot)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new ucDataAndFiltering(mainForm);
                    }
                }
            }
            return s_Instance;
        }

        private frmMain m_MainForm;
        private bool m_EverComputed;

        private ucDataAndFiltering(frmMain mainForm)
        {
            this.InitializeComponent();
            NotificationManager.Subscribe(this, this.GetType());
            m_MainForm = mainForm;
            

            lblOldEventsSizeInMB.Text = "";
            lblDBSizeInMB.Text = "";
            lblCachedDataInMB.Text = "";

            //translate
            lblAllEventsSize.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblAllEventsSize");
            lblOldEventsSize.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblOldEventsSize");
            lblDeleteEventsOlderThan.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblDeleteEventsOlderThan");
            lblDeleteEventsOlderThan2.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblDeleteEventsOlderThan2");
            lblHideFutureEventsLaterThan.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblHideFutureEventsLaterThan");
            lblHideFutureEventsLaterThan2.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblHideFutureEventsLaterThan2");
            btnDeleteOldEvents.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.btnDeleteOldEvents2");
            this.lblCachedDataSize.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblCachedDataSize2");
            this.lblIncludeSatelites.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.lblIncludeSatelites");

            //set up the controls
            nddDeleteOlderEvDays.Minimum = OWConfig.Instance.DeleteEventsOlderThanFrom;
            nddDeleteOlderEvDays.Maximum = OWConfig.Instance.DeleteEventsOlderThanTo;
            nddDeleteOlderEvDays.Value = OWConfig.Instance.DeleteEventsOlderThan;

            nddFilterOutFutureEvDays.Minimum = 30;
            nddFilterOutFutureEvDays.Maximum = OWConfig.Instance.HowManuDaysAheadTo;
            nddFilterOutFutureEvDays.Value = OWConfig.Instance.HowManyDaysAhead;
            nddFilterOutFutureEvDays.Enabled = false;

            cbxIncludeSatelites.Checked = OWConfig.Instance.ConsiderAsteroidSatelites;

            pBar.Visible = false;
            pBar.SendToBack();
            pbMarquee.Visible = false;
            pbMarquee.SendToBack();
            lblStatus.Visible = false;
            lblStatus.SendToBack();
        }

        #endregion
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                NotificationManager.Unsubscribe(this);
            }
            base.Dispose(disposing);
        }

        private void ComputeUsedSpace()
        {
            double allBytes = 0;
            double oldBytes = 0;
            double cachedContent = 0;
            int cntFeed = 0;            

            DateTime deleteEventsOlderThan=
                    DateTime.Now.AddDays(-1 * (int)nddDeleteOlderEvDays.Value);

            NotificationManager.PostMessage(this,
                (byte)3, FeedManager.Instance.FeedsCount + 1,null);

            foreach (FeedEntry entry in FeedManager.Instance.Feeds)
            {
                cntFeed++;
                NotificationManager.PostMessage(this, (byte)2, cntFeed, null);

                SpaceUsageReport usage =  DataManager.Instance.GetUsageReport(
                       entry.ScriptName, deleteEventsOlderThan);
                
                allBytes += usage.AllBytes;
                oldBytes += usage.OldBytes;
                cachedContent += usage.CachedContent;               
            }

            NotificationManager.PostMessage(this,
                (byte)4, cachedContent/(1024*1024), 0);            

            NotificationManager.PostMessage(this, 
                    (byte)1, allBytes/(1024*1024),oldBytes/(1024*1024));
            s_IsComputing = false;
            s_LastUsedSpaceDays = (int)nddDeleteOlderEvDays.Value;

            m_EverComputed = true;
        }

        #region INotificationReceiver Members

        void INotificationReceiver.ReceieveMessage(NotificationMessage message,
                                                 MessageDeliveryOptions deliveryFlags)
        {
            if (message.Sender == this && message.MessageId == (byte)4)
            {
                if (message.Message is double)
                {
                    double mb = (double)message.Message;
                    lblCachedDataInMB.Text = mb.ToString("0.0") + " Mb";
                }
            }
            if (message.Sender == this)
            {
                
                if (message.MessageId==(byte)1 && 
                    message.Message is double && message.Argument is double)
                {
                    pBar.Value = pBar.Maximum;
                    System.Threading.Thread.Sleep(250);


                    double mb = (double)message.Message;
                    double oldEventsMb = (double)message.Argument;

                    lblDBSizeInMB.Text=mb.ToString("0.0")+" Mb";
                    lblOldEventsSizeInMB.Text=oldEventsMb.ToString("0.0")+" Mb";

                    pBar.Visible = false;
                    pbMarquee.Visible = false;

                    lblDBSizeInMB.Visible = true;
                    lblDBSizeInMB.BringToFront();

                    lblOldEventsSizeInMB.Visible = true;
                    lblOldEventsSizeInMB.BringToFront();

                    lblCachedDataInMB.Visible = true;
                    lblCachedDataInMB.BringToFront();

                    lblStatus.Visible = false;

                    btnDeleteOldEvents.Text = LanguageManagerFactory.LanguageManager.
                                                              GetString("AdvancedForm.DataAndFilt.delOldEvents");
                    btnDeleteOldEvents.Tag = false;

                    nddDeleteOlderEvDays.Enabled = true;

                    btnDeleteOldEvents.Enabled = true;
                }
                else
                {
                    if (message.MessageId==(byte)2 && message.Message is Int32)
                    {
                        int crtPos = (int)message.Message;
                        pBar.Value = System.Math.Min(pBar.Maximum, crtPos);
                    }
                    else
                    {
                        if (message.MessageId == (byte)3 && message.Message is Int32)
                        {
                            lblDBSizeInMB.Visible = false;
                            lblOldEventsSizeInMB.Visible = false;
                            lblCachedDataInMB.Visible = false;

                            lblStatus.Visible = true;

                            pBar.Visible = true;
                            pBar.BringToFront();

                            pbMarquee.Visible = true;
                            pbMarquee.BringToFront();

                            lblStatus.BringToFront();

                            int maxValue = (int)message.Message;
                            pBar.Minimum = 0;
                            pBar.Maximum = maxValue;
                            pBar.Step = 1;
                            pBar.Value = 0;

                            pbMarquee.Minimum = 0;
                            pbMarquee.Maximum = maxValue;
                            pbMarquee.Value = maxValue;

                            bool delOldEvs = (message.Argument is Boolean) && ((bool)message.Argument);

                            lblStatus.Text = delOldEvs ?
                                            LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.deleting") :
                                            LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.computing");

                            nddDeleteOlderEvDays.Enabled = false;
                        }
                    }
                }
            }
        }

        #endregion

        private void btnDeleteOldEvents_Click(object sender, EventArgs e)
        {
            if (!s_IsComputing)
            {
                s_IsComputing = true;
                btnDeleteOldEvents.Enabled = false;
                if ((btnDeleteOldEvents.Tag is bool) && ((bool)btnDeleteOldEvents.Tag))
                {
                    ThreadStart compute1 = new ThreadStart(ComputeUsedSpace);
                    compute1.BeginInvoke(null, null);
                    return;
                }

                ThreadStart compute = new ThreadStart(DeleteOldEventsAndCache);
                compute.BeginInvoke(null, null);
            }
        }

        private void DeleteOldEventsAndCache()
        {
            int cntFeed = 0;

            DateTime deleteEventsOlderThan = DateTime.Now.
                    AddDays(-1 * s_LastUsedSpaceDays);

            NotificationManager.PostMessage(this,
               (byte)3, FeedManager.Instance.FeedsCount + 1, (Boolean)true);

            foreach (FeedEntry entry in FeedManager.Instance.Feeds)
            {
                cntFeed++;

                NotificationManager.PostMessage(this, (byte)2, cntFeed, null);
                System.Threading.Thread.Sleep(1000);

                DataManager.Instance.DeleteEntriesOlderThan(entry.ScriptName,
                                deleteEventsOlderThan);
            }

            ThreadStart compute = new ThreadStart(ComputeUsedSpace);
            compute.BeginInvoke(null, null);
        }

        private void ucDataAndFiltering_Load(object sender, EventArgs e)
        {
            if (!m_EverComputed && !s_IsComputing)
            {
                s_IsComputing = true;
                btnDeleteOldEvents.Enabled = false;
                this.Update();
                ThreadStart compute = new ThreadStart(ComputeUsedSpace);
                compute.BeginInvoke(null, null);
            }
        }

        private void nddDeleteOlderEvDays_ValueChanged(object sender, EventArgs e)
        {
            UpdateOlderThan(false);            
        }

        private void UpdateOlderThan(bool forceRecalc)
        {
            if (!s_IsComputing)
            {
                lblOldEventsSize.Text = String.Format(
                    LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.olderThanSize"), (int)nddDeleteOlderEvDays.Value);

                if (s_LastUsedSpaceDays != (int)nddDeleteOlderEvDays.Value)
                {
                    btnDeleteOldEvents.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.computeUsedSpace");
                    lblCachedDataInMB.Text = "...";
                    lblOldEventsSizeInMB.Text = "...";
                    lblDBSizeInMB.Text = "...";
                    btnDeleteOldEvents.Tag = (bool)true;
                    if (forceRecalc)
                        btnDeleteOldEvents_Click(this, EventArgs.Empty);
                }
                else
                {
                    btnDeleteOldEvents.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.DataAndFilt.delOldEvents");
                    btnDeleteOldEvents.Tag = (bool)false;
                }
            }
        }

        private void nddDeleteOlderEvDays_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                UpdateOlderThan(true);
            }
        }

        #region IControlMessageDeliverPolicy Members

        DeliverPolicyWhenControlIsHidden IControlMessageDeliverPolicy.DeliveryPolicy
        {
            get { return DeliverPolicyWhenControlIsHidden.Retry; }
        }

        TimeSpan IControlMessageDeliverPolicy.RetryTimeOut
        {
            get { return TimeSpan.Zero; }
        }

        #endregion
    }
}
