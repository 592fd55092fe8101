using System.Globalization;
using UnityEngine;

namespace Base.TOOL
{
    public static class MathHelpers
    {
        /// <summary>
        /// Angle in degrees that turns from onto to, counter-clockwise positive (-180..180].
        /// </summary>
        public static float AngleSigned(Vector2 from, Vector2 to)
        {
            float cross = from.x * to.y - from.y * to.x;
            float dot = from.x * to.x + from.y * to.y;
            return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out); alpha is 1 when not given.
        /// </summary>
        public static Color String2Color(string value)
        {
            string hex = value.TrimStart('#');
            float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
            float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
            float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
            float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(r, g, b, a);
        }
    }
}
