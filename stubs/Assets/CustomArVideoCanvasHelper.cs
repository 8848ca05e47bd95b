// Stand-in for CustomArVideoCanvasHelper, the project's copy of the Universal Media Player sample component that
// fits the player's video picture to a canvas. Only its link to the player (_mediaPlayer) is used; with no video
// decoded (see UniversalMediaPlayer.cs) there is no picture to fit, so it only holds that link.
using UnityEngine;

public class CustomArVideoCanvasHelper : MonoBehaviour
{
    public UniversalMediaPlayer _mediaPlayer;
}
