// Stand-in for OVRManager and OVRDisplay of the Oculus Integration, the part the project calls:
// OVRManager.display.RecenterPose() (OVRResetOrientation). There is no headset: recentring is counted in
// OVRManager.display.RecenterCount for the host or a test to read. The display exists without an OVRManager in the
// scene, so the project's code can call it in any scene.
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static OVRDisplay display { get; private set; } = new OVRDisplay();
}

public class OVRDisplay
{
    public int RecenterCount { get; private set; }

    public void RecenterPose()
    {
        RecenterCount++;
    }
}
