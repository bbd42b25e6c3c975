// Stand-in for the OccultZip library (a zip unpacker the program ships beside it); only the
// member the program calls. The work is handed to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace OccultZip
{
    public static class OccultZip
    {
        /// <summary>
        /// Unpacks every file of the archive into targetDir, in its folder inside the archive when
        /// keepFolders is set, else directly into targetDir. Existing files are overwritten.
        /// </summary>
        public static void UnZip(string zipFileName, string targetDir, bool keepFolders)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.Name.Length == 0) continue;
                    string target = Path.Combine(targetDir, keepFolders ? entry.FullName : entry.Name);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}
