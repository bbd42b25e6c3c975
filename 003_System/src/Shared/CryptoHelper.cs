/*
 * Wraps the framework's crypto classes behind string-based helpers: password-based Rijndael
 * encryption with Base64 output, RSA signing and checking with XML keys, RSA key-pair creation,
 * and random printable passwords. Both symmetric methods derive key material from the password and
 * one fixed salt in the same order, so text from EncryptSymetric decrypts only through
 * DecryptSymetric with the same password. Strings are encoded as ASCII, so non-ASCII characters
 * are replaced during encoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Shared
{
	/// <summary>
	/// Class to help handle encypting/decrypting and encoding/decoding strings.
	/// </summary>
	public class CryptoHelper
	{
		public static void EncryptSymetric(string plainText, string password, out string base64EncryptedText)
		{
			try
			{
				byte[] saltValueBytes = Encoding.ASCII.GetBytes("This salt value is by design hardcoded");
				PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(password, saltValueBytes);

				// Both GetBytes calls read from one derived stream, so their order fixes which
				// bytes go to the 16-byte array and which to the 32-byte one. DecryptSymetric
				// repeats the same order.
				byte[] keyBytes = passwordBytes.GetBytes(16);
				byte[] ivBytes = passwordBytes.GetBytes(32);

				RijndaelManaged encCrypto = new RijndaelManaged();

				encCrypto.KeySize = 256;
				// The 32-byte array fits the 256-bit KeySize set above, and the 16-byte array fits
				// Rijndael's default 128-bit block, which is the IV length.
				encCrypto.Key = ivBytes;
				encCrypto.IV = keyBytes;

				ICryptoTransform encryptor = encCrypto.CreateEncryptor();
				
				byte[] plainTextBytes = Encoding.ASCII.GetBytes(plainText);
				MemoryStream memStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);

				cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
				// FlushFinalBlock pads and writes the last block, so the output is whole 16-byte
				// blocks; for example, 20 plaintext bytes become 32 bytes of ciphertext.
				cryptoStream.FlushFinalBlock();

				byte[] cryptTextBytes = new byte[memStream.Length];

				memStream.Seek(0, SeekOrigin.Begin);
				memStream.Read(cryptTextBytes, 0, cryptTextBytes.Length);

				cryptoStream.Close();
				memStream.Close();

				base64EncryptedText = Convert.ToBase64String(cryptTextBytes);
			}
			catch(Exception)
			{
				// Any failure yields null instead of an exception, so callers must check for null.
				base64EncryptedText = null;
			}
		}

		public static void DecryptSymetric(string cryptedBase64EncodedText, string password, out string decryptedText)
		{
			try
			{
				byte[] crpytTextBytes = Convert.FromBase64String(cryptedBase64EncodedText);

				byte[] saltValueBytes = Encoding.ASCII.GetBytes("This salt value is by design hardcoded");
				PasswordDeriveBytes passwordBytes = new PasswordDeriveBytes(password, saltValueBytes);

				byte[] keyBytes = passwordBytes.GetBytes(16);
				byte[] ivBytes = passwordBytes.GetBytes(32);

				RijndaelManaged encCrypto = new RijndaelManaged();

				encCrypto.KeySize = 256;
				encCrypto.Key = ivBytes;
				encCrypto.IV = keyBytes;
				ICryptoTransform decryptor = encCrypto.CreateDecryptor();
				MemoryStream memStream = new MemoryStream(crpytTextBytes);
				CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);

				// Once padding is removed, the plaintext is never longer than the ciphertext, so
				// this buffer is large enough. The result is then cut to the byte count that Read
				// reports.
				byte[] plainTextBytes = new byte[crpytTextBytes.Length];

				int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

				memStream.Close();
				cryptoStream.Close();

				string pt = Encoding.ASCII.GetString(plainTextBytes);

				decryptedText = pt.Substring(0, decryptedByteCount);
			}
			catch(Exception)
			{
				// Bad Base64 or any exception raised while decrypting ends here with a null
				// result.
				decryptedText = null;
			}
		}

		/// <summary>
		/// Unlike the other helpers, this method has no catch, so malformed key XML or a signing
		/// failure throws to the caller. The ASCII bytes are hashed with MD5.
		/// </summary>
		public static void SignRSA(string textToSign, string RSAPrivateKeyXML, out string base64Signature)
		{
			byte[] signedPlainTextBytes = Encoding.ASCII.GetBytes(textToSign);

			RSACryptoServiceProvider rsaCrypto = new RSACryptoServiceProvider();
			rsaCrypto.FromXmlString(RSAPrivateKeyXML);
			byte[] sig = rsaCrypto.SignData(signedPlainTextBytes, "MD5");

			base64Signature = Convert.ToBase64String(sig);
		}

		/// <summary>
		/// Must match SignRSA's ASCII text and MD5 hash. Any exception, including invalid Base64 or
		/// key XML, is reported as false.
		/// </summary>
		public static bool VerifyRSA(string textToVerify, string base64Signature, string RSAPublicKeyXML)
		{
			try
			{
				byte[] sigBytes = Convert.FromBase64String(base64Signature);
				byte[] verifiedPlainTextBytes = Encoding.ASCII.GetBytes(textToVerify);

				RSACryptoServiceProvider rsaCrypto = new RSACryptoServiceProvider();
				rsaCrypto.FromXmlString(RSAPublicKeyXML); 

				return rsaCrypto.VerifyData(verifiedPlainTextBytes, "MD5", sigBytes);
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Both XML strings come from the same key pair, and the private one also contains the
		/// public parts.
		/// </summary>
		public static void GenerateNewRSAKeys(int keySize, out string publicXMLKey, out string privateXMLKey)
		{
			RSACryptoServiceProvider rsaCrypto = new RSACryptoServiceProvider(keySize);
			publicXMLKey = rsaCrypto.ToXmlString(false);
			privateXMLKey = rsaCrypto.ToXmlString(true);
		}

		public static string GetRandomPassword(int passLength)
		{
			// Instead of using Random which the generator may not be great at randomly generating passwords, use this:

			RNGCryptoServiceProvider rngCrypto = new RNGCryptoServiceProvider();
			byte[] rngBytes = new byte[passLength];
			// GetNonZeroBytes yields values from 1 to 255. Taking mod 95 and adding 32 maps them
			// to printable ASCII 32 to 126; for example, 200 becomes 200 % 95 = 10, plus 32 = 42,
			// which is '*'.
			rngCrypto.GetNonZeroBytes(rngBytes);

			for(int i=0; i < rngBytes.Length; i++)
				rngBytes[i] = (byte)(' ' + (rngBytes[i] % 95));

			return Encoding.ASCII.GetString(rngBytes);
		}
	}
}
