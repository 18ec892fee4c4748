// Stand-in for Unity's uGUI controls (UnityEngine.UI Selectable, Button, Slider, Dropdown, ScrollRect): keep values and raise their events, draw nothing; written from this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1
        }

        [SerializeField]
        bool m_Interactable = true;
        [SerializeField]
        Transition m_Transition = Transition.ColorTint;
        [SerializeField]
        Graphic m_TargetGraphic;
        bool pointerDown;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// The transition is stored only. Unlike Unity, no colour tint is ever applied to the
        /// target graphic when the control's state changes.
        /// </summary>
        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        // Unset, it is the Graphic on the same object: what the editor fills in when a control is
        // added to a scene (scenes are built in code here).
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>
        /// This reads only the interactable flag. In Unity, an enclosing CanvasGroup that disallows
        /// interaction also makes it false.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        /// <summary>
        /// This only records the press. Unlike Unity, it selects nothing in the event system and
        /// changes no visual state.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                pointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                pointerDown = false;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        float m_MinValue;
        [SerializeField]
        float m_MaxValue = 1f;
        [SerializeField]
        bool m_WholeNumbers;
        [SerializeField]
        protected float m_Value;
        [SerializeField]
        SliderEvent m_OnValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = m_MinValue <= m_MaxValue ? Mathf.Clamp(input, m_MinValue, m_MaxValue) : Mathf.Clamp(input, m_MaxValue, m_MinValue);
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (v == m_Value)
                return;
            m_Value = v;
            if (sendCallback)
                m_OnValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            string m_Text;
            [SerializeField]
            Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public OptionData(Sprite image)
            {
                m_Image = image;
            }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        Text m_CaptionText;
        [SerializeField]
        Image m_CaptionImage;
        [SerializeField]
        int m_Value;
        [SerializeField]
        List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        void Set(int input, bool sendCallback)
        {
            if (m_Options.Count == 0)
                return;
            int v = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (v == m_Value)
                return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData shown = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null)
                m_CaptionText.text = shown != null && shown.text != null ? shown.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = shown != null ? shown.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }
    }

    /// <summary>
    /// This is an empty control: none of Unity's ScrollRect members or scrolling behaviour exist
    /// here.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
    }
}
