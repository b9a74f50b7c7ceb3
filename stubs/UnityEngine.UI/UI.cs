// Stand-in for Unity UI (UnityEngine.UI): Graphic, Image, Text, Selectable, Button, Slider (value clamped,
// setting it fires onValueChanged), Toggle (its state), ScrollRect and LayoutElement. Nothing is drawn; the host clicks.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float _value;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.RoundToInt(value) : value, minValue, maxValue);
                if (v == _value)
                    return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field in this stub: changing it fires no event, unlike Unity's Toggle, whose
        /// isOn setter invokes onValueChanged when the state changes.
        /// </summary>
        public bool isOn;
    }

    public class ScrollRect : Behaviour
    {
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        Vector2 _normalizedPosition;

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class LayoutElement : Behaviour
    {
        public float preferredWidth;
        public float preferredHeight;
    }
}
