/*
 * Turns an XML catalogue response for the I/297 resource into a flat list of named values with
 * units and types. The constructor first walks the FIELD definitions of the I/297/out table and
 * records each field's 1-based column position. It also adds Equinox, Epoch and System entries
 * from the coordinate system that the RAJ2000 field refers to. It then fills each positioned entry
 * from the matching TD cell of the first table row, formats numbers, records the Tycho-2 number
 * and relabels the R and r codes. Finally it removes the catalogue identifier entries from the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace OccultWatcher.WebQueries
{
    /// <summary>
    ///   NOMAD catalog query result from VOTABLE response.
    /// </summary>
    public class NomadVOTABLEEntry
    {
        /// <summary>
        ///   Describes a single simple entry field.
        /// </summary>
        public class VOTABLEEntry
        {
            public string Name;
            public string Value;
            public string Unit;
            public string DataType;
            /// <summary>
            /// Position is the 1-based column of the field in the table rows. 0 marks an entry
            /// whose value is already set, such as those built from the coordinate system.
            /// </summary>
            public int Position;

            /// <summary>
            ///   Initializes a new instance of the VOTABLEEntry class.
            /// </summary>
            public VOTABLEEntry()
            {

            }

            /// <summary>
            ///   Initializes a new instance of the VOTABLEEntry class.
            /// </summary>
            public VOTABLEEntry(string name, string value)
            {
                this.Name = name;
                this.Value = value;
                // Entries built this way get Position 0, so the second pass of the outer
                // constructor leaves their value untouched.
                this.Position = 0;
                this.Unit = string.Empty;
                this.DataType = null;
            }
        }

        public string RawXML;

        public string Tycho2No;

        /// <summary>
        ///   Gets the data.
        /// </summary>
        public List<VOTABLEEntry> Data = new List<VOTABLEEntry>();

        /// <summary>
        ///   Initializes a NOMADVOTABLEEntry instance from an XmlDocument.
        /// </summary>
        /// <param name="xmlDoc">The VOTABLE response document.</param>
        public NomadVOTABLEEntry(XmlDocument xmlDoc)
        {
            RawXML = xmlDoc.OuterXml;

            int crtPos = 0;
            VOTABLEEntry curr;
            XmlNode nodeCoosys;

            // local-name() matches elements whatever namespace the response declares, which plain
            // element names in XPath would not do once a default namespace is in effect.
            foreach (XmlNode node in xmlDoc.SelectNodes("/node()[local-name() = 'VOTABLE']/node()[local-name() = 'RESOURCE' and @name='I/297']/node()[local-name() = 'TABLE' and @name='I/297/out']/node()[local-name() = 'FIELD']"))
            {
                // The counter advances before the skip, so skipped fields still take up a column.
                // With _r, _RAJ2000 and _DEJ2000 first, the next field gets position 4 and is read
                // from the fourth TD.
                crtPos++;
                // A FIELD without a name attribute makes this throw NullReferenceException, which
                // ends construction.
                string name = node.Attributes["name"].Value;
                if (name == "_r" || name == "_RAJ2000" || name == "_DEJ2000")
                {
                    continue;
                }

                curr = new VOTABLEEntry();
                curr.Name = name;
                curr.Position = crtPos;

                if (node.Attributes["datatype"] != null)
                {
                    curr.DataType = node.Attributes["datatype"].Value;
                }

                if (node.Attributes["unit"] != null)
                {
                    // The unit is kept with a leading space, so unit "mag" is stored as " mag".
                    // With no unit attribute, Unit stays null.
                    curr.Unit = " " + node.Attributes["unit"].Value;
                }

                Data.Add(curr);

                // The coordinate-system entries are added right after RAJ2000, so they follow it
                // in Data.
                if (name == "RAJ2000" && node.Attributes["ref"] != null)
                {
                    nodeCoosys = xmlDoc.SelectSingleNode(string.Format("//node()[local-name() = 'COOSYS' and @ID='{0}']", node.Attributes["ref"].Value));
                    if (nodeCoosys != null)
                    {
                        if (nodeCoosys.Attributes["equinox"] != null)
                        {
                            this.Data.Add(new VOTABLEEntry("Equinox", nodeCoosys.Attributes["equinox"].Value));
                        }

                        if (nodeCoosys.Attributes["epoch"] != null)
                        {
                            this.Data.Add(new VOTABLEEntry("Epoch", nodeCoosys.Attributes["epoch"].Value));
                        }

                        if (nodeCoosys.Attributes["system"] != null)
                        {
                            this.Data.Add(new VOTABLEEntry("System", TranslateSystem(nodeCoosys.Attributes["system"].Value)));
                        }
                    }
                }
            }

            XmlNode node2;

            List<VOTABLEEntry> listToRemove = new List<VOTABLEEntry>();
            foreach (VOTABLEEntry curr2 in Data)
            {
                if (curr2.Position != 0)
                {
                    // The path selects TD number n of every TR, and SelectSingleNode returns the
                    // first in document order, so only the first data row is read. A missing cell
                    // leaves Value null.
                    node2 = xmlDoc.SelectSingleNode(String.Format("/node()[local-name() = 'VOTABLE']/node()[local-name() = 'RESOURCE' and @name='I/297']/node()[local-name() = 'TABLE' and @name='I/297/out']/node()[local-name() = 'DATA']/node()[local-name() = 'TABLEDATA']/node()[local-name() = 'TR']/node()[local-name() = 'TD'][{0}]", curr2.Position));
                    if (node2 != null)
                    {
                        curr2.Value = this.FormatDataType(curr2, node2.InnerText);
                    }

                    // Tycho2No stays null when there is no Tycho-2 field or when its value is "0".
                    if (curr2.Name == "Tycho-2" && curr2.Value != "0")
                    {
                        this.Tycho2No = curr2.Value;
                    }

                    //catalogue identifiers are not listed with the data
                    if (curr2.Name == "Tycho-2" || curr2.Name == "NOMAD1" || curr2.Name == "USNO-B1" || curr2.Name == "UCAC2")
                    {
                        // Removal waits until after the loop because removing from Data while
                        // enumerating it would throw InvalidOperationException.
                        listToRemove.Add(curr2);
                    }

                    // Names are compared case-sensitively, so "R" and "r" are different fields.
                    // Values not covered by these mappings keep their raw text.
                    if (curr2.Name == "R")
                    {
                        curr2.Name = "Flag";
                        if (curr2.Value == "*")
                        {
                            curr2.Value = "Problematic";
                        }

                        if (curr2.Value == "R")
                        {
                            curr2.Value = "Recommended";
                        }
                    }
                    else if (curr2.Name == "r")
                    {
                        curr2.Name = "Position Source";
                        if (curr2.Value == "B")
                        {
                            curr2.Value = "USNO-B1.0";
                        }

                        if (curr2.Value == "C")
                        {
                            curr2.Value = "UCAC2";
                        }

                        if (curr2.Value == "M")
                        {
                            curr2.Value = "2MASS";
                        }

                        if (curr2.Value == "Y")
                        {
                            curr2.Value = "YB6";
                        }

                        if (curr2.Value == "T")
                        {
                            curr2.Value = "Tycho-2";
                        }

                        if (curr2.Value == "H")
                        {
                            curr2.Value = "Hipparcos";
                        }

                    }
                }
            }

            foreach (VOTABLEEntry curr2 in listToRemove)
            {
                if (Data.IndexOf(curr2) > -1)
                {
                    Data.Remove(curr2);
                }
            }
        }

        private string FormatDataType(VOTABLEEntry entry, string rawData)
        {
            double parsed;
            if ((entry.DataType == "double" || entry.DataType == "float") &&
                Double.TryParse(rawData, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                // Number columns are re-rendered, so " 12.50 " becomes 12.5. ToString uses the
                // current culture, so the decimal separator may differ from the invariant '.' of
                // the input.
                return parsed.ToString();
            }
            else
            {
                // Non-numeric types, and numbers that fail to parse, keep their text with
                // surrounding whitespace trimmed.
                return (rawData).Trim();
            }
        }

        
        private string TranslateSystem(string system)
        {
            // Only the leading prefix is dropped: "eq_FK5" gives "FK5", "ecl_FK5" gives "FK5", and
            // "ICRS" is returned unchanged.
            if (system.StartsWith("eq_"))
            {
                return system.Substring(3);

            }
            else if (system.StartsWith("ecl_"))
            {
                return system.Substring(4);
            }
            else
            {
                return system;
            }
        }    
    }
}
