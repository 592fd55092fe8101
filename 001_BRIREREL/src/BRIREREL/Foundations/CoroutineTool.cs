using UnityEngine;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// An empty component on its own object, so classes that are not components can run
    /// coroutines. The object is kept across scene loads until DeleteCoroutineTool.
    /// </summary>
    public class CoroutineTool : MonoBehaviour
    {
        public static CoroutineTool CreateCoroutineTool(string name)
        {
            GameObject go = new GameObject(name);
            DontDestroyOnLoad(go);
            return go.AddComponent<CoroutineTool>();
        }

        public static void DeleteCoroutineTool(CoroutineTool tool)
        {
            if (tool != null)
            {
                tool.StopAllCoroutines();
                Destroy(tool.gameObject);
            }
        }
    }
}
