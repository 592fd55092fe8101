// Stand-in for Unity's UnityEngine.WWW (only its URL helpers are used).
using System;

namespace UnityEngine
{
    public static class WWW
    {
        // Decodes %XX escapes and '+' as a space, as Unity's URL decoder does.
        public static string UnEscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
