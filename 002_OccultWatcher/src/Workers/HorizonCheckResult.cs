namespace OccultWatcher.Workers
{
    /// <summary>
    /// Outcome of checking a star position against the user horizon.
    /// </summary>
    public enum HorizonCheckResult
    {
        OK,
        Obstructed,
        ObstructedByZeroHorizon,
        TooClose,
        TooCloseToZeroHorizon,
        CloseToBeObstructed,
        TooHigh
    }
}
