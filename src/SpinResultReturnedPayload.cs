/*
 * Message payload that wraps a single spin result as info.
 */
using Assets.Scripts.JsonDataObjects;

public class SpinResultReturnedPayload
{
    public SpinResultReturnedPayload(SpinResultInfoJson value)
    {
        info = value;
    }
    public SpinResultInfoJson info { get; set; }
}
