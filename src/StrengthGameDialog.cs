/*
 * Runs a strength-test minigame inside a dialog. Initialize fills the prize labels from the open
 * payload and shows one hammer icon for each preset strike. Each button press removes a hammer and
 * raises the weight to the prize that strike lands on, and the running total is added up over the
 * strikes. After the last strike, the total goes to a follow-up win dialog. For each strike,
 * PlayerPressedButton, PressedButton, the weight coroutine and OnWinAnimEnd must run in that
 * order, because they share strikeCount as the index of the current strike.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dialogs.LevelupDialog.Scripts;
using Assets.Scripts.Bindings;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class StrengthGameDialog : BaseDialog
{
    /// <summary>
    /// availableValues are the prizes shown on the scale, and strikeValues is the fixed result of
    /// each strike in order. Each strike value is looked up in availableValues, so each should
    /// appear there.
    /// </summary>
    public class StrengthGameOpenPayload : BaseOpenDialogPayload
    {
        public float[] availableValues;
        public float[] strikeValues;
        public LevelupOpenDialogPayload LevelupPayload;

        public StrengthGameOpenPayload(float[] availableValues, float[] strikeValues, LevelupOpenDialogPayload levelupPayload)
        : base("StrengthGameDialog", DialogPriority.Normal, false, true, true, false, string.Empty, string.Empty) {
            this.availableValues = availableValues;
            this.strikeValues = strikeValues;
            LevelupPayload = levelupPayload;
        }
    }

    private double _winAmount;

    public GameObject WeightObject;
    public AnimationCurve weightCurveMax;
    public AnimationCurve weightCurveRegular;
    public float[] weightHeights;
    public Text totalWin;

    public Text[] ValuesTexts;
    public Image[] StrikesHammerImages;
    
    public GameObject PressHereObject;
    public Animator animator;

    public Material TextEffectMaterial;

    private float animDuration = 2f;

    public Button RedButton;

    private float[] availableValues;
    private float[] strikeValues;
    private int strikeCount;
    private int strikeIndex;

    private StrengthGameOpenPayload _payload;

    /// <summary>
    /// Every assignment, including the += in OnWinAnimEnd, publishes the new total under
    /// "StrWinAmount" so that listeners bound to that key refresh.
    /// </summary>
    public double WinAmount {
        get { return _winAmount; }
        set {
            _winAmount = value;

            Singleton<IMessenger, Messenger>.Default.Publish(new GUIUpdatePayload<double>("StrWinAmount", value));
        }
    }
    
    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);

        _payload = payload as StrengthGameOpenPayload;

        availableValues = _payload.availableValues;
        strikeValues = _payload.strikeValues;

        totalWin.text = "0";
        // Index i of availableValues, ValuesTexts and weightHeights refers to the same prize, so
        // ValuesTexts needs at least as many entries as availableValues.
        for(int i = 0; i < availableValues.Length; i++) {
            ValuesTexts[i].text = availableValues[i].ToString("N0");
        }

        // strikeIndex ends as the number of visible hammers. With 5 images and 3 strike values,
        // the loop hides images 4 and 3 and leaves strikeIndex at 3. With fewer images than
        // strikes, nothing is hidden.
        strikeIndex = StrikesHammerImages.Length;

        if(StrikesHammerImages.Length > strikeValues.Length) {
            for (int i = StrikesHammerImages.Length - 1; i > strikeValues.Length - 1; i--)
            {
                StrikesHammerImages[i].gameObject.SetActive(false);
                strikeIndex--;
            }
        }
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.StrengthTestBackground);
    }

    public void PlayerPressedButton() {
        // Once every hammer is hidden, further presses are ignored.
        if(StrikesHammerImages.FirstOrDefault(i => i.IsActive()) == null) return;
        
        Debug.Log("hit..");
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.DefaultButtonPressed);
        RedButton.interactable = false;
        PressHereObject.SetActive(false);
        animator.SetTrigger("Hit");
        // Hammers disappear from the last visible one backwards. With strikeIndex 3, the first
        // press hides image 2 and the next hides image 1, because PressedButton raises strikeCount
        // between presses.
        StrikesHammerImages[strikeIndex - strikeCount - 1].gameObject.SetActive(false);
    }

    public void PressedButton() {
        Debug.Log("pressed");
        // height is the slot that GetIndexOf reports for the current strike value, and it picks
        // both the target height and the label to highlight. strikeCount rises only after the
        // animation starts, so it then points at the next strike.
        int height = availableValues.GetIndexOf(strikeValues[strikeCount]);
        StartCoroutine(AnimateWeight(height));
        strikeCount++;
    }

    private void Update()
    {
        // In debug builds only, key A puts the highlight material and placeholder text on the
        // first label.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.A)) {
            ValuesTexts[0].material = TextEffectMaterial;
            ValuesTexts[0].text = "hello";
        }    
    }

    private IEnumerator AnimateWeight(int height)
    {
        var startingY = WeightObject.transform.localPosition.y;
        var currentY = startingY;
        var runningTime = 0f;
        var currentCurve = weightCurveRegular;
        // Reaching the top slot uses its own curve.
        if (height == weightHeights.Length - 1)
        {
            currentCurve = weightCurveMax;
        }
        while (runningTime <= animDuration) //Iterates frame-by-frame
        {
            // Moves from the starting height toward weightHeights[height] by the curve value at
            // the elapsed fraction of animDuration. For example, with start 0, target 4 and a
            // curve value of 0.5 at one second, the weight sits at 2.
            currentY = startingY + currentCurve.Evaluate(runningTime / animDuration) * (weightHeights[height] - startingY);
            var pos = new Vector3(WeightObject.transform.localPosition.x, currentY, WeightObject.transform.localPosition.z);
            WeightObject.transform.localPosition = pos;
            runningTime += Time.deltaTime;    //Keep track of time
            yield return null;    //Wait until next frame
        }

        // Re-enables the button for the next strike and highlights the reached label until
        // OnWinAnimEnd clears it.
        RedButton.interactable = true;
        animator.SetTrigger("Win");
        ValuesTexts[height].material = TextEffectMaterial;
    }

    public void OnWinAnimEnd() {
        // strikeCount - 1 is the strike just animated, because PressedButton already incremented
        // it.
        WinAmount += strikeValues[strikeCount - 1];

        foreach (var valuesText in ValuesTexts)
        {
            valuesText.material = null;
        }

        // Its callback runs when the win dialog closes. It stops the background loop, destroys
        // this dialog, then runs the level-up action if one was supplied.
        if (strikeCount == strikeValues.Length)
        {
            var winDialogPayload = new StrengthGameWinDialog.StrengthGameWinOpenPayload((float) WinAmount, () =>
            {
                GameManager.Instance.Sound.StopSound(Assets.Scripts.Managers.SoundManager.SoundType.StrengthTestBackground, 0f);
                this.DestroyDialog();

                if (_payload.LevelupPayload?.action != null)
                {
                    _payload.LevelupPayload.action();
                }
            }, _payload.LevelupPayload);

            DialogManager.Instance.ShowNewDialog(winDialogPayload);
            DialogManager.Instance.CallNextDialog();
        }
    }

    public void PlayHammerSound() {
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.StrengthTestHammerStrike);
    }
}
