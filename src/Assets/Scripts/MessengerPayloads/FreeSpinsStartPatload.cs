/*
 * Empty message type carrying no data; its arrival alone is the signal.
 */
namespace Assets.Scripts.MessengerPayloads
{
    public class FreeSpinsStartPatload
    {
    }
}
