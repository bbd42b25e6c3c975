using System;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Shared
{
	/// <summary>
	/// Class to build error descriptions of exceptions, SQL commands and SQL connections for debug and trace output.
	/// 
	/// NOTE: TraceHelper.cs writes in all (DEBUG and Release) configurations.
	/// </summary>
	public class DebugHelper
	{
		/// <summary>
		/// Builds an error description using the passed Sql Exception within the current trace context.
		/// The description is added directly as a string instead of whole class for AJAX debugging.
		/// </summary>
		/// <param name="ex">The error to use.</param>
		public static string GetFullErrorDescription(Exception ex)
		{
			// A null exception adds nothing, so the result is then an empty string.
			StringBuilder sb = new StringBuilder();
			AddExceptionInfo(ex, ref sb);
			return sb.ToString();
		}

		/// <summary>
		/// Builds an error description using the passed Sql Exception (and SqlCommand) within the current trace context.
		/// The description is added directly as a string instead of whole class for AJAX debugging.
		/// </summary>
		/// <param name="ex">The error to use.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		public static string GetFullErrorDescription(Exception ex, SqlCommand cmd)
		{
			StringBuilder sb = new StringBuilder();
			AddExceptionInfo(ex, ref sb);
			// Command details follow the whole exception chain; a null command adds nothing.
			AddSqlCommandInfo(cmd, ref sb);
			return sb.ToString();
		}

		/// <summary>
		/// Builds an error description using the passed Sql Exception (and SqlCommand) within the current trace context.
		/// The description is added directly as a string instead of whole class for AJAX debugging.
		/// </summary>
		/// <param name="ex">The error to use.</param>
		/// <param name="cmd">The SQL Command producing the error.</param>
		/// <param name="conn">The connection used in producing the error.</param>
		public static string GetFullErrorDescription(Exception ex, SqlCommand cmd, SqlConnection conn)
		{
			StringBuilder sb = new StringBuilder();
			AddExceptionInfo(ex, ref sb);
			AddSqlCommandInfo(cmd, ref sb);
			// Connection details come last; a null connection adds nothing.
			AddSqlConnectionInfo(conn, ref sb);
			return sb.ToString();
		}


		#region "Message and Exception Error Functions"
		/// <summary>
		/// Builds an error description using the passed Exception within the current trace context.
		/// The description is added directly as a string instead of whole class for AJAX debugging.
		/// </summary>
		/// <param name="message">The message associated with this error.</param>
		/// <param name="ex">The SQL Exception that was raised.</param>
		public static string GetFullErrorDescription(string message, Exception ex)
		{
			// A null message starts the builder empty; the line break after it is always added, so
			// the exception text starts on its own line.
			StringBuilder sb = new StringBuilder(message);
			sb.Append("\r\n");
			AddExceptionInfo(ex, ref sb);
			return sb.ToString();
		}
		#endregion "Message and Exception Error Functions"

		#region "Message, Exception, and SqlCommand Error Functions"
		/// <summary>
		/// Builds an error description using the passed Exception within the current trace context.
		/// The description is added directly as a string instead of whole class for AJAX debugging.
		/// </summary>
		/// <param name="message">The message associated with this error.</param>
		/// <param name="ex">The SQL Exception that was raised.</param>
		/// <param name="cmd">The SQL Command being executed.</param>
		public static string GetFullErrorDescription(string message, Exception ex, SqlCommand cmd)
		{
			StringBuilder sb = new StringBuilder(message);
			sb.Append("\r\n");
			AddExceptionInfo(ex, ref sb);
			AddSqlCommandInfo(cmd, ref sb);
			return sb.ToString();
		}
		#endregion "Message, Exception, and SqlCommand Error Functions"

		#region "Add Error Parts to a StringBuilder for Debug/Trace Output"
		/// <summary>
		/// Walks the InnerException chain outermost first, each entry ending in the star separator
		/// line. Null arguments add nothing.
		/// </summary>
		private static void AddExceptionInfo(Exception ex, ref StringBuilder output)
		{
			if(ex != null && output != null)
			{
				output.Append(ex.GetType().ToString());
				output.Append(" : ");
				output.Append(ex.Message);
				output.Append("\r\n");
				output.Append(ex.StackTrace);
				output.Append("\r\n");
				output.Append("***************************************************************************************************\r\n");

				if(ex.InnerException != null)
				{
					AddExceptionInfo(ex.InnerException, ref output);
				}
			}
		}

		private static void AddSqlCommandInfo(SqlCommand cmd, ref StringBuilder output)
		{
			if(cmd != null && output != null)
			{
				output.Append("\r\n\r\nSQL Command: ");
				output.Append(cmd.CommandText);
				output.Append("\r\n");
				output.Append("Parameters:\r\n");

				// One line per parameter, in collection order, as "name (type : direction) =
				// value".
				foreach(SqlParameter param in cmd.Parameters)
				{
					output.Append(param.ParameterName);
					output.Append(" (");
					output.Append(param.SqlDbType.ToString());
					output.Append(" : ");
					
					switch(param.Direction)
					{
						case ParameterDirection.Input:
							output.Append("INPUT");
							break;
						case ParameterDirection.InputOutput:
							output.Append("INPUT/OUTPUT");
							break;
						case ParameterDirection.Output:
							output.Append("OUTPUT");
							break;
						case ParameterDirection.ReturnValue:
							output.Append("RETURN VALUE");
							break;
					}
					
								output.Append(") = ");

					// DBNull.Value is not null, so a database null prints as empty text rather
					// than NULL.
					if(param.Value == null)
						output.Append("NULL");
					else
						output.Append(param.Value.ToString());

					output.Append("\r\n");
				}
			}
		}

		private static void AddSqlConnectionInfo(SqlConnection conn, ref StringBuilder output)
		{
			if(conn != null && output != null)
			{
				output.Append("\r\n\r\nSQL Connection:");
				output.Append("\r\nState: ");
				output.Append(conn.State.ToString());
				output.Append("\r\nServer Version: ");
				// ServerVersion is read only on an open connection, because SqlConnection throws
				// for it when closed.
				output.Append(conn.State == ConnectionState.Open ? conn.ServerVersion : "Unavailable");
				output.Append("\r\nWorkstation Id: ");
				output.Append(conn.WorkstationId);
				output.Append("\r\nConnection String: ");
				// The password is replaced by ***** before the connection string is written; an
				// empty password is left as it is.
				SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder(conn.ConnectionString);
				if(connBuilder.Password.Length > 0)
					connBuilder.Password = "*****";
				output.Append(connBuilder.ConnectionString);
			}
		}
		#endregion "Add Error Parts to a StringBuilder for Debug/Trace Output"

		#region "The rest you probably want to comment out in a release build"
		#region "Message and Exception Error Functions"
		/// <summary>
		/// Calls to these methods are removed at compile time unless DEBUG is defined where they
		/// are called. TraceHelper has overloads with the same parameters that write under TRACE.
		/// </summary>
		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(Exception ex, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(Exception ex, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(Exception ex)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(Exception ex)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(string message, Exception ex, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(string message, Exception ex, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(string message, Exception ex)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(string message, Exception ex)
		{
			
		}
		#endregion "Message and Exception Error Functions"

		#region "SqlCommand Error Functions"
		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(Exception ex, SqlCommand cmd, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(Exception ex, SqlCommand cmd, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(Exception ex, SqlCommand cmd)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(Exception ex, SqlCommand cmd)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(string message, Exception ex, SqlCommand cmd, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(string message, Exception ex, SqlCommand cmd, string category)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteLine(string message, Exception ex, SqlCommand cmd)
		{
			
		}

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void Write(string message, Exception ex, SqlCommand cmd)
		{
			
		}
		#endregion "SqlCommand Error Functions"

		[System.Diagnostics.ConditionalAttribute("DEBUG")]
		public static void WriteThreadInformation()
		{
			
		}


		#endregion  #region "The rest you probably want to comment out in a release build"

	}
}
