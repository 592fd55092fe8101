// Stand-in for the LoopScrollRect plug-in's UnityEngine.UI.LoopScrollPrefabSource (hands out cell objects of a prefab from a pool and takes them back).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        // Pooled cells wait, inactive, under this object, as under the plug-in's ResourceManager.
        private static GameObject sPoolRoot;

        public string prefabName = string.Empty;

        private readonly Stack<GameObject> mAvailable = new Stack<GameObject>();

        public virtual GameObject GetObject()
        {
            GameObject cell = null;
            while (cell == null && mAvailable.Count > 0)
            {
                cell = mAvailable.Pop();
            }
            if (cell == null)
            {
                cell = Object.Instantiate(Resources.Load<GameObject>(prefabName), PoolRoot().transform, false);
            }
            cell.SetActive(true);
            return cell;
        }

        public virtual void ReturnObject(Transform go)
        {
            CellMessages.Send(go.gameObject, "ScrollCellReturn", null);
            go.gameObject.SetActive(false);
            go.SetParent(PoolRoot().transform, false);
            mAvailable.Push(go.gameObject);
        }

        private static GameObject PoolRoot()
        {
            if (sPoolRoot == null)
            {
                sPoolRoot = new GameObject("ResourceManager");
                Object.DontDestroyOnLoad(sPoolRoot);
            }
            return sPoolRoot;
        }
    }
}
