using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Extensions
{
    /// <summary>
    /// Both helpers change the first Text found on the button or its children, so the button must
    /// have one.
    /// </summary>
    public static class ButtonExtension
    {
        /// <summary>
        /// Changes text of target UI button
        /// </summary>
        /// <param name="button"></param>
        /// <param name="text">string that will be set to target button</param>
        public static void SetText(this Button button, string text)
        {
            var buttonText = button.gameObject.GetComponentInChildren<Text>();
            buttonText.text = text;
        }

        /// <summary>
        /// Changes text color of the button UI component
        /// </summary>
        /// <param name="button"></param>
        /// <param name="color">color that will be set to target button</param>
        public static void SetTextColor(this Button button, Color color)
        {
            var buttonText = button.gameObject.GetComponentInChildren<Text>();
            buttonText.color = color;
        }
    }
}
