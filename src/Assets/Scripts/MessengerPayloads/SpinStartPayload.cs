/*
 * Message payload holding the bet, a total win amount and the machine data, all fixed at
 * construction and read-only to other classes.
 */
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class SpinStartPayload
    {
        public SpinStartPayload(int currentBet, long totalWin, MachineInfoJson machineData)
        {
            CurrentBet = currentBet;
            TotalWin = totalWin;
            MachineData = machineData;
        }

        public int CurrentBet { get; private set; }
        public long TotalWin { get; private set; }
        public MachineInfoJson MachineData { get; private set; }
    }
}
