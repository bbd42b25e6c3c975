using System;
using System.Windows.Forms;


namespace Shared.Notification
{
    /// <summary>
    /// a delegate used to handle passing messages to a target.
    /// </summary>
    /// <param name="message">message to be delivered</param>
    /// <param name="deliveryFlags">details, on how the source has treated the delivery</param>
    public delegate void ReceieveMessageDelegate(NotificationMessage message, MessageDeliveryOptions deliveryFlags);

    /// <summary>
    /// describes possible implementing classes who would like to
    /// receive messages
    /// </summary>
    public interface INotificationReceiver
    {
        /// <summary>
        /// message is supposed to be delgerd to the target (this interface's implementation)
        /// </summary>
        /// <param name="message">message to be delivered</param>
        /// <param name="deliveryFlags"><see cref="MessageDeliveryOptions"/> value describing the route the message took before being received</param>
        void ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags);
    }


    /// <summary>
    /// target's view of the message delivery
    /// </summary>
    [Flags]
    public enum MessageDeliveryOptions
    {
        /// <summary>
        /// delivery should be normal, with either the target previously notifyed that its active
        /// (<see cref="IActiveNotificationReceiver.BeginReceivingAc"/> was called prior this message's delivery)
        /// or there was no active receiver registered for the target.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// message was delivered to the target although the target was considered not active (means that its not yet been created)
        /// </summary>
        NoHandleCreated = 0x01,
        /// <summary>
        /// deliver was requested to be through <see cref="Control.BeginInvoke"/> method upon receiver's origin
        /// </summary>
        InvocationUsed = 0x02,
        /// <summary>
        /// delivery was performed upon <see cref="WrapedEventDelegate.BeginInvoke"/>
        /// </summary>
        AsyncDelegate = 0x04,
    }
}
