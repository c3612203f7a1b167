using Assets.Scripts.Events;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine's state is static: every test class that drives it joins this collection, which runs alone,
    // with the PlayerPrefs in a file of its own that is deleted afterwards.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection : ICollectionFixture<EngineCollection.PrefsFile>
    {
        public class PrefsFile : System.IDisposable
        {
            public PrefsFile()
            {
                PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            }

            public void Dispose()
            {
                System.IO.File.Delete(PlayerPrefs.FilePath);
            }
        }
    }

    [Collection("Engine")]
    public class EngineTests
    {
        public EngineTests()
        {
            Engine.Reset();
        }

        [Fact]
        public void UnityEventDispatcherRaisesActivationOnFocusGained()
        {
            var dispatcher = new GameObject("Events").AddComponent<UnityEventDispatcher>();
            int raised = 0;
            dispatcher.OnApplicationActivated += () => raised++;
            Engine.SendApplicationFocus(false);
            Assert.Equal(0, raised);
            Engine.SendApplicationFocus(true);
            Assert.Equal(1, raised);
        }
    }
}
