using System;
using System.Collections;
using System.Collections.Generic;

namespace OccultWatcher.Core
{
	/// <summary> This class transparently handles all retrieval and storing of configurable settings. </summary>
	internal static class CoreConfig
	{
		/// <summary> Maximum number of days ahead for which events are kept.</summary>
		public static int	MAX_EXPIRE_DAYS_AHEAD						=		365;

		/// <summary> Maximum number of days after which past events expire.</summary>
		public static int	MAX_EXPIRE_DAYS_OLD						=		90;
		
		/// <summary> Minimum time in days after an occultation took away. Minimum value allowed by the UI.</summary>
		public static int	MIN_DELETE_DAYS_OLD							=		14;

		/// <summary> Maximum time in days after an occultation took away. Maximum value allowed by the UI.</summary>
		public static int	MAX_DELETE_DAYS_OLD						=		90;

		/// <summary> Default the EXPIRE value </summary>
		public static int	EXPIRE_DAYS_AHEAD							=		60;

		/// <summary> Default the DELETE_OLDEST_RESULTS value </summary>
		private static int s_DELETE_EVENTS_OLDER_THAN_DAYS				=		60;

		public static bool		PersonalPredictionsFeedsOverwriteSet;
		public static List<string>	PersonalPredictionsFeedsOverwrite;
		public static int		PersonalPredictionsFeedMode;

		/// <summary> Values of <see cref="PersonalPredictionsFeedMode"/>.</summary>
		public static class PersonalFeedMode
		{
			public const int PurgeAndCreate = 1;
		}

		public static int DELETE_EVENTS_OLDER_THAN_DAYS
		{
			get { return s_DELETE_EVENTS_OLDER_THAN_DAYS; }
			set
			{
				// Assigning the current value again does nothing.
				if (value != s_DELETE_EVENTS_OLDER_THAN_DAYS)
				{
					// Out-of-range values are clamped, not rejected. For example, 5 becomes 14 and
					// 120 becomes 90. The limits are read at assignment time, and the default of
					// 60 never passes through this clamp.
					if (value < MIN_DELETE_DAYS_OLD)
					{
						s_DELETE_EVENTS_OLDER_THAN_DAYS = MIN_DELETE_DAYS_OLD;
					}
					else if (value > MAX_DELETE_DAYS_OLD)
					{
						s_DELETE_EVENTS_OLDER_THAN_DAYS = MAX_DELETE_DAYS_OLD;
					}
					else
					{
						s_DELETE_EVENTS_OLDER_THAN_DAYS = value;
					}
				}
			}
		}

		#region AssemblyInfo compilation flags

		/// <summary>
		/// Each flag owns one bit, so flags can be combined in COMPILATION_FLAGS and tested one at
		/// a time with a bitwise AND. Nothing lists these constants automatically, so a new flag
		/// needs its own test in one of the two methods below.
		/// </summary>
		private const int COMPILATION_FLAGS_WALKSTACK = 0x1;
		private const int COMPILATION_FLAGS_TRIAL = 0x2;
		private const int COMPILATION_FLAGS_DEBUG = 0x4;
		private const int COMPILATION_FLAGS_PROFILING = 0x8;
		private const int COMPILATION_FLAGS_PROFILING2 = 0x10;
		private const int COMPILATION_FLAGS_PROFILING3 = 0x20;
		private const int COMPILATION_FLAGS_MESSAGE_DEBUG = 0x40;
		private const int COMPILATION_FLAGS_TIMED_LOCK_TRACE = 0x80;
		
		/// <summary>
		/// From here down, OCCULTWATCHER and TRACE must be set for release, while RELEASE_ASSERTS
		/// and RSA_PRIVATE_KEY must be clear.
		/// </summary>
		private const int COMPILATION_FLAGS_OCCULTWATCHER = 0x100;
		private const int COMPILATION_FLAGS_RELEASE_ASSERTS = 0x200;
		private const int COMPILATION_FLAGS_RSA_PRIVATE_KEY = 0x400;
		private const int COMPILATION_FLAGS_TRACE = 0x800;

		/// <summary> Defines build flags. These constants can be inspected to verify program state for release. </summary>
		private static int COMPILATION_FLAGS = 0x100 + 0x800; // flags to be necessarily set at compile time

		/// <summary>
		/// This returns labels of set flags that must be clear in release, and an empty array means
		/// none are set. With 0x100 + 0x800 = 0x900 no forbidden bit is set, so the result is
		/// empty.
		/// </summary>
		public static string[] COMPILATION_FLAGS_MUST_NOT_PRESENT_IN_RELEASE()
		{
			ArrayList invalidCompilationOptions = new ArrayList();

			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_WALKSTACK) != 0)
			{ invalidCompilationOptions.Add("Core: WALKSTACK"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_TRIAL) != 0)
			{ invalidCompilationOptions.Add("Core: TRIAL"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_DEBUG) != 0)
			{ invalidCompilationOptions.Add("Core: DEBUG"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_PROFILING) != 0)
			{ invalidCompilationOptions.Add("Core: PROFILING"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_PROFILING2) != 0)
			{ invalidCompilationOptions.Add("Core: PROFILING2"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_PROFILING3) != 0)
			{ invalidCompilationOptions.Add("Core: PROFILING3"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_MESSAGE_DEBUG) != 0)
			{ invalidCompilationOptions.Add("Core: MESSAGE_DEBUG"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_TIMED_LOCK_TRACE) != 0)
			{ invalidCompilationOptions.Add("Core: TIMED_LOCK_TRACE"); }
			
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_RELEASE_ASSERTS) != 0)
			{ invalidCompilationOptions.Add("Core: RELEASE_ASSERTS"); }
			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_RSA_PRIVATE_KEY) != 0)
			{ invalidCompilationOptions.Add("Core: RSA_PRIVATE_KEY"); }

			// The list holds only strings, so asking ToArray for String elements gives an array
			// the cast accepts.
			return (string[])invalidCompilationOptions.ToArray(typeof(System.String));
		}

		/// <summary>
		/// This returns labels of required flags that are missing. 0x900 contains both 0x100 and
		/// 0x800, so the result is empty.
		/// </summary>
		public static string[] COMPILATION_FLAGS_MUST_PRESENT_IN_RELEASE()
		{
			ArrayList invalidCompilationOptions = new ArrayList();

			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_OCCULTWATCHER) == 0)
			{ invalidCompilationOptions.Add("Core: OCCULTWATCHER"); }

			if ((COMPILATION_FLAGS & COMPILATION_FLAGS_TRACE) == 0)
			{ invalidCompilationOptions.Add("Core: TRACE"); }

			return (string[])invalidCompilationOptions.ToArray(typeof(System.String));
		}
		#endregion
	}
	//class CoreConfig
}
