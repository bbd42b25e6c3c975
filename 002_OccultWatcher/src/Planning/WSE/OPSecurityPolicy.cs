/*
 * Builds a WSE 3 security policy for client calls that carries a user name and a Base64 SHA-512
 * hash of the password, both computed once in the constructor. Only client-side filters are
 * created, and the outgoing one receives the name and the hashed password rather than the plain
 * text. ReadXml lets the policy be loaded from a policy document by consuming its own start
 * element.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;

namespace OccultWatcher.Planning.WSE
{
    public class OPSecurityPolicy : SecurityPolicyAssertion
    {
        private string m_UserName;
        /// <summary>
        /// Base64 of a 64-byte SHA-512 digest, so the string is always 88 characters long.
        /// </summary>
        private string m_HashedPassword;
        /// <summary>
        /// Upper-casing with the invariant culture makes "bob" and "Bob" give the same hash,
        /// whatever the machine's locale is.
        /// </summary>
        private string m_HashedUpperUserName;

        /// <summary>
        /// This form leaves all three values null, so the outgoing client filter receives a null
        /// name and hash.
        /// </summary>
        public OPSecurityPolicy()
            : base()
        {
        }

        // constructor
        public OPSecurityPolicy(string userName, string password)
            : base()
        {
            m_UserName = userName;

            SHA512Managed crypto = new SHA512Managed();
            crypto.ComputeHash(Encoding.ASCII.GetBytes(password));
            m_HashedPassword = Convert.ToBase64String(crypto.Hash);
            crypto.Clear();

            crypto = new SHA512Managed();
            crypto.ComputeHash(Encoding.ASCII.GetBytes(userName.ToUpper(System.Globalization.CultureInfo.InvariantCulture)));
            m_HashedUpperUserName = Convert.ToBase64String(crypto.Hash);
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }
        }

        public string HashedPassword
        {
            get
            {
                return m_HashedPassword;
            }
        }

        public string HashedUpperUserName
        {
            get
            {
                return m_HashedUpperUserName;
            }
        }

        /// <summary>
        /// Returning null adds no filter on the service side.
        /// </summary>
        public override SoapFilter CreateServiceInputFilter(FilterCreationContext context)
        {
            return null;
        }

        public override SoapFilter CreateServiceOutputFilter(FilterCreationContext context)
        {
            return null;
        }

        public override SoapFilter CreateClientInputFilter(FilterCreationContext context)
        {
            return new OPClientFilterIn(ClientActor);
        }

        public override SoapFilter CreateClientOutputFilter(FilterCreationContext context)
        {
            return new OPClientFilterOut(ClientActor, m_UserName, m_HashedPassword);
        }

         public override void ReadXml(System.Xml.XmlReader reader, System.Collections.Generic.IDictionary<string, Type> extensions)
        {
            // Looks for the element name that the extensions map assigns to this type; if none
            // matches, or the map is null, nothing is read.
            if (extensions != null)
            {
                string name = null;
                foreach (string localName in extensions.Keys)
                {
                    if (extensions[localName] == typeof(OPSecurityPolicy))
                    {
                        name = localName;
                        break;
                    }
                }

                if (name != null)
                {
                    reader.ReadStartElement(name);
                }
            }
        }
    }
}
