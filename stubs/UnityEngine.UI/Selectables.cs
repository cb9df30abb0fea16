// Stand-in for the Unity engine's UI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider, InputField and ScrollRect keep their state and raise their events when it changes; no pointer input reaches them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        private Graphic m_TargetGraphic;

        public Transition transition { get; set; } = Transition.ColorTint;

        public bool interactable { get; set; } = true;

        // Unset, it is the Graphic on the same object, as the editor sets it when the component is added.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                // The range is fixed at Unity's default of 0 to 1; this stub has no minValue,
                // maxValue or wholeNumbers.
                float clamped = Mathf.Clamp01(value);
                if (m_Value == clamped)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // Nothing focuses a field: no pointer press or keyboard reaches it.
        public bool isFocused
        {
            get { return false; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }

        // No field is ever focused, so there is no edit to end.
        public void DeactivateInputField()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private Vector2 m_Velocity;
        private RectTransform m_Viewport;

        // A placeholder's scroll view (its prefab doesn't ship) holds its content as the child named so
        private RectTransform m_content;
        public RectTransform content
        {
            get { return m_content != null ? m_content : (m_content = transform.Find("content") as RectTransform); }
            set { m_content = value; }
        }

        public RectTransform viewport
        {
            // In Unity an unset viewport stays null and the scroll rect's own rect is used; here
            // an unset one is looked up as the child named Viewport.
            get { return m_Viewport != null ? m_Viewport : transform.Find("Viewport") as RectTransform; }
            set { m_Viewport = value; }
        }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private RectTransform viewRect
        {
            get { return viewport != null ? viewport : (RectTransform)transform; }
        }

        // Positions come from where the content lies in the view: 0 = left/bottom edge shown, 1 = right/top edge.
        // The content is taken to sit directly in the view, unrotated and unscaled.
        private float GetNormalizedPosition(int axis)
        {
            float contentMin = content.localPosition[axis] + content.rect.min[axis];
            float contentSize = content.rect.size[axis];
            float viewMin = viewRect.rect.min[axis];
            float viewSize = viewRect.rect.size[axis];
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            float contentMin = content.localPosition[axis] + content.rect.min[axis];
            float hidden = content.rect.size[axis] - viewRect.rect.size[axis];
            float newMin = viewRect.rect.min[axis] - value * hidden;
            Vector3 position = content.localPosition;
            position[axis] += newMin - contentMin;
            if (Mathf.Abs(content.localPosition[axis] - position[axis]) > 0.01f)
            {
                content.localPosition = position;
                m_Velocity[axis] = 0f;
            }
        }
    }
}
