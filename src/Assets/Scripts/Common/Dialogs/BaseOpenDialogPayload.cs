using System;
using RSG;

namespace Assets.Scripts.Common.Dialogs
{
    public abstract class BaseOpenDialogPayload {
        public bool useCutomBundle;
        public string assetBundleName;
        public string assetName;
        /// <summary>
        /// Without a custom bundle, the manager loads the lower-cased prefab name as bundle and the
        /// prefab name as asset.
        /// </summary>
        protected BaseOpenDialogPayload(string dialogPrefabName, DialogPriority priority, bool isForceQueue = false, bool isDestroyable = true, bool blockRaycast = true, bool useCustomeBundle = false,string assetBundleName = "", string assetName = "") {
            IsForceQueue = isForceQueue;
            DialogPrefabName = dialogPrefabName;
            Priority = priority;
            IsDestroyable = isDestroyable;
            BlockRaycast = blockRaycast;
            // The resolve callback is stored in PromiseResolver; calling it completes
            // CompletionPromise. The reject callback is unused, so this promise only resolves.
            CompletionPromise = new Promise<object>((resolve, reject) => { PromiseResolver = resolve; });

            useCutomBundle = useCustomeBundle;
            this.assetBundleName = assetBundleName;
            this.assetName = assetName;
        }

        // A flag to signal if a dialog should be queued if another dialog of the same type is present in the queue, or if current dialog is the same type
        public bool IsForceQueue { get; private set; }

        // To identify dialog based on name
        public string DialogPrefabName { get; private set; }

        public DialogPriority Priority { get; private set; }

        public bool IsDestroyable { get; private set; }

        public bool BlockRaycast { get; private set; }

        public IPromise<object> CompletionPromise { get; private set; }

        public Action<object> PromiseResolver { get; private set; }
    }
}
