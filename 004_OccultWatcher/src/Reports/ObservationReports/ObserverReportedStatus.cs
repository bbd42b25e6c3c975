namespace OccultWatcher.Reports.ObservationReports
{
	/// <summary>
	/// The reported status of a station as the host hands it over (IOWOwnSubmittedStation.ReportedStatus);
	/// the same codes as OWStationReportedStatus.
	/// </summary>
	internal static class ObserverReportedStatus
	{
		public const int Negative = 1;
		public const int Positive = 4;
	}
}
