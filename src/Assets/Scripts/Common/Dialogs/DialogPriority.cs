/*
 * Dialog priority levels. The numeric order is Normal 0, High 1, Low 2, which does not follow
 * rank.
 */
namespace Assets.Scripts.Common.Dialogs
{
    public enum DialogPriority
    {
        Normal,
        High,
        Low
    }
}
