/*
 * Three outcomes a Facebook login dialog can report; Skipped is the default value.
 */
namespace Assets.Dialogs.FBLoginDialog.Scripts
{
    public enum FBLoginDialogResult
    {
        Skipped,
        LoginSuccess,
        LoginFail
    }
}
