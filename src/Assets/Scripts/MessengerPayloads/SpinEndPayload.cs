/*
 * Message payload carrying a machine's data, fixed at construction.
 */
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class SpinEndPayload
    {
        public SpinEndPayload(MachineInfoJson machineData)
        {
            MachineData = machineData;
        }

        public MachineInfoJson MachineData { get; private set; }
    }
}
