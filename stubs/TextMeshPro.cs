// Stand-in for the TextMesh Pro package, written for this project; plain holders of what is set.
// Nothing is rendered: a text's rendered size is a plain measure of its characters.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1
    }

    public class TMP_Text : Graphic
    {
        public const float CharWidth = 10f;
        public const float LineHeight = 20f;

        public string text { get; set; } = "";
        public FontStyles fontStyle { get; set; }
        public bool enableWordWrapping { get; set; } = true;

        public Vector2 GetRenderedValues()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * CharWidth, lines.Length * LineHeight);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private int current;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public TMP_Text captionText { get; set; }

        /// <summary>
        /// -1 is nothing selected; the caption shows the chosen option.
        /// </summary>
        public int value
        {
            get { return current; }
            set
            {
                current = value;
                if (captionText != null && value >= 0 && value < options.Count)
                {
                    captionText.text = options[value].text;
                }
            }
        }
    }
}
