/*
 * Runs a scatter bonus pick screen. Initialize starts a coroutine that loads the title, background
 * and button sprites for the payload's machine from its asset bundle, sizing each image to its
 * texture. The first pickBonus call records the chosen item, works out from the scatter data how
 * many clicks reveal the prize, and fires a pick animation. IncrementWin then counts clicks and
 * raises the shown amount by a fixed step. The last click shows the full prize and plays confetti,
 * and four seconds later the callback runs and the dialog is dismissed.
 */
using System.Collections;
using System.Collections.Generic;
using Fabric.Answers;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

public class ScatterWinDialog : BaseDialog {
    private ScatterWinOpenPayload scatterPayload;

    public Image ImageTitle;
    public Image ImageTitleOpen;
    public Image ImageBg;
    public Image[] ImageButtons;
    public Text AmounText;
    public System.Action callback;
    public ScatterWinJson ScatterData;
    /// <summary>
    /// True until the first pick; after that, pickBonus calls are treated as reveal clicks.
    /// </summary>
    private bool PickPhase = true;
    Animator Anim;

    public ParticleSystem coinSpawn;
    public GameObject confetti;

    // numbers logic
    private float _TotalWon = 0f;
    /// <summary>
    /// Prize and multiplier are copied from ScatterData at the pick. Each reveal click adds
    /// minValue times _Multiplyer to the shown amount.
    /// </summary>
    private float _Multiplyer = 0f;
    /// <summary>
    /// Number of reveal clicks until the full prize shows, capped at 12.
    /// </summary>
    private int _ClicksToOpen;
    private int _ClicksMade = 0;
    /// <summary>
    /// Smallest of ScatterData.AvailableValues, set at the pick.
    /// </summary>
    private float minValue;

    private int pickedItemId;

