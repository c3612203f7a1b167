using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts
{
    /// <summary>
    /// A virtual reel entry, as VirtualSymbolJson reads it.
    /// </summary>
    public class VirtualSymbolData : VirtualSymbolJson
    {
    }
}
