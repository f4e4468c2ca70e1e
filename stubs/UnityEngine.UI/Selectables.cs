// Stand-in for UnityEngine.UI selectables: Button, Toggle, ToggleGroup, InputField, Dropdown; the host presses and types through Press/Type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        // As the editor does when the component is added: the graphic on the object (or its first child graphic).
        public Graphic targetGraphic
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>() ?? GetComponentInChildren<Graphic>());
            set => m_TargetGraphic = value;
        }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        /// <summary>
        /// Only the flag counts here; Unity also gives false while a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

        /// <summary>A click: onClick runs when the button is active, enabled and interactable.</summary>
        public bool Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }

        /// <summary>
        /// Any pointer button clicks here; Unity's Button ignores all but the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged ??= new ToggleEvent(); set => m_OnValueChanged = value; }

        public bool isOn { get => m_IsOn; set => Set(value); }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (value != null && m_IsOn && IsActive() && value.isActiveAndEnabled)
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // In an active group: switching on turns the others off; the last one on stays on unless the group allows none.
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>A click: flips isOn when the toggle is active, enabled and interactable.</summary>
        public bool Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            isOn = !isOn;
            return true;
        }

        /// <summary>
        /// Any pointer button flips the toggle here; Unity's Toggle reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        // The active toggles that name this group.
        private IEnumerable<Toggle> Toggles()
        {
            foreach (var t in FindObjectsOfType<Toggle>())
            {
                if (t.group == this && t.IsActive())
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// There is no membership check here; Unity throws an ArgumentException when the toggle is
        /// not registered in the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in new List<Toggle>(Toggles()))
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (var t in Toggles())
            {
                if (t.isOn)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>
        /// Setting text here fires no event and applies no character limit or content-type filter,
        /// unlike Unity's InputField.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }

        /// <summary>The user types text and ends the edit.</summary>
        public bool Type(string value)
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            text = value;
            return true;
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public string text { get => m_Text; set => m_Text = value; }

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        /// <summary>
        /// This only clamps here; Unity's Dropdown also refreshes the caption and raises
        /// onValueChanged.
        /// </summary>
        public int value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1)); }

        public void RefreshShownValue() { } // the caption is not drawn
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
    }
}
