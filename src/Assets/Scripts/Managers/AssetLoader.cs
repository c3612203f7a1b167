using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Opens the asset bundles: at start one per machine (the machines of Resources/RollerInfos),
    /// reporting progress to the loading bar; any other bundle when first asked for. Open bundles
    /// are kept for the whole run.
    /// </summary>
    public class AssetLoader : MonoBehaviour
    {
        private static AssetLoader _instance;
        private static readonly Dictionary<string, AssetBundle> Bundles = new Dictionary<string, AssetBundle>();

        public static AssetLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AssetLoader>();
                }
                if (_instance == null)
                {
                    // A scene object like the others: a reload of the scene makes a new one,
                    // whose Init reports the (already open) bundles to the new login flow.
                    _instance = new GameObject("AssetLoader").AddComponent<AssetLoader>();
                }
                return _instance;
            }
        }

        public bool IsInitiated { get; private set; }

        /// <summary>
        /// Bundle name of each loaded machine, keyed by the machine name in lower case.
        /// </summary>
        public Dictionary<string, string> LoadedMachines { get; } = new Dictionary<string, string>();

        public IEnumerator Init()
        {
            var messenger = Singleton<IMessenger, Messenger>.Default;
            messenger.Publish(new AssetStartedLoading());

            var machines = Resources.LoadAll<MachineRollerInfo>("RollerInfos");
            for (int i = 0; i < machines.Length; i++)
            {
                var bundleName = machines[i].Name.ToLower();
                if (GetBundle(bundleName) != null)
                {
                    LoadedMachines[bundleName] = bundleName;
                }
                else
                {
                    messenger.Publish(new AssetDownloadError { Error = string.Format("Asset bundle '{0}' could not be loaded", bundleName) });
                }
                messenger.Publish(new AssetLoadedPayload { CurrentIndex = i + 1, TotalAssetsCount = machines.Length });
                yield return null;
            }

            IsInitiated = true;
            messenger.Publish(new AssetBunblesFinishedLoadingPayload(false));
        }

        public static IEnumerator GetSpriteAsync(string bundleName, string assetName, Action<Sprite> callback)
        {
            var bundle = GetBundle(bundleName);
            yield return null;
            callback(bundle != null ? bundle.LoadAsset<Sprite>(assetName) : null);
        }

        public static IEnumerator InstantiateGameObjectAsync(string bundleName, string assetName, Action<GameObject> callback)
        {
            return InstantiateGameObjectAsync(bundleName, assetName, null, callback);
        }

        /// <summary>
        /// Hands a new copy of the prefab to the callback, or null when the bundle or the asset is
        /// missing.
        /// </summary>
        public static IEnumerator InstantiateGameObjectAsync(string bundleName, string assetName, Transform parent, Action<GameObject> callback)
        {
            var bundle = GetBundle(bundleName);
            yield return null;
            var prefab = bundle != null ? bundle.LoadAsset<GameObject>(assetName) : null;
            if (prefab == null)
            {
                callback(null);
            }
            else
            {
                callback(parent != null ? Instantiate(prefab, parent) : Instantiate(prefab));
            }
        }

        private static AssetBundle GetBundle(string bundleName)
        {
            AssetBundle bundle;
            if (!Bundles.TryGetValue(bundleName, out bundle) || bundle == null)
            {
                bundle = AssetBundle.LoadFromFile(bundleName);
                if (bundle != null)
                {
                    Bundles[bundleName] = bundle;
                }
            }
            return bundle;
        }
    }
}
