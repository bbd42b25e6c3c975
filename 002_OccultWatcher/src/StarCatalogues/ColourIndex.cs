/*
 * Holds a table of spectral types with paired VR and JK colour indices, plus linear and polynomial
 * formulas that convert between colour indices and magnitudes. The static constructor fills
 * VR_JK_Table once and sorts it by VR. GetJKFromVRTable relies on that order when it walks
 * adjacent pairs. The other conversions are stateless arithmetic.
 */
using System;
using System.Collections.Generic;

namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// One row: a spectral type label with its VR and JK indices.
    /// </summary>
    public struct ColourIndexEntry
    {
        public string SP;
        public double VR;
        public double JK;
        public ColourIndexEntry(string sp, double vr, double jk)
        {
            this.SP = sp;
            this.VR = vr;
            this.JK = jk;
        }
    }

    /// <summary>
    /// Orders rows by VR only, so rows with equal VR compare as equal.
    /// </summary>
    class ColourIndexEntryComparer : IComparer<ColourIndexEntry>
    {
        public int Compare(ColourIndexEntry x, ColourIndexEntry y)
        {
            return x.VR.CompareTo(y.VR);
        }
    }

    public class ColourIndexTables
    {
        /// <summary>
        /// Public and mutable, so any code that adds rows after the static constructor must keep VR
        /// order for the table lookup to work.
        /// </summary>
        public static List<ColourIndexEntry> VR_JK_Table = new List<ColourIndexEntry>();
        public static List<ColourIndexEntry> JohnsonCousinsTable = new List<ColourIndexEntry>();

        static ColourIndexTables()
        {
            VR_JK_Table.Add(new ColourIndexEntry("A1.0", -0.01, -0.05));
            VR_JK_Table.Add(new ColourIndexEntry("A3.0",  0.05,  0.03));
            VR_JK_Table.Add(new ColourIndexEntry("A7.0",  0.14,  0.13));
            VR_JK_Table.Add(new ColourIndexEntry("F5.0",  0.25,  0.24));
            VR_JK_Table.Add(new ColourIndexEntry("F6.0",  0.27,  0.28));
            VR_JK_Table.Add(new ColourIndexEntry("F8.0",  0.33,  0.38));
            VR_JK_Table.Add(new ColourIndexEntry("F9.0",  0.34,  0.39));
            VR_JK_Table.Add(new ColourIndexEntry("G0.0", 0.335, 0.895));
            VR_JK_Table.Add(new ColourIndexEntry("G3.0",  0.37,  0.39));
            VR_JK_Table.Add(new ColourIndexEntry("G5.0",  0.38,  0.41800000000000004));
            VR_JK_Table.Add(new ColourIndexEntry("G6.0",  0.38,  0.43000000000000005));
            VR_JK_Table.Add(new ColourIndexEntry("G8.0", 0.422, 0.448));
            VR_JK_Table.Add(new ColourIndexEntry("G9.0",  0.42,  0.53));
            VR_JK_Table.Add(new ColourIndexEntry("K0.0", 0.468, 0.573));
            VR_JK_Table.Add(new ColourIndexEntry("K1.0", 0.432, 0.538));
            VR_JK_Table.Add(new ColourIndexEntry("K2.0",  0.59,  0.63));
            VR_JK_Table.Add(new ColourIndexEntry("K3.0", 0.565, 0.624));
            VR_JK_Table.Add(new ColourIndexEntry("K3.5", 0.665,  0.68));
            VR_JK_Table.Add(new ColourIndexEntry("K4.0", 0.722, 0.766));
            VR_JK_Table.Add(new ColourIndexEntry("K4.5",  0.75,  0.75));
            VR_JK_Table.Add(new ColourIndexEntry("K5.0", 0.747,  0.76));
            VR_JK_Table.Add(new ColourIndexEntry("K7.0",  0.86, 0.804));
            VR_JK_Table.Add(new ColourIndexEntry("M0.0",  0.91, 0.837));
            VR_JK_Table.Add(new ColourIndexEntry("M0.5", 0.939, 0.8240000000000001));
            VR_JK_Table.Add(new ColourIndexEntry("M1.0", 0.934, 0.8099999999999999));
            VR_JK_Table.Add(new ColourIndexEntry("M1.5", 0.968, 0.8039999999999999));
            VR_JK_Table.Add(new ColourIndexEntry("M2.0", 1.038, 0.831));
            VR_JK_Table.Add(new ColourIndexEntry("M2.5", 1.044, 0.8160000000000001));
            VR_JK_Table.Add(new ColourIndexEntry("M3.0", 1.083, 0.835));
            VR_JK_Table.Add(new ColourIndexEntry("M3.5", 1.157, 0.820));
            VR_JK_Table.Add(new ColourIndexEntry("M4.0", 1.252, 0.827));
            VR_JK_Table.Add(new ColourIndexEntry("M4.5", 1.336, 0.8240000000000001));
            VR_JK_Table.Add(new ColourIndexEntry("M5.0", 1.515, 0.8899999999999999));
            VR_JK_Table.Add(new ColourIndexEntry("M5.5", 1.558, 0.897));
            VR_JK_Table.Add(new ColourIndexEntry("M6.0",  1.77, 0.895));
            VR_JK_Table.Add(new ColourIndexEntry("M6.5",  2.11,  0.96));
            VR_JK_Table.Add(new ColourIndexEntry("M7.0",  2.15,  0.95));
            VR_JK_Table.Add(new ColourIndexEntry("M7.5",  2.29,  0.88));
            VR_JK_Table.Add(new ColourIndexEntry("M8.0", 2.207, 1.123));
            VR_JK_Table.Add(new ColourIndexEntry("M8.5", 2.295, 1.205));
            VR_JK_Table.Add(new ColourIndexEntry("M9.5",  2.31,  1.37));
            VR_JK_Table.Add(new ColourIndexEntry("L0.0",  2.41,  1.30));
            VR_JK_Table.Add(new ColourIndexEntry("L0.5",  2.38,  1.24));
            VR_JK_Table.Add(new ColourIndexEntry("L1.0",  2.52,  1.2850000000000001));
            VR_JK_Table.Add(new ColourIndexEntry("L2.0",  2.67,  1.62));
            VR_JK_Table.Add(new ColourIndexEntry("L3.0",  2.51,  1.53));
            VR_JK_Table.Add(new ColourIndexEntry("L4.5",  2.99,  1.5350000000000001));
            VR_JK_Table.Add(new ColourIndexEntry("L5.0",  3.86,  1.624));

            // The literal rows are not in VR order (K0.0 at 0.468 precedes K1.0 at 0.432), so this
            // sort is what makes the bracketing search valid. List.Sort is unstable, so equal-VR
            // rows such as G5.0 and G6.0 may end up in either order.
            VR_JK_Table.Sort(new ColourIndexEntryComparer());
        }

        /// <summary>
        /// Straight-line fit: vr 0.8827 gives (0.8827 - 0.0202) / 0.8625 = 1.0.
        /// </summary>
        public static double GetJKFromVR(double vr)
        {
            return (vr - 0.0202) / 0.8625;
        }

        /// <summary>
        /// Straight-line fit: vr 0.548 gives (0.548 - 0.04) / 0.508 = 1.0.
        /// </summary>
        public static double GetBVFromVR(double vr)
        {
            return (vr - 0.04) / 0.508;
        }

        /// <summary>
        /// Scans adjacent pairs for the first bracket where cie1.VR &lt;= vr &lt;= cie2.VR. Within
        /// 0.05 of the lower row it returns that row's JK; otherwise, within 0.05 of the upper row,
        /// that row's JK; otherwise it interpolates linearly. Example: vr 0.16 sits 0.02 above A7.0
        /// (0.14) and returns 0.13, while vr 0.195 is 0.055 from both A7.0 and F5.0 (0.25), giving
        /// 0.13 + 0.11 * (0.055 / 0.11) = 0.185.
        /// </summary>
        public static double GetJKFromVRTable(double vr)
        {
            for (int i = 0; i < VR_JK_Table.Count - 1; i++)
            {
                ColourIndexEntry cie1 = VR_JK_Table[i];
                ColourIndexEntry cie2 = VR_JK_Table[i + 1];

                if (cie1.VR <= vr && cie2.VR >= vr)
                {
                    // An exact hit on cie1.VR always returns here. This also covers pairs with
                    // equal VR, where the interpolation below would divide by zero.
                    if (vr - cie1.VR < 0.05)
                    {
                        return cie1.JK;
                    }
                    else if ((cie2.VR - vr) < 0.05)
                    {
                        return cie2.JK;
                    }

                    return cie1.JK + (cie2.JK - cie1.JK) * ((vr - cie1.VR) / (cie2.VR - cie1.VR));

                }
            }

            // Values below the smallest VR (-0.01) or above the largest (3.86) match no bracket
            // and end here.
            return double.NaN;
        }

        /// <summary>
        /// V is the VR index plus R.
        /// </summary>
        public static double GetVFromRAndVR(double r, double vr)
        {
            return vr + r;
        }

        /// <summary>
        /// Inverse of GetVFromRAndVR: R is V minus the VR index.
        /// </summary>
        public static double GetRFromVAndVR(double v, double vr)
        {
            return v - vr;
        }

        /// <summary>
        /// Returns the BV value derived from vr, plus vr, plus the r argument.
        /// </summary>
        public static double GetVFromBAndVR(double r, double vr)
        {
            double b = GetBVFromVR(vr);
            return b + vr + r;
        }

        /// <summary>
        /// Returns the BV value derived from vr plus the v argument; vr itself is used only to
        /// derive that value.
        /// </summary>
        public static double GetRFromBAndVR(double v, double vr)
        {
            double b = GetBVFromVR(vr);
            return b + v;
        }

        /// <summary>
        /// Cubic in jk: jk 1.0 gives 0.0484 + 1.7007 - 0.4535 + 0.2807 = 1.5763.
        /// </summary>
        public static double GetBVfromJK(double jk)
        {
            return
                0.0484 +
                1.7006999999999999 * jk
                - 0.4535 * jk * jk
                + 0.28069999999999995 * jk * jk * jk;
        }
    }
}
