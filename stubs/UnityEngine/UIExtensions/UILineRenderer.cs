// Stand-in for Unity UI Extensions' UnityEngine.UI.Extensions.UILineRenderer (a line through points inside a UI rectangle; it keeps the points, nothing is drawn).
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        private Vector2[] mPoints = new Vector2[0];

        public Vector2[] Points
        {
            get { return mPoints; }
            set { mPoints = value ?? new Vector2[0]; }
        }
    }
}
