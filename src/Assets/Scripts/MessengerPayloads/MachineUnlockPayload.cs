/*
 * Carries a list of machine unlock entries. Its three constructors build that list from a ready
 * list, from game data records or from bare ids, and all of them end in init.
 */
using System.Collections.Generic;
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class MachineUnlockPayload
    {
        public List<MachineUnlockData> MachinesUnlockList { get; private set; }

        public MachineUnlockPayload(List<MachineUnlockData> machinesUnlockList)
        {
            init(machinesUnlockList);
        }

        /// <summary>
        /// Each game record's ID, open flag and unlock level are copied, keeping the array's order.
        /// </summary>
        public MachineUnlockPayload(GameDataJson[] Games)
        {
            var lst = new List<MachineUnlockData>();
            foreach(var g in Games)
            {
                lst.Add(new MachineUnlockData(g));
            }
            init(lst);
        }

        /// <summary>
        /// Each id becomes an entry that is already open.
        /// </summary>
        public MachineUnlockPayload(List<long> machineUnlockIdsList)
        {
            var machinesUnlockList = new List<MachineUnlockData>();
            foreach(var id in machineUnlockIdsList)
            {
                machinesUnlockList.Add(new MachineUnlockData(id));
            }

            init(machinesUnlockList);
        }

        void init(List<MachineUnlockData> machinesUnlockList)
        {
            MachinesUnlockList = machinesUnlockList;
        }
    }

    /// <summary>
    /// One machine's unlock state; the values are set only by its constructors.
    /// </summary>
    public class MachineUnlockData
    {
        public MachineUnlockData(GameDataJson game)
        {
            Id    = game.ID;
            IsOpen  = game.IsOpen;
            OpenOnLevel = game.OpenOnLevel;
        }

        /// <summary>
        /// An entry built from an id alone is open, and OpenOnLevel stays at 0.
        /// </summary>
        public MachineUnlockData(long id)
        {
            Id = id;
            IsOpen = true;
        }

        public long Id { get; private set; }
        public bool IsOpen { get; private set; }
        public int OpenOnLevel { get; private set; }
    }
}
