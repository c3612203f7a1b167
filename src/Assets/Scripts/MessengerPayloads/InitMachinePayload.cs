/*
 * Message payload pairing a machine's info data with its tier number, both set at construction and
 * read-only to other classes.
 */
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class InitMachinePayload
    {
        public InitMachinePayload(MachineInfoJson data, int machineTier)
        {
            MachineData = data;
            MachineTier = machineTier;
        }

        public MachineInfoJson MachineData { get; private set; }
        public int             MachineTier { get; private set; }
    }
}
