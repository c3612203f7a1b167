using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// The machine being played and the symbol sprites of each machine opened so far.
    /// </summary>
    public class MachinesManager : GenericSingleton<MachinesManager>
    {
        public MachinesManager()
        {
            MachineVisualsFromJson = new Dictionary<string, MachineVisualDataFromJson>();
        }

        public MachineInfoJson CurrentMachine { get; set; }

        /// <summary>
        /// Keyed by machine name as given by the server.
        /// </summary>
        public Dictionary<string, MachineVisualDataFromJson> MachineVisualsFromJson { get; private set; }

        /// <summary>
        /// A symbol named "Machine_#" or "Machine_B" (or just "#" / "B") is a blank.
        /// </summary>
        public bool IsBlankSymbol(string symbolName)
        {
            var symbol = symbolName.Substring(symbolName.LastIndexOf('_') + 1);
            return symbol == UniqueSymbols.Blank || symbol == UniqueSymbols.BlankNew;
        }

        /// <summary>
        /// Loads the sprites of every symbol on the machine's reels from its asset bundle, then
        /// publishes the payload that opens the machine.
        /// </summary>
        public IEnumerator LoadMachinesVisualDataFromJson(MachineInfoJson machineInfo, InitMachinePayload payload)
        {
            var machineName = machineInfo.MachineName;
            var bundleName = AssetLoader.Instance.LoadedMachines[machineName.ToLower()];
            var visuals = new MachineVisualDataFromJson { Symbols = new List<Sprite>() };
            var ordinals = machineInfo.ReelSymbols.Values.SelectMany(strip => strip).Distinct();
            foreach (var ordinal in ordinals)
            {
                yield return AssetLoader.GetSpriteAsync(bundleName, string.Format("{0}_{1}", machineName, ordinal), sprite =>
                {
                    if (sprite != null)
                    {
                        visuals.Symbols.Add(sprite);
                    }
                });
            }
            MachineVisualsFromJson[machineName] = visuals;

            Singleton<IMessenger, Messenger>.Default.Publish(payload);
        }
    }
}
