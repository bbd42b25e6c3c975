using System;
using System.Threading;

namespace Shared
{
	/// <summary>
	/// Exception thrown when a a lock could not be obtained in a reasonable timeout
	/// </summary>
	public class LockTimeoutException : Exception
	{
		public LockTimeoutException() : base("Timeout waiting for lock")
		{
		}
	}	

	/// <summary>
	/// Usage:
	///	using( TimedLock.Lock(obj) )
	///	{
	///		.. exclusive access..
	///	}
	/// </summary>
	public struct TimedLock : IDisposable
	{
		private object target;

		public static TimedLock Lock( object o, int lockId )
		{
			return Lock( o, lockId, TimeSpan.FromSeconds(60) );
		}

		/// <summary>
		/// Waits up to timeout, then up to five more minutes, before throwing LockTimeoutException.
		/// Use only in a using block so Dispose releases the lock.
		/// </summary>
		public static TimedLock Lock( object o, int lockId, TimeSpan timeout )
		{
			TimedLock tl = new TimedLock( o, lockId );
			if (!Monitor.TryEnter(o, timeout))
			{
				if(!Monitor.TryEnter(o, new TimeSpan(0,5,0)))
				{
					throw new LockTimeoutException();
				}
			}

			return tl;
		}

		private TimedLock(object o, int lockId)
		{
			target = o;
		}

		/// <summary>
		/// Must run once, on the thread that took the lock; disposing a default TimedLock throws
		/// because target is null.
		/// </summary>
		public void Dispose()
		{
			Monitor.Exit(target);
		}
	}
}
