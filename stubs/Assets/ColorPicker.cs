// Stand-in for the HSV Color Picker asset's ColorPicker component: the picked colour (CurrentColor) and the
// event sent when it changes (onValueChanged). Of the picker's own controls only its hex field is rebuilt (child
// hexField): a colour typed there as #RRGGBB or #RRGGBBAA is picked, and it shows the picked colour. The colour
// also changes when CurrentColor is set by the project's code; onValueChanged is sent whenever the new colour
// differs from the old.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    [SerializeField] Color color = Color.white;

    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    [SerializeField] UnityEngine.UI.InputField hexField;

    void Awake()
    {
        hexField.text = Hex(color);
        hexField.onEndEdit.AddListener(hexTyped);
    }

    void hexTyped(string text)
    {
        uint value;
        string hex = text.Trim().TrimStart('#');
        if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
        {
            if (hex.Length == 6)
                value = value << 8 | 0xFF;
            CurrentColor = new Color((value >> 24) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
        }
        hexField.text = Hex(color);
    }

    static string Hex(Color c)
    {
        return "#" + ((int)System.Math.Round(c.r * 255)).ToString("X2") + ((int)System.Math.Round(c.g * 255)).ToString("X2")
            + ((int)System.Math.Round(c.b * 255)).ToString("X2") + (c.a < 1f ? ((int)System.Math.Round(c.a * 255)).ToString("X2") : "");
    }

    public Color CurrentColor
    {
        get { return color; }
        set
        {
            if (color.Equals(value))
                return;
            color = value;
            if (hexField != null)
                hexField.text = Hex(value);
            onValueChanged.Invoke(value);
        }
    }
}
