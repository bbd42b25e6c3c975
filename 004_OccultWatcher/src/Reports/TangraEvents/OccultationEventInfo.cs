using System;

namespace OccultWatcher.Reports.TangraEvents
{
	/// <summary>
	/// One timed disappearance and reappearance of a light-curve report.
	/// </summary>
	public class OccultationEventInfo
	{
		/// <summary>
		/// 0-based number of the event in its report.
		/// </summary>
		public int EventId { get; set; }

		/// <summary>
		/// The OccultWatcher event this one was reported with; empty while unused.
		/// </summary>
		public string AssociatedOccultWatcherEventId { get; set; }

		public DateTime DTime { get; set; }
		public DateTime RTime { get; set; }
		public int DTimeErrorMS { get; set; }
		public int RTimeErrorMS { get; set; }
	}
}
