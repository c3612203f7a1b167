using System;
using System.Text;

namespace Assets.Scripts.ScriptableDataObjects
{
    /// <summary>
    /// A pay line as the row it takes on each reel.
    /// </summary>
    [Serializable]
    public class WinningLine
    {
        public int[] LineIndices;

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("[WinningLine]");
            if (LineIndices != null)
            {
                sb.AppendLine("LineIndices: " + string.Join(", ", LineIndices));
            }
            return sb.ToString();
        }
    }
}
