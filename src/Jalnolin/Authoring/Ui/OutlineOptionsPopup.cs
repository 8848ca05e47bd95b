/*
 * Makes a toolbar popup for outline colour and thickness. The Changed callbacks report live values
 * while the user adjusts them. The Selected callbacks report a committed change as an (old, new)
 * pair. The old values are captured in Open.
 */
using UnityEngine;
using Jalnolin.Common;
using System;

namespace Jalnolin.Authoring.Ui
{
	public class OutlineOptionsPopup : MonoBehaviour, IToolbarPopup
	{
		public ColorPickerWindow ColorPicker { private get; set; }

		public bool IsOpen { get; private set; }

		public bool IsAlwaysOn { get { return alwaysOn; } }

		public Action<Color> OnColorChanged;
		public Action<Color, Color> OnColorSelected;

		public Action<float> OnThicknessChanged;
		public Action<float, float> OnThicknessSelected;

		[SerializeField]
		private bool alwaysOn;

		[SerializeField]
		private ColorChooserButton colorButton;

		[SerializeField]
		private FloatSlider floatSlider;

		private Color oldColor;
		private float oldThickness;

		private void Start()
		{
			// ColorPicker has to be assigned before Start runs, because the button takes it only
			// here.
			colorButton.PickerWindow = ColorPicker;
			colorButton.OnOkClicked = onColorSelected;
			// Closing the picker reports its colour through the live-change path, not as a
			// selection.
			colorButton.OnPickerClosed = onColorChanged;
			colorButton.OnColorChanged = onColorChanged;
		}

		public void Open(Color currentColor, float currentThickness)
		{
			colorButton.CurrentColor = currentColor;
			// The starting values are kept so commits can report them. For example, a thickness
			// change from 2 to 3 calls OnThicknessSelected(2, 3).
			oldColor = currentColor;
			oldThickness = currentThickness;

			// The first callback raises the commit event and the second raises the live change.
			// The thickness is bounded by the Config limits.
			floatSlider.Init(currentThickness, Config.MinOutlineThickness, Config.MaxOutlineThickness, value => {
				if (OnThicknessSelected != null)
					OnThicknessSelected(oldThickness, value);
			}, value => {
				if (OnThicknessChanged != null)
					OnThicknessChanged(value);
			}, "error_parsing_outline_thickness");

			gameObject.SetActive(true);
			IsOpen = true;
		}

		private void onColorChanged(Color color)
		{
			if (OnColorChanged != null)
				OnColorChanged(color);
		}

		private void onColorSelected(Color color)
		{
			if (OnColorSelected != null)
				OnColorSelected(oldColor, color);
		}

		public void Close()
		{
			// Closing the popup also hides the colour picker if one is set.
			if (ColorPicker != null)
				ColorPicker.Hide();

			gameObject.SetActive(false);
			IsOpen = false;
		}
	}
}
