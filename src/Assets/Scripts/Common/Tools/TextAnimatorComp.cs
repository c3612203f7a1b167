/*
 * Animates the number shown in a UI Text toward a target. AnimateTo reads the current value back
 * from the text, then either lets Update ease it per frame or, for rising values with the OverTime
 * type, starts a coroutine that counts up on a fixed schedule.
 */
using Assets.Scripts.Helpers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.Tools
{
    /// <summary>
    /// This animator updates text to target value using animation  
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextAnimatorComp : MonoBehaviour
    {
        private Text _myText;
        float target;
        float current;
        bool AnimateOn;
        public float StepSize = 0.75f;
        public float AnimationDelta = 10;
        public TextAnimationType AnimationType;

        public void Awake()
        {
            _myText = GetComponent<Text>();
        }

        public void AnimateTo(double targetValue, float duration = -1)
        {
            this.target = (float)targetValue;
            // Unparsable text makes TryParse set current to 0, so the count starts from zero.
            float.TryParse(_myText.text, out this.current);
            // Falling values always use the per-frame easing, even with OverTime.
            if (AnimationType == TextAnimationType.Basic || current > target)
            {
                AnimateOn = true;
            }
            else if (AnimationType == TextAnimationType.OverTime)
            {
                StartCoroutine(increaseOverTime(target, duration));
            }
        }

        IEnumerator increaseOverTime(float targetNum, float duration)
        {
            // From 0 to 100 over a duration of 2 with a delta of 10, step is 50 per second and
            // each of 20 ticks, 0.1 s apart, adds 5.
            float step = (targetNum - this.current) / duration;
            for (int i = 0; i < duration; i++)
            {
                for (int j = 0; j < this.AnimationDelta; j++)
                {
                    current = Mathf.Min(current + step / this.AnimationDelta, targetNum);
                    _myText.text = StringFormatHelper.FormatComma(current);
                    yield return new WaitForSeconds(1f / this.AnimationDelta);
                }
            }
            // The count ends on the exact target, also when the loop never ran.
            current = targetNum;
            _myText.text = StringFormatHelper.FormatComma(current);
        }

        public void Update()
        {
            if (AnimateOn)
            {
                // Each frame covers StepSize of the remaining gap, so 0 toward 1000 reads 750,
                // then 937.5, and snaps to the target once within 1.
                current = Mathf.Lerp(current, target, StepSize);
                if (Mathf.Abs(current - target) < 1.0f)
                {
                    current = target;
                    AnimateOn = false;
                }
                _myText.text = StringFormatHelper.FormatComma(current);
            }


        }
    }
}
