namespace Shared.Notification
{
    /// <summary>
    /// describes an approach to a message, whose target is a control which is hidden
    /// </summary>
    public enum DeliverPolicyWhenControlIsHidden
    {
        /// <summary>
        /// message is requeued for a target control to process its <see cref="System.Windows.Forms.Control.CreateControl()"/> method
        /// </summary>
        Retry = 0,
        /// <summary>
        /// message is delivered in a separate thread
        /// </summary>
        DeliverInDifferentThread = 1,
        /// <summary>
        /// message is received but not delivered to the target
        /// </summary>
        Discard = 2,
    }
}
