/*
 * Deserialized from the slot-machine info reply, with each JsonDataMember Name as the JSON key, so
 * a property can be renamed only while its Name stays. The free-spin fields describe a run the
 * server still has open. Info pairs the reply with a local asset found by MachineName.
 */
using System.Collections.Generic;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// Server reply to GetSlotMachineInfo: the machine's reel strips, pay lines, special symbol
    /// ordinals and any free-spin run left open.
    /// </summary>
    [JsonDataContract]
    public class MachineInfoJson
    {
        [JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [JsonDataMember(Name = "ResultSubCode")]
        public int ResultSubCode { get; set; }

        [JsonDataMember(Name = "MachineId")]
        public int MachineId { get; set; }

        [JsonDataMember(Name = "MachineName")]
        public string MachineName { get; set; }

        [JsonDataMember(Name = "CreditValue")]
        public int CreditValue { get; set; }

        [JsonDataMember(Name = "CreditMultipliersList")]
        public int[] CreditMultipliersList { get; set; }

        [JsonDataMember(Name = "MaxPaylines")]
        public int MaxPaylines { get; set; }

        /// <summary>
        /// One strip of symbol ordinals per reel, keyed "0", "1", ...
        /// </summary>
        [JsonDataMember(Name = "ReelSymbols")]
        public Dictionary<string, int[]> ReelSymbols { get; set; }

        /// <summary>
        /// The wild, scatter and jackpot ordinals are values that appear in the ReelSymbols strips.
        /// </summary>
        [JsonDataMember(Name = "WildOrdinal")]
        public int WildOrdinal { get; set; }

        [JsonDataMember(Name = "ScatterOrdinal")]
        public int ScatterOrdinal { get; set; }

        [JsonDataMember(Name = "JackpotOrdinal")]
        public int JackpotOrdinal { get; set; }

        [JsonDataMember(Name = "PayLines")]
        public PayLineJson[] PayLines { get; set; }

        [JsonDataMember(Name = "FreeSpinsRemaining")]
        public int FreeSpinsRemaining { get; set; }

        [JsonDataMember(Name = "FreeSpinsPlayed")]
        public int FreeSpinsPlayed { get; set; }

        /// <summary>
        /// These are the bet lines and bet amount of the open free-spin run, followed by its total
        /// win so far.
        /// </summary>
        [JsonDataMember(Name = "FreeSpinsRemainingBetLines")]
        public int FreeSpinsRemainingBetLines { get; set; }

        [JsonDataMember(Name = "FreeSpinsRemainingBetAmount")]
        public float FreeSpinsRemainingBetAmount { get; set; }

        [JsonDataMember(Name = "FreeSpinsRemainingTotalWinAmount")]
        public float FreeSpinsRemainingTotalWinAmount { get; set; }

        [JsonDataMember(Name = "JackpotsData")]
        public MachineJackpotDataJson[] JackpotsData { get; set; }

        [JsonDataMember(Name = "MissionData")]
        public MissionDataJson[] MissionData { get; set; }

        [JsonDataMember(Name = "EventItemState")]
        public int EventItemState { get; set; }

        /// <summary>
        /// Client-side: the machine's roller info from Resources/RollerInfos/&lt;MachineName&gt;_RollerInfo.
        /// </summary>
        [JsonDataMemberIgnore]
        public MachineRollerInfo Info
        {
            // JsonDataMemberIgnore keeps this out of serialization. Resources.Load runs on every
            // read with nothing cached, and it returns null when no asset has that path; for
            // example, MachineName "Disco" loads RollerInfos/Disco_RollerInfo.
            get { return Resources.Load<MachineRollerInfo>(string.Format("RollerInfos/{0}_RollerInfo", MachineName)); }
        }
    }
}
