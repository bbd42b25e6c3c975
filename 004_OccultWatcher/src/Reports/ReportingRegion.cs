namespace OccultWatcher.Reports
{
	/// <summary>
	/// The observer's reporting region, stored as an int in SavedProps.Region (-1 until chosen).
	/// Africa and Australasia report with the Sam Carter Excel form, the Americas with the Lee
	/// Jordan one, Europe and Asia with a Euraster text report.
	/// </summary>
	public enum ReportingRegion
	{
		Europe = 0,
		Asia = 1,
		Africa = 2,
		Australasia = 3,
		NthAmerica = 4,
		SthAmerica = 5
	}
}
