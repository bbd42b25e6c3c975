using System.Drawing;
using System.Globalization;
using System.Resources;

namespace OccultWatcher.Properties
{
    /// <summary>
    /// The program's images (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("OccultWatcher.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap columns
        {
            get { return (Bitmap)ResourceManager.GetObject("columns", resourceCulture); }
        }

        internal static Bitmap MSGBOX04
        {
            get { return (Bitmap)ResourceManager.GetObject("MSGBOX04", resourceCulture); }
        }

        internal static Bitmap MSExcel
        {
            get { return (Bitmap)ResourceManager.GetObject("MSExcel", resourceCulture); }
        }

        internal static Bitmap earth
        {
            get { return (Bitmap)ResourceManager.GetObject("earth", resourceCulture); }
        }

        internal static Bitmap scope
        {
            get { return (Bitmap)ResourceManager.GetObject("scope", resourceCulture); }
        }

        internal static Bitmap Delete
        {
            get { return (Bitmap)ResourceManager.GetObject("Delete", resourceCulture); }
        }

        internal static Bitmap LambdaFi
        {
            get { return (Bitmap)ResourceManager.GetObject("LambdaFi", resourceCulture); }
        }

        internal static Bitmap iota
        {
            get { return (Bitmap)ResourceManager.GetObject("iota", resourceCulture); }
        }

        internal static Bitmap OnlineMap
        {
            get { return (Bitmap)ResourceManager.GetObject("OnlineMap", resourceCulture); }
        }

        internal static Bitmap Followup
        {
            get { return (Bitmap)ResourceManager.GetObject("Followup", resourceCulture); }
        }

        internal static Bitmap up
        {
            get { return (Bitmap)ResourceManager.GetObject("up", resourceCulture); }
        }

        internal static Bitmap down
        {
            get { return (Bitmap)ResourceManager.GetObject("down", resourceCulture); }
        }

        internal static Bitmap Horizon1
        {
            get { return (Bitmap)ResourceManager.GetObject("Horizon1", resourceCulture); }
        }
    }
}
