/*
 * Delegate for auto-spin presses, receiving the sender and OnAutoSpinPressEventArgs.
 */
using UnityEngine;

namespace Assets.Scripts.Events
{
    public delegate void OnAutoSpinPressEvent(object sender, OnAutoSpinPressEventArgs e);
}
