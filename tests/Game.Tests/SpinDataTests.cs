/*
 * Builds SpinData from fixed server replies and checks how the reels, line wins, totals, jackpot
 * and level-up come out of it, then checks the lookup of machine tiers by level. Every spin parses
 * the same machine reply. Its five strips of ten ordinals use 9 as wild and 10 as scatter, so each
 * expected cell can be read straight off the strips.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.JsonDataObjects;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A GetSlotMachineInfo reply and SpinSlot replies, parsed as ApiHandler parses them and turned
    // into SpinData by SpinResultGenerator.
    public class SpinDataTests
    {
        /// <summary>
        /// Symbol names come out as the machine name, an underscore and the ordinal, so strip
        /// ordinal 3 becomes Dreamland_3.
        /// </summary>
        const string MachineReply = @"{""ResultCode"":0,""MachineId"":1,""MachineName"":""Dreamland"",""MaxPaylines"":20,
            ""ReelSymbols"":{""0"":[1,2,3,4,5,6,7,8,9,10],""1"":[2,9,4,1,3,5,7,6,8,10],""2"":[3,1,9,2,4,6,5,8,7,10],
                           ""3"":[4,3,2,1,9,8,7,6,5,10],""4"":[5,4,3,2,1,10,9,8,7,6]},
            ""WildOrdinal"":9,""ScatterOrdinal"":10,""JackpotOrdinal"":11,
            ""PayLines"":[{""Ordinal"":1,""Coordinates"":[{""Column"":1,""Row"":1},{""Column"":2,""Row"":1}]}],
            ""JackpotsData"":[],""MissionData"":[],""EventItemState"":0}";

        /// <summary>
        /// Both replies are parsed again and a new generator is built on every call, so no
        /// generator carries over from one spin to the next.
        /// </summary>
        static SpinData Spin(string spinReply)
        {
            var machine = JsonMapper.Default.ToObject<MachineInfoJson>(MachineReply);
            var info = JsonMapper.Default.ToObject<SpinResultInfoJson>(spinReply);
            return new SpinResultGenerator(machine).CreateSpinResultFromJson(info, 0);
        }

        [Fact]
        public void WinningSpinGivesReelsLineWinsTotalJackpotAndLevelUp()
        {
            // Stop positions 0, 2 and 9 on reels 0 to 2 test the wrap at both ends of a ten-symbol
            // strip.
            var spin = Spin(@"{""ResultCode"":0,""ReelsPositions"":[0,2,9,5,2],
                ""LineWins"":[{""LineID"":1,""WinAmount"":50,""WinningSymbolsIndices"":[{""Reel"":0,""Row"":1},{""Reel"":1,""Row"":1}]},
                              {""LineID"":4,""WinAmount"":25.5,""WinningSymbolsIndices"":[{""Reel"":0,""Row"":2}]}],
                ""TotalWinAmount"":75.5,""CurrentBalance"":100030,""CurrentXP"":120,""IsBigWin"":true,""IsMegaWin"":false,
                ""GlobalJackpots"":[{""DisplayName"":""Mini"",""CurrentAmount"":5000,""WinData"":{""IsWinnerCurrentUser"":false}},
                                    {""DisplayName"":""Major"",""CurrentAmount"":250000,""WinData"":{""IsWinnerCurrentUser"":true}}],
                ""JackpotsData"":[],""MissionData"":[],""IsNewLevelReached"":true,""NewLevelName"":""2"",
                ""NewLevelReachedBonusAmount"":500,""NewLevelNextLevelRequiredXP"":2500,""GamesOpenedId"":[2]}");

            Assert.Equal(5, spin.Reels.Count);
            Assert.All(spin.Reels, r => Assert.Equal(6, r.Cells.Length));
            // One hidden cell above the stop position, wrapping to the strip's end.
            Assert.Equal(new[] { "Dreamland_10", "Dreamland_1", "Dreamland_2", "Dreamland_3", "Dreamland_4", "Dreamland_5" },
                spin.Reels[0].Cells.Select(c => c.SymbolName));
            Assert.True(spin.Reels[0].Cells[0].IsScatter);
            Assert.Equal(9, spin.Reels[0].Cells[0].ResultInPhysical);
            Assert.True(spin.Reels[1].Cells[0].IsWild); // strip 1 position 1 holds the wild ordinal 9
            // Reel 2 stops at 9, so its cells run 8 and 9 and then wrap to 0 through 3. Cell 2
            // sits at physical 0, which holds ordinal 3 on strip 2.
            Assert.Equal(new[] { 8, 9, 0, 1, 2, 3 }, spin.Reels[2].Cells.Select(c => c.ResultInPhysical));
            Assert.Equal("Dreamland_3", spin.Reels[2].Cells[2].SymbolName);

            Assert.Equal(new[] { 1, 4 }, spin.WinningLinesJson.Select(l => l.LineID));
            Assert.Equal(1, spin.WinningLinesJson[0].WinningSymbolsIndices[1].Reel);
            Assert.Equal(75.5f, spin.LineWinsTotal);
            // TotalWinAmount 75.5 ends up as 75, so the fraction is dropped rather than rounded
            // up, while LineWinsTotal keeps the full 50 + 25.5.
            Assert.Equal(75L, spin.TotalWon);
            Assert.True(spin.IsBigWin);
            Assert.False(spin.IsMegaWin);

            // The name and amount come from the jackpot whose WinData marks the current user as
            // the winner, so Mini is passed over.
            Assert.Equal("Major", spin.JackpotWinName);
            Assert.Equal(250000d, spin.JackpotWinAmount);
            Assert.False(spin.IsJackpotWheelGame);

            Assert.True(spin.isLevelUp);
            Assert.Equal("2", spin.NewLevelName);
            Assert.Equal(500f, spin.NewLevelBonus);
            // 100030 from CurrentBalance plus 500 from NewLevelReachedBonusAmount.
            Assert.Equal(100530d, spin.TrueBalance); // the level-up bonus is added to the balance
            Assert.Equal(new long[] { 2 }, spin.GamesOpenedId);
        }

        [Fact]
        public void RollerInfosGiveEachMachineTheLevelsThatOpenItsTiers()
        {
            Engine.Reset();
            new GameObject("MachineTiersController").AddComponent<MachineTiersController>();
            MachineTiersController.AddMachineTierInfo(1, "Dreamland");
            MachineTiersController.AddMachineTierInfo(2, "Disco");

            // Each level query returns exactly one entry, so it lists only the tiers that open at
            // that level: machine 1's High tier is not listed again at level 12.
            var atFive = Assert.Single(MachineTiersController.GetOpenMachineTiersByLevel(5));
            Assert.Equal(1L, atFive.MachineId);
            Assert.Equal(MachineTierInfo.MachineTiers.High, atFive.Tier);
            var atTwelve = Assert.Single(MachineTiersController.GetOpenMachineTiersByLevel(12));
            Assert.Equal(2L, atTwelve.MachineId);
            Assert.Equal(MachineTierInfo.MachineTiers.Best, atTwelve.Tier);
        }
    }
}
