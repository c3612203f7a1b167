/*
 * Text animation modes, Basic or OverTime; Basic is the default value.
 */
namespace Assets.Scripts.Common.Tools
{
    public enum TextAnimationType
    {
        Basic,
        OverTime
    }
}
