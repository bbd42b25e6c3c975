using System.Xml;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace OccultWatcher.Planning.WSE
{
	/// <summary>
	/// Represents the SOAP header that is exchanged with web services.
	/// </summary>
	[System.Xml.Serialization.XmlRoot]
	public class OPClientHeader : SoapHeader
	{
		/// <summary>
		/// The user key sent to the web service.
		/// </summary>
		public string UserKey;
		
		/// <summary>
		/// The culture (locale name) of the client
		/// </summary>
		public string Culture;
	}
}
