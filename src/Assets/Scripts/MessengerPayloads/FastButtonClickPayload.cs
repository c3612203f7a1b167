/*
 * Message payload carrying a single on/off flag fixed at construction.
 */
namespace Assets.Scripts.MessengerPayloads
{
    public class FastButtonClickPayload
    {
        public FastButtonClickPayload(bool active)
        {
            Active = active;
        }

        public bool Active { get; private set; }
    }
}
