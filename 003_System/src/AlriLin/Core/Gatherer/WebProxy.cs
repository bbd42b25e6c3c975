/*
 * Keeps one process-wide proxy in a static field. SetProxy replaces it under a lock, while Proxy
 * reads it without taking that lock and is null until set.
 */
using System.Net;

namespace AlriLin.Core.Gatherer
{
	/// <summary>
	/// Summary description for WebProxy.
	/// </summary>
	public class WebProxy
	{
		public WebProxy() { }

		private static System.Net.WebProxy s_Proxy = null;
		private static object s_SyncRoot = new object();

		public static void SetProxy(System.Net.WebProxy proxy) // multi-thread safe
		{
			lock(s_SyncRoot)
			{
				s_Proxy = proxy;	
			}
		}

		public static System.Net.WebProxy Proxy
		{
			get { return s_Proxy; }
		}
	}
}
