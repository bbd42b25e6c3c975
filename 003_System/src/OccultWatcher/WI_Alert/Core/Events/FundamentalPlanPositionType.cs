using System;

namespace OccultWatcher.WI_Alert.Core.Events
{
    /// <summary>
    /// type of a fundamental plane position
    /// </summary>
    [Serializable]
    public enum FundamentalPlanPositionType
    {
        /// <summary>
        /// the position is not on the Earth
        /// </summary>
        NotOnEarth,

        /// <summary>
        /// the position is on the Earth but outside the shadow path
        /// </summary>
        NotInShadow,
    }
}
