namespace BRIRENEX.Common.Logger.Interfaces
{
    /// <summary>
    /// Receives the text that a ReadFileTask read.
    /// </summary>
    public interface IReadFileCallback
    {
        void OnReadCompleted(string resultStr);
    }
}
