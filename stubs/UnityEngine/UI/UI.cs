// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, InputField,
// Dropdown, Slider, GridLayoutGroup) (engine stand-in, written for this project; not Unity's code).
// Nothing is drawn: the components keep their state in serialized fields, so Instantiate and
// prefabs carry it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Selectable, this one has no interactable flag, transitions or navigation; it
    /// only marks a control.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field in this stub: setting it raises no onValueChanged and applies no character
        /// limit, unlike Unity's InputField.text setter.
        /// </summary>
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // As in Unity: with no options the value stays; otherwise it is clamped to the options and a
        // change is reported.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text : "";
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string s in newOptions) options.Add(new OptionData(s));
            RefreshShownValue();
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Constraint constraint;
        [SerializeField] int m_ConstraintCount = 2;
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }
}
