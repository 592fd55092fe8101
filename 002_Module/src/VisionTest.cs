/*
 * Each frame, places mRect using pos and scale as fractions of the screen size, with y flipped and
 * a 1920x1080 reference.
 */
using UnityEngine;
using UI;


public class VisionTest : MonoBehaviour
{
    public VisionRect mRect;
    public Vector2 pos;
    public Vector2 scale;

    private void Update()
    {
        mRect.SetPose(new Vector2(
            pos.x * Screen.width,
            -pos.y * Screen.height),
            new Vector2(scale.x * Screen.width, scale.y * Screen.height),
            VisionDrawType.HeadAndShoulder,
            new Vector2(1920, 1080));
    }

}
