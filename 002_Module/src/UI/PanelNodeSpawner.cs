/*
 * At Awake, loads a prefab from Resources by PathAndName, instantiates it under this object at
 * zero local position and unit scale, and names it after the last path segment. It then calls the
 * virtual AfterAwakeMethod hook, which subclasses can override.
 */
using UnityEngine;

namespace UI
{
    public class PanelNodeSpawner : MonoBehaviour
    {
        [Header("Perfab Path And Name That You Want To Spawn")]
        public string PathAndName;
        public bool isActiveAfterSpawn = true;

        private void Awake()
        {
            if (string.IsNullOrEmpty(PathAndName))
            {
                Debug.LogError("PathAndName can not be empty");
                return;
            }
            GameObject go = UnityEngine.Resources.Load<GameObject>(PathAndName);
            if (go != null)
            {
                GameObject cloneGo = GameObject.Instantiate(go, this.transform);
                cloneGo.transform.localScale = Vector3.one;
                cloneGo.transform.localPosition = Vector3.zero;

                //给clone一个名字
                string[] parts = PathAndName.Split('/');
                // For example, "UI/Panels/Menu" gives the name "Menu"; a path with no '/' keeps
                // the whole string.
                cloneGo.name = parts[parts.Length - 1];

                cloneGo.SetActive(isActiveAfterSpawn);

                // The hook runs only after a successful load; an empty or unknown path logs an
                // error and skips it.
                AfterAwakeMethod();
            }
            else
            {
                Debug.LogError(PathAndName + " can not be found");
            }
        }

        protected virtual void AfterAwakeMethod()
        {
            
        }
    }
}
