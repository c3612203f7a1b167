using Assets.Scripts.JsonDataObjects;
using BRIRENEX.Common.Serialization.Json;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void JsonReplyFillsDataClassesByTheirMemberNames()
        {
            var symbol = JsonMapper.Default.ToObject<SymbolJson>(
                "{\"name\":\"Wild\",\"nameIndex\":3,\"isWild\":true,\"replacements\":[\"A\",\"B\"],\"SymbolName\":\"ignored\"}");
            Assert.Equal("Wild", symbol.SymbolName);
            Assert.Equal(3, symbol.NameIndex);
            Assert.True(symbol.IsWild);
            Assert.Equal(new[] { "A", "B" }, symbol.Replacements);
            Assert.Equal(0, symbol.Weight);

            var reels = JsonMapper.Default.ToObject<ReelSymbolsJson>("{\"0\":[1,2],\"4\":[9],\"ReelSymbol\":[\"x\"]}");
            Assert.Equal(new[] { 1, 2 }, reels.Reel0);
            Assert.Equal(new[] { 9 }, reels.Reel4);
            Assert.Null(reels.ReelSymbol);

            // A class marked with the cyreno attributes, read by the BRIRENEX mapper as ApiHandler does.
            var bonus = JsonMapper.Default.ToObject<ProcessDailyBonusJson>("{\"AmountWon\":250.5,\"Balance\":1000}");
            Assert.Equal(250.5, bonus.AmountWon);
            Assert.Equal(1000, bonus.Balance);

            string json = JsonMapper.Default.ToJson(symbol);
            Assert.Contains("\"name\":\"Wild\"", json);
            Assert.Equal("Wild", JsonMapper.Default.ToObject<SymbolJson>(json).SymbolName);
        }
    }
}
