using System;

namespace AlriLin.Core.Events
{
    /// <summary>
    /// State # flags
    /// </summary>
    /// <remarks> here are implied the available states for an event</remarks>
    [Flags]
    public enum Statuses
    {
        /// <summary>
        /// not set
        /// </summary>
        None = 0x000,
        /// <summary>
        /// to be notified for the event
        /// </summary>
        Notify = 0x001,
        /// <summary>
        /// to check the possibility that the event may take place
        /// </summary>
        Check = 0x002,
        /// <summary>
        /// to exclude it from main displayed list in <see cref="EventManager"/>
        /// </summary>
        Exclude = 0x004,
        /// <summary>
        /// to include it in main displayed list in <see cref="EventManager"/>
        /// </summary>
        Include = 0x008,
        /// <summary>
        /// all reasonable options
        /// </summary>
        All = Notify | Check | Include
    }
}
