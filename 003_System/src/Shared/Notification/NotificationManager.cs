using System;
using System.Windows.Forms;

using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

namespace Shared.Notification
{
    /// <summary>
    /// The notification manager is a static class used to post/subscribe for notifications.
    /// 
    /// Requirements that are met by this facility:
    /// - The facility must allow subscription and posting of messages between threads without worrying 
    ///		for thread synchronization.
    /// - The facility must dispatch messages with low time locking for the threads that post and subscribe
    ///     for messages.
    /// - The implementation must have low memory use.
    /// - The implementation must support deadlock protection, limited number of object references.
    /// 
    /// Approaches to messages delivery:
    /// 3. Delievr in the different thread.
    ///     - the notification may be blocked because the receiver 1 is untransferable
    ///     - the notification may be blocked because the receiver 1 is updating - uses accessors
    ///     - there may be deadlocks if receiiver 1 and receiver 2 need to get a resource the same time
    ///		- increase the accessor for every memory object - increase the memory use and decreasing
    ///         performance
    /// 1. Copy the message and sends the copy one by one to all subsribers
    ///		- require a lot of memory and is slower when the numbers of notification receivers is high.
    /// 2. Keep single copy and notify one by one all subscribers.
    /// - need a way to protect memory data from changes from the receiver of the message, when the sender
    ///     may not expect it and something may go wrong.
    /// 
    /// </summary>
    public sealed class NotificationManager
    {
        /// <summary>
        /// These are lock identifiers passed to TimedLock, one per call site. The values run 0 to
        /// 10 with none reused.
        /// </summary>
        private const int LCK_ReceiveMessageDelegate = 0;   /// Lock receive messages delegate
        private const int LCK_Destructor_1 = 1;   /// Lock the messages in the destructor
        private const int LCK_Destructor_2 = 2;   /// Lock the subscriptions in the destructor
        private const int LCK_ThreadMain_1 = 3;   /// Lock array of messages to process
        private const int LCK_ThreadMain_2 = 4;   /// Lock the subscriptions
        private const int LCK_ThreadMain_3 = 5;   /// Remove messages
        private const int LCK_PostMessage = 6;   /// Lock the lines for changing
        private const int LCK_Unsubscribe = 7;   /// Lock the lines for changing
        private const int LCK_Subscribe = 8;   /// Lock the lines for changing..
        private const int LCK_IsSubscribed = 9;   /// Check with lock for subscription
        private const int LCK_GetSubscriptionMask = 10;          /// Lock GetSubscriptionMask function

        internal const string TRACE_CATEGORY = "Notifications";

        /// <summary>
        /// Maps a receiver and sender-type pair to the bitmask of wanted ids, where bit n stands
        /// for id n. Subscribe with id 5 stores 1L &lt;&lt; 5 = 32.
        /// </summary>
        private static Dictionary<SubscriberStruct, long> s_Subscriptions;
        /// <summary>
        /// The pending queue, locked on the list itself. The worker removes entries only after a
        /// full dispatch pass.
        /// </summary>
        private static List<NotificationMessage> s_Messages;
        /// <summary>
        /// Filled by DispatchMessage and read and cleared by the worker. DispatchMessage is called
        /// only from the worker loop, so both run on that one thread.
        /// </summary>
        private static List<KeyValuePair<SubscriberStruct, NotificationMessage>> s_RetryList;

        /// Private constructor
        private NotificationManager() { }

        /// Static constructor 
        static NotificationManager()
        {
            s_Subscriptions = new Dictionary<SubscriberStruct, long>(new SubscriberStructComparer());
            s_Messages = new List<NotificationMessage>();
            s_RetryList = new List<KeyValuePair<SubscriberStruct, NotificationMessage>>();
            // The static constructor starts the only worker, so it runs from the first use of any
            // member. It occupies one thread-pool thread for the life of the process.
            ThreadPool.QueueUserWorkItem(new WaitCallback(NotificationWorkerThreadMain));
        }

