// Stand-in for Microsoft Web Services Enhancements 3.0 (Microsoft.Web.Services3.dll), which no
// registry serves. Only the members the planner client calls: a SOAP client protocol that runs
// the policy's client filters on each request and response envelope, the policy and filter
// bases, and the security header with its tokens, signature and encryption elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;

using Microsoft.Web.Services3.Design;

namespace Microsoft.Web.Services3
{
    /// <summary>A SOAP message as an XML document.</summary>
    public class SoapEnvelope : XmlDocument
    {
        public const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public XmlElement Header
        {
            get { return (XmlElement)DocumentElement.SelectSingleNode("*[local-name()='Header']"); }
        }

        public XmlElement Body
        {
            get { return (XmlElement)DocumentElement.SelectSingleNode("*[local-name()='Body']"); }
        }

        internal XmlElement EnsureHeader()
        {
            XmlElement header = Header;
            if (header == null)
            {
                header = CreateElement("soap", "Header", DocumentElement.NamespaceURI);
                DocumentElement.InsertBefore(header, DocumentElement.FirstChild);
            }
            return header;
        }
    }

    public class SoapFilterResult
    {
        public static readonly SoapFilterResult Continue = new SoapFilterResult();
        public static readonly SoapFilterResult Terminate = new SoapFilterResult();
    }

    public abstract class SoapFilter
    {
        public abstract SoapFilterResult ProcessMessage(SoapEnvelope envelope);
    }

    /// <summary>
    /// SOAP client whose messages pass through the filters of the policy set with SetPolicy:
    /// the client output filter on the request envelope, the client input filter on the response.
    /// </summary>
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private Policy m_Policy;

        public void SetPolicy(Policy policy)
        {
            m_Policy = policy;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            return m_Policy == null ? request : new FilteredRequest(request);
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            FilteredRequest filtered = request as FilteredRequest;
            if (filtered == null)
                return base.GetWebResponse(request);

            FilterCreationContext context = new FilterCreationContext();
            SoapEnvelope envelope = new SoapEnvelope();
            envelope.PreserveWhitespace = true;
            envelope.LoadXml(System.Text.Encoding.UTF8.GetString(filtered.Buffer.ToArray()));
            // Only the policy's own output filters touch the request. WSE 3.0 also adds
            // WS-Addressing headers to each message, which this stub never writes.
            foreach (PolicyAssertion assertion in m_Policy.Assertions)
            {
                SoapFilter filter = assertion.CreateClientOutputFilter(context);
                // Each filter's result is not looked at, so a filter that answers Terminate does
                // not stop the message here. In WSE 3.0, Terminate ends the pipeline's processing.
                if (filter != null)
                    filter.ProcessMessage(envelope);
            }

            WebRequest inner = filtered.Inner;
            byte[] body = System.Text.Encoding.UTF8.GetBytes(envelope.OuterXml);
            using (Stream stream = inner.GetRequestStream())
                stream.Write(body, 0, body.Length);

            WebResponse response;
            try
            {
                response = base.GetWebResponse(inner);
            }
            catch (WebException ex)
            {
                // A SOAP fault comes with status 500 and is read from the response as usual.
                if (ex.Response == null)
                    throw;
                response = ex.Response;
            }

            SoapEnvelope answer = new SoapEnvelope();
            using (Stream stream = response.GetResponseStream())
                answer.Load(stream);
            if (answer.Body.SelectSingleNode("*[local-name()='Fault']") == null)
                foreach (PolicyAssertion assertion in m_Policy.Assertions)
                {
                    SoapFilter filter = assertion.CreateClientInputFilter(context);
                    if (filter != null)
                        filter.ProcessMessage(answer);
                }
            return new FilteredResponse(response, System.Text.Encoding.UTF8.GetBytes(answer.OuterXml));
        }

        /// <summary>Holds the request body until the filters have seen it.</summary>
        private class FilteredRequest : WebRequest
        {
            internal readonly WebRequest Inner;
            internal readonly MemoryStream Buffer = new MemoryStream();

