using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// Component the start state puts on the root object for desktop builds; nothing in the app
    /// calls into it.
    /// </summary>
    public class StandaloneControl : MonoBehaviour
    {
    }
}
