/*
 * Turns JSON text into nested dictionaries, lists and primitive values with a small
 * recursive-descent reader. Deserialize builds a private Parser that keeps one cursor over the
 * text; TryParseValue looks at the next non-blank character and hands off to the object, array,
 * string, number or literal reader, and the object and array readers call TryParseValue again for
 * each element. Each reader moves the shared cursor past what it consumed and returns false at the
 * first malformed piece, which Deserialize turns into null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Base.TOOL.MiniJSON
{
    /// <summary>
    /// Reads JSON text into plain objects: an object becomes Dictionary&lt;string, object&gt;, an
    /// array List&lt;object&gt;, a number long (whole) or double, plus string, bool and null.
    /// Text that is not valid JSON gives null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser parser = new Parser(json);
            object value;
            // A failed parse may leave a partly built value behind, which is dropped here.
            if (!parser.TryParseValue(out value))
            {
                return null;
            }
            // Only whitespace may follow the value: "1 2" parses 1 and then finds 2 left over, so
            // the whole text gives null. JSON null also gives null, so the result alone can't tell
            // it from bad input.
            parser.SkipWhitespace();
            return parser.AtEnd ? value : null;
        }

        private class Parser
        {
            private readonly string mJson;
            /// <summary>
            /// Position of the next unread character; every reader advances it and none moves it
            /// back.
            /// </summary>
            private int mIndex;

            public Parser(string json)
            {
                mJson = json;
            }

            public bool AtEnd
            {
                get { return mIndex >= mJson.Length; }
            }

            public void SkipWhitespace()
            {
                while (!AtEnd && char.IsWhiteSpace(mJson[mIndex]))
                {
                    mIndex++;
                }
            }

            public bool TryParseValue(out object value)
            {
                value = null;
                SkipWhitespace();
                if (AtEnd)
                {
                    return false;
                }
                // The first character alone picks the reader; anything else falls through to the
                // three literal words.
                char c = mJson[mIndex];
                if (c == '{')
                {
                    return TryParseObject(out value);
                }
                if (c == '[')
                {
                    return TryParseArray(out value);
                }
                if (c == '"')
                {
                    string text;
                    bool ok = TryParseString(out text);
                    value = text;
                    return ok;
                }
                if (c == '-' || char.IsDigit(c))
                {
                    return TryParseNumber(out value);
                }
                if (TryWord("true"))
                {
                    value = true;
                    return true;
                }
                if (TryWord("false"))
                {
                    value = false;
                    return true;
                }
                // Matching null returns true with value still null; any other text fails here,
                // e.g. the ']' after the trailing comma in [1,].
                return TryWord("null");
            }

            private bool TryWord(string word)
            {
                // Compares up to word.Length characters at the cursor without checking what
                // follows, so trueX takes true and leaves X, which then fails the separator or end
                // check.
                if (string.CompareOrdinal(mJson, mIndex, word, 0, word.Length) == 0)
                {
                    mIndex += word.Length;
                    return true;
                }
                return false;
            }

            private bool TryParseObject(out object value)
            {
                // The table is handed out before its contents are read, and the cursor then skips
                // the opening brace.
                Dictionary<string, object> table = new Dictionary<string, object>();
                value = table;
                mIndex++;
                SkipWhitespace();
                // An empty object such as {} or { } ends at once; otherwise the loop expects a
                // key.
                if (!AtEnd && mJson[mIndex] == '}')
                {
                    mIndex++;
                    return true;
                }
                while (true)
                {
                    SkipWhitespace();
                    string key;
                    // Keys must be quoted strings, so a trailing comma as in {"a":1,} fails here
                    // on the closing brace.
                    if (AtEnd || mJson[mIndex] != '"' || !TryParseString(out key))
                    {
                        return false;
                    }
                    SkipWhitespace();
                    if (AtEnd || mJson[mIndex] != ':')
                    {
                        return false;
                    }
                    mIndex++;
                    object item;
                    if (!TryParseValue(out item))
                    {
                        return false;
                    }
                    // Indexer assignment means a repeated key keeps its last value: {"a":1,"a":2}
                    // gives a = 2.
                    table[key] = item;
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        return false;
                    }
                    // The separator is consumed before it is checked, so after a comma the next
                    // pass starts just past it.
                    char c = mJson[mIndex++];
                    if (c == '}')
                    {
                        return true;
                    }
                    if (c != ',')
                    {
                        return false;
                    }
                }
            }

            private bool TryParseArray(out object value)
            {
                List<object> list = new List<object>();
                value = list;
                mIndex++;
                SkipWhitespace();
                if (!AtEnd && mJson[mIndex] == ']')
                {
                    mIndex++;
                    return true;
                }
                while (true)
                {
                    object item;
                    if (!TryParseValue(out item))
                    {
                        return false;
                    }
                    list.Add(item);
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        return false;
                    }
                    // Same separator rule as objects: ']' ends the list, ',' loops for another
                    // value, and anything else fails.
                    char c = mJson[mIndex++];
                    if (c == ']')
                    {
                        return true;
                    }
                    if (c != ',')
                    {
                        return false;
                    }
                }
            }

            private bool TryParseString(out string value)
            {
                StringBuilder text = new StringBuilder();
                value = null;
                // Skips the opening quote; the loop then copies characters up to the closing one.
                mIndex++;
                while (!AtEnd)
                {
                    char c = mJson[mIndex++];
                    if (c == '"')
                    {
                        value = text.ToString();
                        return true;
                    }
                    if (c != '\\')
                    {
                        text.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        return false;
                    }
                    // The character after a backslash is read here; the listed letters map to
                    // control characters.
                    c = mJson[mIndex++];
                    switch (c)
                    {
                        case 'b':
                            text.Append('\b');
                            break;
                        case 'f':
                            text.Append('\f');
                            break;
                        case 'n':
                            text.Append('\n');
                            break;
                        case 'r':
                            text.Append('\r');
                            break;
                        case 't':
                            text.Append('\t');
                            break;
                        case 'u':
                            int code;
                            if (mIndex + 4 > mJson.Length || !int.TryParse(mJson.Substring(mIndex, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                return false;
                            }
                            text.Append((char)code);
                            mIndex += 4;
                            break;
                        // Any other escaped character, including quote, backslash and slash, is
                        // copied as it stands.
                        default:
                            text.Append(c);
                            break;
                    }
                }
                // The text ended before the closing quote.
                return false;
            }

            private bool TryParseNumber(out object value)
            {
                int start = mIndex;
                // Takes the longest run of number characters without checking their order; the
                // parses below decide whether the run is valid.
                while (!AtEnd && "+-0123456789.eE".IndexOf(mJson[mIndex]) >= 0)
                {
                    mIndex++;
                }
                string number = mJson.Substring(start, mIndex - start);
                long whole;
                // A run without '.', 'e' or 'E' becomes a long when it fits: -12 gives -12L, while
                // 12345678901234567890 overflows long and falls through to double.
                if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
                {
                    value = whole;
                    return true;
                }
                double real;
                // Fractions and exponents become double, e.g. 1.5e3 gives 1500.0; a run such as
                // 1-2 or a lone '-' fails both parses.
                bool ok = double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real);
                value = real;
                return ok;
            }
        }
    }
}
