namespace prironor.io
{
    /// <summary>
    /// Told by CmtFileManager when a download ends, with its meta; the file is saved only when the
    /// fetch succeeded.
    /// </summary>
    public interface ImtDownloadListener
    {
        void OnDownloadDone(CmtFileMeta meta);
    }
}
