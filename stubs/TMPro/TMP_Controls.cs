// Stand-in for TextMeshPro's controls: TMP_Dropdown (options and value) and TMP_InputField (text and its events).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData(string text) { m_Text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new();
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>
        /// As in TextMeshPro: ignored when unchanged or without options, else clamped to the options; onValueChanged
        /// is then raised.
        /// </summary>
        public int value { get => m_Value; set => Set(value, true); }
        private void Set(int v, bool notify)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            // Only the value is stored; TextMeshPro's dropdown also refreshes its caption text and
            // image at this point, which this stub, having neither, skips.
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            if (notify) m_OnValueChanged.Invoke(m_Value);
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new();
        [SerializeField] private SubmitEvent m_OnEndEdit = new();
        [SerializeField] private SubmitEvent m_OnSubmit = new();
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
