/*
 * Three Unity components: one tints a renderer's material to follow a picker's colour, one tilts
 * its transform toward the mouse, and one keeps a UI Image in the picker's colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HSVChangedEvent : UnityEngine.Events.UnityEvent<float, float, float> { }

public class ColorPickerTester : MonoBehaviour
{
	public Renderer renderer;
	public ColorPicker picker;

	void Start()
	{
		picker.onValueChanged.AddListener(delegate(Color color) {
			renderer.material.color = color;
		});
		renderer.material.color = picker.CurrentColor;
	}

	// Update is called once per frame
	void Update()
	{

	}

}

// Mouse tilt effect

public class TiltWindow : MonoBehaviour
{
	Vector2 mRot = Vector2.zero;
	Transform mTrans;
	Quaternion mStart;
	public Vector2 range = new Vector2(5f, 3f);

	void Start()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update()
	{
		Vector3 mp = Input.mousePosition;
		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
		// Mouse offset from the screen centre, scaled to -1..1; on a 1920-wide screen, x=1440
		// gives (1440-960)/960 = 0.5.
		float x = Mathf.Clamp((mp.x - halfWidth) / halfWidth, -1f, 1f);
		float y = Mathf.Clamp((mp.y - halfHeight) / halfHeight, -1f, 1f);
		// Eases toward the target by deltaTime*5 each frame, so the tilt lags the mouse.
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);
		// Relative to the start rotation; at the top-right corner with default range this gives
		// Euler(-3, 5, 0).
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}

// Color picker

[RequireComponent(typeof(Image))]
public class ColorImage : MonoBehaviour
{
	public ColorPicker picker;

	private Image image;

	void Awake()
	{
		image = GetComponent<Image>();
		picker.onValueChanged.AddListener(ColorChanged);
		// AddListener does not invoke the listener, so the current colour is applied here.
		ColorChanged(picker.CurrentColor);
	}

	void OnDestroy()
	{
		picker.onValueChanged.RemoveListener(ColorChanged);
	}

	void ColorChanged(Color newColor)
	{
		image.color = newColor;
	}
}
