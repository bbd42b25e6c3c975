using System;
using System.IO;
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
            // Windows always has the local application data folder; Mono names it but does not
            // create it, and the data folder's rule (FileSystemDataManager) expects it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            // Mono's System.Web deadlocks when HttpRuntime's static constructor (reached by the first
            // HtmlDecode, on the events filter's thread) and a SOAP proxy's configuration (the first
            // Service, on the start-up thread) run at once: HttpRuntime is set up here, first.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
            // Ends the process at once, without waiting for threads that are still at work.
            Environment.Exit(0);
        }
    }
}
