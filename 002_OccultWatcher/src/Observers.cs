using System;
using System.Data;

namespace OccultWatcher
{
    /// <summary>
    /// The observers of a bulk station submission, edited in the station sort window's grid.
    /// </summary>
    [Serializable]
    public class Observers : DataSet
    {
        public Observers()
        {
            DataTable table = Tables.Add("Observer");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Latitude", typeof(double));
            table.Columns.Add("Longitude", typeof(double));
        }
    }
}
