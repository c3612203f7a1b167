/*
 * Messages for the game-settings exchange. A GameMessage carries a Command and a time string, and
 * the GameServerMessageResponse holds a success flag and a GameData with bonus, version,
 * tournament and progression settings. They follow the same GeneratedMessageLite pattern as the
 * messages in CommonProto: Get and GetList read fields, and builders set them by property name.
 * The TournamentData and MachineData builders add one element to a list per Add call, in call
 * order.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace ProtocolBuffers.Data
{
    /// <summary>
    /// A request of the game server for the game's settings.
    /// </summary>
    public sealed class GameMessage : GeneratedMessageLite<GameMessage, GameMessage.Builder>
    {
        /// <summary>
        /// Time is a string, so its format is whatever the sender puts in; nothing here parses it.
        /// </summary>
        [Field(1)] public string Time { get { return Get<string>(); } }
        /// <summary>
        /// Cmd nests a whole Command message, including its Uid, Sid and client version.
        /// </summary>
        [Field(2)] public Command Cmd { get { return Get<Command>(); } }

        public sealed class Builder : GeneratedBuilderLite<GameMessage, Builder>
        {
            /// <summary>
            /// SetCmd takes a finished Command, so the Command must be built first.
            /// </summary>
            public Builder SetTime(string value) { return SetField("Time", value); }
            public Builder SetCmd(Command value) { return SetField("Cmd", value); }
        }
    }

    /// <summary>
    /// The game server's reply to a GameMessage.
    /// </summary>
    public sealed class GameServerMessageResponse : GeneratedMessageLite<GameServerMessageResponse, GameServerMessageResponse.Builder>
    {
        [Field(1)] public bool Success { get { return Get<bool>(); } }
        [Field(2)] public GameData Game { get { return Get<GameData>(); } }

        public sealed class Builder : GeneratedBuilderLite<GameServerMessageResponse, Builder>
        {
        }
    }

    /// <summary>
    /// The game's settings: bonuses, the client versions required, tournaments and level
    /// progression.
    /// </summary>
    public sealed class GameData : GeneratedMessageLite<GameData, GameData.Builder>
    {
        [Field(1)] public BonusData Bonus { get { return Get<BonusData>(); } }
        /// <summary>
        /// MinVersion and RecommendedUpdatedMinVersion are plain strings, with no comparison logic
        /// here.
        /// </summary>
        [Field(2)] public string MinVersion { get { return Get<string>(); } }
        [Field(3)] public string RecommendedUpdatedMinVersion { get { return Get<string>(); } }
        [Field(4)] public TournamentData Tournament { get { return Get<TournamentData>(); } }
        /// <summary>
        /// ProgressionList is a repeated field read through GetList, unlike the single-value Get
        /// fields.
        /// </summary>
        [Field(5)] public IList<ProgressionData> ProgressionList { get { return GetList<ProgressionData>(); } }

        public sealed class Builder : GeneratedBuilderLite<GameData, Builder>
        {
        }
    }

    /// <summary>
    /// Bonus amounts; HourlyBonusInterval is in hours.
    /// </summary>
    public sealed class BonusData : GeneratedMessageLite<BonusData, BonusData.Builder>
    {
        /// <summary>
        /// BonusData is read-only in this code: its builder adds no setters.
        /// </summary>
        [Field(1)] public int HourlyBonusAmount { get { return Get<int>(); } }
        [Field(2)] public int HourlyBonusInterval { get { return Get<int>(); } }
        [Field(3)] public int FacebookConnectBonus { get { return Get<int>(); } }

        public sealed class Builder : GeneratedBuilderLite<BonusData, Builder>
        {
        }
    }

    /// <summary>
    /// The XP and bonus formula from Level up: XP needed = (level + LevelupXPAddition) ×
    /// LevelupXPMultiplier, level-up bonus = (level + LevelBonusAddition) × LevelBonusMultiplier.
    /// </summary>
    public sealed class ProgressionData : GeneratedMessageLite<ProgressionData, ProgressionData.Builder>
    {
        [Field(1)] public int Level { get { return Get<int>(); } }
        [Field(2)] public int LevelupXPAddition { get { return Get<int>(); } }
        [Field(3)] public int LevelupXPMultiplier { get { return Get<int>(); } }
        [Field(4)] public int LevelBonusAddition { get { return Get<int>(); } }
        [Field(5)] public int LevelBonusMultiplier { get { return Get<int>(); } }

        public sealed class Builder : GeneratedBuilderLite<ProgressionData, Builder>
        {
        }
    }

    /// <summary>
    /// Tournament settings: timing, bots, minimum bets, prize pool and the win multipliers by place.
    /// </summary>
    public sealed class TournamentData : GeneratedMessageLite<TournamentData, TournamentData.Builder>
    {
        /// <summary>
        /// TournamentDuration and TournamentInterval are plain ints; this type does not fix their
        /// unit.
        /// </summary>
        [Field(1)] public int TournamentDuration { get { return Get<int>(); } }
        [Field(2)] public int TournamentInterval { get { return Get<int>(); } }
        /// <summary>
        /// Bot counts come as min and max pairs, one pair for the initial bots and one for bots
        /// added later, with TournamentAddedBotsChance as a double beside them.
        /// </summary>
        [Field(3)] public int TournamentInitialBotsMin { get { return Get<int>(); } }
        [Field(4)] public int TournamentInitialBotsMax { get { return Get<int>(); } }
        [Field(5)] public int TournamentAddedBotsMin { get { return Get<int>(); } }
        [Field(6)] public int TournamentAddedBotsMax { get { return Get<int>(); } }
        [Field(7)] public double TournamentAddedBotsChance { get { return Get<double>(); } }
        [Field(8)] public int TournamentBotsThreshold { get { return Get<int>(); } }
        [Field(9)] public int TournamentLargestMinSpinInterval { get { return Get<int>(); } }
        [Field(10)] public int TournamentMaxSpinInterval { get { return Get<int>(); } }
        /// <summary>
        /// The four repeated fields are lists read through GetList and filled one element per Add
        /// call in the builder.
        /// </summary>
        [Field(11)] public IList<double> TournamentWinList { get { return GetList<double>(); } }
        /// <summary>
        /// The bots-balance, min-bet and prize-pool lists are int lists, and nothing here ties
        /// their lengths to TournamentWinList.
        /// </summary>
        [Field(12)] public IList<int> TournamentBotsBalanceList { get { return GetList<int>(); } }
        [Field(13)] public IList<int> TournamentMinBetList { get { return GetList<int>(); } }
        [Field(14)] public IList<int> TournamentPrizepoolContributionList { get { return GetList<int>(); } }

        /// <summary>
        /// Derived, not sent: it counts TournamentWinList, so five win entries give 5.
        /// </summary>
        public int TournamentWinCount { get { return TournamentWinList.Count; } }

        public sealed class Builder : GeneratedBuilderLite<TournamentData, Builder>
        {
            /// <summary>
            /// This builder can set every field, so a TournamentData can be built in code by
            /// chaining setters and Add calls.
            /// </summary>
            public Builder SetTournamentDuration(int value) { return SetField("TournamentDuration", value); }
            public Builder SetTournamentInterval(int value) { return SetField("TournamentInterval", value); }
            public Builder SetTournamentInitialBotsMin(int value) { return SetField("TournamentInitialBotsMin", value); }
            public Builder SetTournamentInitialBotsMax(int value) { return SetField("TournamentInitialBotsMax", value); }
            public Builder SetTournamentAddedBotsMin(int value) { return SetField("TournamentAddedBotsMin", value); }
            public Builder SetTournamentAddedBotsMax(int value) { return SetField("TournamentAddedBotsMax", value); }
            public Builder SetTournamentAddedBotsChance(double value) { return SetField("TournamentAddedBotsChance", value); }
            public Builder SetTournamentBotsThreshold(int value) { return SetField("TournamentBotsThreshold", value); }
            public Builder SetTournamentLargestMinSpinInterval(int value) { return SetField("TournamentLargestMinSpinInterval", value); }
            public Builder SetTournamentMaxSpinInterval(int value) { return SetField("TournamentMaxSpinInterval", value); }
            /// <summary>
            /// Each Add call appends one value: AddTournamentWin(0.5) followed by
            /// AddTournamentWin(0.25) gives TournamentWinList [0.5, 0.25] and TournamentWinCount 2.
            /// </summary>
            public Builder AddTournamentWin(double value) { return AddField("TournamentWinList", value); }
            public Builder AddTournamentBotsBalance(int value) { return AddField("TournamentBotsBalanceList", value); }
            public Builder AddTournamentMinBet(int value) { return AddField("TournamentMinBetList", value); }
            public Builder AddTournamentPrizepoolContribution(int value) { return AddField("TournamentPrizepoolContributionList", value); }
        }
    }

    /// <summary>
    /// A slot machine's setup: id, name, look, credit value and its multipliers.
    /// </summary>
    public sealed class MachineData : GeneratedMessageLite<MachineData, MachineData.Builder>
    {
        [Field(1)] public int Id { get { return Get<int>(); } }
        [Field(2)] public string Name { get { return Get<string>(); } }
        [Field(3)] public string Background { get { return Get<string>(); } }
        [Field(4)] public string Color { get { return Get<string>(); } }
        /// <summary>
        /// CreditValue and each multiplier are ints, and nothing here combines them.
        /// </summary>
        [Field(5)] public int CreditValue { get { return Get<int>(); } }
        /// <summary>
        /// CreditMultipliersList is repeated; AddCreditMultipliers appends one multiplier per call,
        /// keeping call order.
        /// </summary>
        [Field(6)] public IList<int> CreditMultipliersList { get { return GetList<int>(); } }

        public sealed class Builder : GeneratedBuilderLite<MachineData, Builder>
        {
            /// <summary>
            /// For example,
            /// SetId(3).SetCreditValue(100).AddCreditMultipliers(1).AddCreditMultipliers(5) builds
            /// a machine with CreditMultipliersList [1, 5].
            /// </summary>
            public Builder SetId(int value) { return SetField("Id", value); }
            public Builder SetName(string value) { return SetField("Name", value); }
            public Builder SetBackground(string value) { return SetField("Background", value); }
            public Builder SetColor(string value) { return SetField("Color", value); }
            public Builder SetCreditValue(int value) { return SetField("CreditValue", value); }
            public Builder AddCreditMultipliers(int value) { return AddField("CreditMultipliersList", value); }
        }
    }

    /// <summary>
    /// The special actions a symbol can carry.
    /// </summary>
    public sealed class SpecialActionObject
    {
        /// <summary>
        /// Holds only nested enums; the outer class has no fields.
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// Each enum defines only its zero member, which is also the enum's C# default.
            /// </summary>
            public enum NudgeDirection
            {
                NONE = 0
            }

            public enum OtherAction
            {
                NO_ACTION = 0
            }
        }
    }
}
