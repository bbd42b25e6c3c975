namespace OccultWatcher.Reports.TangraEvents
{
	/// <summary>
	/// The report and the event in it (null for a miss) the user chose to time the observation with.
	/// </summary>
	public class SelectedEventTimesReport
	{
		public EventTimesReport Report;
		public OccultationEventInfo Event;
	}
}
