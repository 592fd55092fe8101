// Stand-in for Unity's UnityEngine.WWWForm (form fields and files sent as a URL-encoded or multipart body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps fields and files in four parallel lists, one entry per add, in order. Whether any
    /// binary data was added decides both the content type header and the body layout. Without
    /// binary data, the body is URL-encoded name=value pairs joined by '&amp;', with spaces as '+'.
    /// With it, each entry becomes a multipart part under a boundary made from a new GUID, and file
    /// entries also carry a filename.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> mFieldNames = new List<string>();
        private readonly List<byte[]> mFieldValues = new List<byte[]>();
        private readonly List<string> mFileNames = new List<string>();
        private readonly List<string> mMimeTypes = new List<string>();
        private readonly string mBoundary = "--------" + Guid.NewGuid().ToString("N").Substring(0, 32);
        private bool mContainsFiles;

        public void AddField(string fieldName, string value)
        {
            AddEntry(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null)
        {
            mContainsFiles = true;
            AddEntry(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        private void AddEntry(string fieldName, byte[] value, string fileName, string mimeType)
        {
            mFieldNames.Add(fieldName);
            mFieldValues.Add(value);
            mFileNames.Add(fileName);
            mMimeTypes.Add(mimeType);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = mContainsFiles
                    ? "multipart/form-data; boundary=\"" + mBoundary + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        // A form with a file goes as multipart/form-data, otherwise as name=value pairs.
        public byte[] data
        {
            get
            {
                if (!mContainsFiles)
                {
                    StringBuilder pairs = new StringBuilder();
                    for (int i = 0; i < mFieldNames.Count; i++)
                    {
                        if (i > 0)
                        {
                            pairs.Append('&');
                        }
                        pairs.Append(Escape(mFieldNames[i])).Append('=').Append(Escape(Encoding.UTF8.GetString(mFieldValues[i])));
                    }
                    return Encoding.UTF8.GetBytes(pairs.ToString());
                }
                using (MemoryStream body = new MemoryStream())
                {
                    for (int i = 0; i < mFieldNames.Count; i++)
                    {
                        StringBuilder part = new StringBuilder();
                        part.Append("--").Append(mBoundary).Append("\r\n");
                        part.Append("Content-Type: ").Append(mMimeTypes[i]).Append("\r\n");
                        part.Append("Content-disposition: form-data; name=\"").Append(mFieldNames[i]).Append('"');
                        if (mFileNames[i] != null)
                        {
                            part.Append("; filename=\"").Append(mFileNames[i]).Append('"');
                        }
                        part.Append("\r\n\r\n");
                        Write(body, part.ToString());
                        body.Write(mFieldValues[i], 0, mFieldValues[i].Length);
                        Write(body, "\r\n");
                    }
                    Write(body, "--" + mBoundary + "--\r\n");
                    return body.ToArray();
                }
            }
        }

        internal static byte[] EncodeFields(Dictionary<string, string> fields)
        {
            StringBuilder pairs = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                if (pairs.Length > 0)
                {
                    pairs.Append('&');
                }
                pairs.Append(Escape(field.Key)).Append('=').Append(Escape(field.Value));
            }
            return Encoding.UTF8.GetBytes(pairs.ToString());
        }

        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty).Replace("%20", "+");
        }

        private static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
