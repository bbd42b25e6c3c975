using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace Shared
{
    /// <summary>
    /// Reads the resources embedded in an assembly, named "namespace.fileName".
    /// </summary>
    public static class AssemblyHelper
    {
        public static string GetEmbededResource(string resourceNamespace, string fileName)
        {
            return GetEmbededResource(Assembly.GetExecutingAssembly(), resourceNamespace, fileName, Encoding.UTF8, Encoding.UTF8);
        }

        public static string GetEmbededResource(string resourceNamespace, string fileName, Encoding encoding)
        {
            return GetEmbededResource(Assembly.GetExecutingAssembly(), resourceNamespace, fileName, encoding, encoding);
        }

        public static string GetEmbededResource(string resourceNamespace, string fileName, Encoding fileEncoding, Encoding textEncoding)
        {
            return GetEmbededResource(Assembly.GetExecutingAssembly(), resourceNamespace, fileName, fileEncoding, textEncoding);
        }

        /// <summary>
        /// Reads the resource as text in <paramref name="fileEncoding"/> (a byte order mark wins) and
        /// returns it as <paramref name="textEncoding"/> can hold it. Throws
        /// <see cref="MissingMemberException"/> when the assembly has no such resource.
        /// </summary>
        public static string GetEmbededResource(Assembly assembly, string resourceNamespace, string fileName, Encoding fileEncoding, Encoding textEncoding)
        {
            using (Stream stream = GetEmbededResourceStream(assembly, resourceNamespace, fileName))
            using (StreamReader reader = new StreamReader(stream, fileEncoding, true))
            {
                string text = reader.ReadToEnd();
                if (textEncoding.CodePage != reader.CurrentEncoding.CodePage)
                    text = textEncoding.GetString(textEncoding.GetBytes(text));
                return text;
            }
        }

        public static Stream GetEmbededResourceStreamThatClientMustDispose(string resourceNamespace, string fileName)
        {
            return GetEmbededResourceStream(Assembly.GetExecutingAssembly(), resourceNamespace, fileName);
        }

        /// <summary>
        /// Inflates a Deflate stream into a seekable stream positioned at its start.
        /// </summary>
        public static Stream Decompress(Stream compressedStream)
        {
            MemoryStream result = new MemoryStream();
            using (DeflateStream inflater = new DeflateStream(compressedStream, CompressionMode.Decompress, true))
                inflater.CopyTo(result);
            result.Position = 0;
            return result;
        }

        private static Stream GetEmbededResourceStream(Assembly assembly, string resourceNamespace, string fileName)
        {
            string resourceName = resourceNamespace + "." + fileName;
            Stream stream = assembly != null ? assembly.GetManifestResourceStream(resourceName) : null;
            if (stream == null)
                throw new MissingMemberException(string.Format("Embedded resource '{0}' not found.", resourceName));
            return stream;
        }
    }
}
