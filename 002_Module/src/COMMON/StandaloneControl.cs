using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// Component the start state puts on the root object for desktop builds. While the robot's
    /// first-person view is entered, the mouse aims and fires, so the cursor is locked and hidden;
    /// it is freed when that view is left, while another view is open over it (toasts, loading
    /// and waiting screens aside) and while Tab is held.
    /// </summary>
    public class StandaloneControl : MonoBehaviour
    {
        private bool mIsInFPV;
        private int mPopWindowCount;

        private void Awake()
        {
            EventMachine.Register(CommonEventID.Event_RobotEnterFPV, OnRobotEnterFPV);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnViewClose);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_RobotEnterFPV, OnRobotEnterFPV);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnViewClose);
        }

        private void Update()
        {
            if (mIsInFPV && mPopWindowCount == 0 && (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyUp(KeyCode.Tab)))
            {
                ShowCursor(Input.GetKey(KeyCode.Tab));
            }
        }

        private void OnRobotEnterFPV(params object[] args)
        {
            mIsInFPV = (bool)args[0];
            mPopWindowCount = 0;
            ShowCursor(!mIsInFPV);
        }

        private void OnViewOpen(params object[] args)
        {
            if (!mIsInFPV || IsUncounted((ModuleType)args[0]))
            {
                return;
            }
            ++mPopWindowCount;
            ShowCursor(true);
        }

        private void OnViewClose(params object[] args)
        {
            if (!mIsInFPV || IsUncounted((ModuleType)args[0]))
            {
                return;
            }
            // A view open before the first-person view was entered is not counted when it closes.
            mPopWindowCount = Mathf.Max(0, mPopWindowCount - 1);
            ShowCursor(mPopWindowCount > 0 || Input.GetKey(KeyCode.Tab));
        }

        private static bool IsUncounted(ModuleType type)
        {
            return type == ModuleType.MT_Toast || type == ModuleType.MT_Loading || type == ModuleType.MT_Waitting;
        }

        private static void ShowCursor(bool show)
        {
            Cursor.lockState = show ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = show;
        }
    }
}
