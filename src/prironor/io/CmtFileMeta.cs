/*
 * Holds the ID, name, folder, URL and download progress of a file. The full local path is combined
 * once in the constructor, and IsDownloaded checks that path on disk at each read.
 */
using System.IO;

namespace prironor.io
{
    public class CmtFileMeta
    {
        public CmtFileMeta(int id, string filename, string filepath, string url)
        {
            ID = id;
            Filename = filename;
            Filepath = filepath;
            URL = url;
            // Setting Filename or Filepath later does not update FullPath.
            FullPath = Path.Combine(Filepath, Filename);
        }

        public int ID { get; set; }
        public string Filename { get; set; }
        public string Filepath { get; set; }

        public string FullPath { get; private set; }

        public string URL { get; private set; }

        public bool IsDownloaded { get { return File.Exists( FullPath ); } }

        public float DownloadProgress { get; set; }

    }
}
