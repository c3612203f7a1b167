/*
 * Shows a dialog whose background image is downloaded when it opens, with its content hidden
 * behind a rotating loading indicator until the download ends and at least MIN_LOAD_TIME has
 * passed. Initialize stores the payload, starts the download coroutine and wires the action button
 * according to the payload type. Update and the download coroutine share the isCounting flag:
 * Update clears it once enough time has passed, and the coroutine waits on it before revealing the
 * content. The downloaded texture's size sets the background size and the action button size, and
 * places the close button.
 */
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Network;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.DynamicDialog.Scripts
{
    public class DynamicDialog : BaseDialog
    {
        [SerializeField]
        private GameObject holderObject;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Button actionButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private ImageDownloader downloader;
        [SerializeField]
        private Transform loadingIndicator;
        [SerializeField]
        private float indicatorSpeed = 0.05f;

        private DynamicOpenDialogPayload payload;
        /// <summary>
        /// Degrees added to the indicator on each tick; negative, so it turns in 45° steps, eight
        /// steps per full turn.
        /// </summary>
        private float indicatorTurnAngle = -45;
        private float currentTime;
        private bool isCounting;
        private Coroutine indicatorCoroutine;

        /// <summary>
        /// Seconds the loading indicator stays up at minimum, even when the image arrives sooner.
        /// </summary>
        private const float MIN_LOAD_TIME = 0.5f;

        public override void Initialize(Assets.Scripts.Common.Dialogs.BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            this.payload = (DynamicOpenDialogPayload)payload;
            StartCoroutine(downloadImagesEnumerator());

            // Types other than Url and Shop leave the action button with no listener.
            switch(this.payload.Type)
            {
                case DynamicOpenDialogPayload.DialogTypes.Url:
                    actionButton.onClick.AddListener(openUrl);
                    break;
                case DynamicOpenDialogPayload.DialogTypes.Shop:
                    actionButton.onClick.AddListener(openShop);
                    break;
            }
        }

        public void Update()
        {
            if (isCounting)
            {
                currentTime += Time.deltaTime;

                // With frames of 0.016 s, the flag clears on about the 32nd frame, when the sum
                // first reaches 0.5.
                if (currentTime >= MIN_LOAD_TIME)
                {
                    isCounting = false;
                }

            }
        }

        private IEnumerator downloadImagesEnumerator()        
        {
            loadingIndicator.gameObject.SetActive(true);
            holderObject.SetActive(false);
            indicatorCoroutine = StartCoroutine(showLoadingIndicatorEnumerator());
            currentTime = 0;
            isCounting = true;

            // Everything after this yield depends on backgroundImage.sprite having been set by the
            // downloader.
            yield return StartCoroutine(downloader.DownloadImageEnumerator(ApiHandler.GetAssetUrl(payload.BackgroundURL), backgroundImage));
            backgroundImage.rectTransform.sizeDelta = new Vector2(backgroundImage.sprite.texture.width, backgroundImage.sprite.texture.height);
            // Integer halves of the texture size: an 800×600 texture puts the close button at
            // (400, 300) from the parent's origin.
            closeButton.transform.localPosition = new Vector3(backgroundImage.sprite.texture.width / 2, backgroundImage.sprite.texture.height / 2, 0);
            actionButton.GetComponent<RectTransform>().sizeDelta = backgroundImage.rectTransform.sizeDelta;

            // If the download took longer than MIN_LOAD_TIME, the flag is already false and this
            // loop is skipped.
            while (isCounting)
            {
                yield return 0;
            }

            if (indicatorCoroutine != null)
                StopCoroutine(indicatorCoroutine);
            loadingIndicator.gameObject.SetActive(false);
            holderObject.SetActive(true);
        }

        private IEnumerator showLoadingIndicatorEnumerator()
        {
            while (true)
            {
                // With the default 0.05 s delay, a full turn takes 0.4 s; the loop never ends on
                // its own and is stopped by downloadImagesEnumerator.
                loadingIndicator.localEulerAngles = new Vector3(0, 0, loadingIndicator.localEulerAngles.z + indicatorTurnAngle);
                yield return new WaitForSeconds(indicatorSpeed);
            }
        }

        private void openUrl()
        {
            Application.OpenURL(payload.ActionUrl);
        }

        private void openShop()
        {
            // The current dialog is dismissed before the purchase dialog is queued.
            DismissDialog();
            var newPayload = new PurchaseOpenDialogPayload(DialogPriority.High, false);
            DialogManager.Instance.ShowNewDialog(newPayload, false);
        }
    }
}
