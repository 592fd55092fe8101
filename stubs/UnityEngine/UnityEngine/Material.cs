// Stand-in for UnityEngine.Material: shader property values kept by name (nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        private Dictionary<string, float> mFloats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> mVectors = new Dictionary<string, Vector4>();

        // A blank placeholder (a missing material asset).
        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Color GetColor(string name)
        {
            Color color;
            return mColors.TryGetValue(name, out color) ? color : Color.clear;
        }

        public void SetColor(string name, Color value)
        {
            mColors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            mFloats[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            mVectors[name] = value;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            mColors = new Dictionary<string, Color>(mat.mColors);
            mFloats = new Dictionary<string, float>(mat.mFloats);
            mVectors = new Dictionary<string, Vector4>(mat.mVectors);
        }
    }
}