        /// Destructor
        ~NotificationManager()
        {
            if (s_Messages != null)
            {
                // this will enter locks s_locks and would protect us from deadlock of Dispatch proces.
                using (TimedLock lck = TimedLock.Lock(s_Messages, LCK_Destructor_1))
                {
                    int itemscount = s_Messages.Count;
                }
                using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_Destructor_2))
                {
                    int itemscount = s_Subscriptions.Count;
                }
            }
        }

        /// <summary>
        /// This is a delegate for the invoke receive messages in the control thread. Hopefully the control exists.
        /// NOTE that if Invoke() is called synchronously from a background thread, then that background thread must be
        /// not holding any locks on any object. This is because the background thread will block until the UI thread
        /// finishes the event.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="message"></param>
        private static void ReceiveMessageInDifferentThread(INotificationReceiver receiver, NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            receiver.ReceieveMessage(message, deliveryFlags);
        }

        /// <summary>
        /// This is the worker thread routine
        /// </summary>
        /// <param name="state"></param>
        private static void NotificationWorkerThreadMain(object state)
        {
            NotificationMessage[] messages;
            KeyValuePair<SubscriberStruct, NotificationMessage>[] l_retrylist;
            // This loop never ends. The catch swallows any exception from a pass so the worker
            // keeps running.
            while (true)
			{
				try
				{
                    // get a copy of while messages, we would try to deliver them all in a loop
                    using (TimedLock lck = TimedLock.Lock(s_Messages, LCK_ThreadMain_1))
                    {
                        // Takes a snapshot under the lock so PostMessage is blocked only for the
                        // copy. Messages posted during the pass wait for the next one.
                        messages = s_Messages.ToArray();
                    }

					// remember the retrylist and clear it, so the dispatcher will not be able to add
					// new messages while this function is retrying
					l_retrylist = s_RetryList.ToArray();
					// The retry list is cleared before retrying. An entry that DispatchMessage
					// adds again lands in the now-empty list for the next pass.
					s_RetryList.Clear();

					// receieve all retry messages
					foreach (KeyValuePair<SubscriberStruct, NotificationMessage> kvp in l_retrylist)
					{
						// Retries are delivered before the messages of this pass.
						DispatchMessage(kvp.Key, kvp.Value);
					}

					// for each message find who is expecting that message
					foreach (NotificationMessage message in messages)
					{		
						// for each message find all interested subscribers and send them message
						// one by one
						using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_ThreadMain_2))
                        {
                            int send_count = 0;
                            foreach (KeyValuePair<SubscriberStruct, long> kvp in new List<KeyValuePair<SubscriberStruct, long>>(s_Subscriptions))
                            {
                                // Matches the exact runtime type only. Subscribing to a base type
                                // does not receive messages from a derived sender.
                                if (kvp.Key.Sender.Equals(message.Sender.GetType()))
                                {
                                    long mask = kvp.Value;
                                    // A message is sent when any bit of its MessageBitMask is in
                                    // the subscription mask. A mask of 0 never matches.
                                    if (0 != (mask & message.MessageBitMask))
                                    {
                                        send_count++;
                                        // This runs with the subscriptions lock held, so a
                                        // receiver called synchronously runs inside that lock.
                                        DispatchMessage(kvp.Key, message);
                                    }
                                }
                            }

                        }
                    }

					// locks are released, now remove that messages so they will not be processed again in future
					if (0 < messages.Length)
					{
                        // The subscriptions lock is released by now. Only messages taken in this
                        // pass's snapshot are removed.
                        using (TimedLock lck = TimedLock.Lock(s_Messages, LCK_ThreadMain_3))
						{
							foreach (NotificationMessage message in messages)
								s_Messages.Remove(message);
						}
					}

                    // Waits 10 ms. An idle worker therefore polls about 100 times a second. (It owns
                    // no window: under Mono, Application.DoEvents here pumped the UI thread's X queue.)
                    Thread.Sleep(10);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Actually dispatch the message.
        /// </summary>
        /// <param name="receiverObj">an initialized receiver struct</param>
        /// <param name="message">a valid message to be sent</param>
        private static void DispatchMessage(SubscriberStruct receiverObj,  NotificationMessage message)
        {
            // A subscriber that is not an INotificationReceiver gets nothing and raises no error.
            INotificationReceiver receiver = receiverObj.Subscriber as INotificationReceiver;
            try
            {
                if (receiver != null)
                {
                    /* Controls must be associcated with a handle before they can be invoked,
                     * so that is checked here. */
                    if (receiverObj.Subscriber is Control)
                    {
                        Control control = receiverObj.Subscriber as Control;
                        // BeginInvoke needs a window handle. With one, delivery is queued to the
                        // control's UI thread and the worker does not wait.
                        if (control.IsHandleCreated)
                        {
                            control.BeginInvoke(receiverObj.ReceiveMessageDelegate, new object[] { message, 
                                                                                        MessageDeliveryOptions.InvocationUsed});
                        }
                        else
                        {
                            IControlMessageDeliverPolicy deliveryPolicyInterface = receiver as IControlMessageDeliverPolicy;
                            // With no policy interface, the control is treated as RetryAvailable.
                            if ((deliveryPolicyInterface != null && deliveryPolicyInterface.DeliveryPolicy == DeliverPolicyWhenControlIsHidden.Retry) ||
                                deliveryPolicyInterface == null)
                            {
                                // The default retry timeout is one minute. A zero timeout retries until the
                                // control has a handle again.
                                TimeSpan retrytimeout = (deliveryPolicyInterface != null)? deliveryPolicyInterface.RetryTimeOut: new TimeSpan(0, 1, 0);
                                if (retrytimeout == TimeSpan.Zero || message.ReceivedTimeStamp.Add(retrytimeout).CompareTo(DateTime.Now) > 0)
                                {
                                    message.MarkSheduledForRetry();
                                    s_RetryList.Add(new KeyValuePair<SubscriberStruct, NotificationMessage>(receiverObj, message));
                                }
                            }
                            else if (deliveryPolicyInterface.DeliveryPolicy == DeliverPolicyWhenControlIsHidden.DeliverInDifferentThread)
                            {
                                // Delivery runs on a thread-pool thread. The flags tell the
                                // receiver it came through an async delegate.
                                ReceieveMessageDelegate thread = new ReceieveMessageDelegate(receiver.ReceieveMessage);
                                thread.BeginInvoke(message, MessageDeliveryOptions.InvocationUsed | MessageDeliveryOptions.AsyncDelegate, null, null);
                            }
                        }
                    }
                    else if (receiverObj.Subscriber is AsyncNotificationReceiver)
                    {
                        // This is tested after Control, so a control that also derives from this
                        // type takes the control path.
                        ReceieveMessageDelegate thread = new ReceieveMessageDelegate(receiver.ReceieveMessage);
                        thread.BeginInvoke(message, MessageDeliveryOptions.InvocationUsed | MessageDeliveryOptions.AsyncDelegate, null, null);
                    }
                    else
                        receiver.ReceieveMessage(message, MessageDeliveryOptions.None); /* deliver message in the object's context */
				}
			}
			catch (Exception) { }
        }

        /// <summary>
        /// The message id under which <see cref="PostMessage(object, Priority, Exception, string)"/> posts.
        /// </summary>
        public enum Priority : byte
        {
            High = 1
        }

        /// <summary>
        /// Posts an error: the exception as the message and the text it concerns as the argument.
        /// </summary>
        public static void PostMessage(object sender, Priority priority, Exception error, string text)
        {
            PostMessage(sender, (byte)priority, error, text, false);
        }

        /// <summary>
        /// Post a notification message with no argument.
        /// </summary>
        public static void PostMessage(object sender, byte messageId, object message)
        {
            PostMessage(sender, messageId, message, null, false);
        }

        /// <summary>
        /// Post a notification message.
        /// </summary>
        /// <param name="message">Message Id</param>
        /// <param name="message">Message</param>
        /// <param name="obj">Object containing other information</param>
        public static void PostMessage(object sender, byte messageId, object message, object notificationArgument)
        {
            // This overload always appends, and never replaces an undelivered message.
            PostMessage(sender, messageId, message, notificationArgument, false);
        }

        /// <summary>
        /// Post a notification message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="messageId"></param>
        /// <param name="message"></param>
        /// <param name="notificationArgument"></param>
        /// <param name="overwritePrevUndeliveredMessage">
        /// If true the first message that is not delivered and matches the sender and messageid will be overwriten. If not such message is found a new message will be added.
        /// </param>
        public static void PostMessage(object sender, byte messageId, object message, object notificationArgument, bool overwritePrevUndeliveredMessage)
        {
            if (sender == null)
                throw new ArgumentNullException("'sender' must not be null");
            // Only ids 1 to 31 are accepted, although Subscribe and Unsubscribe also accept 0.
            // messageId is a byte, so the first test only catches 0.
            if (0 >= messageId || 32 <= messageId)
                throw new ArgumentException("messageId must be between 1 and 31");
            using (TimedLock lck = TimedLock.Lock(s_Messages, LCK_PostMessage))
            {
                NotificationMessage notificationMessage = new NotificationMessage(sender, messageId, message, notificationArgument);
                // The overwrite search also runs under the lock, so the worker cannot snapshot
                // halfway through it.
                if (overwritePrevUndeliveredMessage && s_Messages.Count > 0)
                {
                    bool replaced = false;
                    // Only the first match by sender.Equals and id is replaced. It is replaced in
                    // place, so it keeps its queue position.
                    for(int i= 0; i < s_Messages.Count; i++)
                    {
                        NotificationMessage undeliveredMessage = s_Messages[i];
                        if (sender.Equals(undeliveredMessage.Sender) && undeliveredMessage.MessageId == messageId)
                        {
                            s_Messages[i] = notificationMessage;
                            replaced = true;
                            break;
                        }
                    }
                    if (!replaced)
                        s_Messages.Add(notificationMessage);
                }
                else
                {
                    s_Messages.Add(notificationMessage);
                }
            }
        }

        /// <summary>
        /// Unsubscribe from all senders. The call to this function from inside the receiver object must not 
        /// use 'this' for reciever argument. The object won't be casted to its type properly and errors will occur.
        /// </summary>
        /// <param name="receiver">The object causing the unsubscribing.Must not be null</param>
        /// <remarks>
        /// The function makes a few tests to ensure its parameters are 
        /// correct. Test using addin, but when used inside mspace dlls there may be some failure.
        /// </remarks>
        public static void Unsubscribe(object receiver)
        {
            // This overload is only for a receiver removing itself. The caller's method must be
            // declared by the receiver's type or one of its base types.
            if (receiver == null)
                throw new ArgumentNullException("receiver");

            // make some additional tests to ensure parameters are correct.
            // get the stack trace and make check if the caller is deributed from the receiver's instance
            StackTrace st = new StackTrace(1);
            // Frame 0 is the caller of this method, because one frame was skipped above.
            StackFrame sf = st.GetFrame(0);
            Type declaringType = sf.GetMethod().ReflectedType;
            if (!receiver.GetType().IsSubclassOf(declaringType) && !receiver.GetType().Equals(declaringType))
                throw new InvalidOperationException("Unsubscribe() with these parameters can be only called from inside the object that has subscribed.");
            // With the all-providers flag, every pair for this receiver is removed, whatever its
            // mask.
            Unsubscribe(receiver, null, UInt32.MaxValue, true);
        }

        /// <summary>
        /// Unsubscribe from receiving notification messages from a specific notification sender.
        /// </summary>
        /// <param name="receiver">Object,subscriber of messages</param>
        /// <param name="senderType">notification sender class type</param>
        public static void Unsubscribe(object receiver, Type senderType)
        {
            Unsubscribe(receiver, senderType, UInt32.MaxValue, false);
        }

        /// <summary>
        /// Unsbscribe from receiving a message with a specific messageId from a specific sender type.
        /// </summary>
        /// <param name="receiver">Object, subscriber of messages</param>
        /// <param name="senderType">Notification sender class type</param>
        /// <param name="messageId">An ID of the message to unsubscribe for</param>
        public static void Unsubscribe(object receiver, Type senderType, byte messageId)
        {
            // The lower bound can never fail for a byte.
            if (0 > messageId || 32 <= messageId)
                throw new ArgumentException("messageId must be between 0 and 31");

            // Id 0 gives mask 0, which clears no bits. An entry whose mask is already 0 is still
            // removed below. Id 5 gives 1L << 5 = 32.
            long messageIdsBitmask = (0 == messageId) ? (0) : (1L << messageId);
            Unsubscribe(receiver, senderType, messageIdsBitmask, false);
        }

        /// <summary>
        /// Internal Unsubscribe.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="senderType"></param>
        /// <param name="messageIdsBitmask"></param>
        private static void Unsubscribe(object receiver, Type senderType, long messageIdsBitmask, bool unsubscribeFromAllProviders)
        {
            if (receiver == null)
                throw new ArgumentNullException("'receiver' must not be null");
            if (!(receiver is INotificationReceiver))
                throw new ArgumentException("'receiver' must be IETNotificationReciever");
            // The flag overrides any senderType passed in.
            if (unsubscribeFromAllProviders)
                senderType = null;
            else if (senderType == null)
                throw new ArgumentNullException("'senderType' must not be null");
            using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_Unsubscribe))
            {
                if (senderType == null)	// unsubscribe from all notifciations
                {
                    // Keys are collected first, because removing from a Dictionary while
                    // enumerating its keys throws.
                    List<SubscriberStruct> receiversToRemove = new List<SubscriberStruct>();
                    foreach (SubscriberStruct idx in s_Subscriptions.Keys)
                    {
                        // Reference comparison, the same one the key comparer uses.
                        if (idx.Subscriber == receiver)
                            receiversToRemove.Add(idx);
                    }

                    foreach (SubscriberStruct idx in receiversToRemove)
                    {
                        s_Subscriptions.Remove(idx);
                    }
                }
                else	// Specific sender
                {
                    SubscriberStruct srcstruct = new SubscriberStruct(receiver, senderType);
                    // this is a lot faster solution to previous ContainsKey method
                    try
                    {
                        long mask = s_Subscriptions[srcstruct];
                    }
                    catch (KeyNotFoundException)
                    {
                        // A pair that was never subscribed is not an error. The call just returns.
                        return;
                    }

                    long l_mask = s_Subscriptions[srcstruct];
                    // UInt32.MaxValue minus the mask clears just those bits. Removing id 5 from
                    // 0xFFFFFFFF leaves 0xFFFFFFDF. Bits above 31 are cleared as well.
                    l_mask = l_mask & (UInt32.MaxValue - messageIdsBitmask);
                    // An empty mask drops the pair, so IsSubscribed stops reporting it for this
                    // sender.
                    if (0 == l_mask)
                        s_Subscriptions.Remove(srcstruct);
                    else
                        s_Subscriptions[srcstruct] = l_mask;
                }
            }
        }

        /// <summary>
        /// Subscribe to get notifications, created by the particular type.
        /// By default subscribes to all messages.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="senderType"></param>
        public static void Subscribe(object receiver, Type senderType)
        {
            // UInt32.MaxValue sets all 32 low bits, 0xFFFFFFFF.
            Subscribe(receiver, senderType, UInt32.MaxValue);
        }

        /// <summary>
        /// Subscribe to get notifications, created by the particular type for a specific message.
        /// </summary>
        /// <param name="receiver">Object, implementing IETNotificationReceiver</param>
        /// <param name="senderType">Notification sender object type</param>
        /// <param name="messageId">Message id to subscribe for</param>
        public static void Subscribe(object receiver, Type senderType, byte messageId)
        {
            // Id 0 gives mask 0. A new pair added with it makes IsSubscribed true but matches no
            // message.
            if (0 > messageId || 32 <= messageId)
                throw new ArgumentException("'messageId' must be between 0 and 31");
            
            // For example, id 7 gives 1L << 7 = 128.
            long messageIdsBitmask = (0 == messageId) ? (0) : (1L << messageId);
            Subscribe(receiver, senderType, messageIdsBitmask);
        }

        /// <summary>
        /// Private subscribe.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="senderType"></param>
        /// <param name="messageIdsBitmask"></param>
        private static void Subscribe(object receiver, Type senderType, long messageIdsBitmask)
        {
            if (receiver == null)
                throw new ArgumentNullException("'receiver' must not be null");
            if (!(receiver is INotificationReceiver))
                throw new ArgumentException("'receiver' must be IETNotificationReciever");
            // Only the interface is checked. Nothing here links Dispose to unsubscribing.
            if (!(receiver is IDisposable))
                throw new ArgumentException("'receiver' must implement IDisposable and must unsubscribe from all notifications when being disposed.");
            if (senderType == null)
                throw new ArgumentNullException("'senderType' must not be null");
            using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_Subscribe))
            {
                SubscriberStruct receiverObj = new SubscriberStruct(receiver, senderType);
                // test if receiver instance exists
                try
                {
                    long mask = s_Subscriptions[receiverObj];
                }
                catch (KeyNotFoundException)
                {
                    // not contain, because this method is faster
                    s_Subscriptions.Add(receiverObj, messageIdsBitmask);
                    return;
                }
                long l_mask = s_Subscriptions[receiverObj];
                // An existing pair only gains bits. Subscribing again widens the mask and never
                // narrows it.
                s_Subscriptions[receiverObj] = l_mask | messageIdsBitmask;
            }
        }

        /// <summary>
        /// Tests if somebody has already subscribed the specified object
        /// </summary>
        /// <param name="receiver"></param>
        /// <returns></returns>
        public static bool IsSubscribed(object receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException("'receiver' must not be null");
            using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_IsSubscribed))
            {
                foreach (SubscriberStruct sub in s_Subscriptions.Keys)
                {
                    // This uses the receiver's Equals, not the reference test used for keys. A
                    // pair for any sender type counts.
                    if (sub.Subscriber.Equals(receiver))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get a subscription mask from the manager.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="senderType"></param>
        /// <returns></returns>
        public static long GetSubscriptionMessageMask(object receiver, Type senderType)
        {            
            if (receiver == null)
                throw new ArgumentNullException("'receiver' must not be null");
            if (senderType == null)
                throw new ArgumentNullException("'senderType' must not be null");
            // 0 is returned both for an unknown pair and for a pair subscribed with id 0.
            long ret = 0;
            using (TimedLock lck = TimedLock.Lock(s_Subscriptions, LCK_GetSubscriptionMask))
            {
                SubscriberStruct receiverObj = new SubscriberStruct(receiver, senderType);
                // test if receiver exists
                try
                {
                    ret = s_Subscriptions[receiverObj];
                }
                catch (KeyNotFoundException)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Use when ReceieveMessageDelegate needs to be invoked in the reciever object's context.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="deliveryFlags"></param>
        private delegate void NotificationRecieverReceiveMessageDelegate(NotificationMessage message, MessageDeliveryOptions deliveryFlags);

        /// <summary>
        /// Stores a subscriber object and the message bitmask
        /// </summary>
        struct SubscriberStruct : IEquatable<SubscriberStruct>
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="subscriber"></param>
            /// <param name="sender"></param>
            public SubscriberStruct(object subscriber, Type sender)
            {
                // Sender is not checked here. The public callers reject a null senderType, except
                // when removing all pairs, which builds no struct.
                if (subscriber == null)
                    throw new ArgumentNullException("subscriber");
                if (!(subscriber is INotificationReceiver))
                    throw new ArgumentException("subscriber must be IETNotificationReceiver");
                Subscriber = subscriber;
                Sender = sender;
                m_ReceiveMessageDelegate = null;

                /* Sync root is used to prevent concurrent initialization of the delegates */
                m_SyncRoot = new object();
            }

            /// <summary>
            /// Return a receive message delegate
            /// </summary>
            public NotificationRecieverReceiveMessageDelegate ReceiveMessageDelegate
            {
                get
                {
                    if (m_ReceiveMessageDelegate == null)
                    {
                        using (TimedLock lck = TimedLock.Lock(m_SyncRoot, LCK_ReceiveMessageDelegate))
                        {
                            // Tested again inside the lock, so two threads cannot both create a
                            // delegate.
                            if (m_ReceiveMessageDelegate == null)
                            {
                                m_ReceiveMessageDelegate = new NotificationRecieverReceiveMessageDelegate(((INotificationReceiver)Subscriber).ReceieveMessage);
                            }
                        }
                    }
                    return m_ReceiveMessageDelegate;
                }
            }

            /// <summary>
            /// Implement the comparison interface
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            bool IEquatable<SubscriberStruct>.Equals(SubscriberStruct obj)
            {
                // Uses the same comparer as the dictionary, so both equality paths agree.
                return comparer.Equals(this, obj);
            }

            /// <summary>
            /// Get the hashing.
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Equal pairs share the same receiver reference and an equal Sender, so they
                // always give the same sum.
                return Subscriber.GetHashCode() + Sender.GetHashCode();
            }

            /* Fields ------------------ */
            readonly private object m_SyncRoot;

            public readonly object Subscriber;
            private NotificationRecieverReceiveMessageDelegate m_ReceiveMessageDelegate;
            public readonly Type Sender;
            private static IEqualityComparer<SubscriberStruct> comparer = new SubscriberStructComparer();
        }


        class SubscriberStructComparer : IEqualityComparer<SubscriberStruct>
        {
            bool IEqualityComparer<SubscriberStruct>.Equals(SubscriberStruct x, SubscriberStruct y)
            {
                // This is == on object, so the receiver is compared by reference and any Equals
                // override on it is ignored.
                return (x.Subscriber == y.Subscriber && x.Sender.Equals(y.Sender));
            }

            int IEqualityComparer<SubscriberStruct>.GetHashCode(SubscriberStruct obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
