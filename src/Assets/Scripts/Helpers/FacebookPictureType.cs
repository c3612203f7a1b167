/*
 * Facebook picture size options; None is the default, with value zero.
 */
namespace Assets.Scripts.Helpers
{
    public enum FacebookPictureType
    {
        None,
        Square,
        Small,
        Normal,
        Large
    }
}
