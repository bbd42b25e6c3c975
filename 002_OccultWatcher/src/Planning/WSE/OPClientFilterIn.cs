/*
 * Decrypts incoming SOAP message bodies before later pipeline stages see them. The body text is
 * split on '*'. The first part is base64 RSA ciphertext holding a secret, and the second is base64
 * Rijndael ciphertext whose key is derived from that secret. When both steps succeed, the
 * plaintext replaces the body XML; otherwise the body stays as received, and processing continues
 * either way.
 */
using System;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Design;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;


namespace OccultWatcher.Planning.WSE
{
    public class OPClientFilterIn : ReceiveSecurityFilter
    {
        /// <summary>
        /// RSA key in the XML layout read by FromXmlString; it carries the private parameters that
        /// Decrypt needs.
        /// </summary>
        string PRIVATE_KEYS = "<RSAKeyValue>" +
        "<Modulus>MODULUS_PLACEHOLDER</Modulus>" +
        "<Exponent>EXPONENT_PLACEHOLDER</Exponent>" +
        "<P>P_PLACEHOLDER</P>" +
        "<Q>Q_PLACEHOLDER</Q>" +
        "<DP>DP_PLACEHOLDER</DP>" +
        "<DQ>DQ_PLACEHOLDER</DQ>" +
        "<InverseQ>INVERSEQ_PLACEHOLDER</InverseQ>" +
        "<D>D_PLACEHOLDER</D>" +
        "</RSAKeyValue>";

        public OPClientFilterIn(string serviceActor) : base(serviceActor, true) { }

        public override void ValidateMessageSecurity(SoapEnvelope envelope, Security security)
        {

        }

        public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
        {
            string cryptedText = envelope.Body.InnerXml;
            
            // Expected body form is rsaBase64*rijndaelBase64.
            string[] cryptedParts = cryptedText.Split(new char[] { '*' });

            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();

            provider.FromXmlString(PRIVATE_KEYS);

            byte[] rgb= null;
            // A first part that is not base64 leaves rgb null, so the message passes through
            // unchanged.
            try
            {
                rgb = Convert.FromBase64String(cryptedParts[0]);
            }
            catch (System.FormatException)
            {

            }
            
            if (rgb != null)
            {
                // false selects PKCS#1 v1.5 padding rather than OAEP.
                byte[] decb2 = provider.Decrypt(rgb, false);

                string text;
                // The RSA output bytes are re-encoded as base64 and used as the password text, so
                // the sender must derive its key from that same string.
                DecryptSymetric(cryptedParts[1], Convert.ToBase64String(decb2), out text);

                if (text != null)
                {
                    envelope.Body.InnerXml = text;
                }
            }

            return SoapFilterResult.Continue;
        }

        /// <summary>
        /// On any exception, including bad base64 or a wrong key or padding, this sets the text to
        /// null instead of throwing.
        /// </summary>
        internal static void DecryptSymetric(string cryptedBase64EncodedText, string password, out string decryptedText)
        {
            try
            {
                byte[] crypedBytes = Convert.FromBase64String(cryptedBase64EncodedText);

                byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

                PasswordDeriveBytes keygen = new PasswordDeriveBytes(password, saltBytes);

                // PasswordDeriveBytes continues from where the last call stopped, so the IV takes
                // the first 16 bytes and the key the next 32. Swapping these two calls changes
                // both values.
                byte[] IV = keygen.GetBytes(16);
                byte[] Key = keygen.GetBytes(32);

                RijndaelManaged rijndaelCryptoProvider = new RijndaelManaged();

                rijndaelCryptoProvider.KeySize = 256;
                rijndaelCryptoProvider.Key = Key;
                rijndaelCryptoProvider.IV = IV;

                ICryptoTransform transform = rijndaelCryptoProvider.CreateDecryptor();

                System.IO.MemoryStream ms = new System.IO.MemoryStream(crypedBytes);

                CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Read);

                // The plaintext is never longer than the ciphertext, and the byte count read trims
                // the buffer when it is decoded.
                byte[] plainTextBytes = new byte[crypedBytes.Length];
                int plainTextByteCount = cs.Read(plainTextBytes, 0, plainTextBytes.Length);

                ms.Close();
                cs.Close();

                decryptedText = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, plainTextByteCount);
            }
            catch (Exception)
            {
                decryptedText = null;
            }
        }
    }
}
