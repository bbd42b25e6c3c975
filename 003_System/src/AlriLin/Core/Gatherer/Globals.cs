/*
 * Declares an internal class with no fields and only an empty constructor.
 */
using System.Xml.XPath;
using System.Security.Cryptography;
using AlriLin.Core.Gatherer.BE;

namespace AlriLin.Core.Gatherer
{
	class Globals
	{
		public Globals()
		{
		}
	}
}
