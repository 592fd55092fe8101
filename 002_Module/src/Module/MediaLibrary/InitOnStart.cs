/*
 * On Start, copies the inspector's totalCount (default -1) into the required LoopScrollRect and
 * refills its cells.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Module.MediaLibrary
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(LoopScrollRect))]
    public class InitOnStart : MonoBehaviour
    {
        public int totalCount = -1;

        // Use this for initialization
        void Start()
        {
            LoopScrollRect ls = GetComponent<LoopScrollRect>();
            ls.totalCount = totalCount;
            ls.RefillCells();
        }
    }
}
