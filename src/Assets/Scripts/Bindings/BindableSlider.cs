/*
 * Moves the required Slider to each bound float and, when a Text is assigned, also shows that
 * value as a rounded percentage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Bindings
{
    [RequireComponent(typeof (Slider))]
    public class BindableSlider : Bindable<float>
    {
        private Slider _slider;
        public Text _text;

        protected override void Start()
        {
            _slider = GetComponent<Slider>();

            base.Start();
        }

        public override void UpdateValue(float value)
        {
            _slider.value = value;
            if (_text != null)
            {
                // The value is read as a fraction: 0.456 becomes 45.6, rounds to 46, and is shown
                // as "46%".
                _text.text = Mathf.Round(value * 100) + "%";
            }
        }
    }
}
