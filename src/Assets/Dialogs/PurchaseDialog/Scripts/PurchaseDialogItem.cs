/*
 * Drives one purchasable package row: texts for price, coins and title, a coin image picked by
 * index, and a buy button. UpdatePackageData stores a price, credit count and market id and
 * formats them into the texts. A button press then passes that market id to the handler given
 * through SetHandlers.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.PurchaseDialog.Scripts
{
    public class PurchaseDialogItem : MonoBehaviour
    {
        public Button PurchaseButton;
        public Text PriceText;
        public Text CoinsAmountText;
        public Text TitleText;
        public Image CoinImage;
        public Sprite[] CoinsImages;

        private float _price;
        private long _credits;
        private long _crossedOutCredits;
        private string _packageMarketId;
        /// <summary>
        /// Stays null until SetHandlers is called, and while it is null the button's own listener
        /// does nothing.
        /// </summary>
        private Action<string> _purchaseRequestHandler;

        /// <summary>
        /// Reads and writes the GameObject's name directly, so renaming the item renames it in the
        /// hierarchy.
        /// </summary>
        public string Name
        {
            get
            {
                return gameObject.name;
            }
            set
            {
                gameObject.name = value;
            }
        }

        #region Methods

        /// <summary>
        /// RemoveAllListeners drops only listeners added from code before this point, not ones set
        /// in the inspector. Listeners added after Awake are kept alongside RaisePurchaseRequest. A
        /// missing button logs an error and leaves the row with no click handler.
        /// </summary>
        private void Awake()
        {
            if (PurchaseButton == null)
            {
                LogMessage.Log(string.Format("Button object isn't set in purchase dialog for: {0}", gameObject.name), LogMessage.LogType.Error);
                return;
            }

            PurchaseButton.onClick.RemoveAllListeners();
            PurchaseButton.onClick.AddListener(RaisePurchaseRequest);
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void SetHandlers(Action<string> purchaseRequestHandler)
        {
            _purchaseRequestHandler = purchaseRequestHandler;
        }

        /// <summary>
        /// index must be within CoinsImages, or IndexOutOfRangeException is thrown.
        /// </summary>
        public void SetCoinImage(int index)
        {
            CoinImage.sprite = CoinsImages[index];
        }

        public void UpdatePackageData(float price, long credits, string packageMarketId)
        {
            _price = price;
            _credits = credits;
            _packageMarketId = packageMarketId;

            PriceText.text = StringFormatHelper.FormatPriceDollar(_price, false);
            CoinsAmountText.text = StringFormatHelper.FormatComma(_credits);
        }

        /// <summary>
        /// Without a handler the press is ignored and no sound plays. Otherwise the stored market
        /// id is passed on, which is null if UpdatePackageData was never called.
        /// </summary>
        private void RaisePurchaseRequest()
        {
            if (_purchaseRequestHandler == null)
            {
                return;
            }
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
            _purchaseRequestHandler(_packageMarketId);
        }
        #endregion
    }
}
