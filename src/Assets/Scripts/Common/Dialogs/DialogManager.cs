/*
 * Shows one dialog at a time from three priority queues and owns the shared darkened backdrop and
 * canvas group. ShowNewDialog either displays a payload at once or, while a dialog is shown or
 * loading, queues it by priority, dropping repeats of the same payload type unless IsForceQueue is
 * set. Loading tries the asset bundle, then a bundle mapped in AssetLoader.LoadedMachines, then
 * Resources. CallNextDialog closes the current dialog, destroying or hiding it per IsDestroyable,
 * and opens the first payload from the high, then normal, then low queue.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.Dialogs
{
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Set either by Awake or by the Instance getter. The getter first looks for a manager
        /// already in the scene, and otherwise builds one under the ManagerCanvas-tagged object.
        /// </summary>
        private static DialogManager _instance;

        /// <summary>
        /// Black at 56% alpha, used for the backdrop image.
        /// </summary>
        private readonly Color backgroundColor = new Color(0, 0, 0, 0.56f);
        private GameObject _backgroundDarkener;

        // Queues
        private readonly Queue<BaseOpenDialogPayload> _lowPriorityDialogQueue = new Queue<BaseOpenDialogPayload>();
        /// <summary>
        /// There is one FIFO queue per DialogPriority. CallNextDialog empties high before normal
        /// before low, and keeps arrival order within each queue.
        /// </summary>
        private readonly Queue<BaseOpenDialogPayload> _normalPriorityDialogQueue = new Queue<BaseOpenDialogPayload>();
        private readonly Queue<BaseOpenDialogPayload> _highPriorityDialogQueue = new Queue<BaseOpenDialogPayload>();

        // Dialogs
        private BaseDialog _currentDisplayedDialog;
        /// <summary>
        /// Holds the payload of the dialog being shown or loaded. It is set before loading starts,
        /// so InternalInstantiateDialog can read its flags, and CallNextDialog clears it together
        /// with the current dialog.
        /// </summary>
        private BaseOpenDialogPayload _displayedDialogPayload;
        /// <summary>
        /// Holds dialogs whose payload has IsDestroyable false, keyed by prefab name, so they are
        /// reactivated instead of loaded again.
        /// </summary>
        private Dictionary<string, GameObject> _undestroyableDialogs;

        // Singleton
        public static DialogManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DialogManager>();
                    if (_instance == null)
                        _instance = CreateDialogManager();
                }
                return _instance;
            }
        }

      /// <summary>
      /// Created lazily as the manager's first child, so it is drawn behind dialogs that are
      /// parented later.
      /// </summary>
      public GameObject BackgroundDarkener
        {
            get
            {
                if (_backgroundDarkener == null)
                    _backgroundDarkener = CreateBackground();

                return _backgroundDarkener;
            }
        }

        // Static Methods
        private static DialogManager CreateDialogManager()
        {
            // Stretches over the ManagerCanvas, sized to its rect, with z at -10. With no
            // ManagerCanvas-tagged object, managerCanvasGO is null and SetParent throws.
            var go = new GameObject("DialogManager", typeof(RectTransform));
            var dialogTransform = go.GetComponent<RectTransform>();

            var managerCanvasGO = GameObject.FindGameObjectWithTag("ManagerCanvas");
            go.transform.SetParent(managerCanvasGO.transform);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -10f);
            // The static group is written before AddComponent<DialogManager> runs Awake, and Awake
            // then picks up this same component.
            _dialogCanvasGroup = go.AddComponent<CanvasGroup>();
            _dialogCanvasGroup.interactable = true;
            _dialogCanvasGroup.blocksRaycasts = true;
            dialogTransform.sizeDelta = managerCanvasGO.GetComponent<RectTransform>().rect.size;
            dialogTransform.anchorMin = Vector2.zero;
            dialogTransform.anchorMax = Vector2.one;
            dialogTransform.anchoredPosition = Vector2.zero;
            dialogTransform.localScale = Vector3.one;
            return go.AddComponent<DialogManager>();
        }

        /// <summary>
        /// Static and shared: InternalInstantiateDialog sets interactable and blocksRaycasts on it
        /// from each payload's BlockRaycast.
        /// </summary>
        private static CanvasGroup _dialogCanvasGroup;

        private GameObject CreateBackground()
        {
            var go = new GameObject("BackgroundDarkener");
            var backDarkenerRect = go.AddComponent<RectTransform>();
            go.AddComponent<CanvasRenderer>();

            var image = go.AddComponent<Image>();
            // The Button routes backdrop clicks to OnScreenClick. Transition.None keeps the
            // backdrop colour fixed on press.
            var button = go.AddComponent<Button>();

            image.sprite = null;
            image.color = backgroundColor;
            button.transition = Selectable.Transition.None;

            // Add Functionality to buttons
            button.onClick.AddListener(() => OnScreenClick());
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
            go.transform.SetAsFirstSibling();

            // Update background size to parents size
            backDarkenerRect.sizeDelta = GetComponent<RectTransform>().rect.size;
            backDarkenerRect.anchorMin = Vector2.zero;
            backDarkenerRect.anchorMax = Vector2.one;
            backDarkenerRect.anchoredPosition = Vector2.zero;
            return go;
        }

        // Instance methods
        protected void Awake()
        {
            // if instance is not created
            if (_instance == null)
                // set new instance
                _instance = this;
            // if it's not this.                                    
            else if (this != _instance)
                // destroy the other dialog manager.
                Destroy(gameObject);

            // Every instance gets an empty cache, even a duplicate that is being destroyed. Only
            // the kept instance takes over the shared canvas group.
            _undestroyableDialogs = new Dictionary<string, GameObject>();
            // The shared canvas group is the instance's own, also for a manager placed in the scene.
            if (_instance == this)
            {
                _dialogCanvasGroup = GetComponent<CanvasGroup>();
                if (_dialogCanvasGroup == null)
                    _dialogCanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        /// <summary>
        /// A hardware back press is treated the same as a click on the backdrop.
        /// </summary>
        public void OnHardwareBackDismissDialog()
        {
            OnScreenClick();
        }

        private void OnScreenClick()
        {
            if (_currentDisplayedDialog == null)
                return;

            // The button sound plays on any click while a dialog is shown, even when that dialog
            // is not dismissible.
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            if (!(_currentDisplayedDialog.IsDismissible()))
                return;

            // Dismissal goes through the dialog's own DismissDialog, which in the base class calls
            // CallNextDialog.
            _currentDisplayedDialog.DismissDialog();
        }

        /// <summary>
        /// True from ShowNewDialog until the load callback runs or loading fails. While it is true,
        /// new payloads are queued instead of shown.
        /// </summary>
        private bool InitalizingDialog;

        // Methods
        private IEnumerator InternalInstantiateDialog(string dialogName, string assetBundleName, string assetName, System.Action<GameObject> callback)
        {
            // Without a callback it logs an error and stops before touching the backdrop or canvas
            // group.
            if (callback == null)
            {
                Debug.LogError("InternalInstantiateDialog: Callback is null");
                yield break;
            }

            LogMessage.Log("Showing dialog: " + dialogName, LogMessage.LogType.Info);

            // The backdrop is shown as soon as loading starts. The payload's BlockRaycast decides
            // whether the whole manager canvas takes input.
            BackgroundDarkener.SetActive(true);
            _dialogCanvasGroup.interactable = _displayedDialogPayload.BlockRaycast;
            _dialogCanvasGroup.blocksRaycasts = _displayedDialogPayload.BlockRaycast;

            // A cached non-destroyable dialog with the same name is reactivated and passed to the
            // callback without being loaded again.
            if (!_displayedDialogPayload.IsDestroyable && _undestroyableDialogs.Count > 0 && _undestroyableDialogs.ContainsKey(dialogName))
            {
                _undestroyableDialogs[dialogName].SetActive(true);
                callback(_undestroyableDialogs[dialogName]);
                yield break;
            }
            GameObject resultObj = null;

            // The lambda captures the loaded object; resultObj stays null if the loader gives none
            // back.
            yield return StartCoroutine(AssetLoader.InstantiateGameObjectAsync(assetBundleName, assetName, (o) =>
{
    resultObj = o;
}));

            // try again
            if (resultObj == null && AssetLoader.Instance.LoadedMachines.ContainsKey(assetBundleName.ToLower()))
            {
                assetBundleName = AssetLoader.Instance.LoadedMachines[assetBundleName.ToLower()];
                yield return StartCoroutine(AssetLoader.InstantiateGameObjectAsync(assetBundleName, assetName, (o) =>
                {
                    resultObj = o;
                }));
            }
            if (resultObj == null)
            {
                LogMessage.Log("Could not load prefab from asset bundle: " + dialogName, LogMessage.LogType.Error);
                LogMessage.Log("Loading prefab from resources: "+ dialogName, LogMessage.LogType.Info);
                // The last fallback is the Resources prefab at Prefabs/<dialogName>. That is an
                // asset, so it is instantiated below, while bundle results are used as they come.
                resultObj = Resources.Load<GameObject>("Prefabs/" + dialogName);
                if (resultObj == null)
                {
                    LogMessage.Log("Could not load prefab: " + dialogName, LogMessage.LogType.Error);
                    // Nothing is shown: the load ends, and with no dialog under it the backdrop goes and
                    // the next queued dialog shows.
                    InitalizingDialog = false;
                    if (_currentDisplayedDialog == null)
                    {
                        BackgroundDarkener.SetActive(false);
                        CallNextDialog();
                    }
                    yield break;
                }
                resultObj = Instantiate(resultObj);
            }

            // Passing false keeps the prefab's local layout under the manager, and a zero
            // anchoredPosition centres it on its anchors.
            resultObj.transform.SetParent(transform,false);
            resultObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            if (!_displayedDialogPayload.IsDestroyable)
            {
                // The cache is filled only here, so the first show of a non-destroyable dialog
                // loads it and later shows reactivate it.
                _undestroyableDialogs[dialogName] = resultObj;
            }

            callback(resultObj);
        }



        /// <summary>
        /// Call this only while IsDisplayingDialog is true, since it forwards straight to the shown
        /// dialog's DismissDialog.
        /// </summary>
        public void DismissCurrentDialog()
        {
            _currentDisplayedDialog.DismissDialog();
        }

        /// <summary>
        /// With openMultiple true the current dialog stays open, and the next queued payload is
        /// shown alongside it without the busy check in ShowNewDialog.
        /// </summary>
        public void CallNextDialog(bool openMultiple = false)
        {
            // Close the currently displayed dialog
            if (_currentDisplayedDialog != null && !openMultiple)
            {
                // Destroy dialog
                if (_displayedDialogPayload.IsDestroyable)
                    _currentDisplayedDialog.DestroyDialog();
                else
                    _currentDisplayedDialog.gameObject.SetActive(false);

                // Disable SI Dialog Background
                BackgroundDarkener.SetActive(false);

                if (_currentDisplayedDialog != null)
                {
                    _currentDisplayedDialog = null;
                    _displayedDialogPayload = null;
                }
            }

            // show the next queued dialog by priority
            if (_highPriorityDialogQueue.Count > 0)
            {
                // Only one payload is taken per call, and lower queues wait until every higher one
                // is empty.
                var dialog = _highPriorityDialogQueue.Dequeue();
                ShowNewDialog(dialog, openMultiple);
                return;
            }

            if (_normalPriorityDialogQueue.Count > 0)
            {
                var dialog = _normalPriorityDialogQueue.Dequeue();
                ShowNewDialog(dialog, openMultiple);
                return;
            }

            if (_lowPriorityDialogQueue.Count > 0)
            {
                var dialog = _lowPriorityDialogQueue.Dequeue();
                ShowNewDialog(dialog, openMultiple);
            }
        }

        /// <summary>
        /// For example, while a dialog is shown, a second payload of the same type without
        /// IsForceQueue is dropped, and a payload of a different type is queued by its Priority.
        /// </summary>
        public void ShowNewDialog(BaseOpenDialogPayload openDialogPayload, bool showMultiple = false)
        {
            if (!IsPossibleToDisplay() && !showMultiple)
            {
                // Get openDialogType
                var dialogType = openDialogPayload.GetType();
                // The payload currently displayed is never queued again.
                if (ReferenceEquals(openDialogPayload, _displayedDialogPayload))
                {
                    return;
                }

                // Runtime types are compared, not prefab names, so two GenericOpenDialogPayload
                // payloads with different names count as the same kind.
                if (!openDialogPayload.IsForceQueue)
                {
                    if (_displayedDialogPayload != null)
                    {
                        if (_displayedDialogPayload.GetType() == dialogType)
                        {
                            return;
                        }
                    }

                    foreach (var dialog in _lowPriorityDialogQueue)
                    {
                        if (dialog.GetType() == dialogType)
                        {
                            return;
                        }
                    }

                    foreach (var dialog in _normalPriorityDialogQueue)
                    {
                        if (dialog.GetType() == dialogType)
                        {
                            return;
                        }
                    }

                    foreach (var dialog in _highPriorityDialogQueue)
                    {
                        if (dialog.GetType() == dialogType)
                        {
                            return;
                        }
                    }
                }

                // Register new dialog event to queue
                RegisterNewOpenDialogEvent(openDialogPayload);
                return;
            }

            // From here on the payload counts as displayed, even while its prefab is still
            // loading.
            _displayedDialogPayload = openDialogPayload;

            var dialogName = _displayedDialogPayload.DialogPrefabName;
            // Set before the coroutine starts, so calls made during loading are queued instead of
            // starting a second load.
            InitalizingDialog = true;
            // Without a custom bundle, the bundle name is the lowercased prefab name and the asset
            // is the prefab name; for example, "Rewards" loads asset "Rewards" from bundle
            // "rewards".
            StartCoroutine(InternalInstantiateDialog(dialogName,
                !openDialogPayload.useCutomBundle ? dialogName.ToLower() : openDialogPayload.assetBundleName,
                !openDialogPayload.useCutomBundle ? dialogName : openDialogPayload.assetName,
                (dialogObject) =>
            {
                // The loaded root must carry a BaseDialog, which then receives the same payload
                // through Initialize.
                _currentDisplayedDialog = dialogObject.GetComponent<BaseDialog>();
                InitalizingDialog = false;

                _currentDisplayedDialog.Initialize(openDialogPayload);
            }));
        }

        /// <summary>
        /// Returns false while a dialog is still loading, because the field is set only in the load
        /// callback.
        /// </summary>
        public bool IsDisplayingDialog()
        {
            return _currentDisplayedDialog != null;
        }

        private void RegisterNewOpenDialogEvent(BaseOpenDialogPayload baseOpenDialogPayload)
        {
            // A Priority other than Low, Normal or High matches no case and is not queued.
            switch (baseOpenDialogPayload.Priority)
            {
                case DialogPriority.Low:
                    _lowPriorityDialogQueue.Enqueue(baseOpenDialogPayload);
                    break;

                case DialogPriority.Normal:
                    _normalPriorityDialogQueue.Enqueue(baseOpenDialogPayload);
                    break;

                case DialogPriority.High:
                    _highPriorityDialogQueue.Enqueue(baseOpenDialogPayload);
                    break;
            }
        }

        /// <summary>
        /// The manager is busy while a dialog is loading or while one is shown.
        /// </summary>
        private bool IsPossibleToDisplay()
        {
            if (InitalizingDialog) return false;

            return _currentDisplayedDialog == null;
        }
    }
}
