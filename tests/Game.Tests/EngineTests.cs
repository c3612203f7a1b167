using System.Collections;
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

        private static IEnumerator Countdown(int[] steps)
        {
            steps[0] = 1;
            yield return new WaitForSeconds(0.5f);
            steps[0] = 2;
            yield return new WaitForSeconds(1f);
            steps[0] = 3;
        }

        [Fact]
        public void CoroutineHelperRunsCoroutinesOnTheSceneObjectUntilItIsDestroyed()
        {
            var hidden = new GameObject("CoroutineHelper");
            hidden.AddComponent<CoroutineHelper>();
            hidden.SetActive(false);
            var host = new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>();
            Assert.Same(host, CoroutineHelper.Instance);

            var steps = new int[1];
            CoroutineHelper.Instance.StartCoroutine(Countdown(steps));
            Assert.Equal(1, steps[0]);
            Engine.Run(0.4f);
            Assert.Equal(1, steps[0]);
            Engine.Run(0.2f);
            Assert.Equal(2, steps[0]);

            Object.Destroy(host.gameObject);
            Assert.Same(host, CoroutineHelper.Instance);
            Engine.Run(2f);
            Assert.Equal(2, steps[0]);

            // The cached instance is gone, so the next active helper is found.
            hidden.SetActive(true);
            Assert.Same(hidden.GetComponent<CoroutineHelper>(), CoroutineHelper.Instance);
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
