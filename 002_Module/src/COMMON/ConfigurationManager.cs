using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Base.TOOL;
using LOGIC;
using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// The game configuration tables (referee, skill, buff and battle parameters) as trees of
    /// typed values, addressed from the table name down ("SinglePlayerConfigurationData",
    /// "JudgeConfiguration", "Gun", "value"). Each table's defaults ship as the Resources text of
    /// its name; saving writes "&lt;table&gt;.xml" in the data folder, loading lays it over the
    /// defaults.
    /// </summary>
    public static class ConfigurationManager
    {
        private const string kSinglePlayerTable = "SinglePlayerConfigurationData";
        private const string kMultiPlayerTable = "MultiPlayerConfigurationData";
        private const string kLABTable = "LABConfigurationData";
        private const string kBattleParamTable = "BattleParamConfigurationData";

        private static readonly string[] mTables = { kSinglePlayerTable, kMultiPlayerTable, kLABTable, kBattleParamTable };

        private static Data mRoot;

        private static Data Root
        {
            get
            {
                if (mRoot == null)
                {
                    LoadConfigurationFormXml();
                }
                return mRoot;
            }
        }

        public static void LoadConfigurationFormXml()
        {
            if (mRoot == null)
            {
                mRoot = new Data();
            }
            foreach (string table in mTables)
            {
                LoadDefaults(table);
                string path = FilePath(table);
                if (File.Exists(path))
                {
                    SettingManager.ReadNode(XDocument.Load(path).Root, FindOrCreate(new[] { table }));
                }
            }
        }

        public static void SaveSettingToXml()
        {
            foreach (string table in mTables)
            {
                Save(table);
            }
        }

        public static void SaveSinglePlayerSettingToXml()
        {
            Save(kSinglePlayerTable);
        }

        /// <summary>
        /// Puts every table back to its default values (not saved until a save call).
        /// </summary>
        public static void ResetAllConfiguration()
        {
            foreach (string table in mTables)
            {
                LoadDefaults(table);
            }
        }

        /// <summary>
        /// The referee table sent to the robot: the "value" of each JudgeConfiguration entry of
        /// the type's table, in table order, each followed by a comma ("0,300000,...,").
        /// </summary>
        public static string GetConfigurationTable(ConfigurationType type)
        {
            Data judge = FindOrCreate(new[] { type + "ConfigurationData", "JudgeConfiguration" });
            StringBuilder table = new StringBuilder();
            foreach (Data entry in judge.Children)
            {
                Data value = entry.FindChild("value");
                table.Append(value == null ? 0 : value.GetValue<int>());
                table.Append(',');
            }
            return table.ToString();
        }

        public static IDataNode GetSettingData(params string[] keys)
        {
            return FindOrCreate(keys);
        }

        public static T GetValue<T>(params string[] keys)
        {
            return FindOrCreate(keys).GetValue<T>();
        }

        /// <summary>
        /// Stores the value under the key path, kept in the type the entry already has.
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

        private static string FilePath(string table)
        {
            return Common.DataPath + table + ".xml";
        }

        private static void LoadDefaults(string table)
        {
            TextAsset defaults = Resources.Load<TextAsset>(table);
            if (defaults != null)
            {
                SettingManager.ReadNode(XDocument.Parse(defaults.text).Root, FindOrCreate(new[] { table }));
            }
        }

        private static void Save(string table)
        {
            string path = FilePath(table);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XDocument(SettingManager.WriteNode(FindOrCreate(new[] { table }))).Save(path);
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
    }
}
