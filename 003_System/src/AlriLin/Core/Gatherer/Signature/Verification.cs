using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Security.Permissions;
using System.Security.Cryptography;

namespace AlriLin.Core.Gatherer.Signature
{
	/// <summary>
	/// The link demand limits the immediate caller to an assembly signed with this strong-name
	/// public key.
	/// </summary>
	[StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey="0024000004800000940000000602000000240000525341310004000001000100dd1c09973d77047fc9308692e3d53dd7bf42eab36e1f179e2c2aff992c818a0f035ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad1a3ee46b0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb5a5fa5cd4a675e5c0")]
	internal class Verification
	{
		/// <summary>
		/// Only the modulus and exponent are present, so this key can check signatures but cannot
		/// create them.
		/// </summary>
		private static string PUBLIC_KEY_XML = "<RSAKeyValue><Modulus>4Fuxsf6CGqfogN0Ow51GqryUajTZKvCVS/CndIxmixptiX8V3TMQqIp7whB7PjbiQxRy0JuWSDwriBUWzsVe+prfl7wx0Pvcum/vzDc05wsoXA48I1nnPGpxgZEzhuTRfPZLefwznEw09MgvB7aKlMYjKXmWVG7UsDQrY9axOGk4d9yL2MUjfLDJzCIkT/7fz2amwGhJjXZiJue8Bde60MGjMOS9ptAvzt6p7D6g4/qKnKoVDYCK72WatySQKPZG2WtrdEQzkEx4nrBxVqpesAL1q4YYIUpkmAtKqtzpMj7mg7rPbO4rlAR7t/gOI30P1AJsYPCyN/lfYHfxMV/6dQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		#region On signatures

		/// <summary> VerifySignature reports whether the signature is valid (trusted),
		/// note that the corresponding Signature is implementation-dependent and there is no need
		/// to sign and verify the data on our own</summary>
		/// <param name="nameNvgr">XPathNavigator that points to the root element</param>
		/// <returns>True if the signature is valid, false if the signature cannot be confirmed</returns>
		public static bool VerifySignature(XPathNavigator nameNvgr, XmlNamespaceManager xmlNsMgr)
		{
			// Any exception while reading the attribute or verifying is reported as false rather
			// than passed to the caller.
			try
			{
				// Fetch the signature node (the belongs to this very node)
				string signedContentHash = nameNvgr.GetAttribute("Signature", xmlNsMgr.DefaultNamespace);

				// Get the containing element pieces
				string contentHash = GetContentHash(nameNvgr);
				// Confirm the hash with the RSA signature
				if (Shared.CryptoHelper.VerifyRSA(contentHash, signedContentHash, PUBLIC_KEY_XML)) return true;
			}
			catch (Exception)
			{
			}
			return false;
		}
		#endregion

		/// <summary> Returns the hash of the containing element </summary>
		/// <param name="nameNvgr">the root</param>
		/// <returns>hash in BASE64</returns>
		internal static string GetContentHash(XPathNavigator nameNvgr)
		{
			// Get the element contents as string
			StringBuilder pureContent = new StringBuilder();

			// Read the content recursively
			// Go to the first node
			if (nameNvgr.MoveToFirstChild())
			{
				// Process the nodes in recursive manner
				do
				{
					// Only the root's children are walked, so the root's own name and attributes,
					// including Signature, never enter the hash. The first child is hashed
					// whatever its node type, and later siblings only if they are elements. The
					// navigator is left on the last child, not back on the root.
					GetContentHashRecursive(nameNvgr, ref pureContent);
				} while (nameNvgr.MoveToNext(XPathNodeType.Element));
			}
			
			SHA512Managed shaHash = new SHA512Managed();
			// UTF8Encoding.ASCII is the static Encoding.ASCII, so each non-ASCII character hashes
			// as '?'. The signing side must build the same text and bytes.
			byte[] msgDigest = shaHash.ComputeHash(UTF8Encoding.ASCII.GetBytes(pureContent.ToString()));
			// Convert to base64
			string base64Hash = Convert.ToBase64String(msgDigest);
			// SHA-512 gives 64 bytes, which Base64 turns into 88 characters.
			return base64Hash;
		}

		#region Support functions

		/// <summary> Returns hash value for the element recursively </summary>
		private static void GetContentHashRecursive(XPathNavigator nameNvgr, ref StringBuilder pureContent)
		{
			// Write the node name
			pureContent.Append(String.Format("{0}\n", nameNvgr.Name));

			// Write attributes sorted by name
			if ( nameNvgr.HasAttributes )
			{
				// Move through name/value pairs
				nameNvgr.MoveToFirstAttribute();
				// Each attribute adds a line such as "Name=value\n", in the order the navigator
				// returns them.
				do
				{
					pureContent.Append(String.Format("{0}={1}\n", nameNvgr.Name, nameNvgr.Value));
				} while (nameNvgr.MoveToNextAttribute());
				// This returns from the attribute axis to the element, so the child check below
				// tests the element.
				nameNvgr.MoveToParent();
			}

			if (nameNvgr.HasChildren)
			{
				// Move to the first child and write it
				nameNvgr.MoveToFirstChild();
				// Process the nodes in recursive manner
				do
				{
					GetContentHashRecursive(nameNvgr, ref pureContent);
				} while (nameNvgr.MoveToNext(XPathNodeType.Element));
				// Going back to the parent leaves the caller's sibling loop on this node's level.
				nameNvgr.MoveToParent();
			}
		}
		#endregion
	}
	//class Verification
}
