// Stand-in for UnityEngine.SceneManagement.Scene (a scene known by name; scenes hold no written content).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private string mName;

        internal Scene(string name)
        {
            mName = name;
        }

        public string name
        {
            get { return mName; }
        }

        public bool IsValid()
        {
            return mName != null;
        }

        public override string ToString()
        {
            return mName ?? string.Empty;
        }
    }
}
