/*
 * Moves UI selection through a fixed array with the Tab key, wrapping past the end and skipping
 * entries that are inactive in the hierarchy. Start selects the entry at currentIndex, and Update
 * asks GetNextSelectable on each Tab press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{
    public class SelectNavigator : MonoBehaviour
    {
        public Selectable[] selectables;
        public int currentIndex = 0;


        EventSystem es;
        void Start()
        {
            if (selectables.Length == 0)
            {
                Debug.LogError("Error in SelectNavigator");
            }
            es = EventSystem.current;
            es.SetSelectedGameObject(selectables[currentIndex].gameObject);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Selectable nextSelectable = GetNextSelectable();
                if (nextSelectable != null)
                {
                    es.SetSelectedGameObject(nextSelectable.gameObject);
                }
            }
        }

        /// <summary>
        /// Steps forward at most selectables.Length times; with 3 entries and index 2, it tries 0,
        /// then 1, then 2. If all entries are inactive, it ends back at the start and returns null,
        /// leaving the selection unchanged.
        /// </summary>
        Selectable GetNextSelectable()
        {
            int tryTime = 0;
            do
            {
                tryTime++;
                currentIndex++;
                if (currentIndex >= selectables.Length)
                {
                    currentIndex = 0;
                }

            } while (!selectables[currentIndex].gameObject.activeInHierarchy && tryTime < selectables.Length);

            if (!selectables[currentIndex].gameObject.activeInHierarchy)
            {
                return null;
            }

            return selectables[currentIndex];
        }
    }
}
