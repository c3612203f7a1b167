/*
 * Empty message type; GenericWaitingForDialog dismisses itself when one is published through the
 * messenger.
 */
namespace Assets.Dialogs.Base.Scripts
{
    public class CloseGenericWaitingForPayload
    {
    }
}