            internal FilteredRequest(WebRequest inner) { Inner = inner; }

            public override string Method { get { return Inner.Method; } set { Inner.Method = value; } }
            public override string ContentType { get { return Inner.ContentType; } set { Inner.ContentType = value; } }
            public override long ContentLength { get { return Buffer.Length; } set { } }
            public override WebHeaderCollection Headers { get { return Inner.Headers; } set { Inner.Headers = value; } }
            public override Uri RequestUri { get { return Inner.RequestUri; } }
            public override int Timeout { get { return Inner.Timeout; } set { Inner.Timeout = value; } }
            public override ICredentials Credentials { get { return Inner.Credentials; } set { Inner.Credentials = value; } }
            public override bool PreAuthenticate { get { return Inner.PreAuthenticate; } set { Inner.PreAuthenticate = value; } }
            public override IWebProxy Proxy { get { return Inner.Proxy; } set { Inner.Proxy = value; } }
            public override bool UseDefaultCredentials { get { return Inner.UseDefaultCredentials; } set { Inner.UseDefaultCredentials = value; } }
            public override void Abort() { Inner.Abort(); }

            public override Stream GetRequestStream()
            {
                Buffer.SetLength(0);
                return new KeepOpenStream(Buffer);
            }
        }

        private class KeepOpenStream : MemoryStream
        {
            private readonly MemoryStream m_Target;
            internal KeepOpenStream(MemoryStream target) { m_Target = target; }
            public override void Write(byte[] buffer, int offset, int count) { m_Target.Write(buffer, offset, count); }
            public override void WriteByte(byte value) { m_Target.WriteByte(value); }
        }

        private class FilteredResponse : WebResponse
        {
            private readonly WebResponse m_Inner;
            private readonly byte[] m_Body;

            internal FilteredResponse(WebResponse inner, byte[] body)
            {
                m_Inner = inner;
                m_Body = body;
            }

            public override string ContentType { get { return m_Inner.ContentType; } set { } }
            public override long ContentLength { get { return m_Body.Length; } set { } }
            public override WebHeaderCollection Headers { get { return m_Inner.Headers; } }
            public override Uri ResponseUri { get { return m_Inner.ResponseUri; } }
            public override Stream GetResponseStream() { return new MemoryStream(m_Body); }
            public override void Close() { m_Inner.Close(); }
        }
    }
}

namespace Microsoft.Web.Services3.Design
{
    public class FilterCreationContext
    {
    }

    public abstract class PolicyAssertion
    {
        public abstract SoapFilter CreateClientInputFilter(FilterCreationContext context);
        public abstract SoapFilter CreateClientOutputFilter(FilterCreationContext context);
        public abstract SoapFilter CreateServiceInputFilter(FilterCreationContext context);
        public abstract SoapFilter CreateServiceOutputFilter(FilterCreationContext context);

        public virtual void ReadXml(XmlReader reader, IDictionary<string, Type> extensions)
        {
        }
    }

    public abstract class SecurityPolicyAssertion : PolicyAssertion
    {
        /// <summary>The SOAP actor the client's security headers are addressed to.</summary>
        public string ClientActor
        {
            // This is always empty and has no setter, so the client's security headers never get
            // an actor attribute. In WSE 3.0, ClientActor is a property that can be set.
            get { return string.Empty; }
        }
    }

    public class Policy
    {
        public readonly List<PolicyAssertion> Assertions;

        public Policy(PolicyAssertion[] assertions)
        {
            Assertions = new List<PolicyAssertion>(assertions);
        }
    }
}

namespace Microsoft.Web.Services3.Security
{
    using Microsoft.Web.Services3.Security.Tokens;

    /// <summary>The wsse:Security header of one message: its tokens and the elements built on them.</summary>
    public class Security
    {
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        public readonly List<SecurityToken> Tokens = new List<SecurityToken>();
        public readonly List<object> Elements = new List<object>();
        public readonly string Actor;

