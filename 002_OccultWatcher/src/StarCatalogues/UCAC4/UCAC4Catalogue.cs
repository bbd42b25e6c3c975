/*
 * Finds the catalogue stars inside a rectangle of RA and declination. The declination range picks
 * which zone files to open. In each file, a binary search on the records' J2000 RA finds the first
 * record at or after the range start, and records are then read in order until their J2000 RA
 * passes the range end. UCAC4Star decodes each record read and moves the star to the requested
 * epoch by its proper motion; only stars whose moved position lies in the rectangle are kept. Zone
 * files that are not there are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OccultWatcher.StarCatalogues.UCAC4
{
    /// <summary>
    /// Reads the zone files of a local UCAC4 catalogue: z001 (south pole) to z900, each a 0.2
    /// degree band of declination holding 78-byte little-endian records sorted by RA.
    /// </summary>
    internal static class UCAC4Catalogue
    {
        private const int RECORD_SIZE = 78;
        private const double ZONE_HEIGHT_DEG = 0.2;
        private const double MAS_IN_DEG = 3600000.0;

        internal static List<UCAC4Star> GetStarsInZone(string folder, SearchZone zone, float epoch)
        {
            List<UCAC4Star> stars = new List<UCAC4Star>();
            int zoneFrom = ZoneOf(zone.DEFrom);
            int zoneTo = ZoneOf(zone.DETo);
            for (int zn = zoneFrom; zn <= zoneTo; zn++)
            {
                string fileName = Path.Combine(folder, string.Format("z{0:000}", zn));
                if (!File.Exists(fileName)) continue;

                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Whole records only: a trailing part of a record is never read.
                    int count = (int)(stream.Length / RECORD_SIZE);
                    // RA in milliarcseconds, the unit of each record's first four bytes; 360
                    // degrees is 1,296,000,000, which still fits an int.
                    int raFromMas = (int)(zone.RAFrom * MAS_IN_DEG);

                    // First record with RA >= RAFrom
                    int lo = 0, hi = count;
                    // Lower-bound search: lo ends at the first record whose RA is not below
                    // raFromMas, or at count when there is none, which leaves the scan below
                    // empty.
                    while (lo < hi)
                    {
                        int mid = (lo + hi) / 2;
                        stream.Position = (long)mid * RECORD_SIZE;
                        if (reader.ReadInt32() < raFromMas) lo = mid + 1; else hi = mid;
                    }

                    for (int i = lo; i < count; i++)
                    {
                        stream.Position = (long)i * RECORD_SIZE;
                        UCAC4Star star = new UCAC4Star(reader.ReadBytes(RECORD_SIZE), zn, i + 1, epoch);
                        // The file is sorted by J2000 RA, so no later record can fall in range.
                        if (star.RAJ2000 > zone.RATo) break;
                        // The declination test is needed as well, because a zone file covers a
                        // whole 0.2 degree band that can reach past DEFrom or DETo.
                        if (star.RADeg >= zone.RAFrom && star.RADeg <= zone.RATo && star.DEDeg >= zone.DEFrom && star.DEDeg <= zone.DETo)
                            stars.Add(star);
                    }
                }
            }
            return stars;
        }

        private static int ZoneOf(double deDeg)
        {
            // For declination 10.3, (10.3 + 90) / 0.2 = 501.5 floors to 501, giving zone 502. A
            // declination of +90 would give 901 and is clamped to 900; values below -90 are
            // clamped to 1.
            return System.Math.Max(1, System.Math.Min(900, (int)System.Math.Floor((deDeg + 90.0) / ZONE_HEIGHT_DEG) + 1));
        }
    }

    /// <summary>
    /// One UCAC4 record. Magnitudes are kept in millimag, 20000 (or 0 for 2MASS) meaning none.
    /// </summary>
    internal class UCAC4Star : IStar
    {
        private const int NO_MAG = 20000;

        internal readonly double RAJ2000;
        internal readonly double RADeg;
        internal readonly double DEDeg;
        private readonly int m_Zone;
        private readonly int m_Number;
        private readonly double m_Mag;
        private readonly double m_MagB, m_MagV, m_MagR, m_MagJ, m_MagK;

        internal UCAC4Star(byte[] record, int zone, int number, float epoch)
        {
            m_Zone = zone;
            m_Number = number;

            RAJ2000 = BitConverter.ToInt32(record, 0) / 3600000.0;
            // Declination is stored from the south pole, so a raw 0 is -90 degrees.
            double deJ2000 = BitConverter.ToInt32(record, 4) / 3600000.0 - 90.0;
            // Proper motions in 0.1 mas/yr, the RA one times cos(Dec)
            double years = epoch - 2000.0;
            double pmRA = BitConverter.ToInt16(record, 24) / 10.0;
            double pmDE = BitConverter.ToInt16(record, 26) / 10.0;
            // A raw pmDE of 1000 is 100 mas/yr; at epoch 2020 that moves the star 2000 mas, about
            // 0.00056 degrees.
            DEDeg = deJ2000 + pmDE * years / 3600000.0;
            // The stored RA motion already includes cos(Dec), so it is divided back out to get
            // degrees of RA.
            RADeg = RAJ2000 + pmRA * years / 3600000.0 / System.Math.Cos(deJ2000 * System.Math.PI / 180.0);

            int magm = BitConverter.ToInt16(record, 8);
            // Uses the value at byte 8 unless that holds 20000, and otherwise the one at byte 10.
            m_Mag = (magm != NO_MAG ? magm : BitConverter.ToInt16(record, 10)) / 1000.0;
            m_MagJ = ToMag(BitConverter.ToInt16(record, 34));
            m_MagK = ToMag(BitConverter.ToInt16(record, 38));
            m_MagB = ToMag(BitConverter.ToInt16(record, 46));
            m_MagV = ToMag(BitConverter.ToInt16(record, 48));
            m_MagR = ToMag(BitConverter.ToInt16(record, 52));
        }

        private static double ToMag(short milliMag)
        {
            // For example, 12345 gives 12.345, while 20000 or 0 give NaN.
            return milliMag == NO_MAG || milliMag == 0 ? double.NaN : milliMag / 1000.0;
        }

        public double Mag { get { return m_Mag; } }
        public double MagB { get { return m_MagB; } }
        public double MagV { get { return m_MagV; } }
        public double MagR { get { return m_MagR; } }
        public double MagJ { get { return m_MagJ; } }
        public double MagK { get { return m_MagK; } }

        /// <summary>
        /// The UCAC4 number: zone and running number in the zone, e.g. "425-012345".
        /// </summary>
        public string GetStarDesignation(StarDesignation designation)
        {
            // Zone 425 and record 12345 give "425-012345"; the number counts records in the zone
            // file from 1.
            return string.Format("{0:000}-{1:000000}", m_Zone, m_Number);
        }
    }
}
