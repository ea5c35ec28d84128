namespace DorvitecLibGeneric
{
    /// <summary>
    /// Online or offline version of the client. The offline version keeps a local database.
    /// </summary>
    public enum VersionMode
    {
        Online,
        Offline
    }
}
