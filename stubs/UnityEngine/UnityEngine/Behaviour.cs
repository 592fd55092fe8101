// Stand-in for UnityEngine.Behaviour (a component that can be enabled and disabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        internal bool mAwakeCalled;
        internal bool mEnableCalled;
        internal bool mStartCalled;

        public bool enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                Engine.RefreshBehaviour(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !mIsDestroyed && mEnableCalled; }
        }
    }
}
