// Stand-in for TextMeshPro (namespace TMPro): the menu label's text, colour and style, with nothing drawn.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        LowerCase = 8,
        UpperCase = 16,
        SmallCaps = 32
    }

    public class TextMeshProUGUI : Component
    {
        public string text;
        public Color color = Color.white;
        public FontStyles fontStyle;
    }
}
