/*
 * Counts Clock down by each frame's elapsed time and destroys its own GameObject at once when
 * Clock reaches zero or below.
 */
using UnityEngine;

namespace Module.Battle.View
{
    public class UIStrongholdPlayer : MonoBehaviour
    {
        public float Clock = 0;

        private void Update()
        {
            Clock -= Time.deltaTime;

            if (Clock <= 0)
            {
                Object.DestroyImmediate(this.gameObject);
            }
        }
    }
}
