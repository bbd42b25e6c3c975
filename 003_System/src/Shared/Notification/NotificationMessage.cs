using System;
using System.Xml;
using System.Data.SqlClient;

namespace Shared.Notification
{
	/// <summary>
	/// An unmodifiable struct for notification.
	/// </summary>
	public struct NotificationMessage
	{
		/// <summary>
		/// Read only uniqueId of the notification.
		/// </summary>
		private readonly long m_UniqueId;

		/// <summary>
		/// Index of the node that is desired to be sent a notification.
		/// </summary>
		private readonly byte m_MessageId;

		/// <summary>
		/// Bitmask of the node index.
		/// </summary>
		private readonly long m_MessageBitMask;

		/// <summary>
		/// Sender of the notification.
		/// </summary>
		private readonly object m_Sender;

		/// <summary>
		/// The notification to be sent.
		/// </summary>
		private readonly object m_Message;

		/// <summary>
		/// The argument of the notification.
		/// </summary>
		private readonly object m_Argument;

		/// <summary>
		/// Time stamp the notification was created.
		/// </summary>
		private readonly DateTime m_ReceivedTimeStamp;

		/// <summary>
		/// Sent the notification for one more time?
		/// </summary>
		internal bool m_ScheduledForRetry;

		/// <summary>
		/// Internal constructor, not exposed externally.
		/// We must prevent users from constructing these.
		/// </summary>
		/// <param name="Sender">The sender of the notification.</param>
		/// <param name="MessageId">The required zero based index of message to whom we want to pass along the notification.</param>
		/// <param name="Message">The notification message.</param>
		/// <param name="Argument">The argument of the message.</param>
		internal NotificationMessage(object Sender, byte MessageId, object Message, object Argument)
		{
			m_ReceivedTimeStamp = DateTime.Now;
			m_Sender = Sender;
			m_MessageId = MessageId;
			//our bitmask for the required node supports max. 64 messages
			m_MessageBitMask = (MessageId == 0) ? 0 : 1L << MessageId;
			m_Message = Message;
			m_Argument = Argument;
			m_ScheduledForRetry = false;
			//make the uniqueId thread-safe
			lock (s_SyncRoot)
			{
				// Reading and incrementing under one lock means no two messages get the same id;
				// the first message gets 0, the next 1.
				m_UniqueId = s_NextId;
				s_NextId++;
			}
		}

		public long UniqueId { get { return m_UniqueId; } }
		public byte MessageId { get { return m_MessageId; } }
		public long MessageBitMask { get { return m_MessageBitMask; } }
		public object Sender { get { return m_Sender; } }
		public object Message { get { return m_Message; } }
		public object Argument { get { return m_Argument; } }
		public DateTime ReceivedTimeStamp { get { return m_ReceivedTimeStamp; } }

		/// <summary>
		/// Mark it sheduled for one more retry.
		/// </summary>
		internal void MarkSheduledForRetry()
		{
			// As a struct, this sets the flag only on this copy; copies already held elsewhere
			// keep their old value.
			m_ScheduledForRetry = true;
		}

		#region Abstract Methods Overridden

		// the equals method below only compares its unique ids not message contents
		public override bool Equals(object obj)
		{
			// Null or any other type returns false before the unboxing cast can throw.
			if (!(obj is NotificationMessage)) return false;
			return m_UniqueId.Equals(((NotificationMessage)obj).m_UniqueId);
		}
		public override int GetHashCode()
		{
			// The cast keeps only the low 32 bits, so ids 1 and 4294967297 share a hash; equal ids
			// still always hash alike, which keeps it consistent with Equals.
			return ((int)m_UniqueId);
		}
		public static bool operator ==(NotificationMessage x, NotificationMessage y)
		{
			// Like Equals, this compares ids only, so differing content does not matter.
			return x.m_UniqueId.Equals(y.m_UniqueId);
		}
		public static bool operator !=(NotificationMessage x, NotificationMessage y)
		{
			// Defined through == so the two operators cannot disagree.
			return (!(x == y));
		}

		#endregion

		#region Static Members

		/// <summary>
		/// Sync root for static members.
		/// </summary>
		static object s_SyncRoot = new object();
		/// <summary>
		/// To generate the future ids for each notification message
		/// that is created consequently.
		/// </summary>
		static long s_NextId = 0;

		#endregion
	}
}
