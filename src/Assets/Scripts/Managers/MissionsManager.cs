using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Holds the missions the server last sent and shows them through MissionsUpdatedPayload.
    /// </summary>
    public class MissionsManager : GenericSingleton<MissionsManager>
    {
        private MissionDataJson[] _missions;
        private string _chosenMachineId;

        /// <summary>
        /// The machine the current event item boosts; none until one is given.
        /// </summary>
        public string CurrentEventItemId { get; private set; }

        public bool IsCurrentEventItemMatchingChosenMachine
        {
            get { return !string.IsNullOrEmpty(CurrentEventItemId) && CurrentEventItemId == _chosenMachineId; }
        }

        public void MachineChosen(string machineId)
        {
            _chosenMachineId = machineId;
        }

        public void UpdateMissions(MissionDataJson[] missions, int eventItemState)
        {
            _missions = missions;
            UpdateMissions();
        }

        /// <summary>
        /// Shows the last missions again.
        /// </summary>
        public void UpdateMissions()
        {
            Singleton<IMessenger, Messenger>.Default.Publish(new MissionsUpdatedPayload(_missions));
        }
    }
}
