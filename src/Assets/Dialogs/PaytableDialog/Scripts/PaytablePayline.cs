/*
 * Holds inspector references for a payline: its symbols container, plus the symbol and label
 * prefabs.
 */
using UnityEngine;

namespace Assets.Dialogs.PaytableDialog.Scripts
{
    public class PaytablePayline : MonoBehaviour
    {
        public GameObject SymbolsContainer;
        public GameObject SymbolPrefab;
        public GameObject LabelPrefab;
    }
}
