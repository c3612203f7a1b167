namespace BRIRENEX.Common.Logger.Interfaces
{
    /// <summary>
    /// A logger that keeps its messages in a local file (Base.BaseLogger).
    /// </summary>
    public interface IBaseLogger
    {
    }
}
