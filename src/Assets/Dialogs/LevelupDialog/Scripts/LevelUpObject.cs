/*
 * Holds references to the Text fields for a level number and its bonus amount.
 */
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.LevelupDialog.Scripts
{
    public class LevelUpObject : MonoBehaviour
    {
        public Text Level;
        public Text BonusAmount;

    }
}
