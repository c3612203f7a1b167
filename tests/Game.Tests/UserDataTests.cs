using System.IO;
using Assets.Scripts.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The saved protobuf user, through the first commit's UserDataManager: written on one start,
    // read back on the next from the PlayerPrefs file.
    [Collection("Engine")]
    public class UserDataTests
    {
        static UserDataManager Start()
        {
            // A new start reads the PlayerPrefs file again.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            var manager = new UserDataManager();
            manager.Load();
            return manager;
        }

        [Fact]
        public void FirstStartMakesAGuestThatTheNextStartReadsBackWithItsUnsyncedChanges()
        {
            string shared = PlayerPrefs.FilePath;
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var first = Start();
                var user = first.UserProto;
                Assert.False(string.IsNullOrEmpty(user.Uid));
                Assert.Equal(user.Uid, user.GuestId);
                Assert.False(first.IsDirty);
                // No level thresholds stored yet: a new user with no XP is at level 1.
                Assert.Equal(1, first.User.Level);

                first.Clean();
                user.Xp = 1500;
                var statistics = user.Statistics.ToBuilder();
                statistics.LifeTimePurchaseCount += 1;
                user.Statistics = statistics.Build();
                first.Save();
                PlayerPrefs.Save();

                var next = Start();
                Assert.Equal(first.UserProto.Build(), next.UserProto.Build());
                Assert.Equal(1500, next.UserProto.Xp);
                Assert.Equal(1, next.UserProto.Statistics.LifeTimePurchaseCount);
                Assert.True(next.IsDirty);
            }
            finally
            {
                File.Delete(PlayerPrefs.FilePath);
                PlayerPrefs.FilePath = shared;
            }
        }
    }
}
