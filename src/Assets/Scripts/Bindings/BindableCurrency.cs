/*
 * Shows a bound double by having the attached TextAnimatorComp animate the text toward each new
 * value over AnimationDuration, which defaults to 10.
 */
using Assets.Scripts.Common.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Bindings
{
    public class BindableCurrency : Bindable<double>
    {
        private Text _text;
        private TextAnimatorComp _textAnim;

        public float AnimationDuration = 10f;

        protected override void Start()
        {
            _text = GetComponent<Text>();
            _textAnim = GetComponent<TextAnimatorComp>();

            // Both components are fetched before base.Start subscribes, so they are already set
            // when the first update arrives.
            base.Start();
        }

        public override void UpdateValue(double value)
        {
            _textAnim.AnimateTo(value, AnimationDuration);
        }
    }
}
