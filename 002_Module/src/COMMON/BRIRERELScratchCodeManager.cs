/*
 * Stores and loads projects as encrypted .dsp files under dsp_projects in the persistent data
 * folder, using the key and vector given at construction. Loading scans the folder and keys
 * projects by GuidNum. Saving writes each project to a file named after its title, so title and
 * file name must agree for later reads and deletes. Every path built from a project title goes
 * through PathInFolder, which throws if the result would leave the folder.
 */
namespace COMMON
{
    using BRIREREL;
    using BRIREREL.Foundations;
    using BRIREREL.Robot.Service;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class BRIRERELScratchCodeManager
    {
        public static string DspPath = "dsp_projects/";
        public string mEncryptKey;
        public string mEncryptVector;
        /// <summary>
        /// Built from the static DspPath when the instance is created, so a later change to DspPath
        /// does not move an existing manager.
        /// </summary>
        private string mFolderPath = (Common.GetPersistentDataPath + "/" + DspPath);

        public BRIRERELScratchCodeManager(string encryptKey, string encryptVector)
        {
            this.mEncryptKey = encryptKey;
            this.mEncryptVector = encryptVector;
        }

        /// <summary>
        /// Creates the folder if it is missing, then decrypts every .dsp file in it. Invalid files
        /// are logged and skipped; when two files share a GuidNum, only the first one read is kept.
        /// </summary>
        public Dictionary<string, BRIRERELScratchProject> GetAllLocalProjects()
        {
            Debuger.Log("log_ver1.0", new string[] { "DSP:dsp project path:" + this.mFolderPath });
            DirectoryInfo info = new DirectoryInfo(this.mFolderPath);
            Dictionary<string, BRIRERELScratchProject> dictionary = new Dictionary<string, BRIRERELScratchProject>();
            Directory.CreateDirectory(this.mFolderPath);
            foreach (FileInfo info2 in info.GetFiles("*.dsp"))
            {
                if (!File.Exists(info2.FullName))
                {
                    Debug.LogError("BRIRERELScratchProject : path:" + info2.FullName);
                }
                else
                {
                    BRIRERELScratchProject project = new BRIRERELScratchProject(File.ReadAllText(info2.FullName), this.mEncryptKey, this.mEncryptVector);
                    if (!project.IsValid())
                    {
                        Debug.LogError("lab:invalid dsp file : " + info2.FullName);
                    }
                    else if (!dictionary.ContainsKey(project.GuidNum))
                    {
                        dictionary.Add(project.GuidNum, project);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Ensures the folder exists before writing; a null list does nothing.
        /// </summary>
        public void SaveProjects(List<BRIRERELScratchProject> list)
        {
            if (list != null)
            {
                Directory.CreateDirectory(this.mFolderPath);
                foreach (BRIRERELScratchProject project in list)
                {
                    project.SaveWithAesEncrypt(this.PathForProject(project), this.mEncryptKey, this.mEncryptVector);
                }
            }
        }

        /// <summary>
        /// Unlike SaveProjects, this does not create the folder first.
        /// </summary>
        public void SaveProject(BRIRERELScratchProject project)
        {
            project.SaveWithAesEncrypt(this.PathForProject(project), this.mEncryptKey, this.mEncryptVector);
        }

        public void SaveProjectForFTPTemp(BRIRERELScratchProject project)
        {
            string path = this.mFolderPath + project.GuidNum + "/";
            string str2 = PathInFolder(this.mFolderPath, project.GuidNum + "/" + project.Title + ".dsp");
            Directory.CreateDirectory(path);
            project.Save(str2);
        }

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
        /// Removes a file named by the title followed by the GuidNum, if it exists; for example, A
        /// and g1 give Ag1.dsp.
        /// </summary>
        public void DeleteOldNameProject(BRIRERELScratchProject project)
        {
            string str = PathInFolder(this.mFolderPath, project.Title + project.GuidNum + ".dsp");
            if (File.Exists(str))
            {
                File.Delete(str);
            }
        }

        public BRIRERELScratchProject NewProject()
        {
            return new BRIRERELScratchProject();
        }

        /// <summary>
        /// Copies the listed fields into a new project. GuidNum is not among them, so the copy
        /// keeps the one its constructor gives.
        /// </summary>
        public BRIRERELScratchProject CopyProject(BRIRERELScratchProject project)
        {
            return new BRIRERELScratchProject { 
                Creeator = project.Creeator, CreatDate = project.CreatDate, ModifyTime = project.ModifyTime, FirmwareDependencyVersion = project.FirmwareDependencyVersion, Title = project.Title, CodeType = project.CodeType, AppMinVersion = project.AppMinVersion, AppMaxVersion = project.AppMaxVersion, PythonCode = project.PythonCode, ScratchDescription = project.ScratchDescription, 
                AudioListContent = project.AudioListContent
             };
        }

        public BRIRERELScratchProject NewProjectWithContent(string content)
        {
            return new BRIRERELScratchProject(content, this.mEncryptKey, this.mEncryptVector);
        }

        public void deleteProjectWithGuid(string guid, string title)
        {
            string path = this.PathForGuid(guid, title);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The file name is the title alone; the guid argument does not enter the path.
        /// </summary>
        public string PathForGuid(string guid, string title)
        {
            return PathInFolder(this.mFolderPath, title + ".dsp");
        }

        public string PathForProject(BRIRERELScratchProject project)
        {
            if (project != null)
            {
                return this.PathForGuid(project.GuidNum, project.Title);
            }
            return null;
        }

        /// <summary>
        /// Returns the stored file text for the project, or an empty string for null; a missing
        /// file makes ReadAllText throw.
        /// </summary>
        public string EncryptedContentForProject(BRIRERELScratchProject project)
        {
            if (project == null)
            {
                return "";
            }
            return File.ReadAllText(this.PathForProject(project));
        }
    }
}
