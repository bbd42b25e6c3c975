using System.Windows.Forms;
using OccultWatcher;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowIsShownAndClosed()
        {
            using (frmMain main = new frmMain())
            {
                main.Show();
                Application.DoEvents();
                Assert.True(main.Visible);

                main.Close();
                Application.DoEvents();
                Assert.True(main.IsDisposed);
            }
        }
    }
}
