/*
 * Turns a VizieR VOTable answer into UCAC4 entries. Every TABLE whose name starts with I/322A is
 * read: its FIELD names, in order, give the column of each cell, and each TR row becomes one entry
 * in FoundStars. Cells are matched to fields by position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace OccultWatcher.StarCatalogues.UCAC4
{
    /// <summary>
    /// The rows of the UCAC4 table of a VizieR VOTable answer; the columns are found by their
    /// FIELD names.
    /// </summary>
    public class UCAC4VOTABLE
    {
        /// <summary>
        /// Rows of all matching tables in document order; empty when the answer has no I/322A table
        /// or no rows.
        /// </summary>
        public List<UCAC4OnlineEntry> FoundStars = new List<UCAC4OnlineEntry>();

        public UCAC4VOTABLE(XmlDocument xmlDoc)
        {
            // local-name() lets the match work whatever namespace or prefix the VOTable uses; the
            // table name only has to begin with I/322A.
            foreach (XmlNode table in xmlDoc.SelectNodes("//node()[local-name() = 'TABLE' and starts-with(@name, 'I/322A')]"))
            {
                List<string> columns = new List<string>();
                foreach (XmlNode field in table.SelectNodes("node()[local-name() = 'FIELD']"))
                    columns.Add(field.Attributes["name"].Value);

                foreach (XmlNode row in table.SelectNodes(".//node()[local-name() = 'TR']"))
                {
                    UCAC4OnlineEntry entry = new UCAC4OnlineEntry();
                    XmlNodeList cells = row.SelectNodes("node()[local-name() = 'TD']");
                    // Stops at the shorter of cells and fields, so a short row leaves the rest of
                    // its entry at NaN magnitudes and a null name.
                    for (int i = 0; i < cells.Count && i < columns.Count; i++)
                    {
                        string value = cells[i].InnerText.Trim();
                        // Field names must match exactly and with the same case; any other column,
                        // such as positions, is skipped.
                        switch (columns[i])
                        {
                            case "UCAC4": entry.StarName = value; break;
                            case "f.mag": entry.fMag = ParseMag(value); break;
                            case "Bmag": entry.BMag = ParseMag(value); break;
                            case "Vmag": entry.VMag = ParseMag(value); break;
                            case "Jmag": entry.JMag = ParseMag(value); break;
                            case "Kmag": entry.KMag = ParseMag(value); break;
                        }
                    }
                    FoundStars.Add(entry);
                }
            }
        }

        private static double ParseMag(string value)
        {
            double mag;
            // Invariant culture reads "12.345" with a dot under any user locale; an empty or
            // non-numeric cell gives NaN, the same as a magnitude not given.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out mag) ? mag : double.NaN;
        }
    }
}
