using UnityEngine;

namespace Jalnolin.Host
{
    /// <summary>
    /// The colour picker asset's demo scene (ColorPickerDemos.cs), opened with --scene: an image and a
    /// renderer that follow the picked colour, and a window that tilts toward the mouse.
    /// </summary>
    public static partial class Scenes
    {
        public const string ColorPickerDemo = "color-picker-demo";

        private static void BuildColorPickerDemo()
        {
            GameObject canvas = Build.Add<Canvas>(null, "Canvas").gameObject;
            Build.Set(Build.Add<ColorPicker>(canvas, "Picker"), "color", Color.red);
            Build.Add<ColorImage>(canvas, "Swatch");
            Build.Add<ColorPickerTester>(canvas, "Tester");
            Build.Add<TiltWindow>(canvas, "Window");
        }
    }
}
