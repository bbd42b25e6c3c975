namespace Shared.Notification
{
    /// <summary>
    /// A receiver that is not a control and gets its messages on a thread-pool thread.
    /// </summary>
    public abstract class AsyncNotificationReceiver
    {
    }
}
