using System;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Threading;
using System.Web;
using System.Web.SessionState;

namespace Shared
{
	/// <summary>
	/// Class to provide writing conditional trace output to TRACE listener targets in all configurations.
	/// 
	/// If you need to trace a conditional output but the output to be traced is very verbose(for example, SQL Dependency)
	///  decorate the code block to be written Conditional("TRACE"). When turned on, the output will be written to all 
	///  attached TraceListeners(some of which are OS and application specific). When turned off, no trace output is written.
	///
	/// If you need to trace output that is always to be written use the System.Diagnostic.Trace (class) instead.
	/// </summary>
	public class TraceHelper
	{
		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds error details for a system exception.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="category">The category for the message</param>
		// Use this inside of catch {} blocks to trace any exception
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(Exception ex, string category)
		{
			// The call, argument evaluation included, is dropped at compile time unless TRACE is
			// defined where it is called. Listeners write the entry as "category: description".
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds error details for a system exception.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="category">The category for the message</param>
		// Use this inside of catch {} blocks to trace any exception. Does not carriage return the output.
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(Exception ex, string category)
		{
			// When ex is not null the description already ends in a line break, so Write and
			// WriteLine differ only by an extra blank line.
			Trace.Write(DebugHelper.GetFullErrorDescription(ex), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		// Use this inside of catch {} blocks to trace any exception
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(Exception ex)
		{
			// Without a category the description is written as built; a null ex writes only an
			// empty line.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		// Use this inside of catch {} blocks to trace any exception. Does not carriage return the output.
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(Exception ex)
		{
			// A null ex gives an empty description, so nothing visible is written.
			Trace.Write(DebugHelper.GetFullErrorDescription(ex));
		}

		#region "Message and Exception Error Functions"
		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(string message, Exception ex, string category)
		{
			// The message comes first, then a line break, then the exception chain with its inner
			// exceptions.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(message, ex), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(string message, Exception ex, string category)
		{
			// Same text as the matching WriteLine overload, without the listener's own line
			// terminator.
			Trace.Write(DebugHelper.GetFullErrorDescription(message, ex), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="message">The message to be traced</param>
		/// <param name="ex">The SQL Exception that was raised</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(string message, Exception ex)
		{
			// A null ex still writes the message followed by its line break.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(message, ex));
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception.
		/// </summary>
		/// <param name="message">The message to be traced</param>
		/// <param name="ex">The SQL Exception that was raised</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(string message, Exception ex)
		{
			// With a null ex the output ends right after the message's line break.
			Trace.Write(DebugHelper.GetFullErrorDescription(message, ex));
		}
		#endregion "Message and Exception Error Functions"

		#region "SqlCommand Error Functions"
		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(Exception ex, SqlCommand cmd, string category)
		{
			// Command text and parameters follow the exception chain; a null cmd leaves only the
			// exception part, and a null ex leaves only the command part.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex, cmd), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(Exception ex, SqlCommand cmd, string category)
		{
			// The command section ends in a line break, so the next output still starts on a new
			// line.
			Trace.Write(DebugHelper.GetFullErrorDescription(ex, cmd), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(Exception ex, SqlCommand cmd)
		{
			// Writes without a category; both null arguments produce an empty line.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex, cmd));
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(Exception ex, SqlCommand cmd)
		{
			// Same description as the matching WriteLine overload, with no extra line terminator.
			Trace.Write(DebugHelper.GetFullErrorDescription(ex, cmd));
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(string message, Exception ex, SqlCommand cmd, string category)
		{
			// Order in the entry: message, line break, exception chain, then command text and
			// parameters.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(message, ex, cmd), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		/// <param name="category">The category for the message</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(string message, Exception ex, SqlCommand cmd, string category)
		{
			// Same text as the matching WriteLine overload; the category still prefixes it.
			Trace.Write(DebugHelper.GetFullErrorDescription(message, ex, cmd), category);
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteLine(string message, Exception ex, SqlCommand cmd)
		{
			// A null message still leaves the leading line break before the exception chain.
			Trace.WriteLine(DebugHelper.GetFullErrorDescription(message, ex, cmd));
		}

		/// <summary>
		/// Ouputs a string representing a SQL Exception, the SqlCommand causing the exception and one category.
		/// Conditional writes to all attached TraceListeners whenever SqlDependency logging is turned on.
		/// Adds message text and error details for a system exception and SqlCommand.
		/// </summary>
		/// <param name="message">The message associated with this exception to write.</param>
		/// <param name="ex">The exception that was raised.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void Write(string message, Exception ex, SqlCommand cmd)
		{
			// Same text as the matching WriteLine overload, with no extra line terminator.
			Trace.Write(DebugHelper.GetFullErrorDescription(message, ex, cmd));
		}
		#endregion "SqlCommand Error Functions"

		/// <summary>
		/// Write the current thread ID and AppDomain to the attached TraceListeners.
		/// </summary>
		[System.Diagnostics.ConditionalAttribute("TRACE")]
		public static void WriteThreadInformation()
		{
			// No trailing line break is written, so the next trace output continues on the same
			// line.
			Trace.Write("ManagedThreadId: " + Thread.CurrentThread.ManagedThreadId +
				"; AppDomain: " + AppDomain.CurrentDomain.FriendlyName);
		}
	}
}
