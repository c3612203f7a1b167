/*
 * Turns Unity's OnApplicationFocus callback into a plain C# event, raising OnApplicationActivated
 * when the application gains focus; while _firstFocus is true, one such gain is swallowed and the
 * flag is cleared.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Events
{
    public class UnityEventDispatcher : MonoBehaviour
    {
        bool _firstFocus;
        public event Action OnApplicationActivated;

        /// <summary>
        /// Losing focus (false) raises nothing; only gaining focus can notify subscribers.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus == true)
            {
                if (_firstFocus == true)//ignore this first OnApplication focus event
                {
                    _firstFocus = false;
                    return;
                }
                
                if (OnApplicationActivated != null)
                {
                    OnApplicationActivated();
                }
            }       
        }
    }
}
