using System;
using System.IO;
using Assets.Scripts.JsonDataObjects;
using BRIRENEX.Common.Helpers;
using BRIRENEX.Common.Logger;
using BRIRENEX.Common.Logger.Messages;
using BRIRENEX.Common.Modularity;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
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

        private class Folders : ILocalFolders
        {
            public string LocalFolder { get; set; }
        }

        [Collection("Engine")]
        public class WithEngine
        {
            public WithEngine()
            {
                Engine.Reset();
            }

            [Fact]
            public void ErrorLoggerKeepsOnlyExceptionEntries()
            {
                string folder = Path.Combine(Path.GetTempPath(), "errorlogger-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                IocManager.Default.Register<ILocalFolders>(new Folders { LocalFolder = folder });

                var logger = new ErrorLogger();
                Debug.Log("plain line");
                Debug.LogWarning("a warning");
                Debug.LogError("an error");
                Debug.LogException(new InvalidOperationException("boom"));
                logger.LogMessage(new ErrorMessage("Purchase", "handled failure", true));

                string log = File.ReadAllText(logger.LogFilePath);
                Assert.StartsWith("[", log);
                Assert.Contains("\"Message\":\"InvalidOperationException: boom\"", log);
                Assert.Contains("\"ErrorType\":\"Exception\"", log);
                Assert.Contains("\"IsErrorHandled\":true", log);
                Assert.Contains("\"Message\":\"handled failure\"", log);
                Assert.DoesNotContain("plain line", log);
                Assert.DoesNotContain("a warning", log);
                Assert.DoesNotContain("an error", log);
                Assert.DoesNotContain("OperationType", log);
                Application.RegisterLogCallback(null);
                Directory.Delete(folder, true);
            }
        }
    }
}
