/*
 * Steps the light through six fixed local positions, 26 units apart, every 0.2 seconds, wrapping
 * after the last.
 */
using UnityEngine;

public class ProgressAnim : MonoBehaviour
{
    public GameObject light;
    private int index;
    private Vector3[] mLightPos = new Vector3[6] {
        new Vector3(-78f,-20f,0),
        new Vector3(-52f,-20f,0),
        new Vector3(-26f,-20f,0),
        new Vector3(0f,-20f,0),
        new Vector3(26f,-20f,0),
        new Vector3(52f,-20f,0),
    };

    private void Start()
    {
        InvokeRepeating("Updatapos", 0.2f, 0.2f);
    }

    private void Updatapos()
    {
        index++;
        // Because index starts at 0 and is incremented first, the first position shown is the
        // second entry (-52).
        index = index % 6;
        light.transform.localPosition = mLightPos[index];
    }
}
