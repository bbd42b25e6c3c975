using System;
using System.Windows.Forms;

namespace OccultWatcher
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point: runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
            // The reminder engine's timer thread is a foreground thread that never ends.
            Environment.Exit(0);
        }
    }
}
