namespace OccultWatcher.Planning
{
    /// <summary>
    /// The planner's station counts for one event, from GetAllEventsInfo: all stations announced
    /// on it and those of the current account.
    /// </summary>
    internal class AllEventsInfo
    {
        public readonly string Key;
        public readonly int AllStations;
        public readonly int MyStations;

        public AllEventsInfo(string key, int allStations, int myStations)
        {
            Key = key;
            AllStations = allStations;
            MyStations = myStations;
        }
    }
}
