/*
 * Lists the VR control methods, with None as the last option.
 */
namespace Jalnolin.Player.VR.Data
{
    public enum Control_Method
    {
        Raycast,
        Spherecast,
        None
    }
}
