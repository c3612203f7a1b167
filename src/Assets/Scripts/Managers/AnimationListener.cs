using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Sits beside the machine Animator and hands its animation events to the current machine:
    /// the end of the free-spins intro starts the first free spin, the end of the return clip
    /// closes the free-spins run.
    /// </summary>
    public class AnimationListener : MonoBehaviour
    {
        public SlotManager SlotManager;

        public void gotoNextFreeSpin()
        {
            SlotManager.gotoNextFreeSpin();
        }

        public void OnFreeSpinsExitAnimation()
        {
            SlotManager.OnFreeSpinsExitAnimation();
        }
    }
}
