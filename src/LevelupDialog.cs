/*
 * A level-up dialog that plays the level intro sound when it opens. When the bonus game button is
 * pressed, it dismisses itself and opens the strength game dialog, passing the strength data and
 * the level-up payload.
 */
using Assets.Dialogs.LevelupDialog.Scripts;
using Assets.Scripts.Common.Dialogs;

public class LevelupDialog : BaseDialog
{

    private LevelupOpenDialogPayload _payload;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        _payload = (LevelupOpenDialogPayload)payload;

        PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.LevelIntro);
    }

    public void OnPlayBonusGamePressed()
    {
        DismissDialog();
        DialogManager.Instance.ShowNewDialog(new StrengthGameDialog.StrengthGameOpenPayload(_payload.StrengthData.AvailableValues, _payload.StrengthData.StrikeValues, _payload),false);
    }
}
