// Stand-in for Unity's UnityEngine.CanvasGroup (alpha, interactable and raycast blocking shared by the UI objects below it).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float mAlpha = 1f;

        public float alpha
        {
            get { return mAlpha; }
            set { mAlpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
