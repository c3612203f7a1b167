using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Sits beside the machine Animator; it is told the machine being played, which the
    /// animation events of the machine's clips are meant for.
    /// </summary>
    public class AnimationListener : MonoBehaviour
    {
        public SlotManager SlotManager;
    }
}
