/*
 * Carries the data for opening the dialog registered as "LevelupDialog" at normal priority: the
 * level reached, a bonus, a callback, a machine name and id, strength test data and a list of
 * unlocked machine ids, each stored as passed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;

namespace Assets.Dialogs.LevelupDialog.Scripts
{
    public class LevelupOpenDialogPayload : BaseOpenDialogPayload
    {
        /// <summary>
        /// Every argument is optional. Omitted ones default to null or zero and are stored
        /// unchanged, so readers must allow for a null list, callback or strength data.
        /// </summary>
        public LevelupOpenDialogPayload(List<long> machinesUnlocked = null, int level = 0, int bonus = 0, string machineName = null, int machineId = 0, Action act = null , StrengthTestData strengthData = null)
            : base("LevelupDialog", DialogPriority.Normal, false, true, true,false,string.Empty,string.Empty)
        {
            Level = level;
            Bonus = bonus;
            action = act;
            MachineName = machineName;
            MachineID = machineId;
            StrengthData = strengthData;
            MachinesUnlocked = machinesUnlocked;
        }

        public int Level { get; private set; }
        public int Bonus { get; private set; }
        public Action action { get; private set; }
        public string MachineName { get; set; }
        public int MachineID { get; set; }
        public StrengthTestData StrengthData { get; set; }
        public List<long> MachinesUnlocked { get; set; }
    }
}
