using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts
{
    /// <summary>
    /// A reel symbol's name and wild/scatter flags, as VirtualSymbolJson reads them.
    /// </summary>
    public class SymbolData : VirtualSymbolJson
    {
    }
}
