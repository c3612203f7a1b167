namespace Assets.Scripts
{
    /// <summary>
    /// The cells one reel stops on, top hidden cell first.
    /// </summary>
    public class ReelResult
    {
        public CellResult[] Cells;
    }
}
