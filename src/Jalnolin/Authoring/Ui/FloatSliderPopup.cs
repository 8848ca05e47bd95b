/*
 * Shows and hides a FloatSlider as a toolbar popup. Open initialises the slider with its range,
 * callbacks and error key before activating the object, and Close deactivates it. IsOpen mirrors
 * whichever of Open or Close ran last.
 */
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    public class FloatSliderPopup : MonoBehaviour, IToolbarPopup
    {
        [SerializeField]
        private bool alwaysOn;
        [SerializeField]
        private FloatSlider floatSlider;

        public bool IsAlwaysOn
        {
            get
            {
                return alwaysOn;
            }
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        public void Open(float currentValue, float min, float max, System.Action<float> onPropertyChanged,
            System.Action<float> onValueChanged, string errorName = "error_parsing_input")
        {
            floatSlider.Init(currentValue, min, max, onPropertyChanged, onValueChanged, errorName);
            gameObject.SetActive(true);
            IsOpen = true;
        }

        public void Close()
        {
            gameObject.SetActive(false);
            IsOpen = false;
        }
    }
}
