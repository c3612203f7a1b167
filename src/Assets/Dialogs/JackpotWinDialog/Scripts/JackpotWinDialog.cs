/*
 * Plays a jackpot win presentation. Initialize starts a coroutine that plays the big win sound,
 * hides the background darkener, skins the scene for the mini, major or best tier, and counts the
 * win text up from 0. After a fixed 8 seconds it stops the counter sound and starts the close
 * coroutine. The close coroutine shows the darkener again, stops the big win sound, dismisses the
 * dialog and then runs the payload callback.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Managers;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.JackpotWinDialog.Scripts
{
    public class JackpotWinDialog : BaseDialog
    {
        [Header("Basic")]
        public float DialogDuration;

        [Space, Header("Scene Elements")]
        public SpriteRenderer SirenCover;
        public SpriteRenderer Light;
        public Image WinBackground;
        public Image Flag;
        public TextAnimatorComp WinText;

        [Space, Header("Colors")]
        public Color MiniColor;
        public Color MajorColor;
        public Color BestColor;

        [Space, Header("Sprites")]
        public Sprite MiniCoverSprite;
        public Sprite MajorCoverSprite;
        public Sprite BestCoverSprite;

        [Space]
        public Sprite MiniFlagSprite;
        public Sprite MajorFlagSprite;
        public Sprite BestFlagSprite;

        [Space]
        public Sprite MiniWinSprite;
        public Sprite MajorWinSprite;
        public Sprite BestWinSprite;



        private JackpotWinDialogPayload _payload;
        private ColorTinter _tinter;
        private GameObject _dialogTint;

        public override void Awake()
        {
            base.Awake();
            // setup depends on this child tinter to recolor the background for the win tier.
            _tinter = transform.GetComponentInChildren<ColorTinter>();
        }

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            // StartCoroutine runs the enumerator at once up to its first yield, so base.Initialize
            // and the whole visual setup finish before this method returns; only the closing
            // waits.
            StartCoroutine(InitializeEnumerator(payload));
        }

        IEnumerator InitializeEnumerator(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);
            // A direct cast, so any other payload type throws InvalidCastException here.
            _payload = (JackpotWinDialogPayload)payload;

            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.BigWin);

            // GameObject.Find only finds active objects, so the darkener is switched off here and
            // switched back on in close; if it is not found, both steps are skipped.
            _dialogTint = GameObject.Find("BackgroundDarkener");
            if(_dialogTint != null) _dialogTint.SetActive(false);

            // ToLower makes the match case-insensitive, so "Major" and "MAJOR" both pick the major
            // look. Any other string, such as "minor", matches no case and keeps the prefab's
            // default sprites and colors.
            switch (_payload.Type.ToLower())
            {
                case "mini":
                    setup(MiniColor, MiniCoverSprite, MiniFlagSprite, MiniWinSprite);
                    break;
                case "major":
                    setup(MajorColor, MajorCoverSprite, MajorFlagSprite, MajorWinSprite);
                    break;
                case "best":
                    setup(BestColor, BestCoverSprite, BestFlagSprite, BestWinSprite);
                    break;
            }

            WinText.GetComponent<Text>().text = "0";
            // The count-up takes 4.75 seconds, inside the 8 second wait below, so the final amount
            // stays on screen for about 3.25 seconds before the dialog closes.
            WinText.AnimateTo(_payload.WinAmount, 4.75f);

            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.CounterLoop);

            yield return new WaitForSeconds(8f);

            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop, 0);

            StartCoroutine(close());
        }

        IEnumerator close()
        {
            // Waits one frame before tearing down.
            yield return null;

            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.BigWin, 0);
            if (_dialogTint != null) _dialogTint.SetActive(true);

            DismissDialog();
            

            // The callback runs only after DismissDialog has been called.
            if (_payload.Callback != null)
                _payload.Callback();
        }

        void setup(Color color, Sprite coverSprite, Sprite flagSprite, Sprite winSprite)
        {
            // ColorTinter keeps its own target alpha and takes only the RGB of this color.
            _tinter.SetColor(color);

            // Copies the tier RGB but keeps the light's current alpha.
            Light.color = new Color(color.r, color.g, color.b, Light.color.a);

            SirenCover.sprite = coverSprite;
            WinBackground.sprite = winSprite;
            Flag.sprite = flagSprite;
        }
    }


    public class JackpotWinDialogPayload : BaseOpenDialogPayload
    {
        public JackpotWinDialogPayload(double winAmount, string type, Action callback = null) : base("JackpotWinDialog", DialogPriority.Normal, false, true, true)
        {
            WinAmount = winAmount;
            Type = type;
            Callback = callback;
        }

        public double WinAmount { get; private set; }

        public string Type { get; private set; }

        public Action Callback { get; set; }
    }

}
