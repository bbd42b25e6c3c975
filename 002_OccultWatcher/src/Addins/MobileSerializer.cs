using System;
using System.IO;

using AlriLin.Core.Events;

using OccultWatcher.Planning;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.Config;

namespace OccultWatcher.Addins
{
    /// <summary>
    /// This class is used to serialize occultation data in a
    /// custom binary based format which is used as a support
    /// to create hand held addins for binoculars, mobile phones,
    /// device PDAs etc.
    /// </summary>
    internal class MobileSerializer
    {
        private const byte TYPE_ID_STRING = 1;
        private const byte TYPE_ID_DOUBLE = 2;
        private const byte TYPE_ID_INT = 3;
        private const byte TYPE_ID_LONG = 4;
        private const byte TYPE_ID_DATETIME = 5;
        /// <summary>
        /// The writer is held in a field for the helpers, so one instance must serialize only one
        /// event at a time.
        /// </summary>
        private BinaryWriter m_PayloadWriter;

        /// <summary>
        /// Creates a new default instance.
        /// </summary>
        public MobileSerializer()
        {

        }

        /// <summary>
        /// Exports an occultation event to a custom binary format file.
        /// </summary>
        /// <param name="evtData">The 'EventEntry' instance to be exported.</param>
        /// <param name="submittedSites">A list of occultation sites planned by the user.</param>
        /// <param name="moonInfo">The current Moon position information.</param>
        /// <param name="fileName">The target export file name. If a file exists at the same
        /// location it will be overwritten!</param>
        /// <exception cref="System.IO.IOException">Thrown if a problem occurs.</exception>
        public void ExportEvent(EventEntry evtData, SubmittedPossion[] submittedSites, MoonInfo moonInfo,
            String fileName)
        {
            // Serializing fully before opening the file means a failure leaves any existing file
            // untouched, since FileMode.Create truncates it on open.
            Byte[] payload = SerializeEvent(evtData,submittedSites,moonInfo);
            using (FileStream out1 = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {                
                out1.Write(payload,0,payload.Length);
                out1.Flush();
            }
        }

        /// <summary>
        /// Serializes an occultation event in a custom binary format.
        /// </summary>
        /// <param name="evtData">The 'EventEntry' instance to be exported.</param>
        /// <param name="submittedSites">A list of occultation sites planned by the user.</param>
        /// <param name="moonInfo">The current Moon position information.</param>
        /// <exception cref="System.IO.IOException">Thrown if a problem occurs.</exception>
        /// <returns>A byte array containing the binary serialized data.</returns>
        public Byte[] SerializeEvent(EventEntry evtData, SubmittedPossion[] submittedSites, MoonInfo moonInfo)
        {
            EventEntry eData = (EventEntry)evtData;
            // A null evtData throws here, before any output is produced.
            PathDistances paths = (PathDistances)evtData.PathDistances;

            using (MemoryStream m = new MemoryStream())
            using (m_PayloadWriter = new BinaryWriter(m))
            {
                //write the header
                WriteInt32(0xDEDE00);
                // This is a single byte because the constant is typed byte, so BinaryWriter picks
                // its one-byte overload.
                m_PayloadWriter.Write(TYPE_ID_STRING);

                //######### AlriLin.Core.Events.EventEntry section start
                WriteString(eData.DetailsUrl);//DetailsUrl                           
                WriteString(eData.AsteroidName);//AsteroidName
                // The asteroid number is written as 8 bytes, while other integers take 4.
                WriteInt64(eData.AsteroidNumber);//AsteroidNumber
                WriteString(eData.Constellation);//Constellation
                WriteString(eData.StarName);//StarName
                WriteDouble(eData.StarMagnitude);//StarMagnitude
                WriteDouble(eData.StarRAInHours);//StarRAInHours
                WriteDouble(eData.StarDEInDeg);//StarDEInDeg
                WriteDouble(eData.MaxDuration);//MaxDuration
                WriteDouble(eData.MagnitudeDrop);//MagnitudeDrop
                WriteInt32(eData.EventRank);//EventRank
                WriteDateTime(eData.DateTimeFrom);//DateTimeFrom
                WriteDateTime(eData.DateTimeTo);//DateTimeTo

                // Moon and Sun values go out as Int32, in this fixed order, which a reader must
                // follow.
                WriteInt32(eData.MoonDistance);//MoonDistance
                WriteInt32(eData.MoonSunLit);//MoonSunLit
                WriteInt32(eData.SunDistance);

                //paths start
                WriteDateTime(paths.ClosestEntry.UT); 
                
                WriteDouble(paths.CenterDistance);
                WriteDouble(paths.Path1Distance);
                WriteDouble(paths.Path2Distance);
                WriteDouble(paths.Sigma1Distance);
                WriteDouble(paths.Sigma2Distance);
                WriteDouble(paths.ClosestEntry.PathWidth);
                WriteDouble(paths.ClosestEntry.Sigma1Width);
                WriteDouble(paths.ClosestEntry.StarAltitudeDisplay);
                WriteDouble(paths.ClosestEntry.StarAzimuthDisplay);
                WriteDouble(paths.ClosestEntry.SunAltitude);
                //paths end     
           
                WriteInt32(submittedSites.Length);//submittedSites.Length
                // Sites follow their count in array order, each as a float distance then a string.
                // A null array throws before anything is returned.
                foreach (SubmittedPossion subSite in submittedSites)
                {
                    // This is a 4-byte float, unlike the 8-byte doubles used for every other real
                    // value.
                    WriteFloat(subSite.DistanceFP);
                    WriteString(subSite.SiteName);
                }                
                //######### AlriLin.Core.Events.EventEntry section end

                //### moon section start                
                WriteDouble(moonInfo.Altitude);
                WriteDouble(moonInfo.Azimuth);
                WriteDouble(moonInfo.Phase);                
                //### moon section end

                m_PayloadWriter.Flush();
                //####
                //written; copy back
                m.Position = 0;
                // The whole stream is copied out after rewinding. The int cast assumes the payload
                // is under 2 GB.
                Byte[] outBytes = new Byte[m.Length];
                m.Read(outBytes, 0, (int)m.Length);
                return outBytes;
            }            
        }        

        private void WriteString(String str)
        {
            // ASCII encoding turns any non-ASCII character into '?', and a null string throws
            // here.
            Byte[] strBytes=System.Text.Encoding.ASCII.GetBytes(str);
            // The length is the Int32 byte count, little-endian, before the bytes. For example
            // "Ceres" takes 4 + 5 = 9 bytes.
            m_PayloadWriter.Write(strBytes.Length); //length+payload
            m_PayloadWriter.Write(strBytes);
        }

        private void WriteDouble(double dbl)
        {
            m_PayloadWriter.Write(dbl);
        }

        private void WriteFloat(float flt)
        {
            m_PayloadWriter.Write(flt);
        }

        private void WriteInt32(int integer)
        {
            m_PayloadWriter.Write(integer);
        }

        private void WriteInt64(long lng)
        {
            m_PayloadWriter.Write(lng);
        }
        
        private void WriteDateTime(DateTime dt)
        {
            // Only Ticks are stored as an Int64, so DateTime.Kind is lost and a reader must know
            // whether the value was local or UTC.
            m_PayloadWriter.Write(dt.Ticks);
        }       
    }
}
