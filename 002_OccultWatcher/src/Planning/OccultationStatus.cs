namespace OccultWatcher.Planning
{
    /// <summary>
    /// Status an observer reported for a station, as the planner stores it (0 is not reported).
    /// </summary>
    public enum OccultationStatus
    {
        Miss = 1,
        Clouded = 2,
        Failed = 3,
        Occultation = 4,
        PartialOccultation = 5,
        ProbableMiss = 6
    }
}
