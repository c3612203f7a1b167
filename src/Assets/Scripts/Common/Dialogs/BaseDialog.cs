/*
 * Base behaviour for dialogs shown by DialogManager. In Awake, a dismissible dialog gets a close
 * button at its Background child's corner, wired to DismissDialog. DismissDialog plays the button
 * sound and lets DialogManager close it and open the next one. DialogManager passes the opening
 * payload through Initialize, and DestroyDialog removes the object and hides the shared darkener.
 * Helpers play sounds, spawn coin particles, reset a child scrollbar and reinitialise user data
 * after a frame.
 */
using System.Collections;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.Dialogs
{
    /// <summary>
    /// Adds base DialogManager to the dialog
    /// All Dialog Controller should extend this class
    /// </summary>
    public class BaseDialog : MonoBehaviour
    {
        private GameObject _closeButton;

        // Prefabs
        private GameObject _closeButtonPrefab;

        protected BaseOpenDialogPayload dialogOpenPayload;

        public virtual void Awake()
        {
            // The base IsDismissible returns false, so only subclasses that override it get a
            // close button.
            if (IsDismissible())
                AddCloseButton();
        }

        public virtual void Initialize(BaseOpenDialogPayload payload)
        {
            dialogOpenPayload = payload;
        }

        public void ReinitModels()
        {
            StartCoroutine(reinitModels());
        }

        /// <summary>
        /// Waits for the end of the frame, then reinitialises jackpots before the user data.
        /// </summary>
        protected IEnumerator reinitModels()
        {
            yield return new WaitForEndOfFrame();
            GenericSingleton<UserDataManager>.Instance.Jackpots.ReInit();
            GenericSingleton<UserDataManager>.Instance.User.Init();
        }

        // DestroyDialog Popup
        public void DestroyDialog()
        {
            //Disable SI Dialog Background
            DialogManager.Instance.BackgroundDarkener.SetActive(false);

            //Destroy Dialog
            Destroy(gameObject);
        }

        /// <summary>
        /// DialogManager also checks this before dismissing on a backdrop click or a hardware back
        /// press.
        /// </summary>
        public virtual bool IsDismissible()
        {
            return false;
        }

        /// <summary>
        /// Does not close the dialog itself; CallNextDialog destroys or hides it according to its
        /// payload, then opens the next queued dialog.
        /// </summary>
        public virtual void DismissDialog()
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
               
            print("clicked close");
            DialogManager.Instance.CallNextDialog();
        }

        /// <summary>
        /// This is a coroutine, so callers must start it. With no Scrollbar child it ends at once;
        /// otherwise it sets the value to 1 after the end of the frame.
        /// </summary>
        public IEnumerator SetScrollbar()
        {
            Scrollbar bar = GetComponentInChildren<Scrollbar>();
            if (bar == null)
                yield break;

            yield return new WaitForEndOfFrame();

            bar.value = 1;
        }

        private void LoadCloseButton()
        {
            if (_closeButtonPrefab == null)
            {
                // The prefab is loaded once per dialog instance and then reused from the field.
                _closeButtonPrefab = (GameObject) Resources.Load("Prefabs/CloseButton");
            }
        }

        private void AddCloseButton()
        {
            // Returns early so repeated calls never add a second button.
            if (_closeButton != null)
                return;

            // A dialog without a child named Background gets no close button.
            var background = gameObject.transform.Find("Background");
            if (background == null)
            {
                return;
            }

            LoadCloseButton();
            _closeButton = Instantiate(_closeButtonPrefab);
            _closeButton.transform.SetParent(transform);

            var button = _closeButton.GetComponent<Button>();
            button.onClick.AddListener(DismissDialog);

            var closeTransform = _closeButton.GetComponent<RectTransform>();
            var bgTransform = background.GetComponent<RectTransform>();

            // Places the button at the background's anchored position plus half its width and
            // height; for example, a 600x400 background at (0,0) puts it at (300,200).
            var offsetX = bgTransform.sizeDelta.x/2;
            var offsetY = bgTransform.sizeDelta.y/2;
            var position = new Vector2(bgTransform.anchoredPosition.x, bgTransform.anchoredPosition.y);
            closeTransform.anchoredPosition = new Vector2(offsetX + position.x, offsetY + position.y);
        }

        // play a sound.
        public void PlaySound(SoundManager.SoundType sound)
        {
            GameManager.Instance.Sound.PlaySound(sound, 1);
        }

        // show the animation
        public void AnimateCoinsFromPos(Vector3 pos)
        {
            // The prefab is loaded on every call. Its own z is kept, so only x and y come from
            // pos.
            var animation = Resources.Load("ParticleWinCoinsObject") as GameObject;
            var z = animation.transform.position.z;
            var newPos = new Vector3(pos.x, pos.y, z);

            Instantiate(animation, newPos, Quaternion.Euler(Vector3.zero));
        }
    }
}
