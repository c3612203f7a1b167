/*
 * Event arguments carrying whether auto-spin is active, set once when constructed and read-only
 * afterward.
 */
using System;

namespace Assets.Scripts.Events
{
    public class OnAutoSpinPressEventArgs  : EventArgs
    {
        public OnAutoSpinPressEventArgs(bool active)
        {
            IsActive = active;
        }

        public bool IsActive { get; private set; }
    }
}
