/*
 * Shows a formatted scatter win amount. After four seconds it dismisses itself and runs the
 * payload's callback, if one was given. The payload is cast directly, so any other payload type
 * throws.
 */
using System.Collections;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class DreamlandScatterWinDialog : BaseDialog
{
    public Text WinAmountText;

    private System.Action _callback;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        WinAmountText.text = StringFormatHelper.FormatComma(((DreamlandScatterWinDialogPayload) payload).WinAmount);
        _callback = ((DreamlandScatterWinDialogPayload) payload).Callback;
        StartCoroutine(destroy());
    }

    private IEnumerator destroy()
    {
        yield return new WaitForSeconds(4f);
        DismissDialog();
        if (_callback != null)
        {
            _callback();
        }
    }
}
