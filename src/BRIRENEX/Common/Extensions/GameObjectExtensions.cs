using UnityEngine;

namespace BRIRENEX.Common.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Destroys the object at the end of the frame (Object.Destroy).
        /// </summary>
        public static void Destroy(this GameObject gameObject)
        {
            Object.Destroy(gameObject);
        }
    }
}
