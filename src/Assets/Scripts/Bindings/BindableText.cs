/*
 * Copies each bound string onto the required Text component, which is fetched in Start before
 * base.Start subscribes to updates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Bindings
{
    [RequireComponent(typeof (Text))]
    public class BindableText : Bindable<string>
    {
        private Text _text;

        protected override void Start()
        {
            _text = GetComponent<Text>();

            base.Start();
        }

        public override void UpdateValue(string value)
        {
            _text.text = value;
        }
    }
}
