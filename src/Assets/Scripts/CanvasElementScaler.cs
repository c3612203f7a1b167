using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    [RequireComponent(typeof (RectTransform))]
    public class CanvasElementScaler : MonoBehaviour
    {
        /// <summary>
        /// Gap kept between the element's right edge and the canvas edge.
        /// </summary>
        private const int PaddingFromRight = 12;
        public RectTransform TopBar;

        protected void Start()
        {
            ApplyScale();
        }

        public void ApplyScale()
        {
            // element's rect
            var selfRect = (RectTransform) transform;

            // canvas size
            var canvasSize = GameManager.Instance.MainCanvas.transform.GetComponent<RectTransform>().sizeDelta;
            // In portrait the usable height becomes x*x/y, e.g. 1080x1920 gives 1080/1920*1080 =
            // 607.5.
            if (canvasSize.y > canvasSize.x)
            {
                var newHeight = (canvasSize.x/canvasSize.y)*canvasSize.x;
                canvasSize = new Vector2(canvasSize.x, newHeight);
            }

            // x position
            var xPos = canvasSize.x*selfRect.anchorMin.x + selfRect.sizeDelta.x*(1 - selfRect.pivot.x) + selfRect.anchoredPosition.x;
            // y position
            var yPos = canvasSize.y*selfRect.anchorMin.y + selfRect.sizeDelta.y*(1 - selfRect.pivot.y) + selfRect.anchoredPosition.y;

            // calculate
            var contentCapacity = new Vector2((canvasSize.x - xPos - PaddingFromRight), canvasSize.y - yPos - TopBar.sizeDelta.y);

            // default scale: 1
            var scale = 1f;

            // The axis with less free space for the element's size on it decides, so one uniform
            // scale fits both; e.g. 200 free on a 400-wide element gives 1.5.
            if (contentCapacity.x/selfRect.sizeDelta.x < contentCapacity.y/selfRect.sizeDelta.y)
            {
                scale = 1 + contentCapacity.x/selfRect.sizeDelta.x;
            }
            else
            {
                scale = 1 + contentCapacity.y/selfRect.sizeDelta.y;
            }

            // Z scale is left as it was; only X and Y change.
            transform.localScale = new Vector3(scale, scale, transform.localScale.z);
        }
    }
}
