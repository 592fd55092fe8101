/*
 * Keeps guide projects in a lazily loaded dictionary, keyed by file name without extension and
 * read from encrypted .dsp files under guide_projects in the persistent data folder. Lookups
 * create empty in-memory guides for unknown names. SaveGuideWithName fills a guide in as a block
 * project and writes it encrypted to name.dsp. The Guides getter loads from disk only while the
 * dictionary is empty, so once any guide is cached the folder is not scanned again.
 */
namespace COMMON
{
    using BRIREREL;
    using BRIREREL.Robot.Service;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class BRIRERELScratchGuideManager
    {
        public static string DspPath = "guide_projects/";
        public string mEncryptKey;
        public string mEncryptVector;
        private string mFolderPath = (Common.GetPersistentDataPath + "/" + DspPath);
        private Dictionary<string, BRIRERELScratchProject> mGuideProjects;

        public BRIRERELScratchGuideManager(string encryptKey, string encryptVector)
        {
            this.mEncryptKey = encryptKey;
            this.mEncryptVector = encryptVector;
        }

        /// <summary>
        /// Creates the folder if needed and decrypts each .dsp file with the given key and vector;
        /// invalid files are logged and skipped. Keys are file names without extension, so
        /// Intro.dsp is found as Intro.
        /// </summary>
        private Dictionary<string, BRIRERELScratchProject> GetAllLocalGuides(string encryptKey, string encryptVector)
        {
            Debug.Log("DSP:dsp project path:" + this.mGuideProjects);
            if (!Directory.Exists(this.mFolderPath))
            {
                Directory.CreateDirectory(this.mFolderPath);
            }
            DirectoryInfo info = new DirectoryInfo(this.mFolderPath);
            Dictionary<string, BRIRERELScratchProject> dictionary = new Dictionary<string, BRIRERELScratchProject>();
            foreach (FileInfo info2 in info.GetFiles("*.dsp"))
            {
                if (!File.Exists(info2.FullName))
                {
                    Debug.LogError("BRIRERELScratchProject : path:" + info2.FullName);
                }
                else
                {
                    BRIRERELScratchProject project = new BRIRERELScratchProject(File.ReadAllText(info2.FullName), encryptKey, encryptVector);
                    if (!project.IsValid())
                    {
                        Debug.LogError("lab:invalid dsp file : " + info2.FullName);
                    }
                    else
                    {
                        dictionary.Add(Path.GetFileNameWithoutExtension(info2.Name), project);
                    }
                }
            }
            return dictionary;
        }

        private string GuidePathWithName(string name)
        {
            return PathInFolder(this.mFolderPath, name + ".dsp");
        }

        /// <summary>
        /// Throws ArgumentException when the name would place the file outside the guide folder.
        /// </summary>
        private static string PathInFolder(string folder, string relativePath)
        {
            string path = folder + relativePath;
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal))
            {
                throw new ArgumentException("Path leaves its folder: " + relativePath);
            }
            return path;
        }

        /// <summary>
        /// An unknown name gets a new empty project that is cached but not saved, and that entry
        /// stops any later disk load through Guides.
        /// </summary>
        public BRIRERELScratchProject GetProjectByName(string name)
        {
            BRIRERELScratchProject project = null;
            if (this.Guides.ContainsKey(name))
            {
                return this.Guides[name];
            }
            project = new BRIRERELScratchProject();
            this.Guides.Add(name, project);
            return project;
        }

        /// <summary>
        /// Sets Title, CodeType and description on the cached or new guide, then writes it under
        /// its name, so the next load finds it by the same key.
        /// </summary>
        public void SaveGuideWithName(string name, string scratchDescription)
        {
            BRIRERELScratchProject project;
            if (this.Guides.ContainsKey(name))
            {
                project = this.Guides[name];
            }
            else
            {
                project = new BRIRERELScratchProject();
                this.Guides.Add(name, project);
            }
            project.Title = name;
            project.CodeType = DspCodeType.BLOCK_SCRATCH;
            project.ScratchDescription = scratchDescription;
            project.SaveWithAesEncrypt(this.GuidePathWithName(name), this.mEncryptKey, this.mEncryptVector);
        }

        /// <summary>
        /// Writes to guide_projects/GuidNum/Title.dsp once the path check passes.
        /// </summary>
        public void SaveProjectForFTPTemp(BRIRERELScratchProject project)
        {
            string path = this.mFolderPath + project.GuidNum + "/";
            string str2 = PathInFolder(this.mFolderPath, project.GuidNum + "/" + project.Title + ".dsp");
            Directory.CreateDirectory(path);
            project.Save(str2);
        }

        /// <summary>
        /// Returns an empty string for an unknown name.
        /// </summary>
        public string ScratchDescriptionWithName(string name)
        {
            string scratchDescription = "";
            if (this.Guides.ContainsKey(name))
            {
                scratchDescription = this.Guides[name].ScratchDescription;
            }
            return scratchDescription;
        }

        public Dictionary<string, BRIRERELScratchProject> Guides
        {
            get
            {
                if (this.mGuideProjects == null)
                {
                    this.mGuideProjects = new Dictionary<string, BRIRERELScratchProject>();
                }
                if (this.mGuideProjects.Count != 0)
                {
                    return this.mGuideProjects;
                }
                this.mGuideProjects = this.GetAllLocalGuides(this.mEncryptKey, this.mEncryptVector);
                return this.mGuideProjects;
            }
        }
    }
}
