/*
 * Keeps a map from skill slot index to the guid of the program in that slot. It loads the map once
 * from an XML file when constructed and writes it back only when Save is called.
 * SetSkillGuidWithIndex and UnsetSkill change the map in memory only, so callers must call Save to
 * keep a change across runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// Which program sits in which skill slot (slot index as text), kept in an XML file under the
    /// persistent data folder.
    /// </summary>
    public class BRIRERELScratchProjectExtraAttributeHelper
    {
        private readonly string mPath = Path.Combine(Application.persistentDataPath, "ScratchProjectSkills.xml");

        public Dictionary<string, BRIRERELScratchProjectSkillItem> SkillItems { get; private set; }

        public BRIRERELScratchProjectExtraAttributeHelper()
        {
            SkillItems = new Dictionary<string, BRIRERELScratchProjectSkillItem>();
            if (File.Exists(mPath))
            {
                // Each SkillItem element becomes one entry, and if two elements share an Index the
                // later one wins.
                foreach (XElement element in XDocument.Load(mPath).Root.Elements("SkillItem"))
                {
                    BRIRERELScratchProjectSkillItem item = new BRIRERELScratchProjectSkillItem();
                    item.Guid = (string)element.Attribute("Guid");
                    SkillItems[(string)element.Attribute("Index")] = item;
                }
            }
        }

        public void SetSkillGuidWithIndex(string guid, string index)
        {
            BRIRERELScratchProjectSkillItem item = new BRIRERELScratchProjectSkillItem();
            item.Guid = guid;
            SkillItems[index] = item;
        }

        public void UnsetSkill(string guid)
        {
            // The matching keys are copied into a list first because removing from the dictionary
            // while enumerating it throws; every slot holding the guid is cleared.
            foreach (string index in SkillItems.Where(pair => pair.Value.Guid == guid).Select(pair => pair.Key).ToList())
            {
                SkillItems.Remove(index);
            }
        }

        public void Save()
        {
            XElement root = new XElement("SkillItems");
            foreach (KeyValuePair<string, BRIRERELScratchProjectSkillItem> pair in SkillItems)
            {
                // A null Guid is written as an empty attribute, so it comes back as an empty
                // string after reloading.
                root.Add(new XElement("SkillItem", new XAttribute("Index", pair.Key), new XAttribute("Guid", pair.Value.Guid ?? "")));
            }
            new XDocument(root).Save(mPath);
        }
    }
}
