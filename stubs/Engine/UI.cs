// Stand-in for Unity's UI (uGUI) and its events: UnityEvent with its listeners, Graphic, Text, Image,
// Button, Toggle, ToggleGroup and Canvas. Nothing is drawn; the player reads what they hold (text, sprite,
// enabled) and a touch runs a Button's onClick or turns a Toggle on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners run in the order they were added; one added during Invoke takes
    /// effect from the next Invoke.</summary>
    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var call in m_Calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>Something drawn on a canvas; an enabled one under a Button is what a touch lands on.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        /// <summary>Never null: null is kept as "".</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    /// <summary>An on/off switch. Setting isOn fires onValueChanged only when the value changes; in an
    /// active group, turning one on turns the others off, and the last one on stays on unless the group
    /// allows all off. Its graphic (the check mark) shows while it is on.</summary>
    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleGroup m_Group;
        ToggleEvent m_OnValueChanged = new ToggleEvent();

        /// <summary>The check mark: shown while the toggle is on.</summary>
        public Graphic graphic;

        public bool interactable { get; } = true;
        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn && Live && m_Group.isActiveAndEnabled) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // An outline being read (an asset template) only takes the value.
                if (!Live) return;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                PlayEffect();
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable() { PlayEffect(); }

        void PlayEffect()
        {
            if (graphic != null) graphic.enabled = m_IsOn;
        }

        bool Live { get { return gameObject != null && !gameObject.m_IsAsset; } }
    }

    public class ToggleGroup : MonoBehaviour
    {
        List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        /// <summary>The toggles of this group that are on, in the order they joined.</summary>
        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.Where(t => t != null && t.isOn).ToList();
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Any(t => t != null && t.isOn);
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in m_Toggles.ToList())
                if (t != toggle && t != null) t.isOn = false;
        }
    }
}
