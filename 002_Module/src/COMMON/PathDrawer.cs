/*
 * Keeps one path per target transform: StartDrawPath and SetColorRGB while drawing each open a
 * stroke seeded with the target's current position, and LateUpdate appends the position on each
 * frame it has moved. StopDrawPath only pauses appending, and strokes stay until ClearPath drops
 * the target's whole entry.
 */
using System.Collections.Generic;
using Base.TOOL;
using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// Records the path a target (the simulated robot) travels while drawing is on, as strokes of
    /// points in the pen colour; a colour change starts a new stroke.
    /// </summary>
    public class PathDrawer : U3DSingleton<PathDrawer>
    {
        private class Stroke
        {
            public Color Color;
            public readonly List<Vector3> Points = new List<Vector3>();
        }

        private class TargetPath
        {
            public bool Drawing;
            public Color Color = Color.white;
            public readonly List<Stroke> Strokes = new List<Stroke>();
        }

        private readonly Dictionary<Transform, TargetPath> mPaths = new Dictionary<Transform, TargetPath>();

        public void StartDrawPath(Transform target)
        {
            TargetPath path = GetPath(target);
            path.Drawing = true;
            NewStroke(target, path);
        }

        public void StopDrawPath(Transform target)
        {
            GetPath(target).Drawing = false;
        }

        public void SetColorRGB(Transform target, float r, float g, float b)
        {
            TargetPath path = GetPath(target);
            // Set while not drawing, the colour is only kept for the stroke that the next
            // StartDrawPath opens.
            path.Color = new Color(r, g, b);
            if (path.Drawing)
            {
                NewStroke(target, path);
            }
        }

        public void ClearPath(Transform target)
        {
            // Drops strokes, colour and drawing state together, so a later call on this target
            // starts again from white and not drawing.
            mPaths.Remove(target);
        }

        private void LateUpdate()
        {
            foreach (KeyValuePair<Transform, TargetPath> pair in mPaths)
            {
                // A destroyed target compares equal to null and is skipped, but its entry stays in
                // the map.
                if (!pair.Value.Drawing || pair.Key == null)
                {
                    continue;
                }
                // Drawing is only set by StartDrawPath, which also adds a stroke, and every stroke
                // starts with a point, so both last-element reads find an element.
                List<Vector3> points = pair.Value.Strokes[pair.Value.Strokes.Count - 1].Points;
                Vector3 position = pair.Key.position;
                // Vector3 inequality is approximate, so moves shorter than about 1e-5 are dropped
                // along with frames where the target stood still.
                if (points[points.Count - 1] != position)
                {
                    points.Add(position);
                }
            }
        }

        private TargetPath GetPath(Transform target)
        {
            TargetPath path;
            if (!mPaths.TryGetValue(target, out path))
            {
                path = new TargetPath();
                mPaths.Add(target, path);
            }
            return path;
        }

        /// <summary>
        /// Seeding the first point lets LateUpdate compare against a last point from the first
        /// frame.
        /// </summary>
        private static void NewStroke(Transform target, TargetPath path)
        {
            Stroke stroke = new Stroke();
            stroke.Color = path.Color;
            stroke.Points.Add(target.position);
            path.Strokes.Add(stroke);
        }
    }
}
