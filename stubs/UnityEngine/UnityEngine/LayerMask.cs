// Stand-in for UnityEngine.LayerMask (a set of layers; layers are numbered by name in the order first asked for).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> sLayerNames = new List<string> { "Default" };

        private int mMask;

        public int value
        {
            get { return mMask; }
            set { mMask = value; }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            lock (sLayerNames)
            {
                foreach (string layerName in layerNames)
                {
                    int layer = sLayerNames.IndexOf(layerName);
                    // An unknown name takes the next free layer here, unlike Unity, where an
                    // undefined name adds no bit.
                    if (layer < 0 && sLayerNames.Count < 32)
                    {
                        sLayerNames.Add(layerName);
                        layer = sLayerNames.Count - 1;
                    }
                    if (layer >= 0)
                    {
                        mask |= 1 << layer;
                    }
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mMask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.mMask = intVal;
            return mask;
        }
    }
}
