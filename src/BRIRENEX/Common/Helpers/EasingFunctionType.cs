/*
 * Lists the easing curve kinds a caller can choose from; only two exist.
 */
namespace BRIRENEX.Common.Helpers
{
    public enum EasingFunctionType
    {
        Linear,
        CircularIn
    }
}
