// Stand-in for the Unity engine (not Unity): the UI and TextMeshPro components the scripts use,
// holding their values with nothing drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public Image image => GetComponent<Image>();
    }

    /// <summary>Keeps value within minValue..maxValue and fires onValueChanged when it changes.</summary>
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
        public Graphic placeholder;

        /// <summary>Gives the field the keyboard focus; there is no keyboard focus here.</summary>
        public void ActivateInputField() { }
    }

    /// <summary>A value of -1 means nothing is chosen yet; onValueChanged fires when it changes.</summary>
    public class TMP_Dropdown : Behaviour
    {
        internal readonly List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current = -1;

        public int value
        {
            get => current;
            set
            {
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> optionNames) => options.AddRange(optionNames);

        /// <summary>Redraws the caption; nothing is drawn here.</summary>
        public void RefreshShownValue() { }
    }
}
