/*
 * Describes one slot machine as a BRIRENEX JSON contract and converts it to and from the protobuf
 * MachineData message. The two conversion methods carry only id, name, background, color, credit
 * value and credit multipliers. MainArt, Symbols, ReelSets, WinCombinations and WinningLines are
 * set only by the JSON serializer, and a protobuf round trip does not touch them. The constructor
 * that takes a message fills the object by calling FromProtoMachineData.
 */
using System.Collections.Generic;
using System.Linq;
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class MachineDataJson
    {
        public MachineDataJson()
        {
        }

        /// <summary>
        /// Leaves the JSON-only properties at their defaults, because FromProtoMachineData never
        /// writes them.
        /// </summary>
        public MachineDataJson(global::ProtocolBuffers.Data.MachineData machineData)
        {
            FromProtoMachineData(machineData);
        }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "id")]
        public int MachineId { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "name")]
        public string MachineName { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "mainArt")]
        public string MainArt { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "background")]
        public string Background { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "color")]
        public string Color { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "creditValue")]
        public int CreditValue { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "creditMultipliers")]
        public int[] CreditMultipliers { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "symbols")]
        public SymbolJson[] Symbols { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "reelSets")]
        public ReelSetJson[] ReelSets { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "winCombinations")]
        public WinCombinationJson[] WinCombinations { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "winningLines")]
        public WinningLineJson[] WinningLines { get; set; }
    
        /// <summary>
        /// Builds a new message from the current property values. CreditMultipliers must be
        /// non-null, or the loop throws NullReferenceException. Multipliers are added one by one in
        /// array order, so [1, 2, 5] becomes the repeated field 1, 2, 5.
        /// </summary>
        public global::ProtocolBuffers.Data.MachineData ToProtoMachineData()
        {
            var builder = global::ProtocolBuffers.Data.MachineData.CreateBuilder();
            builder.SetId(MachineId);
            builder.SetName(MachineName);
            builder.SetBackground(Background);
            builder.SetColor(Color);
            builder.SetCreditValue(CreditValue);
            foreach (var item in CreditMultipliers)
            {
                builder.AddCreditMultipliers(item);
            }

            // Build freezes the builder's contents into the message that is returned.
            return builder.Build();
        }

        /// <summary>
        /// Overwrites only the six fields the message carries and leaves every other property as it
        /// was.
        /// </summary>
        public void FromProtoMachineData(global::ProtocolBuffers.Data.MachineData machineData)
        {
            MachineId = machineData.Id;
            MachineName = machineData.Name;
            Background = machineData.Background;
            Color = machineData.Color;
            CreditValue = machineData.CreditValue;

            // Copies the repeated field into a fresh list, so the resulting array does not share
            // storage with the message.
            var multipliers = new List<int>();
            foreach(var item in machineData.CreditMultipliersList)
            {
                multipliers.Add(item);
            }
            // A message with no multipliers gives an empty array rather than null, so
            // ToProtoMachineData can iterate it.
            CreditMultipliers = multipliers.ToArray();
        }
    }
}
