/*
 * Draws a detected marker as a closed outline in which each child RectTransform is one edge bar.
 * The bars are repositioned whenever a perception marker result arrives, and the listener is
 * dropped in OnDestroy.
 */
namespace Module.InnerTools.View{
    using UnityEngine;
    using UnityEngine.UI;
	using BRIREREL;
	using BRIREREL.Foundations;
	using Base.TOOL;
	using System.Collections.Generic;

	public class ViewDrawMark : U3DSingleton<ViewDrawMark> {

		private List<Vector2> points = new List<Vector2>();

		private List<RectTransform> mEdges = new List<RectTransform>() ;

		void Start() {

			// Creates one edge and one point slot per child. Points start at zero and are
			// overwritten by each result.
			for (int i = 0; i < this.transform.childCount; i++)
            {
                mEdges.Add(this.transform.GetChild(i).GetComponent<RectTransform>());

                points.Add(Vector2.zero);
			}

			BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELPerceptionMarkerResult, this, result => {

				if (result.Succeeded)
				{
                    BRIRERELPerceptionMarkerResultParamValue mMarkerInfo = result.Value as BRIRERELPerceptionMarkerResultParamValue;
                    // Marker coordinates are scaled by 1920/1280 and 1080/720, both 1.5, e.g.
                    // (640, 360) becomes (960, 540).
                    points[0] = new Vector2(mMarkerInfo.point1.x * 1920/1280f,mMarkerInfo.point1.y * 1080/720f);
                    points[1] = new Vector2(mMarkerInfo.point2.x * 1920/1280f, mMarkerInfo.point2.y * 1080/720f);
                    points[2] = new Vector2(mMarkerInfo.point3.x * 1920/1280f, mMarkerInfo.point3.y * 1080/720f);
                    points[3] = new Vector2(mMarkerInfo.point4.x * 1920/1280f, mMarkerInfo.point4.y * 1080/720f);

                    for (int i = 0; i < mEdges.Count; i++)
                    {
                        Vector2 from = points[i];
                        // Edge i runs from point i to the next point, and the last edge wraps back
                        // to point 0 to close the outline.
                        Vector2 to = (i == points.Count - 1) ? points[0] : points[i + 1];

                        // Negated because anchoredPosition y grows upward, so a larger marker y
                        // places the point lower on screen.
                        from.y *= -1f;
                        to.y *= -1f;

                        mEdges[i].anchoredPosition = from;
                        // The bar's length equals the edge length and its thickness is 5. The z
                        // rotation is the angle from the rightward direction (-Vector2.left) to
                        // the edge vector.
                        mEdges[i].sizeDelta = new Vector2(Vector2.Distance(from, to), 5f);
                        float angle = MathHelpers.AngleSigned(-Vector2.left, to - from);
                        mEdges[i].transform.eulerAngles = new Vector3(0, 0, angle);
                    }
                }

			}, true);

		}

        private void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

    }
}
