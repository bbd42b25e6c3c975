/*
 * A Panel that paints through an off-screen buffer, all within WM_PAINT, to reduce flicker.
 */
using System.Windows.Forms;

namespace OccultWatcher
{
    internal class SmoothPanel : Panel
    {
        public  SmoothPanel()
        {
            this.SetStyle( ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true );
        }
    }
}
