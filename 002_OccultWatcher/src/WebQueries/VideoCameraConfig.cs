/*
 * Holds a list of video cameras, each with colour coefficients keyed by magnitude colour, plus two
 * zero points and version data. The classes are shaped for XmlSerializer, with public lists and
 * settable properties. GetVeryBasicConfiguration builds a complete built-in instance in code.
 * Callers look up a camera by id with GetVideoCameraConfigForId. They then fetch that camera's BV
 * or JK coefficient through GetBVTransformation or GetJKTransformation, and any of these lookups
 * may return null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using OccultWatcher.Config;

namespace OccultWatcher.WebQueries
{
    public class VideoCameraConfig
    {
        // The date of the last modification of the embedded configuration
        public static DateTime LastEmbeddedConfigDate = new DateTime( 2013, 7, 15 );

        /// <summary>
        /// A new instance starts at version -1, while the built-in configuration uses 0, so the two
        /// can be told apart by this value.
        /// </summary>
        private int m_Version;
        private DateTime m_LastUpdated;
        private double m_BVZeroPoint;
        private double m_JKZeroPoint;

        /// <summary>
        /// When serialized, each list entry is written as a "Camera" element inside the
        /// VideoCameras element.
        /// </summary>
        [XmlArrayItem( "Camera" )]
        public List<VideoCameraData> VideoCameras;

        /// <summary>
        /// Creating the list here lets callers and the serializer add to it without a null check.
        /// </summary>
        public VideoCameraConfig()
        {
            VideoCameras = new List<VideoCameraData>();
            m_LastUpdated = new DateTime( 2013, 1, 1 );
            m_Version = -1;
        }

        public int Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        public DateTime LastUpdated
        {
            get { return m_LastUpdated; }
            set { m_LastUpdated = value; }
        }

        public double BVZeroPoint
        {
            get { return m_BVZeroPoint; }
            set { m_BVZeroPoint = value; }
        }

        public double JKZeroPoint
        {
            get { return m_JKZeroPoint; }
            set { m_JKZeroPoint = value; }
        }

        /// <summary>
        /// Builds the built-in configuration in code: version 0, the embedded date, both zero
        /// points, and five cameras with ids 0 to 4. Each camera gets exactly one BV and one JK
        /// transformation. A new object is returned on every call, so callers may change it freely.
        /// </summary>
        internal static VideoCameraConfig GetVeryBasicConfiguration()
        {
            VideoCameraConfig result = new VideoCameraConfig();
            result.Version = 0;
            result.LastUpdated = VideoCameraConfig.LastEmbeddedConfigDate;
            result.BVZeroPoint = 0.85;
            result.JKZeroPoint = -0.17;

            VideoCameraData cameraData = new VideoCameraData();
            cameraData.DisplayName = "WAT-120N+";
            cameraData.CameraId = 0;
            cameraData.HelpLink = "http://www.cameradocs.example/videocameras";
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.BV, -0.248 ) );
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.JK, 3.233 ) );
            result.VideoCameras.Add( cameraData );

            cameraData = new VideoCameraData();
            cameraData.DisplayName = "WAT-902H";
            cameraData.CameraId = 1;
            cameraData.HelpLink = "http://www.cameradocs.example/videocameras";
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.BV, -0.368 ) );
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.JK, 3.164 ) );
            result.VideoCameras.Add( cameraData );

            cameraData = new VideoCameraData();
            cameraData.DisplayName = "PC164-EX2";
            cameraData.CameraId = 2;
            cameraData.HelpLink = "http://www.cameradocs.example/videocameras";
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.BV, -0.423 ) );
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.JK, 3.110 ) );
            result.VideoCameras.Add( cameraData );

            cameraData = new VideoCameraData();
            cameraData.DisplayName = "Flea3 (ICX414)";
            cameraData.CameraId = 3;
            cameraData.HelpLink = "http://www.cameradocs.example/videocameras";
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.BV, -0.172 ) );
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.JK, 3.488 ) );
            result.VideoCameras.Add( cameraData );

            cameraData = new VideoCameraData();
            cameraData.DisplayName = "WAT-910HX";
            cameraData.CameraId = 4;
            cameraData.HelpLink = "http://www.cameradocs.example/videocameras";
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.BV, -0.315 ) );
            cameraData.ColourTransformations.Add( new CameraColourTransformation( MagnitudeColour.JK, 3.304 ) );
            result.VideoCameras.Add( cameraData );

            return result;
        }

        /// <summary>
        /// Does a linear scan and returns the first camera whose id matches. When ids are
        /// duplicated, later entries are never returned. An unknown id gives null, so callers must
        /// check the result.
        /// </summary>
        internal VideoCameraData GetVideoCameraConfigForId( int videoCameraId )
        {
            foreach ( VideoCameraData data in this.VideoCameras )
                if ( data.CameraId == videoCameraId )
                    return data;
            return null;
        }
    }

    /// <summary>
    /// Describes one camera: its display name, numeric id, help link and its list of per-colour
    /// coefficients.
    /// </summary>
    public class VideoCameraData
    {
        private string m_DisplayName;
        private string m_HelpLink;
        private int m_CameraId;

        /// <summary>
        /// When serialized, each coefficient is written as a "Transformation" element.
        /// </summary>
        [XmlArrayItem( "Transformation" )]
        public List<CameraColourTransformation> ColourTransformations;

        public VideoCameraData()
        {
            ColourTransformations = new List<CameraColourTransformation>();
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public int CameraId
        {
            get { return m_CameraId; }
            set { m_CameraId = value; }
        }

        public string HelpLink
        {
            get { return m_HelpLink; }
            set { m_HelpLink = value; }
        }

        /// <summary>
        /// Returns the first BV entry in list order, or null when the camera has none.
        /// </summary>
        internal CameraColourTransformation GetBVTransformation()
        {
            foreach ( CameraColourTransformation transformation in this.ColourTransformations )
                if ( transformation.MagnitudeColour == MagnitudeColour.BV )
                    return transformation;
            return null;
        }

        /// <summary>
        /// Uses the same first-match rule as the BV lookup, for the JK colour.
        /// </summary>
        internal CameraColourTransformation GetJKTransformation()
        {
            foreach ( CameraColourTransformation transformation in this.ColourTransformations )
                if ( transformation.MagnitudeColour == MagnitudeColour.JK )
                    return transformation;
            return null;
        }
    }

    /// <summary>
    /// Pairs one magnitude colour with its numeric coefficient for a camera.
    /// </summary>
    public class CameraColourTransformation
    {
        private double m_ColourCoeff;
        private MagnitudeColour m_MagnitudeColour;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. Instances it creates start with
        /// a coefficient of 0 and the enum's default value until the properties are set.
        /// </summary>
        public CameraColourTransformation()
		{
		}

        public CameraColourTransformation( MagnitudeColour magnitudeColour, double colourCoeff )
        {
            m_ColourCoeff = colourCoeff;
            m_MagnitudeColour = magnitudeColour;
        }

        public double ColourCoeff
        {
            get { return m_ColourCoeff; }
            set { m_ColourCoeff = value; }
        }

        public MagnitudeColour MagnitudeColour
        {
            get { return m_MagnitudeColour; }
            set { m_MagnitudeColour = value; }
        }
    }
}
