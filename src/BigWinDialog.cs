/*
 * Shows a big win amount, starting at "0". Initialize stores the amount and an optional callback,
 * plays a sound and starts a five-second countdown that runs the callback and then dismisses the
 * dialog. animateText, called from outside this class, counts the label up to the amount while the
 * counter loop sound plays for 2.1 seconds.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.Common.Dialogs;
using System.Collections.Generic;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using Fabric.Answers;

public class BigWinDialog : BaseDialog
{
    public Text AmounText;
    public Action callback;

    private float value;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        AmounText.text = "0";
        value = ((BigWinOpenPayload)payload).amount;
        // When the payload has no callback, the field keeps whatever it already held.
        if (((BigWinOpenPayload)payload).callback != null)
            callback = ((BigWinOpenPayload)payload).callback;
        StartCoroutine(SelfDustructIn(5));
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.BigWin2,1f);
    }

    public void animateText()
    {
        StartCoroutine(AnimateTextEnumerator());
    }

    IEnumerator AnimateTextEnumerator()
    {
        AmounText.GetComponent<TextAnimatorComp>().AnimateTo(value,1);

        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.CounterLoop,1);
        yield return new WaitForSeconds(2.1f);
        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop,0);
    }

    /// <summary>
    /// Runs the callback before DismissDialog, so the callback sees the dialog still open.
    /// </summary>
    IEnumerator SelfDustructIn(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("destroying big win");

        if (callback != null)
          callback();
        DismissDialog();

    }
}
