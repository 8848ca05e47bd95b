// Stand-in for OVRInput of the Oculus Integration (the Oculus Touch controllers), the part the project calls:
// button state (Get, GetDown) and the controllers' local poses. There is no device: the state is what the host or
// a test sets through the setters below (the project's code never calls them). Set it between frames; the frame
// loop is EngineHost's.
//   OVRInput.SetButton(RawButton button, bool pressed)   press or release; a press makes GetDown true for the
//                                                        next frame only, Get true until the release
//   OVRInput.SetPose(Controller controller, Vector3 localPosition, Quaternion localRotation)
//                                                        pose read by GetLocalControllerPosition/Rotation
//                                                        (zero position and no rotation until set)
//   OVRInput.Reset()                                     releases every button and forgets the poses
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Controller
    {
        None,
        LTouch,
        RTouch
    }

    public enum RawButton
    {
        None,
        A,
        B,
        Y,
        LThumbstick,
        RThumbstick
    }

    static readonly HashSet<RawButton> s_Held = new HashSet<RawButton>();
    static readonly Dictionary<RawButton, int> s_DownFrame = new Dictionary<RawButton, int>();
    static readonly Dictionary<Controller, Vector3> s_Positions = new Dictionary<Controller, Vector3>();
    static readonly Dictionary<Controller, Quaternion> s_Rotations = new Dictionary<Controller, Quaternion>();

    public static bool Get(RawButton button)
    {
        return s_Held.Contains(button);
    }

    public static bool GetDown(RawButton button)
    {
        int frame;
        return s_DownFrame.TryGetValue(button, out frame) && frame == EngineHost.FrameCount;
    }

    public static Vector3 GetLocalControllerPosition(Controller controller)
    {
        Vector3 position;
        return s_Positions.TryGetValue(controller, out position) ? position : Vector3.zero;
    }

    public static Quaternion GetLocalControllerRotation(Controller controller)
    {
        Quaternion rotation;
        return s_Rotations.TryGetValue(controller, out rotation) ? rotation : new Quaternion(0f, 0f, 0f, 1f);
    }

    public static void SetButton(RawButton button, bool pressed)
    {
        if (pressed && s_Held.Add(button))
            s_DownFrame[button] = EngineHost.FrameCount + 1;
        else if (!pressed)
            s_Held.Remove(button);
    }

    public static void SetPose(Controller controller, Vector3 localPosition, Quaternion localRotation)
    {
        s_Positions[controller] = localPosition;
        s_Rotations[controller] = localRotation;
    }

    public static void Reset()
    {
        s_Held.Clear();
        s_DownFrame.Clear();
        s_Positions.Clear();
        s_Rotations.Clear();
    }
}
