/*
 * Spins the cursor object while it is active.
 */
using UnityEngine;

public class OVRWaitCursor : MonoBehaviour
{
	public Vector3 rotateSpeeds = new Vector3(0, 0, -60);

	void Update()
	{
		// The speeds are degrees per second on each axis, so the default turns it 60° per second
		// backwards around z.
		transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
	}
}
