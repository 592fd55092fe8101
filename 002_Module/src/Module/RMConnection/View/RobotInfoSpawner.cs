/*
 * Replaces a placeholder image with a RobotInfo prefab loaded from Resources. The prefab is
 * parented here at unit scale, centred on its anchor and named "RobotInfo".
 */
using COMMON;
using UnityEngine;

namespace Module.RMConnection.View
{
    public class RobotInfoSpawner:MonoBehaviour
    {
        void Awake()
        {
            transform.Find("PlaceHolderImage").gameObject.SetActive(false);
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("RobotInfo"), transform);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            go.name = "RobotInfo";
        }
    }
}
