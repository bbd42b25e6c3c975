using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace OccultWatcher
{
    /// <summary>
    /// The main window.
    /// </summary>
    public class frmMain : Form
    {
        private static frmMain s_Instance;

        public frmMain()
        {
            s_Instance = this;
            this.Text = "OccultWatcher";
            this.ClientSize = new Size(800, 560);
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Brings the window with the given handle to the front.
        /// </summary>
        internal static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            form.Activate();
            return true;
        }

        /// <summary>
        /// Reports an error from any thread: it is traced, and shown over the main window.
        /// </summary>
        internal static void ReportError(string context, Exception ex)
        {
            Trace.WriteLine(context + ": " + DebugHelper.GetFullErrorDescription(ex));

            frmMain main = s_Instance;
            if (main == null || main.IsDisposed || !main.IsHandleCreated)
                return;

            string text = context + "\r\n\r\n" + (ex != null ? ex.Message : string.Empty);
            main.BeginInvoke(new MethodInvoker(delegate
            {
                MessageBox.Show(main, text, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }));
        }
    }
}
