/*
 * Keeps a per-asteroid table of rotation period, amplitude, binary flag and colour indices, and
 * stores it as an XML file. LCDBDataManager loads that file once into a shared LCDB under a lock,
 * falling back to an empty table on any read error. It can also fetch a zipped replacement,
 * sending the stored LastUpdated as If-Modified-Since, write the extracted text over the file and
 * then reload. AsteroidLightcurveDB builds the same table from two fixed-column text files: the
 * summary file gives period, amplitude and binary flag, and the colour-index file then adds the
 * preferred colour reference per asteroid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Threading;
using OccultWatcher.Config;
using AlriLin.Core;
using OccultZip;

namespace OccultWatcher.WebQueries
{
	/// <summary>
	/// One asteroid's record; period and amplitudes stay NaN when their columns could not be
	/// parsed.
	/// </summary>
	public class LCDBEntry
	{
        public int AsteroidNumber;
        public double PeriodInHours;
        public double MinAmplitude;
        public double MaxAmplitude;
        public bool IsDouble;
        public double BV;
        public double BR;
        public double VR;
        public string ColourReference;
        
        /// <summary>
        /// The colour fields start as NaN so that GetEffectiveBVColour can tell a missing value
        /// from a real 0.
        /// </summary>
        public LCDBEntry()
        {
            BV = double.NaN;
            BR = double.NaN;
            VR = double.NaN;
        }

        /// <summary>
        /// Retrieves the colour index that represents the asteroid best
        /// </summary>
        /// <returns></returns>
        internal double GetEffectiveBVColour()
        {
            if (!double.IsNaN(BV)) return BV;
            // No datum in the BV column - use one from from VR:
            // B-V = (V-R - 0.01)/0.57
            if (!double.IsNaN(VR)) return (VR - 0.01) / 0.57;

            // As a last resort use the Sun colour
            return 0.75;
        }
	}

	public class LCDB
	{
		/// <summary>
		/// Each list element is written to and read from XML as an element named A.
		/// </summary>
		[XmlArrayItem("A")]
		public List<LCDBEntry> Asteroids = new List<LCDBEntry>();

		/// <summary>
		/// Taken from the summary file's header and sent back later as If-Modified-Since when
		/// checking for a newer download.
		/// </summary>
		public DateTime LastUpdated;

		/// <summary>
		/// Linear search by number; when none matches, a new entry is appended with NaN colours and
		/// default period and amplitudes, so repeated calls for one number share one entry.
		/// </summary>
		internal LCDBEntry GetByNumberOrAddNew(int astNum)
		{
			foreach (LCDBEntry astRecord in Asteroids)
			{
				if (astRecord.AsteroidNumber == astNum)
				{
					return astRecord;
				}
			}
			LCDBEntry item = new LCDBEntry();
			item.AsteroidNumber = astNum;
			Asteroids.Add(item);
			return item;
		}

		/// <summary>
		/// Same linear search, but a missing number gives null and the list is not changed.
		/// </summary>
		internal LCDBEntry GetByNumber(int astNum)
		{
			foreach (LCDBEntry astRecord in Asteroids)
			{
				if (astRecord.AsteroidNumber == astNum)
				{
					return astRecord;
				}
			}
			return null;
		}
	}

	public class LCDBDataManager
	{
		/// <summary>
		/// Shared table; it stays null until the first Database read or until a reload.
		/// </summary>
		static LCDB s_LCDB = null;
		static object s_SyncRoot = new object();

		public static LCDB Database
		{
			get
			{
				// The null test runs before the lock, so the first reader loads the file under
				// s_SyncRoot and later readers get the stored instance without locking.
				if (s_LCDB == null)
				{
					lock (s_SyncRoot)
					{
						PrepareLCDBData();
					}
				}
				return s_LCDB;
			}
		}
		/// <summary>
		/// Replaces s_LCDB with what the XML file holds; a missing or unreadable file is logged and
		/// leaves an empty LCDB, so s_LCDB is not null afterwards.
		/// </summary>
		public static void PrepareLCDBData()
		{
            try
            {
                string fn = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\LCDB-OW.xml");
                XmlSerializer rdr = new XmlSerializer(typeof(LCDB));

                using (TextReader textReader = new StreamReader(fn))
                {
                    s_LCDB = (LCDB)rdr.Deserialize(textReader);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                s_LCDB = new LCDB();
            }
        }

		public static void InitLCDBFileFirstTime()
		{
			string fn = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\LCDB-OW.xml");
			// A download is tried only when no local file exists; an existing file is kept even if
			// it is stale.
			if (!File.Exists(fn))
			{
				DownloadLatestLCDBUpdate();
			}
		}

        public static void DownloadLatestLCDBUpdate()
        {
            // The download takes and releases s_SyncRoot itself; the reload then takes it again,
            // so readers see the new table only once the file has been rewritten.
            DownloadLatestLCDBUpdate_DownloadOnly();
            lock (s_SyncRoot)
            {
                PrepareLCDBData();
            }
        }

        private static void DownloadLatestLCDBUpdate_DownloadOnly()
        {
            // Locking here because it manipulates parameters of singleton object - typically
            //  called from thread pool
            lock (s_SyncRoot)
            {

                LCDB db = null;
                XmlSerializer wrtr = new XmlSerializer(typeof(LCDB));
                // Fallback used when there is no local file or it cannot be read, so the server is
                // still asked only for changes after a fixed point.
                DateTime lastUpdatedUtc = new DateTime(2013, 1, 1);
                string fn = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\LCDB-OW.xml");
                if (File.Exists(fn))
                {
                    try
                    {
                        using (TextReader rdr = new StreamReader(fn))
                        {
                            db = (LCDB)wrtr.Deserialize(rdr);
                        }
                        if (db != null)
                        {
                            // A stored table whose LastUpdated was never set gives
                            // DateTime.MinValue here, and the check below then sends no
                            // If-Modified-Since header.
                            lastUpdatedUtc = db.LastUpdated;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                Uri url = new Uri(OWConfig.Instance.UpdateLocation + @"/LCDB-OW.zip");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // Timeout is in milliseconds, so the request gives up after 30 seconds.
                request.Timeout = 30000;
                request.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Revalidate);
                if (lastUpdatedUtc != DateTime.MinValue)
                {
                    request.IfModifiedSince = lastUpdatedUtc;
                }
                HttpWebResponse resp = null;
                
                // Usage id 5003 is paired with IndicateStoppedUsingInternet in the outer finally,
                // which also runs on the early return and on a rethrow.
                InternetUsageTracker.IndicateUsingInternet(5003, "Checking for video camera data updates");
                try
                {
                    try
                    {
                        resp = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException webEx)
                    {
                        // A Not Modified reply surfaces as a WebException, so it is recognised by
                        // the "(304)" status text in the message; the local file is then left
                        // untouched.
                        if (webEx.Message.IndexOf("(304)", StringComparison.InvariantCulture) != -1)
                        {
                            return;
                        }
                        else
                        {
                            // Any other request failure propagates to the caller after the finally
                            // block below has released the usage flag.
                            throw;
                        }
                    }
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        Stream respStream = resp.GetResponseStream();
                        string tempFileName = Path.GetFullPath(
                            string.Format("{0}\\{1}", Path.GetTempPath(), Guid.NewGuid()));
                        string tempDir = Path.GetFullPath(
                            string.Format("{0}\\{1}", Path.GetTempPath(), Guid.NewGuid()));
                        try
                        {
                            using (BinaryReader r = new BinaryReader(respStream))
                            {
                                // Reads exactly as many bytes as the response declares, then
                                // stages the zip in a uniquely named temp file and extracts it
                                // into a uniquely named temp directory.
                                byte[] ZipBuf = r.ReadBytes((int)resp.ContentLength);
                                File.WriteAllBytes(tempFileName, ZipBuf);
                                Directory.CreateDirectory(tempDir);
                                OccultZip.OccultZip.UnZip(tempFileName, tempDir, false);
                                // нет никакой гарантии, что ниже будет действительно выбран XML-файл
                                string xmlFile = Directory.GetFiles(tempDir)[0];
                                string xmlTxt = File.ReadAllText(xmlFile);

                                // The extracted text overwrites the local file without being
                                // deserialized first; it is parsed only when PrepareLCDBData next
                                // runs.
                                File.WriteAllText(fn, xmlTxt);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while saving or extracting are only logged, so the caller
                            // cannot tell a failed update from a successful one.
                            Trace.WriteLine(ex);
                        }
                        finally
                        {
                            respStream.Close();
                            // Temp file and directory are removed on a best-effort basis; a
                            // failure to delete is ignored so that it cannot hide the outcome of
                            // the update.
                            if (File.Exists(tempFileName))
                            {
                                try
                                {
                                    File.Delete(tempFileName);
                                }
                                catch
                                {
                                }
                            }
                            if (Directory.Exists(tempDir))
                            {
                                try
                                {
                                    Directory.Delete(tempDir, true);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (resp != null)
                    {
                        resp.Close();
                    }
                    InternetUsageTracker.IndicateStoppedUsingInternet(5003);
                }
            }
        }
    }

    public class AsteroidLightcurveDB
    {
        public static string EVENT_PROPS_KEY_LCDB_DATA_AVAILABLE = "LCDBDataAvailable";

        /// <summary>
        /// Parses the summary file into db: the header date goes to LastUpdated, and each line that
        /// starts with an asteroid number updates that asteroid's period, amplitudes and binary
        /// flag.
        /// </summary>
        public static void ParseLC_SUM_PUB(string fileContent, LCDB db)
        {
            string fn = fileContent;
            string[] lines = fn.Split('\n');
            // Note: this assumes lines are well formed. LC_SUM_PUB.txt could, in principle, be malformed and an exception
            //  thrown from try/catch blocks followed
            int idx = lines[0].IndexOf(@"Asteroid Lightcurve Data File: ");
            // The label found by IndexOf is 31 characters long, so idx + 30 lands on its trailing
            // space, which Trim removes; a header like "Mar 01, 2013" then fits the format below.
            string str = lines[0].Substring(idx + 30).Trim();
            DateTime dt;
            if (DateTime.TryParseExact(
                str, @"MMM dd, yyyy",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind,
                out dt))
            {
                // LastUpdated is left unchanged when the header text does not match the format.
                db.LastUpdated = dt;
            }
            foreach (string lnc in lines)
            {
                int astNum;
                try
                {
                    // Columns 0-6 hold the number; header, blank and short lines fail to parse
                    // here and are skipped.
                    astNum = int.Parse(lnc.Substring(0, 7).Trim());
                }
                catch
                {
                    continue;
                }
                if (astNum <= 0) continue;
                double per = double.NaN;
                double amin = double.NaN;
                double amax = double.NaN;
                bool dbl = false;
                try
                {
                    // Columns 116-126 hold the period in hours; any field that is blank, too short
                    // or not a number stays NaN instead of stopping the parse.
                    per = double.Parse(lnc.Substring(116, 11).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                try
                {
                    amin = double.Parse(lnc.Substring(148, 4).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                try
                {
                    amax = double.Parse(lnc.Substring(153, 4).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
                try
                {
                    // Column 167 marks a binary when it holds 'B' or 'M'; a line shorter than 168
                    // characters leaves the flag false.
                    dbl = lnc[167] == 'B' || lnc[167] == 'M';
                }
                catch
                {
                }
                // The values are overwritten, not merged, so when a number appears on more than
                // one line the last line wins.
                LCDBEntry item = db.GetByNumberOrAddNew(astNum);
                item.IsDouble = dbl;
                item.PeriodInHours = per;
                item.MinAmplitude = amin;
                item.MaxAmplitude = amax;
            }
        }

        /// <summary>
        /// Parses the colour-index file as blocks. A line whose columns 0-6 parse as an integer
        /// starts a new asteroid, and the lines after it are that asteroid's references. When the
        /// next header arrives, or the input ends, the best reference of the finished block is
        /// copied into db.
        /// </summary>
        public static void ParseLC_COLORINDEX_PUB(string fileContent, LCDB db)
        {
            string fn = fileContent;
            string[] lines = fn.Split('\n');
            int currentAstNum = -1;
            List<ColIndRef> cils = new List<ColIndRef>();
            for (int i = 0; i < lines.Length; i++)
            {
                string lnc = lines[i];
                int astNum;
                try
                {
                    astNum = int.Parse(lnc.Substring(0, 7).Trim());
                    // Flushes the previous block before starting a new one; a block with no usable
                    // reference lines creates no entry and leaves any existing colour data alone.
                    if (currentAstNum != -1 && cils.Count > 0)
                    {
                        cils.Sort(ColIndRefComparer.Instance);
                        ColIndRef cil = cils[0];
                        LCDBEntry item = db.GetByNumberOrAddNew(currentAstNum);
                        item.BV = cil.BV;
                        item.VR = cil.VR;
                        item.BR = cil.BR;
                        item.ColourReference = cil.Reference;
                    }
                    cils.Clear();
                    currentAstNum = astNum;
                    // A header line is never also read as a reference line.
                    continue;
                }
                catch
                {
                }
                if (currentAstNum != -1)
                {
                    ColIndRef cil = new ColIndRef();
                    cil.LineNum = i;
                    try
                    {
                        // Columns 10-39 hold the reference name; lines without one, such as blank
                        // or separator lines, are not kept.
                        cil.Reference = lnc.Substring(10, 30).Trim();
                    }
                    catch
                    {
                    }
                    if (!string.IsNullOrEmpty(cil.Reference))
                    {
                        try
                        {
                            // Columns 61-65 hold B-V, 68-74 hold B-R and 75-81 hold V-R; each
                            // unparseable field becomes NaN on its own.
                            cil.BV = double.Parse(lnc.Substring(61, 5).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            cil.BV = double.NaN;
                        }
                        try
                        {
                            cil.BR = double.Parse(lnc.Substring(68, 7).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            cil.BR = double.NaN;
                        }
                        try
                        {
                            cil.VR = double.Parse(lnc.Substring(75, 7).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            cil.VR = double.NaN;
                        }
                        cils.Add(cil);
                    }
                }
            }
            // The last block has no following header to trigger its flush, so it is flushed here.
            if (currentAstNum != -1 && cils.Count > 0)
            {
                cils.Sort(ColIndRefComparer.Instance);
                ColIndRef lastCil = cils[0];
                LCDBEntry lastItem = db.GetByNumberOrAddNew(currentAstNum);
                lastItem.BV = lastCil.BV;
                lastItem.VR = lastCil.VR;
                lastItem.BR = lastCil.BR;
                lastItem.ColourReference = lastCil.Reference;
            }
        }

        internal class ColIndRefComparer : Comparer<ColIndRef>
        {
            public static ColIndRefComparer Instance = new ColIndRefComparer();
            
            public override int Compare(ColIndRef x, ColIndRef y)
            {
                if (!double.IsNaN(x.BV) && !double.IsNaN(y.BV))
                    return y.LineNum.CompareTo(x.LineNum);
                if (!double.IsNaN(x.BV)) return -1;
                if (!double.IsNaN(y.BV)) return +1;

                if (!double.IsNaN(x.VR) && !double.IsNaN(y.VR))
                    return y.LineNum.CompareTo(x.LineNum);
                if (!double.IsNaN(x.VR)) return -1;
                if (!double.IsNaN(y.VR)) return +1;

                if (!double.IsNaN(x.BR) && !double.IsNaN(y.BR))
                    return y.LineNum.CompareTo(x.LineNum);
                if (!double.IsNaN(x.BR)) return -1;
                if (!double.IsNaN(y.BR)) return +1;


                // Two references with none of the three indices are treated as equal.
                return 0;
            }
        }

        internal class ColIndRef
        {
            public string Reference;
            public double BV;
            public double BR;
            public double VR;
            /// <summary>
            /// Index of the source line within the file; the comparer uses it so that a later line
            /// wins among equal references.
            /// </summary>
            public int LineNum;
        }

        /// <summary>
        /// Builds the table from the two text files at fixed local paths, summary first so that the
        /// colour pass fills in existing entries, and writes the result as XML of the same LCDB
        /// shape that PrepareLCDBData reads.
        /// </summary>
        public static void Init()
        {
            LCDB db = new LCDB();
            ParseLC_SUM_PUB(File.ReadAllText(@"F:\Astro\Asteroid Light Curve Database\Mar 2013\LC_SUM_PUB.TXT"), db);
            ParseLC_COLORINDEX_PUB(File.ReadAllText(@"F:\Astro\Asteroid Light Curve Database\Mar 2013\LC_COLORINDEX_PUB.TXT"), db);
            XmlSerializer serializer = new XmlSerializer(typeof(LCDB));
            StringBuilder sb = new StringBuilder();
            using (TextWriter textWriter = new StringWriter(sb))
            {
                serializer.Serialize(textWriter, db);
            }
            File.WriteAllText(@"F:\Astro\Asteroid Light Curve Database\Mar 2013\LCDB.xml", sb.ToString());
        }
    }
}
