using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.Config;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class PositionTests
    {
        private class SampleForm : Form
        {
            internal ListView List = new ListView();

            public SampleForm()
            {
                List.Name = "lvSample";
                List.View = View.Details;
                Controls.Add(List);
            }
        }

        [Fact]
        public void FormPositionIsRestoredOnANewWindow()
        {
            using (SampleForm form = new SampleForm())
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Show();
                form.Bounds = new Rectangle(40, 50, 420, 310);
                Application.DoEvents();
                PositionMemento.SaveControlPosition(form);
            }
            using (SampleForm form = new SampleForm())
            {
                PositionMemento.LoadControlPosition(form);
                form.Show();
                Application.DoEvents();
                Assert.Equal(new Rectangle(40, 50, 420, 310), form.Bounds);
            }
        }

        [Fact]
        public void ListColumnWidthsFollowTheirTagAndResetToDefaults()
        {
            int[] defaults = new int[] { 60, 70, 80 };
            using (SampleForm form = new SampleForm())
            {
                form.List.Columns.Add("a").Tag = 0;
                form.List.Columns.Add("c").Tag = 2;
                ListViewMementoHelper memento = new ListViewMementoHelper(form.List, 2, defaults);
                memento.LoadControlPosition();
                Assert.Equal(80, form.List.Columns[1].Width);
                form.List.Columns[1].Width = 123;
                memento.SaveControlPosition();
            }
            using (SampleForm form = new SampleForm())
            {
                form.List.Columns.Add("c").Tag = 2;
                form.List.Columns.Add("b").Tag = 1;
                ListViewMementoHelper memento = new ListViewMementoHelper(form.List, 2, defaults);
                memento.LoadControlPosition();
                Assert.Equal(123, form.List.Columns[0].Width);
                Assert.Equal(70, form.List.Columns[1].Width);

                memento.ResetControlPosition();
                Assert.Equal(80, form.List.Columns[0].Width);
            }
        }
    }
}
