using System;
using System.Collections.Generic;
using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// The app's texts in the current language, from the Resources text "Languages": a
    /// tab-separated table whose first row names the columns (key, then one BRIRERELLanguageType
    /// name per column) and whose other rows give a key and its texts. A key with no text in the
    /// current language gives the key itself.
    /// </summary>
    public static class Languages
    {
        private const string kTableResource = "Languages";

        public static class LanguageType
        {
            public const BRIRERELLanguageType ChineseSimplified = BRIRERELLanguageType.zh;
        }

        /// <summary>
        /// Called after the current language changes.
        /// </summary>
        public static Action mListener;

        private static BRIRERELLanguageType mCurrentLanguageType = BRIRERELLanguageType.en;
        private static Dictionary<string, string[]> mTexts;
        private static Dictionary<BRIRERELLanguageType, int> mColumns;

        public static BRIRERELLanguageType CurrentLanguageType
        {
            get { return mCurrentLanguageType; }
        }

        public static void SetCurrentLanguageType(BRIRERELLanguageType type)
        {
            mCurrentLanguageType = type;
            if (mListener != null)
            {
                mListener();
            }
        }

        public static void LoadLanguageFile()
        {
            mTexts = new Dictionary<string, string[]>();
            mColumns = new Dictionary<BRIRERELLanguageType, int>();
            TextAsset table = Resources.Load<TextAsset>(kTableResource);
            if (table == null)
            {
                return;
            }
            string[] lines = table.text.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split('\t');
            for (int column = 1; column < header.Length; column++)
            {
                BRIRERELLanguageType type;
                if (Enum.TryParse(header[column], out type))
                {
                    mColumns[type] = column;
                }
            }
            for (int index = 1; index < lines.Length; index++)
            {
                string[] cells = lines[index].Split('\t');
                if (cells[0].Length > 0)
                {
                    mTexts[cells[0]] = cells;
                }
            }
        }

        public static string GetTextByKey(string key)
        {
            if (mTexts == null)
            {
                LoadLanguageFile();
            }
            string[] cells;
            int column;
            if (mTexts.TryGetValue(key, out cells) && mColumns.TryGetValue(mCurrentLanguageType, out column)
                && column < cells.Length && cells[column].Length > 0)
            {
                return cells[column].Replace("\\n", "\n");
            }
            return key;
        }

        /// <summary>
        /// The robot's speaker numbers the languages without zhHant: traditional Chinese speaks
        /// as zh, and the languages after it sit one lower.
        /// </summary>
        public static BRIRERELLanguageType AppLanguageType2RobotLanguageType(BRIRERELLanguageType type)
        {
            if (type == BRIRERELLanguageType.zhHant)
            {
                return BRIRERELLanguageType.zh;
            }
            if (type > BRIRERELLanguageType.zhHant)
            {
                return type - 1;
            }
            return type;
        }

        public static BRIRERELLanguageType RobotLanguageType2AppLanguageType(BRIRERELLanguageType type)
        {
            if (type >= BRIRERELLanguageType.zhHant)
            {
                return type + 1;
            }
            return type;
        }
    }
}
