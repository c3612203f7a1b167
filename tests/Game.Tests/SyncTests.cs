using System;
using System.Net.Http;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using ProtocolBuffers.Data;
using Xunit;

namespace Game.Tests
{
    public class SyncTests : SceneTests
    {
        // J38: ADMIN in a machine starts the 3 s sync with the server's legacy API; ADMIN again stops it.
        [Fact]
        public void AdminSyncStoresTheUserThenTakesTheServersNewerOneUntilAdminAgain()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            OpenMachine("Dreamland");
            var users = GenericSingleton<UserDataManager>.Instance;
            var sync = GenericSingleton<SyncManager>.Instance;

            // The server has no record of a new user: the first sync sends an update, which it stores.
            Click("ADMIN");
            RunUntil(() => users.UserProto.SyncNumber == 1 && !sync.IsSyncPending && !users.IsDirty);

            // Another device stores a newer record: the clean local user takes it at the next sync.
            var newer = users.UserProto.Build().ToBuilder();
            newer.SyncNumber = 5;
            newer.Credits = 777;
            Action store = () => new HttpClient().PostAsync(Server + "/VegasSlots/UserMsg", new ByteArrayContent(UserMessage.CreateBuilder()
                .SetCmd(Command.CreateBuilder().SetType(Enums.Types.CommandType.UPDATE).SetUid(newer.Uid).Build()).SetUser(newer).Build().ToByteArray())).Wait();
            store();
            RunUntil(() => users.UserProto.SyncNumber == 5);
            Assert.Equal(777, users.UserProto.Credits);
            Assert.False(users.IsDirty);

            Click("ADMIN");
            newer.SyncNumber = 6;
            store();
            Wait(4);
            Assert.Equal(5, users.UserProto.SyncNumber);
        }
    }
}
