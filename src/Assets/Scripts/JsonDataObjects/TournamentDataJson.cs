/*
 * Holds tournament settings read from JSON, where the JsonDataMember attributes map each property
 * to a camel-case key. It also converts the settings to and from the TournamentData protocol
 * buffer message. ToProtoTournamentData copies the scalars through builder setters and appends
 * each array element before Build. FromProtoTournamentData copies everything back and stores each
 * array sorted ascending. ToString produces a multi-line dump for logs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ProtocolBuffers.Data;
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class TournamentDataJson
    {
        /// <summary>
        /// Empty constructor: all four arrays start null until JSON or FromProtoTournamentData
        /// fills them, so ToString and ToProtoTournamentData need them set first.
        /// </summary>
        public TournamentDataJson()
        {

        }

        [JsonDataMember(Name = "tournamentDuration")]
        public int TournamentDuration { get; set; }
        [JsonDataMember(Name = "tournamentInterval")]
        public int TournamentInterval { get; set; }
        /// <summary>
        /// Win amounts are doubles while the other arrays hold ints; after FromProtoTournamentData
        /// every array is in ascending order.
        /// </summary>
        [JsonDataMember(Name = "tournamentWins")]
        public double[] TournamentWins { get; set; }
        [JsonDataMember(Name = "tournamentInitialBotsMin")]
        public int TournamentInitialBotsMin { get; set; }
        [JsonDataMember(Name = "tournamentInitialBotsMax")]
        public int TournamentInitialBotsMax { get; set; }
        [JsonDataMember(Name = "tournamentAddedBotsMin")]
        public int TournamentAddedBotsMin { get; set; }
        [JsonDataMember(Name = "tournamentAddedBotsMax")]
        public int TournamentAddedBotsMax { get; set; }
        [JsonDataMember(Name = "tournamentAddedBotsChance")]
        public double TournamentAddedBotsChance { get; set; }
        [JsonDataMember(Name = "tournamentBotsBalance")]
        public int[] TournamentBotsBalance { get; set; }
        [JsonDataMember(Name = "tournamentBotsThreshold")]
        public int TournamentBotsThreshold { get; set; }
        [JsonDataMember(Name = "tournamentMinBet")]
        public int[] TournamentMinBet { get; set; }
        [JsonDataMember(Name = "tournamentPrizepoolContribution")]
        public int[] TournamentPrizepoolContribution { get; set; }
        [JsonDataMember(Name = "tournamentLargestMinSpinInterval")]
        public int TournamentLargestMinSpinInterval { get; set; }
        [JsonDataMember(Name = "tournamentMaxSpinInterval")]
        public int TournamentMaxSpinInterval { get; set; }

        /// <summary>
        /// Prints scalars one per line as key and value, then two arrays in brackets. Every element
        /// is followed by ", ", so a TournamentWins of [1, 2] prints as "TournamentWins [1, 2, ]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("tournamentDuration " + TournamentDuration);
            stringBuilder.AppendLine("tournamentInterval " + TournamentInterval);
            stringBuilder.AppendLine("tournamentInitialBotsMin " + TournamentInitialBotsMin);
            stringBuilder.AppendLine("tournamentInitialBotsMax " + TournamentInitialBotsMax);
            stringBuilder.AppendLine("tournamentAddedBotsMin " + TournamentAddedBotsMin);
            stringBuilder.AppendLine("tournamentAddedBotsMax " + TournamentAddedBotsMax);
            stringBuilder.AppendLine("tournamentAddedBotsChance " + TournamentAddedBotsChance);
            stringBuilder.AppendLine("tournamentLargestMinSpinInterval " + TournamentLargestMinSpinInterval);
            stringBuilder.AppendLine("tournamentMaxSpinInterval " + TournamentMaxSpinInterval);
            stringBuilder.Append("TournamentWins [");
            foreach (var twin in TournamentWins)
            {
                stringBuilder.Append(twin + ", ");
            }
            stringBuilder.AppendLine("]");

            stringBuilder.Append("TournamentBotsBalance [");
            foreach (var balance in TournamentBotsBalance)
            {
                stringBuilder.Append(balance + ", ");
            }
            stringBuilder.AppendLine("]");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the proto message. Scalars go through setters and arrays are appended element by
        /// element in their current order, so all four arrays must be non-null here.
        /// </summary>
        public TournamentData ToProtoTournamentData()
        {
            var tournamentDataProto = TournamentData.CreateBuilder();
            tournamentDataProto.SetTournamentDuration(TournamentDuration);
            tournamentDataProto.SetTournamentInterval(TournamentInterval);
            tournamentDataProto.SetTournamentInitialBotsMin(TournamentInitialBotsMin);
            tournamentDataProto.SetTournamentInitialBotsMax(TournamentInitialBotsMax);
            tournamentDataProto.SetTournamentAddedBotsMin(TournamentAddedBotsMin);
            tournamentDataProto.SetTournamentAddedBotsMax(TournamentAddedBotsMax);
            tournamentDataProto.SetTournamentAddedBotsChance(TournamentAddedBotsChance);
            tournamentDataProto.SetTournamentBotsThreshold(TournamentBotsThreshold);
            tournamentDataProto.SetTournamentLargestMinSpinInterval(TournamentLargestMinSpinInterval);
            tournamentDataProto.SetTournamentMaxSpinInterval(TournamentMaxSpinInterval);
            // Repeated fields keep insertion order, so the message lists match this object's
            // arrays exactly; only the reverse conversion sorts.
            foreach (var tournamentWinAmount in TournamentWins)
            {
                tournamentDataProto.AddTournamentWin(tournamentWinAmount);
            }

            foreach (var botsBalance in TournamentBotsBalance)
            {
                tournamentDataProto.AddTournamentBotsBalance(botsBalance);
            }

            foreach (var betTreshold in TournamentMinBet)
            {
                tournamentDataProto.AddTournamentMinBet(betTreshold);
            }

            foreach (var contribution in TournamentPrizepoolContribution)
            {
                tournamentDataProto.AddTournamentPrizepoolContribution(contribution);
            }

            return tournamentDataProto.Build();
        }

        /// <summary>
        /// Overwrites every property from the message. Each repeated field is copied into a new
        /// list and sorted ascending before being stored, so the message's element order is not
        /// kept: wins of [5, 1, 3] become [1, 3, 5]. An empty repeated field yields an empty array,
        /// not null.
        /// </summary>
        public void FromProtoTournamentData(TournamentData tournamentData)
        {
            TournamentDuration = tournamentData.TournamentDuration;
            TournamentInterval = tournamentData.TournamentInterval;
            TournamentInitialBotsMin = tournamentData.TournamentInitialBotsMin;
            TournamentInitialBotsMax = tournamentData.TournamentInitialBotsMax;
            TournamentAddedBotsMin = tournamentData.TournamentAddedBotsMin;
            TournamentAddedBotsMax = tournamentData.TournamentAddedBotsMax;
            TournamentAddedBotsChance = tournamentData.TournamentAddedBotsChance;
            TournamentBotsThreshold = tournamentData.TournamentBotsThreshold;
            TournamentLargestMinSpinInterval = tournamentData.TournamentLargestMinSpinInterval;
            TournamentMaxSpinInterval = tournamentData.TournamentMaxSpinInterval;

            List<double> tournamentWinList = new List<double>();
            foreach (var tournamentWinAmount in tournamentData.TournamentWinList)
            {
                tournamentWinList.Add(tournamentWinAmount);
            }
            tournamentWinList.Sort();

            List<int> tournamentBotsBalanceList = new List<int>();
            foreach (var tournamentBotsBalance in tournamentData.TournamentBotsBalanceList)
            {
                tournamentBotsBalanceList.Add(tournamentBotsBalance);
            }
            tournamentBotsBalanceList.Sort();

            List<int> tournamentMinBetList = new List<int>();
            foreach (var tournamentMinBet in tournamentData.TournamentMinBetList)
            {
                tournamentMinBetList.Add(tournamentMinBet);
            }
            tournamentMinBetList.Sort();

            List<int> tournamentPrizepoolContributionList = new List<int>();
            foreach (var tournamentPrizepoolContribution in tournamentData.TournamentPrizepoolContributionList)
            {
                tournamentPrizepoolContributionList.Add(tournamentPrizepoolContribution);
            }
            tournamentPrizepoolContributionList.Sort();

            // The arrays are assigned only after all four lists are built and sorted.
            TournamentWins = tournamentWinList.ToArray();
            TournamentBotsBalance = tournamentBotsBalanceList.ToArray();
            TournamentMinBet = tournamentMinBetList.ToArray();
            TournamentPrizepoolContribution = tournamentPrizepoolContributionList.ToArray();
        }
    }
}
