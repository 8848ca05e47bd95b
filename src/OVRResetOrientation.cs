/*
 * Recenters the headset pose when the chosen raw button is pressed.
 */
using UnityEngine;

public class OVRResetOrientation : MonoBehaviour
{
	public OVRInput.RawButton resetButton = OVRInput.RawButton.Y;

	void Update()
	{
		if (OVRInput.GetDown(resetButton))
			OVRManager.display.RecenterPose ();
	}
}
