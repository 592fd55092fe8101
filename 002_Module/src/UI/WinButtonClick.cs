using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Lets a key of the computer's keyboard press the Button it sits on, while enabled.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class WinButtonClick : MonoBehaviour
    {
        [SerializeField]
        private KeyCode mKey = KeyCode.None;

        private void Update()
        {
            if (mKey != KeyCode.None && Input.GetKeyDown(mKey))
            {
                ButtonInvoke(GetComponent<Button>());
            }
        }

        /// <summary>
        /// Clicks the button as a tap would: only when it is active and interactable.
        /// </summary>
        public static void ButtonInvoke(Button button)
        {
            if (button != null && button.isActiveAndEnabled && button.IsInteractable())
            {
                button.onClick.Invoke();
            }
        }
    }
}