        public Security(string actor)
        {
            Actor = actor;
        }

        internal XmlElement GetXml(XmlDocument document)
        {
            XmlElement element = document.CreateElement("wsse", "Security", WsseNamespace);
            if (!string.IsNullOrEmpty(Actor))
                element.SetAttribute("actor", SoapEnvelope.SoapNamespace, Actor);
            foreach (SecurityToken token in Tokens)
                element.AppendChild(token.GetXml(document));
            foreach (object item in Elements)
            {
                // The body is neither signed nor encrypted: each request only leaves an empty
                // element naming the token's Id. WSE 3.0 writes an XML Signature, or encrypts the
                // body with the token.
                XmlElement reference = document.CreateElement("wsse", item is MessageSignature ? "Signature" : "EncryptedData", WsseNamespace);
                reference.SetAttribute("TokenId", (item is MessageSignature ? ((MessageSignature)item).Token : ((EncryptedData)item).Token).Id);
                element.AppendChild(reference);
            }
            return element;
        }
    }

    /// <summary>Asks for the message body to be signed with the token.</summary>
    public class MessageSignature
    {
        public readonly SecurityToken Token;
        public MessageSignature(SecurityToken token) { Token = token; }
    }

    /// <summary>Asks for the message body to be encrypted with the token.</summary>
    public class EncryptedData
    {
        public readonly SecurityToken Token;
        public EncryptedData(SecurityToken token) { Token = token; }
    }

    public abstract class SendSecurityFilter : SoapFilter
    {
        private readonly string m_Actor;

        protected SendSecurityFilter(string actor, bool isClient)
        {
            m_Actor = actor;
        }

        public abstract void SecureMessage(SoapEnvelope envelope, Security security);

        public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
        {
            Security security = new Security(m_Actor);
            SecureMessage(envelope, security);
            envelope.EnsureHeader().AppendChild(security.GetXml(envelope));
            return SoapFilterResult.Continue;
        }
    }

    public abstract class ReceiveSecurityFilter : SoapFilter
    {
        private readonly string m_Actor;

        protected ReceiveSecurityFilter(string actor, bool isClient)
        {
            m_Actor = actor;
        }

        public abstract void ValidateMessageSecurity(SoapEnvelope envelope, Security security);

        public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
        {
            // Validation gets a new, empty Security rather than one read from the response's
            // header, so it sees no tokens. WSE 3.0 reads the incoming wsse:Security header first.
            ValidateMessageSecurity(envelope, new Security(m_Actor));
            return SoapFilterResult.Continue;
        }
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public abstract class SecurityToken
    {
        public readonly string Id = "SecurityToken-" + Guid.NewGuid().ToString();

        internal abstract XmlElement GetXml(XmlDocument document);
    }

    public enum PasswordOption
    {
        SendNone,
        SendHashed,
        SendPlainText
    }

    public class UsernameToken : SecurityToken
    {
        public readonly string Username;
        public readonly string Password;
        public readonly PasswordOption PasswordOption;

        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            Username = username;
            Password = password;
            PasswordOption = passwordOption;
        }

        internal override XmlElement GetXml(XmlDocument document)
        {
            XmlElement token = document.CreateElement("wsse", "UsernameToken", Security.WsseNamespace);
            token.SetAttribute("Id", Id);
            XmlElement name = document.CreateElement("wsse", "Username", Security.WsseNamespace);
            name.InnerText = Username;
            token.AppendChild(name);
            // SendHashed writes no password at all, the same as SendNone. WSE 3.0 sends a password
            // digest for it, together with a nonce and a creation time.
            if (PasswordOption == PasswordOption.SendPlainText)
            {
                XmlElement password = document.CreateElement("wsse", "Password", Security.WsseNamespace);
                password.InnerText = Password;
                token.AppendChild(password);
            }
            return token;
        }
    }
}
