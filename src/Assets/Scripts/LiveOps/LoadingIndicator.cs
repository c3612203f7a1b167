using UnityEngine;

namespace Assets.Scripts.LiveOps
{
    /// <summary>
    /// A spinner: shown and turning while indicating, hidden otherwise.
    /// </summary>
    public class LoadingIndicator : MonoBehaviour
    {
        public float DegreesPerSecond = -360f;

        public void SetIsIndicating(bool isIndicating)
        {
            gameObject.SetActive(isIndicating);
        }

        private void Update()
        {
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + DegreesPerSecond * Time.deltaTime);
        }
    }
}
