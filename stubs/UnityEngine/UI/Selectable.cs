// Stand-in for Unity's UI controls: Selectable and its Button, Slider and Scrollbar, and
// ScrollRect. They hold their state and events; a click is its onClick.Invoke() (the player and
// the tests call it, as Unity does when a pointer goes up over the button).
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Graphic _targetGraphic;

        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        public Selectable()
        {
            interactable = true;
            transition = Transition.ColorTint;
        }

        public bool interactable { get; set; }

        public Transition transition { get; set; }

        public ColorBlock colors { get; set; }

        public SpriteState spriteState { get; set; }

        /// <summary>When none is set, the graphic on the same object (as Unity's editor sets it up).</summary>
        public Graphic targetGraphic
        {
            get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }

        public float colorMultiplier { get; set; }
    }

    public struct SpriteState
    {
        public Sprite disabledSprite { get; set; }
    }

    public class Button : Selectable
    {
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }
    }

    public class Slider : Selectable
    {
        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>The value stays in the default range 0..1; setting a new value tells onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (_value == value)
                {
                    return;
                }
                _value = value;
                _onValueChanged.Invoke(value);
            }
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public Scrollbar verticalScrollbar { get; set; }
    }
}
