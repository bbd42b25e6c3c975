/*
 * Runs a one-time account upgrade dialog and records that it was finished in bit 1 of the
 * configuration Flags. UpgradeNewAccountInfo does nothing once the bit is set. Otherwise it shows
 * frmUserInfo and sets and saves the bit only when the user confirms with OK.
 */
using System;
using System.Text;

using System.Windows.Forms;

using OccultWatcher.Planning;
using OccultWatcher.Config.Translations;

namespace OccultWatcher.Config
{
    static class OWUpgradeHelper
    {
        public static bool NewAccountInfoUpgradeDone
        {
            get { return ((OWConfig.Instance.Flags & 1) != 0); }
        }

        public static void NewAccountInfoUpgraded()
        {
            // Sets bit 1 and keeps the other flag bits, then saves so the setting lasts to later
            // runs.
            OWConfig.Instance.Flags = OWConfig.Instance.Flags | 1;
            OWConfig.Instance.Save();
        }

        /// <summary>
        /// Run once after the application has started
        /// </summary>
        public static bool UpgradeNewAccountInfo(IWin32Window ownerWindow, bool showInfoMessage, 
            OccultWatcher.Planning.Service plannerService)
        {
            if (!NewAccountInfoUpgradeDone)
            {
                if (showInfoMessage)
                {
                    MessageBox.Show(ownerWindow, LanguageManagerFactory.LanguageManager.GetString("msgAccountPrefs"),
                        LanguageManagerFactory.LanguageManager.GetString ("txtReviewAccount"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                frmUserInfo frmUser = new frmUserInfo(plannerService, false, frmUserInfo.UserInfoMode.UpgradeAccount);
                frmUser.StartPosition = FormStartPosition.CenterParent;
                frmUser.cbxPublicEmail.Checked = true; // At the time of the upgrade this permission was not asked, so we preselect it

                // On cancel the flag stays unset and false is returned, so the dialog appears
                // again on the next call.
                if (frmUser.ShowDialog(ownerWindow) == DialogResult.OK)
                    OWUpgradeHelper.NewAccountInfoUpgraded();
                else
                    return false;
            }
            // True means the upgrade is done now or was done before.
            return true;
        }
    }
}
