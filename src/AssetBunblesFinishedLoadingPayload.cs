/// <summary>
/// Published by AssetLoader when its bundles are loaded (AfterWaiting false), and again by
/// MaskLoader one second later (AfterWaiting true); the login flow moves on only on the second.
/// </summary>
public class AssetBunblesFinishedLoadingPayload
{
    public AssetBunblesFinishedLoadingPayload(bool afterWaiting)
    {
        AfterWaiting = afterWaiting;
    }

    public bool AfterWaiting { get; private set; }
}
