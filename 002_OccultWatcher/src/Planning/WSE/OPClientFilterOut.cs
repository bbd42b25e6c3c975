using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;

namespace OccultWatcher.Planning.WSE
{
    public class OPClientFilterOut : SendSecurityFilter
    {
        private string m_UserName;
        private string m_HashedPassword;

        public OPClientFilterOut(string serviceActor, string userName, string hashedPassword)
            : base(serviceActor, true)
        {
            m_UserName = userName;
            m_HashedPassword = hashedPassword;
        }

        /// <summary>
        /// A new token is built for every outgoing message. The same user name and hashed password
        /// key both the signature and the encryption, so the service must hold that hash.
        /// </summary>
        public override void SecureMessage(SoapEnvelope envelope, Security security)
        {
    // Create UsernameToken and add to Security tokens.
    UsernameToken token = new UsernameToken(m_UserName, m_HashedPassword, PasswordOption.SendPlainText);
    security.Tokens.Add(token);

    // Specify that the SOAP message body should be signed.
    MessageSignature signature = new MessageSignature(token);
    security.Elements.Add(signature);

    // Specify that the SOAP message body should be encrypted, too.
    EncryptedData encrypt = new EncryptedData(token);
    security.Elements.Add(encrypt);
    }
  }

}
