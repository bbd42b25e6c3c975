/*
 * Inflates a base64-encoded, deflate-compressed XML document and merges it into an XML element
 * supplied by the caller. Both RawData and DataEntryXmlElement must be set before Invoke. Invoke
 * copies any root attributes the element lacks, then replaces the element's children with the
 * root's inner XML. GetParameterValue exposes no outputs.
 */
using System;
using System.Text;
using System.Xml;

using System.IO;
using System.IO.Compression;

using AlriLin.Core;
using AlriLin.Core.Gatherer;

namespace OccultWatcher.Workers
{
    public class CopyCommunityEventData : IExternalFunction
    {
        private byte[] m_RawData = null;
        private XmlElement m_DataEntry = null;

        public void Init()
        {
            // NOP
        }

        public void SetParameterValue(string paramName, object value)
        {
            if ("RawData".Equals(paramName))
            {
                // Decoded when set, so malformed base64 throws a FormatException here rather than
                // in Invoke.
                m_RawData = Convert.FromBase64String((string)value);
            }
            else if ("DataEntryXmlElement".Equals(paramName))
            {
                m_DataEntry = (XmlElement)value;
            }
            else
            {
                // Any other parameter name is rejected.
                throw new ArgumentException();
            }
        }

        public void Invoke()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (MemoryStream msOrg = new MemoryStream(m_RawData))
                {
                    using (System.IO.Compression.DeflateStream zipStream = new DeflateStream(msOrg, CompressionMode.Decompress))
                    {
                        msOrg.Seek(0, SeekOrigin.Begin);

                        BinaryWriter bw = new BinaryWriter(ms);

                        int actual = 0;

                        // Reads 1024-byte chunks until Read returns 0; the final pass writes zero
                        // bytes.
                        do
                        {
                            byte[] data = new byte[1024];
                            actual = zipStream.Read(data, 0, data.Length);

                            bw.Write(data, 0, actual);
                        } while (actual > 0);

                        bw.Flush();
                    }
                }

                ms.Flush();
                ms.Seek(0, SeekOrigin.Begin);

                // The bytes are decoded as UTF-8 regardless of any encoding the XML declares.
                string docStr = Encoding.UTF8.GetString(ms.ToArray());
                XmlDocument xd = new XmlDocument();
                // With no resolver, external DTDs or entities that the document references are not
                // fetched.
                xd.XmlResolver = null;
                xd.LoadXml(docStr);

                foreach (XmlAttribute att in xd.DocumentElement.Attributes)
                {
                    // Attributes already on the entry are kept; only missing ones are copied from
                    // the root.
                    if (m_DataEntry.Attributes[att.Name] == null)
                    {
                        XmlAttribute xa = (XmlAttribute)m_DataEntry.Attributes.Append(m_DataEntry.OwnerDocument.CreateAttribute(att.Name));
                        xa.Value = att.Value;
                    }
                }
                // Replaces all existing child content of the entry, unlike the attribute merge
                // above, which only adds.
                m_DataEntry.InnerXml = xd.DocumentElement.InnerXml;
            }
        }

        public object GetParameterValue(string paramName)
        {
            // Every name throws.
            throw new ArgumentException();
        }
    }
}
