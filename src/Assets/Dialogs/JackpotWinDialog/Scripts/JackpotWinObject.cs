/*
 * Holds a reference to the Text that shows a jackpot win.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.JackpotWinDialog.Scripts
{
    public class JackpotWinObject : MonoBehaviour
    {
        public Text WinText;
    }
}
