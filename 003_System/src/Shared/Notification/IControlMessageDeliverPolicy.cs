using System;

namespace Shared.Notification
{
    /// <summary>
    /// describes possible implementing classes who would like to
    /// govern when a notification message should be passed to the target
    /// receiver.
    /// </summary>
    public interface IControlMessageDeliverPolicy
    {
        /// <summary>
        /// gets an enum controlling message delivery strategies when <see cref="Control.InvokeRequired"/> property returns <see langword="true"/>
        /// </summary>
        DeliverPolicyWhenControlIsHidden DeliveryPolicy { get; }

        /// <summary>
        /// if <see cref="DeliveryPolicy"/> equals to <see cref="DeliverPolicyWhenControlIsHidden.Retry"/>,
        /// then this property controls for how long a retry can be performed before its abandoned
        /// </summary>
        /// <remarks>
        /// value must be consisted with <see cref="DeliveryPolicy"/> no exceptions are being thrown
        /// </remarks>
        TimeSpan RetryTimeOut { get; }
    }
}
