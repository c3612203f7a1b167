using UnityEngine;
using UnityEngine.Events;

namespace Assets.GUIElements
{
    public class UISwitch : MonoBehaviour
    {
        [SerializeField]
        private bool On;

        /// <summary>
        /// A reference to the field to be positioned for the On/Off Option
        /// </summary>
        public RectTransform	Button;

        /// <summary>
        /// Event invoked whenever the switch is toggled
        /// </summary>
        public UnityEvent		OnSwitch;

        /// <summary>
        /// Local flag to indicate a value change in the On variable
        /// </summary>
        private bool _isValueChanged;

        // Use this for initialization
        void Start()
        {
            // Mirrors once at startup, so the knob ends opposite its placed position.
            positionButton();
        }

        // Called once per frame
        void Update()
        {
            // Check if a value change has been made
            if(_isValueChanged)
            {
                positionButton();
                // Clearing stops a mirror every frame.
                _isValueChanged = false;
            } // END if

        } // END Update()

        /// <summary>
        /// Allows external classes to access the most recent updated
        /// switch state information of the switch.
        /// </summary>
        /// <param name="isOn">true = ON false = OFF</param>
        public void SetSwitchState(bool isOn)
        {
            // Only a change of state mirrors x, e.g. 20 becomes -20; the same state keeps x.
            Button.localPosition = new Vector3((On == isOn ? Button.localPosition.x : -Button.localPosition.x),Button.localPosition.y);
            On = isOn;
        }

        /// <summary>
        /// Flips the switch state and notifies listeners
        /// </summary>
        public void OnToggle()
        {
            On = !On;

            // The knob moves on the next Update, after listeners run.
            _isValueChanged = true;

            if (OnSwitch != null)
                OnSwitch.Invoke();
        } // END OnToggle()

        /// <summary>
        /// Mirrors the button to the other side of the switch
        /// </summary>
        private void positionButton()
        {
            // Negating x mirrors the knob about its parent's pivot, so two calls restore it; an x
            // of 0 never moves.
            Button.localPosition = new Vector3(Button.localPosition.x * -1, Button.localPosition.y);
        } // END positionButton()



    } // END class UISwitch

} // END namespace Assets.GUIElements