    float shownValue = 0;
    /// <summary>
    /// Stays off until IncrementWin has been called once. That first call only turns it on, so
    /// reveal clicks are counted from the second call.
    /// </summary>
    bool incrementPhase = false;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        scatterPayload = (ScatterWinOpenPayload)payload;
        StartCoroutine(initialize(payload));
    }


    IEnumerator initialize(BaseOpenDialogPayload payload)
    {
        // Looks up the loaded bundle by the lower-cased machine name, while sprite names use the
        // name as given. For example, "Alpha" reads bundle key "alpha" and sprite
        // "Alpha_Scatter_Title".
        string bundleName = AssetLoader.Instance.LoadedMachines[scatterPayload.machineName.ToLower()];

        Anim = this.transform.GetComponent<Animator>();


        AmounText.text = string.Empty;
        scatterPayload = payload as ScatterWinOpenPayload;
        ScatterData = scatterPayload.data;
        // StartCoroutine runs this body up to the first yield at once. Base setup, ScatterData and
        // the callback are therefore in place before Initialize returns, while the sprites arrive
        // later.
        base.Initialize(payload);

        if ((payload as ScatterWinOpenPayload).callback != null)
        {
            callback = (payload as ScatterWinOpenPayload).callback;
        }

        ImageTitleOpen.gameObject.SetActive(true);


        // Loads run one after another. Each image is resized to its sprite's texture only after
        // its own load finishes.
        yield return StartCoroutine(AssetLoader.GetSpriteAsync(bundleName, scatterPayload.machineName + "_Scatter_Title", (o) =>
        {
            ImageTitle.sprite = o;
        }
        ));
        ImageTitle.rectTransform.sizeDelta = new Vector2(ImageTitle.sprite.texture.width, ImageTitle.sprite.texture.height);

        yield return StartCoroutine(AssetLoader.GetSpriteAsync(bundleName, scatterPayload.machineName + "_Scatter_Title_Open", (o) =>
        {
            ImageTitleOpen.sprite = o;
        }
        ));
        ImageTitleOpen.rectTransform.sizeDelta = new Vector2(ImageTitleOpen.sprite.texture.width, ImageTitleOpen.sprite.texture.height);

        yield return StartCoroutine(AssetLoader.GetSpriteAsync(bundleName, scatterPayload.machineName + "_Scatter_Bg", (o) =>
        {
            ImageBg.sprite = o;
        }
        ));
        ImageBg.rectTransform.sizeDelta = new Vector2(ImageBg.sprite.texture.width, ImageBg.sprite.texture.height);

        // Every button gets the same "_Scatter_Button" sprite; openPickedItem later swaps in the
        // opened sprite for the picked button.
        foreach (var image in ImageButtons)
        {
            yield return StartCoroutine(AssetLoader.GetSpriteAsync(bundleName, scatterPayload.machineName + "_Scatter_Button", (o) =>
            {
                image.sprite = o;
            }
            ));
            image.rectTransform.sizeDelta = new Vector2(image.sprite.texture.width, image.sprite.texture.height);
            
        }

        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.enter_bonus, 1);
    }

    public void pickBonus(int id)
    {
        if (PickPhase)
        {
            pickedItemId = id;
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.bonus_end, 1);

            PickPhase = false;
            // minValue is the smallest available value, and clicks = min(12, ceil(prize /
            // multiplier / minValue)). Prize 300, multiplier 10 and values {5, 20} give ceil(6) =
            // 6 clicks. Prize 1000 gives 20, which is capped to 12. An empty list leaves minValue
            // at float.MaxValue.
            minValue = float.MaxValue;
            foreach (float item in ScatterData.AvailableValues)
            {
                if (item < minValue)
                    minValue = item;
            }

            _TotalWon = ScatterData.WheelPrize;
            _Multiplyer = ScatterData.BetMultiplier;
            _ClicksToOpen = System.Math.Min(12,(int)System.Math.Ceiling(_TotalWon / _Multiplyer / minValue));

            // id 0 and id 1 pick the first two lamps, and any other id picks the third.
            // pickedItemId keeps the raw id, which openPickedItem uses to index ImageButtons.
            if (id == 0)
            {
                Anim.SetTrigger("PickLamp_1");
            }
            else if (id == 1)
            {
                Anim.SetTrigger("PickLamp_2");
            }
            else
            {
                Anim.SetTrigger("PickLamp_3");
            }
        }
        else
        {
            // After the pick, clicks count only once incrementPhase is on.
            if (incrementPhase)
            {
                IncrementWin();
            }
        }
        
      
    }

    public void OpenPickedItem()
    {
        StartCoroutine(openPickedItem());
    }

    /// <summary>
    /// Replaces the picked button's sprite with the opened one and resizes the button to that
    /// texture.
    /// </summary>
    IEnumerator openPickedItem()
    {
        string bundleName = AssetLoader.Instance.LoadedMachines[scatterPayload.machineName.ToLower()];
        yield return StartCoroutine(AssetLoader.GetSpriteAsync(bundleName, scatterPayload.machineName + "_Scatter_Button_Open", (o) =>
        {
            ImageButtons[pickedItemId].sprite = o;
        }
        ));
        ImageButtons[pickedItemId].rectTransform.sizeDelta = new Vector2(ImageButtons[pickedItemId].sprite.texture.width, ImageButtons[pickedItemId].sprite.texture.height);
    }

    public void IncrementWin()
    {
        if (incrementPhase)
        {
            ImageTitleOpen.gameObject.SetActive(false);
            _ClicksMade++;
            // The step is minValue * _Multiplyer. With minValue 5 and multiplier 10, each click
            // adds 50, so six clicks reach 300. When the cap cuts clicks short, the last click
            // jumps from the running total straight to _TotalWon.
            shownValue += minValue * _Multiplyer;
            // Equality fires the finish once. Clicks beyond _ClicksToOpen match neither branch,
            // and a count of zero never matches, since _ClicksMade is at least 1 here.
            if (_ClicksMade == _ClicksToOpen)
            {
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.win_big, 1);

                AmounText.GetComponent<TextAnimatorComp>().AnimateTo(_TotalWon);
                confetti.SetActive(true);

                StartCoroutine(SelfDustructIn(4.0f));
            }

            else if (_ClicksMade <= _ClicksToOpen)
            {
                // Intermediate clicks animate the text to the running total and play the coin
                // particles.
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.win_small, 1);
                coinSpawn.Play();
                AmounText.GetComponent<TextAnimatorComp>().AnimateTo(shownValue);
            }
           
        }
        else
        {
            incrementPhase = true;
        }
    }

    /// <summary>
    /// After the given delay in scaled time, runs the callback and then dismisses the dialog.
    /// </summary>
    IEnumerator SelfDustructIn(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("destroying Scatter win");
        if (callback != null)
        {
            callback();
        }
        DismissDialog();
    }
}
