/*
 * Shows a personal jackpot win using the comma-formatted amount and the machine's background
 * sprite from the payload. A coroutine then dismisses the dialog after four seconds.
 */
using System.Collections;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class PersonalJackpotWinDialog : BaseDialog
{
    public Text WinAmountText;
    public Image Background;

    private PersonalJackpotWinDialogPayload _payload;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        _payload = (PersonalJackpotWinDialogPayload)payload;
        WinAmountText.text = StringFormatHelper.FormatComma(_payload.WinAmount);
        Background.sprite = _payload.Sprite;
        StartCoroutine(destroy());
    }

    /// <summary>
    /// Counts scaled time, so a zero timeScale keeps the dialog open.
    /// </summary>
    IEnumerator destroy()
    {
        yield return new WaitForSeconds(4.0f);
        DismissDialog();
    }
}
