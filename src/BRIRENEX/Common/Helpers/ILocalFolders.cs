namespace BRIRENEX.Common.Helpers
{
    /// <summary>
    /// The app's local folders. LocalFolder is where the loggers keep their files.
    /// </summary>
    public interface ILocalFolders
    {
        string LocalFolder { get; }
    }
}
