/*
 * Abstract base for UI behaviours; its empty OnGUI draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public abstract class UIView: MonoBehaviour
    {
        
        private void OnGUI()
        {
            
        }
    }
}
