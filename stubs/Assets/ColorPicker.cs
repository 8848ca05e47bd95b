// Stand-in for the HSV Color Picker asset's ColorPicker component: the picked colour (CurrentColor) and the
// event sent when it changes (onValueChanged). The picker's own sliders and colour box are not rebuilt: the colour
// changes when CurrentColor is set (by the project's code, the host or a test), and onValueChanged is sent
// whenever the new colour differs from the old.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    [SerializeField] Color color = Color.white;

    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    public Color CurrentColor
    {
        get { return color; }
        set
        {
            if (color.Equals(value))
                return;
            color = value;
            onValueChanged.Invoke(value);
        }
    }
}
