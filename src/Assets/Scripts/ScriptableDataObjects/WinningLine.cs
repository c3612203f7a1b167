using System;

namespace Assets.Scripts.ScriptableDataObjects
{
    /// <summary>
    /// A pay line of a MachineDataObj asset. The asset only lists and prints its lines.
    /// </summary>
    [Serializable]
    public class WinningLine
    {
    }
}
