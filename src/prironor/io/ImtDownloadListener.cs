namespace prironor.io
{
    /// <summary>
    /// Told by CmtFileManager when a file has been downloaded and saved, with its meta.
    /// </summary>
    public interface ImtDownloadListener
    {
        void OnDownloadDone(CmtFileMeta meta);
    }
}
