// Stand-in for the LoopScrollRect plug-in's UnityEngine.UI.LoopScrollRect (a scroll view that fills its content with pooled cells through a data source; nothing is drawn, so every cell of the list is filled).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LoopScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped,
        }

        public LoopScrollPrefabSource prefabSource;

        // A negative count means an endless list.
        public int totalCount;

        [NonSerialized]
        public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;

        private RectTransform mContent;

        public MovementType movementType { get; set; } = MovementType.Elastic;

        public Vector2 velocity { get; set; }

        // Cells go under Viewport/Content as in the plug-in's scroll view.
        public RectTransform content
        {
            get
            {
                if (mContent == null)
                {
                    Transform found = transform.Find("Viewport/Content");
                    mContent = (found != null ? found : transform) as RectTransform;
                }
                return mContent;
            }
            set { mContent = value; }
        }

        public void RefillCells(int offset = 0)
        {
            RectTransform cells = content;
            if (prefabSource == null || cells == null)
            {
                return;
            }
            velocity = Vector2.zero;
            for (int i = cells.childCount - 1; i >= 0; i--)
            {
                prefabSource.ReturnObject(cells.GetChild(i));
            }
            // An endless list gets one view's height of cells; one cell when sizes are unknown.
            RectTransform view = cells.parent as RectTransform;
            float viewHeight = view == null ? 0f : view.rect.height;
            float filled = 0f;
            for (int index = Math.Max(offset, 0); totalCount < 0 || index < totalCount; index++)
            {
                Transform cell = prefabSource.GetObject().transform;
                cell.SetParent(cells, false);
                dataSource.ProvideData(cell, index);
                if (totalCount < 0)
                {
                    filled += CellHeight(cell);
                    if (filled <= 0f || filled >= viewHeight)
                    {
                        break;
                    }
                }
            }
            cells.anchoredPosition = Vector2.zero;
        }

        // Scrolls so that the cell with this index comes first.
        public void SrollToCell(int index, float speed)
        {
            if (totalCount >= 0 && (index < 0 || index >= totalCount))
            {
                Debug.LogWarning("invalid index " + index);
                return;
            }
            RectTransform cells = content;
            if (cells == null)
            {
                return;
            }
            float offset = 0f;
            for (int i = 0; i < index && i < cells.childCount; i++)
            {
                offset += CellHeight(cells.GetChild(i));
            }
            velocity = Vector2.zero;
            cells.anchoredPosition = new Vector2(cells.anchoredPosition.x, offset);
        }

        private static float CellHeight(Transform cell)
        {
            LayoutElement element = cell.GetComponent<LayoutElement>();
            if (element != null && element.preferredHeight > 0f)
            {
                return element.preferredHeight;
            }
            RectTransform rect = cell as RectTransform;
            return rect == null ? 0f : rect.rect.height;
        }
    }
}
