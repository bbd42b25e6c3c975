using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OccultWatcher;
using OccultWatcher.SDK;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class StartTests : MainWindowState
    {
        /// <summary>
        /// The window starts, loads the C2A add-in from beside the program, registers its map
        /// action in the events menu and offers its configuration in the Add-ins menu; closing
        /// disposes the window.
        /// </summary>
        [Fact]
        public void MainWindowLoadsTheAddinsAndIsShownAndClosed()
        {
            using (frmMain main = new frmMain())
            {
                main.Show();
                Application.DoEvents();
                Assert.True(main.Visible);

                IOWAddin c2a = Assert.Single(main.m_Addins, a => a.GetType().FullName == "OccultWatcher.Addins.C2a");
                ContextMenuStrip eventsMenu = main.m_Occultations.lvEvents.ContextMenuStrip;
                Assert.Contains(eventsMenu.Items.Cast<ToolStripItem>(), i => i.Text == "Create C2A Occultation Map");
                ToolStripMenuItem addins = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Last();
                Assert.Equal(c2a.GetAddinInfo().Name, addins.DropDownItems[0].Text);

                main.Close();
                Application.DoEvents();
                Assert.True(main.IsDisposed);
            }
        }
    }
}
