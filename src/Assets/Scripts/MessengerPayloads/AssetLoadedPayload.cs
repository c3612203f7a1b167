namespace Assets.Scripts.MessengerPayloads
{
    /// <summary>
    /// MaskLoader divides CurrentIndex by TotalAssetsCount to get the bar fill.
    /// </summary>
    public class AssetLoadedPayload
    {
        public int CurrentIndex { get; set; }
        public int TotalAssetsCount { get; set; }
    }

//to show  view that will signal the user ,we are loading stuff
    public class AssetStartedLoading
    {
        public AssetStartedLoading() { }
    }

    public class AssetDownloadError
    {
        public AssetDownloadError()
        {
        }

/// <summary>
/// the error that occured while downloading
/// </summary>
        public string Error { get; set; }
    }
}
