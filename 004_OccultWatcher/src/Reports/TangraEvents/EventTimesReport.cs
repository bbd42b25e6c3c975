using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace OccultWatcher.Reports.TangraEvents
{
	/// <summary>
	/// A light-curve report that Tangra or AOTA leaves for OccultWatcher: an XML file whose path is
	/// registered under HKCU\Software\OccultWatcherReporting\IncomingEventReports. The times are kept
	/// as the analysing program wrote them.
	/// </summary>
	public class EventTimesReport
	{
		public DateTime ReportTime { get; set; }
		public bool IsThisAMiss { get; set; }

		/// <summary>
		/// The OccultWatcher event a miss was reported with; empty while unused.
		/// </summary>
		public string AssociatedOccultWatcherMissEventId { get; set; }

		public List<OccultationEventInfo> Events { get; set; }

		public string RecordedFromUT { get; set; }
		public string RecordedToUT { get; set; }
		public string AnalysedFromUT { get; set; }
		public string AnalysedToUT { get; set; }

		public string Provider { get; set; }
		public string TangraVersion { get; set; }
		public string ReductionMethod { get; set; }
		public string NoiseMethod { get; set; }

		public string CameraName { get; set; }
		public string VideoFileFormat { get; set; }
		public string VideoFormat { get; set; }
		public double ExposureDuration { get; set; }
		public string ExposureUnit { get; set; }
		public string InstrumentalDelaysApplied { get; set; }

		public string VideoFilePath { get; set; }
		public string LcFilePath { get; set; }

		/// <summary>
		/// The file the report was loaded from, which Save writes back.
		/// </summary>
		[XmlIgnore]
		public string ReportFileName { get; set; }

		/// <summary>
		/// The path the report is registered with.
		/// </summary>
		[XmlIgnore]
		public string OriginalReportFileLocation { get; set; }

		public EventTimesReport()
		{
			Events = new List<OccultationEventInfo>();
		}

		private static XmlSerializer s_Serializer = new XmlSerializer(typeof(EventTimesReport));

		public static EventTimesReport LoadReport(string fileName)
		{
			using (FileStream stream = File.OpenRead(fileName))
			{
				EventTimesReport report = (EventTimesReport)s_Serializer.Deserialize(stream);
				report.ReportFileName = fileName;
				return report;
			}
		}

		public void Save()
		{
			using (FileStream stream = File.Create(ReportFileName))
			{
				s_Serializer.Serialize(stream, this);
			}
		}
	}
}
