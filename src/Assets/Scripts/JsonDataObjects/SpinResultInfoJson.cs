/*
 * Models a spin reply and the small types it uses. SpinResultInfoJson holds reel positions, line
 * wins, per-reel build-up, balance, XP, level-up details, jackpots, missions and wheel results,
 * all read by the BRIRENEX serializer from the named keys. WheelData turns a ScatterWinJson into a
 * list of AvailableElements through InitWithScatterWinData. StrengthTestData uses the cyreno
 * attributes and is shared with the timer-bonus reply. MachineJackpotsDataUpdatePayload has no
 * serializer attributes; it only pairs jackpot data with Unity transforms for code inside the
 * game.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class SpinResultInfoJson
    {
        public SpinResultInfoJson() { }

        /// <summary>
        /// One wheel slot: a float value and a type kept as a string. InitWithScatterWinData fills
        /// Type from AvailableTypes.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataContract]
        public class AvailableElements
        {
            public AvailableElements()
            {

            }

            [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Value")]
            public float Value { get; set; }

            [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Type")]
            public string Type { get; set; }
        }

        /// <summary>
        /// Wheel results given directly as WheelData. WheelOfFortuneResponse and
        /// WheelOfFortuneResponseList carry the ScatterWinJson form instead.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "WheelData")]
        public WheelData[] WheelData { get; set; }

        /// <summary>
        /// Int array of reel positions from the reply.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ReelsPositions")]
        public int[] ReelsPositions { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "LineWins")]
        public LineWinJson[] LineWins { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ReelsBuildupData")]
        public ReelBuildUpJson[] ReelsBuildupData { get; set; }

        /// <summary>
        /// Stored as a float, while CurrentBalance below is a double.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "TotalWinAmount")]
        public float TotalWinAmount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsBonusRoundWon")]
        public bool IsBonusRoundWon { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "FreeSpinsWon")]
        public int FreeSpinsWon { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CurrentBalance")]
        public double CurrentBalance { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CurrentXP")]
        public float CurrentXP { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CurrentPersonalJackpotAmount")]
        public float CurrentPersonalJackpotAmount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsBigWin")]
        public bool IsBigWin { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsMegaWin")]
        public bool IsMegaWin { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Is5InRow")]
        public bool Is5InRow { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Is4InRow")]
        public bool Is4InRow { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsNewLevelReached")]
        public bool IsNewLevelReached { get; set; }

        /// <summary>
        /// Float multiplier; the win method beside it is an int code.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "BonusGameMultiplier")]
        public float BonusGameMultiplier { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "BonusGameWinMethod")]
        public int BonusGameWinMethod { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "GlobalJackpots")]
        public GlobalJackpotDataJson[] GlobalJackpots { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "JackpotsData")]
        public MachineJackpotDataJson[] JackpotsData { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultSubCode")]
        public int ResultSubCode { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ScatterSymbolLocations")]
        public CoordinateJson[] ScatterSymbolLocations { get; set; }

        /// <summary>
        /// Single wheel result; the List property below holds several in the same shape.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "WheelOfFortuneResponse")]
        public ScatterWinJson WheelOfFortuneResponse { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "WheelOfFortuneResponseList")]
        public ScatterWinJson[] WheelOfFortuneResponseList { get; set; }

        /// <summary>
        /// Keyed by string, so numeric reel keys come through as their text.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "NextSpinReelSetSymbols")]
        public Dictionary<string, int[]> NextSpinReelSetSymbols { get; set; }

        /// <summary>
        /// Only the three new-level fields set DefaultValue and FallbackValue: 0 for the numbers
        /// and an empty string for NewLevelName.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "NewLevelNextLevelRequiredXP", DefaultValue = 0, FallbackValue = 0)]
        public double NewLevelNextLevelRequiredXP { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "NewLevelReachedBonusAmount", DefaultValue = 0, FallbackValue = 0)]
        public float NewLevelReachedBonusAmount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "NewLevelName", DefaultValue = "", FallbackValue = "")]
        public string NewLevelName { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "MissionData")]
        public MissionDataJson[] MissionData { get; set; }

        /// <summary>
        /// Kept as a raw int state code.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "EventItemState")]
        public int EventItemState { get; set; }


        /// <summary>
        /// StrengthTestData is marked with the cyreno attributes, not the BRIRENEX ones this class
        /// uses.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "LevelUpPrizeResponse")]
        public StrengthTestData LevelUpPrizeResponse { get; set; }

        /// <summary>
        /// List of long ids instead of an array, unlike most fields here.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "GamesOpenedId")]
        public List<long> GamesOpenedId { get; set; }



    }

    /// <summary>
    /// Plain holder for passing jackpot data together with optional scene transforms. It carries no
    /// serializer attributes, and its fields are public rather than properties.
    /// </summary>
    public class MachineJackpotsDataUpdatePayload
    {
        public MachineJackpotDataJson[] machineJackpotData;
        public List<UnityEngine.Transform> jackpotCells;

        /// <summary>
        /// jackpotCells defaults to null when omitted. Both arguments are stored as given, without
        /// copying.
        /// </summary>
        public MachineJackpotsDataUpdatePayload(MachineJackpotDataJson[] data, List<UnityEngine.Transform> jackpotCells = null)
        {
            this.machineJackpotData = data;
            this.jackpotCells = jackpotCells;
        }
    }

    /// <summary>
    /// Wheel in display form: an id, the selectable elements and the index of the chosen one.
    /// </summary>
    public class WheelData
    {
        public WheelData() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Id")]
        public int Id { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "AvailableElements")]
        public SpinResultInfoJson.AvailableElements[] AvailableElements { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "SelectedIndex")]
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Copies Id and SelectedIndex and builds one element per available value; BetMultiplier
        /// and WheelPrize are not copied. data, AvailableValues and AvailableTypes must be
        /// non-null, and AvailableTypes must be at least as long as AvailableValues, or this
        /// throws. Example: values [10, 20, 50] with types [1, 3, 1] give elements (10,"0"),
        /// (20,"6"), (50,"0").
        /// </summary>
        public static WheelData InitWithScatterWinData(ScatterWinJson data)
        {
            var wheelData = new WheelData();
            wheelData.Id = data.Id;
            wheelData.SelectedIndex = data.SelectedIndex;

            // Sized from AvailableValues, so an empty array gives a wheel with no elements.
            wheelData.AvailableElements = new SpinResultInfoJson.AvailableElements[data.AvailableValues.Length];
            for(var i =0; i < data.AvailableValues.Length; i++)
            {
                wheelData.AvailableElements[i] = new SpinResultInfoJson.AvailableElements();
                wheelData.AvailableElements[i].Value = data.AvailableValues[i];
                // Type code 1 becomes "0" and every other code becomes "6".
                wheelData.AvailableElements[i].Type = data.AvailableTypes[i] == 1 ? "0" : "6";
            }

            return wheelData;
        }

    }

    /// <summary>
    /// Holds two float arrays, AvailableValues and StrikeValues, read through the cyreno
    /// attributes.
    /// </summary>
    [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataContract]
    public class StrengthTestData
    {
        public StrengthTestData()
        {

        }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "AvailableValues")]
        public float[] AvailableValues { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "StrikeValues")]
        public float[] StrikeValues { get; set; }
    }
}
