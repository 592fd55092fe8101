using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Base.TOOL;
using LOGIC;
using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// The user's settings as a tree of typed values ("Display"/"FPVFullDisplay"). The defaults
    /// ship as the Resources text "Setting"; SaveSettingToXML writes the tree to Setting.xml in
    /// the data folder and LoadSettingFormXML lays that file over the defaults.
    /// </summary>
    public static class SettingManager
    {
        private const string kDefaultResource = "Setting";
        private const string kFileName = "Setting.xml";

        private static Data mRoot;

        private static Data Root
        {
            get
            {
                if (mRoot == null)
                {
                    LoadSettingFormXML();
                }
                return mRoot;
            }
        }

        private static string FilePath
        {
            get { return Common.DataPath + kFileName; }
        }

        /// <summary>
        /// Puts the default values back, then the saved ones; listeners of every node hear its
        /// value.
        /// </summary>
        public static void LoadSettingFormXML()
        {
            if (mRoot == null)
            {
                mRoot = new Data();
                mRoot.Key = "Setting";
            }
            Data root = mRoot;
            TextAsset defaults = Resources.Load<TextAsset>(kDefaultResource);
            if (defaults != null)
            {
                ReadNode(XDocument.Parse(defaults.text).Root, root);
            }
            if (File.Exists(FilePath))
            {
                ReadNode(XDocument.Load(FilePath).Root, root);
            }
        }

        public static void SaveSettingToXML()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(WriteNode(Root)).Save(FilePath);
        }

        /// <summary>
        /// The node at the key path, made empty when missing so it can be listened to.
        /// </summary>
        public static IDataNode GetSettingData(params string[] keys)
        {
            return FindOrCreate(keys);
        }

        public static T GetValue<T>(params string[] keys)
        {
            return FindOrCreate(keys).GetValue<T>();
        }

        /// <summary>
        /// Stores the value under the key path, kept in the type the setting already has (an int
        /// given for a float setting is stored as float).
        /// </summary>
        public static void SetValue(object value, params string[] keys)
        {
            Data data = FindOrCreate(keys);
            if (data.Value != null && value != null && data.Value.GetType() != value.GetType())
            {
                value = Convert.ChangeType(value, data.Value.GetType(), CultureInfo.InvariantCulture);
            }
            data.Value = value;
        }

        /// <summary>
        /// On, the screen turns with the device between the two landscape sides; off, it stays on
        /// the side it shows now.
        /// </summary>
        public static void SetScreenAutoRotation(bool value)
        {
            if (value)
            {
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.orientation = ScreenOrientation.AutoRotation;
            }
            else if (Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }

        private static Data FindOrCreate(string[] keys)
        {
            Data data = Root;
            for (int index = 0; index < keys.Length; index++)
            {
                Data child = data.FindChild(keys[index]);
                if (child == null)
                {
                    child = data.CreatChildData(keys[index], null);
                }
                data = child;
            }
            return data;
        }

        /// <summary>
        /// An element is a node: its name the key, attributes "type" (int, float, bool, string)
        /// and "value" its value, child elements its children. The configuration tables use the same form.
        /// </summary>
        internal static void ReadNode(XElement element, Data data)
        {
            XAttribute type = element.Attribute("type");
            if (type != null)
            {
                data.Value = ParseValue(type.Value, (string)element.Attribute("value") ?? "");
            }
            foreach (XElement childElement in element.Elements())
            {
                Data child = data.FindChild(childElement.Name.LocalName);
                if (child == null)
                {
                    child = data.CreatChildData(childElement.Name.LocalName, null);
                }
                ReadNode(childElement, child);
            }
        }

        internal static XElement WriteNode(Data data)
        {
            XElement element = new XElement(data.Key);
            if (data.Value != null)
            {
                element.SetAttributeValue("type", TypeName(data.Value));
                element.SetAttributeValue("value", Convert.ToString(data.Value, CultureInfo.InvariantCulture));
            }
            foreach (Data child in data.Children)
            {
                element.Add(WriteNode(child));
            }
            return element;
        }

        private static object ParseValue(string type, string text)
        {
            switch (type)
            {
                case "int":
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case "float":
                    return float.Parse(text, CultureInfo.InvariantCulture);
                case "bool":
                    return bool.Parse(text);
                default:
                    return text;
            }
        }

        private static string TypeName(object value)
        {
            if (value is int)
            {
                return "int";
            }
            if (value is float)
            {
                return "float";
            }
            if (value is bool)
            {
                return "bool";
            }
            return "string";
        }
    }
}
