// Stand-in for Unity's UnityEngine.Renderer (makes an object visible; nothing is drawn, it keeps its flag and material).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material mMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material(Shader.Find("Standard"));
                }
                return mMaterial;
            }
            set { mMaterial = value; }
        }
    }
}
