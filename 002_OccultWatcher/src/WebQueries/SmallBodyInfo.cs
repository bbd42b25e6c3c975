/*
 * Packs a small body's descriptive fields into one string and restores them. Serialize writes a
 * "1" marker, the error flag, six text fields, a designation count and each designation, with
 * every item followed by the \x02 character. It then Base64-encodes the UTF-8 bytes. Deserialize
 * reverses these steps and reads the fields by position.
 */
using System;
using System.Web.Services;
using Microsoft.Web.Services3;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace OccultWatcher.WebQueries {
    class SmallBodyInfo
    {
        public bool Error = false;
        public string Classification = string.Empty,
            AbsoluteMagnitude = string.Empty,
            Diameter = string.Empty,
            RotationPeriod = string.Empty,
            DiscoveredBy = string.Empty,
            DiscoveredOn = string.Empty;
        public string[] AlternateDesignations = new string[0];


        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            // Deserialize checks this "1" marker in items[0] before it reads any other field.
            sb.Append("1\x02");
            sb.Append(this.Error ? "1":"0");
            sb.Append("\x02");
            sb.Append(this.Classification);
            sb.Append("\x02");
            sb.Append(this.AbsoluteMagnitude);
            sb.Append("\x02");
            sb.Append(this.Diameter);
            sb.Append("\x02");
            sb.Append(this.RotationPeriod);
            sb.Append("\x02");
            sb.Append(this.DiscoveredBy);
            sb.Append("\x02");
            sb.Append(this.DiscoveredOn);
            sb.Append("\x02");
            // A null array is written as count 0 with no entries, so it comes back as an empty
            // array.
            sb.Append( this.AlternateDesignations == null ? "0" : this.AlternateDesignations.Length.ToString() );
            sb.Append("\x02");
            if(this.AlternateDesignations != null) {
                foreach (string s in this.AlternateDesignations) {
                    sb.Append(s);
                    sb.Append("\x02");
                }
            }
            // The result contains only Base64 characters, so the separators never appear in it
            // directly.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sb.ToString()));
        }

        public static SmallBodyInfo Deserialize(string base64EncodedString)
        {
            SmallBodyInfo toReturn = new SmallBodyInfo();
            string tmpStr = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedString));
            string[] items = tmpStr.Split('\x02');

            // Input that lacks the marker or has fewer than nine items returns an object left at
            // its defaults.
            if (items.Length > 8 && items[0] == "1") {
                toReturn.Error = items[1] == "1";
                toReturn.Classification = items[2];
                toReturn.AbsoluteMagnitude = items[3];
                toReturn.Diameter = items[4];
                toReturn.RotationPeriod = items[5];
                toReturn.DiscoveredBy = items[6];
                toReturn.DiscoveredOn = items[7];
                // Designations start at index 9. With a count of 2 they are items[9] and
                // items[10], and the trailing separator leaves one empty item after them.
                int cnt = int.Parse(items[8]);
                toReturn.AlternateDesignations = new string[cnt];
                for(int i=0; i<cnt; i++) {
                    toReturn.AlternateDesignations[i] = items[9+i];
                }
            }
            return toReturn;
        }
    }
}
