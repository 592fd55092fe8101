/*
 * Abstract MonoBehaviour base whose subclasses must each return a name.
 */
using UnityEngine;

namespace Module.InnerTools
{
    public abstract class UITool : MonoBehaviour
    {
        public abstract string GetName();
    }
}
