/*
 * Maps the Escape and Space keys to game actions, checked every frame in Update. Escape is ignored
 * while the loader canvas is active. Otherwise it first dismisses an open dialog; if none is open,
 * it returns from a machine to the lobby when MainSceneObjectsHolder is active, and opens a
 * high-priority quit dialog when it is not. Space stops the reels when the bottom bar reports a
 * spin and starts a spin otherwise.
 */
namespace Assets.Scripts.Managers
{
    using Assets.Dialogs.QuitGameDialog.Scripts;
    using Assets.Scripts.Common.Dialogs;

    using UnityEngine;

    public class HardwareInputManager : MonoBehaviour
    {
        public void Update()
        {
            // ESC Key
            if (!GameManager.Instance.LoaderCanvas.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
            {
                if (DialogManager.Instance.IsDisplayingDialog())
                {
                    DialogManager.Instance.OnHardwareBackDismissDialog();
                }
                else if (GameManager.Instance.MainSceneObjectsHolder.activeInHierarchy)
                {
                    GameManager.Instance.TopBar.OnGotoLobby();
                }
                else
                {
                    var quitGameDialogPayload = new QuitGameDialogPayload(DialogPriority.High);
                    DialogManager.Instance.ShowNewDialog(quitGameDialogPayload);
                }
            }

            // Spacebar
            if (Input.GetKeyUp(KeyCode.Space))
            {
                if (GameManager.Instance.BottomBar.IsSpinning())
                {
                    GameManager.Instance.BottomBar.OnStopButtonPress();
                }
                else
                {
                    GameManager.Instance.BottomBar.OnSpinButtonClick();
                }
            }
        }
    }
}
