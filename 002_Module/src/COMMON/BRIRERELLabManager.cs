/*
 * Keeps the app's saved block and Python projects in memory, along with a map from skill slots to
 * projects. Loading, saving, copying and deleting go through a code manager, and guide lookups go
 * through a guide manager. Both managers get the same key and vector strings from the keychain in
 * the constructor and use them for every encrypted read and write. The project dictionary and the
 * skill map are filled lazily, from disk and from the skill helper, whenever they are read while
 * empty. Titles are made unique before each save, because the stored file name is derived from the
 * title.
 */
namespace COMMON
{
    using BRIREREL;
    using BRIREREL.Foundations;
    using BRIREREL.Robot.Service;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;

    public class BRIRERELLabManager : Singleton<BRIRERELLabManager>
    {
        /// <summary>
        /// Maps a skill slot key (an enum's integer value as text) to a project. It is rebuilt from
        /// the helper's skill items whenever it is read while empty.
        /// </summary>
        private Dictionary<string, BRIRERELScratchProject> mSkillProjects;
        private BRIRERELScratchProject mCurrentEditingProject;
        /// <summary>
        /// Maps project GuidNum to project and is filled from disk through
        /// ScratchProjectDictionary.
        /// </summary>
        private Dictionary<string, BRIRERELScratchProject> mScratchProjectDict;
        /// <summary>
        /// Holds skill slot assignments by GuidNum. SetSkillProjectType and SaveSkillXml call its
        /// Save; DeleteProject changes it without calling Save.
        /// </summary>
        private BRIRERELScratchProjectExtraAttributeHelper helper;
        private BRIRERELScratchGuideManager mGuideManager;
        private BRIRERELScratchCodeManager mCodeManager;
        public LabEnvironment mLabEnvironment;
        public LabEnvironment mCourseEnvironment;
        /// <summary>
        /// Created on the first PlayAudio call and reused afterwards.
        /// </summary>
        private AudioSource mPlayAudioSource;
        private string LogTAG = "BRIRERELLabManager";

        /// <summary>
        /// The key and vector are read once here and stored by both managers, so every later load
        /// and save by them uses these same strings.
        /// </summary>
        public BRIRERELLabManager()
        {
            this.helper = new BRIRERELScratchProjectExtraAttributeHelper();
            string getDspEncryptKey = this.GetDspEncryptKey();
            string getDspEncryptVector = this.GetDspEncryptVector();
            this.mGuideManager = new BRIRERELScratchGuideManager(getDspEncryptKey, getDspEncryptVector);
            this.mCodeManager = new BRIRERELScratchCodeManager(getDspEncryptKey, getDspEncryptVector);
        }

        public void DeleteOldNameProject(BRIRERELScratchProject project)
        {
            this.mCodeManager.DeleteOldNameProject(project);
        }

        /// <summary>
        /// Removes the stored file, the in-memory entry and every skill slot that points at the
        /// same GuidNum. The matching pairs are copied into a list first because removing from
        /// SkillProjects while enumerating it would throw. If this empties the project dictionary,
        /// the next read reloads it from disk.
        /// </summary>
        public void DeleteProject(BRIRERELScratchProject project)
        {
            this.mCodeManager.deleteProjectWithGuid(project.GuidNum, project.Title);
            string guidNum = project.GuidNum;
            if (this.ScratchProjectDictionary.ContainsKey(guidNum))
            {
                this.ScratchProjectDictionary.Remove(guidNum);
            }
            foreach (KeyValuePair<string, BRIRERELScratchProject> pair in (from kvp in this.SkillProjects
                where kvp.Value.GuidNum == project.GuidNum
                select kvp).ToList<KeyValuePair<string, BRIRERELScratchProject>>())
            {
                this.SkillProjects.Remove(pair.Key);
            }
            this.helper.UnsetSkill(project.GuidNum);
        }

        /// <summary>
        /// Deletes only the stored file; the project stays in the dictionary and in any skill slot.
        /// </summary>
        public void DeleteProjectFile(BRIRERELScratchProject project)
        {
            this.mCodeManager.deleteProjectWithGuid(project.GuidNum, project.Title);
        }

        public string EncryptedContentForProject(BRIRERELScratchProject project)
        {
            return this.mCodeManager.EncryptedContentForProject(project);
        }

        /// <summary>
        /// Returns the smallest positive number not yet used by a matching title, where group 1 of
        /// the pattern captures the number. The project whose GuidNum equals dismissProjectGuid is
        /// skipped so that a project does not collide with itself. Example: titles Untitled-1 and
        /// Untitled-3 give list {1, 3} and max 3; the search finds 1 taken and 2 free, and returns
        /// 2. With no matches, max stays 0 and the result is 1.
        /// </summary>
        private int FindNameNumberWithRegex(string regString, string dismissProjectGuid)
        {
            int maxNumber = 0;
            Regex regex = new Regex(regString);
            List<int> list = new List<int>();
            foreach (BRIRERELScratchProject project in this.ScratchProjectDictionary.Values)
            {
                if (project.GuidNum != dismissProjectGuid)
                {
                    MatchCollection matchs = regex.Matches(project.Title);
                    if (matchs.Count > 0)
                    {
                        string input = matchs[0].Groups[1].Value;
                        int item = -1;
                        try
                        {
                            // Overflow and format errors are caught; \d also matches non-ASCII
                            // digits, which int.Parse rejects. A failed parse leaves item at -1,
                            // and -1 is never added to the list.
                            item = int.Parse(input);
                        }
                        catch (OverflowException exception)
                        {
                            Debug.LogError(string.Concat(new object[] { "lab : untitle number too large: ", input, " ,error : ", exception }));
                        }
                        catch (FormatException exception)
                        {
                            Debug.LogError(string.Concat(new object[] { "lab : untitle number not parsable: ", input, " ,error : ", exception }));
                        }
                        finally
                        {
                            if (item != -1)
                            {
                                list.Add(item);
                            }
                        }
                        // A failed parse keeps item at -1, which is never above maxNumber because
                        // maxNumber starts at 0.
                        if (maxNumber < item)
                        {
                            maxNumber = item;
                        }
                    }
                }
            }
            int freeNumber = 1;
            // The loop stops at maxNumber + 1 at the latest, which is always free, so the result is
            // never above max + 1.
            for (; freeNumber <= (maxNumber + 1); freeNumber++)
            {
                if (list.IndexOf(freeNumber) == -1)
                {
                    break;
                }
            }
            return freeNumber;
        }

        /// <summary>
        /// Picks the prefix by UI language: the Chinese prefix for Simplified Chinese and Untitled-
        /// for every other language, with a matching pattern for each.
        /// </summary>
        private string GetCurrentUntitleName()
        {
            string str = "未命名-";
            string regString = "^未命名-(\\d+)$";
            if (Languages.CurrentLanguageType != Languages.LanguageType.ChineseSimplified)
            {
                str = "Untitled-";
                regString = "^Untitled-(\\d+)$";
            }
            int num = this.FindNameNumberWithRegex(regString, "");
            return (str + num.ToString());
        }

        public BRIRERELScratchProject GetGuideProjectByName(string name)
        {
            return this.mGuideManager.GetProjectByName(name);
        }

        public string GetGuideWithName(string name)
        {
            return this.mGuideManager.ScratchDescriptionWithName(name);
        }

        /// <summary>
        /// Returns null for an unknown guid. Reading ScratchProjectDictionary here can trigger the
        /// disk load.
        /// </summary>
        public BRIRERELScratchProject GetProjectByGuid(string guid)
        {
            this.GetDspEncryptKey();
            this.GetDspEncryptVector();
            if (!this.ScratchProjectDictionary.ContainsKey(guid))
            {
                return null;
            }
            return this.ScratchProjectDictionary[guid];
        }

        public string GetDspEncryptKey()
        {
            return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIREREL_KEY_CHAIN_DSP);
        }

        public AudioSource GetAudioSource()
        {
            return this.mPlayAudioSource;
        }

        public string GetDspEncryptVector()
        {
            return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIREREL_KEY_CHAIN_DSP_VECTOR);
        }

        /// <summary>
        /// Returns the title unchanged if no other project uses it; otherwise it appends the lowest
        /// free number in parentheses. Example: with Robot and Robot(1) held by other projects, the
        /// pattern for Robot(n) finds 1, so the result is Robot(2). Regex.Escape keeps regex
        /// characters in the title literal.
        /// </summary>
        public string GetUnusedTitle(string title, string dismissProjectGuid)
        {
            bool titleTaken = false;
            foreach (BRIRERELScratchProject project in this.ScratchProjectDictionary.Values)
            {
                if ((project.GuidNum != dismissProjectGuid) && (project.Title == title))
                {
                    titleTaken = true;
                    break;
                }
            }
            if (!titleTaken)
            {
                return title;
            }
            string regString = "^" + Regex.Escape(title) + "\\((\\d+)\\)$";
            int num = this.FindNameNumberWithRegex(regString, dismissProjectGuid);
            return (title + "(" + num.ToString() + ")");
        }

        public string GetUntitleName()
        {
            return this.GetCurrentUntitleName();
        }

        /// <summary>
        /// Compares by GuidNum, so a different object for the same project still counts as a skill.
        /// </summary>
        public bool IsSkill(BRIRERELScratchProject project)
        {
            if (project == null)
            {
                return false;
            }
            foreach (KeyValuePair<string, BRIRERELScratchProject> pair in this.SkillProjects)
            {
                if (pair.Value.GuidNum == project.GuidNum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The new project gets the lowest free untitled name. Dictionary.Add throws if its GuidNum
        /// is already a key, and nothing is written to disk here.
        /// </summary>
        public BRIRERELScratchProject NewProject()
        {
            BRIRERELScratchProject project = this.mCodeManager.NewProject();
            project.Title = this.GetCurrentUntitleName();
            this.ScratchProjectDictionary.Add(project.GuidNum, project);
            return project;
        }

        /// <summary>
        /// Same as NewProject but with a caller-given GuidNum; a guid that is already registered
        /// makes Add throw.
        /// </summary>
        public BRIRERELScratchProject NewProject(string guid)
        {
            BRIRERELScratchProject project = this.mCodeManager.NewProject();
            project.GuidNum = guid;
            project.Title = this.GetCurrentUntitleName();
            this.ScratchProjectDictionary.Add(project.GuidNum, project);
            return project;
        }

        /// <summary>
        /// Parses content with the stored key and vector. An invalid result is returned as is,
        /// unregistered and unsaved, so callers must check IsValid. A valid one is copied, and the
        /// copy does not take the source's GuidNum. The copy is then stamped with the current time,
        /// given a title unique among the other projects, stored by indexer so an existing key is
        /// overwritten, and saved.
        /// </summary>
        public BRIRERELScratchProject NewProjectWithContent(string content)
        {
            BRIRERELScratchProject project = this.mCodeManager.NewProjectWithContent(content);
            if (project.IsValid())
            {
                BRIRERELScratchProject project2 = this.mCodeManager.CopyProject(project);
                project2.ModifyTime = BRIRERELHelper.GetDateTimeString();
                project2.Title = this.GetUnusedTitle(project.Title, project2.GuidNum);
                this.ScratchProjectDictionary[project2.GuidNum] = project2;
                this.SaveProject(project2);
                return project2;
            }
            return project;
        }

        /// <summary>
        /// Maps the first skill slot that holds this project back to the enum by parsing the slot
        /// key; projects in no slot are Normal. A key that is not an integer makes int.Parse throw.
        /// </summary>
        public BrirerelScratchProjectSkillType SkillTypeForProject(BRIRERELScratchProject project)
        {
            List<KeyValuePair<string, BRIRERELScratchProject>> list = (from kvp in this.SkillProjects
                where kvp.Value.GuidNum == project.GuidNum
                select kvp).ToList<KeyValuePair<string, BRIRERELScratchProject>>();
            if (list.Count == 0)
            {
                return BrirerelScratchProjectSkillType.Normal;
            }
            return (BrirerelScratchProjectSkillType) int.Parse(list[0].Key);
        }

        public string PathForProject(BRIRERELScratchProject project)
        {
            return this.mCodeManager.PathForProject(project);
        }

        /// <summary>
        /// Imports a .dsp file from an escaped path; for example, %20 becomes a space before the
        /// file is looked up. A missing, empty or invalid file is logged and gives null. A valid
        /// file is copied, timestamped, retitled to avoid clashes and saved. Unlike
        /// NewProjectWithContent, it uses Add, which throws if the copy's GuidNum is already
        /// registered.
        /// </summary>
        public BRIRERELScratchProject OnReceivedDspFile(string path)
        {
            Debuger.Log("log_ver1.0", new string[] { "lab : receive path before unescape:" + path });
            path = WWW.UnEscapeURL(path);
            Debuger.Log("log_ver1.0", new string[] { "lab : receive path after unescape:" + path });
            string getDspEncryptKey = this.GetDspEncryptKey();
            string getDspEncryptVector = this.GetDspEncryptVector();
            if (!File.Exists(path))
            {
                Debug.LogError("BRIRERELScratchProject : path:" + path);
                return null;
            }
            string contents = File.ReadAllText(path);
            if (string.IsNullOrEmpty(contents))
            {
                Debug.LogError("invaild dsp file:" + path);
                return null;
            }
            BRIRERELScratchProject files = new BRIRERELScratchProject(contents, getDspEncryptKey, getDspEncryptVector);
            if (!files.IsValid())
            {
                Debug.LogError("invaild dsp file:" + path);
                return null;
            }
            BRIRERELScratchProject project2 = files.CopyProject();
            project2.ModifyTime = BRIRERELHelper.GetDateTimeString();
            project2.Title = this.GetUnusedTitle(files.Title, project2.GuidNum);
            Debuger.Log("log_ver1.0", new string[] { "lab: add new project : " + project2.Title });
            this.ScratchProjectDictionary.Add(project2.GuidNum, project2);
            this.SaveProject(project2);
            return project2;
        }

        /// <summary>
        /// Reuses one AudioSource, so a new clip replaces whatever was playing.
        /// </summary>
        public AudioSource PlayAudio(AudioClip pAudioClip)
        {
            if (this.mPlayAudioSource == null)
            {
                this.mPlayAudioSource = base.gameObject.AddComponent<AudioSource>();
            }
            this.mPlayAudioSource.clip = pAudioClip;
            this.mPlayAudioSource.Play();
            return this.mPlayAudioSource;
        }

        /// <summary>
        /// Writes CurrentEditingProject directly, without the title check that SaveProject applies.
        /// </summary>
        public void SaveCurrentProject()
        {
            this.GetDspEncryptKey();
            this.GetDspEncryptVector();
            this.mCodeManager.SaveProject(this.CurrentEditingProject);
        }

        public void SaveGuideProjectForFTPTemp(BRIRERELScratchProject project)
        {
            this.mGuideManager.SaveProjectForFTPTemp(project);
        }

        public void SaveGuideWithName(string name, string scratchDescription)
        {
            this.GetDspEncryptKey();
            this.GetDspEncryptVector();
            this.mGuideManager.SaveGuideWithName(name, scratchDescription);
        }

        /// <summary>
        /// Renames the project before writing when another project already has its title. Because
        /// the file path comes from the title, a renamed project goes to a new file, and a file
        /// under its old title is not removed here.
        /// </summary>
        public void SaveProject(BRIRERELScratchProject project)
        {
            if (project != null)
            {
                project.Title = this.GetUnusedTitle(project.Title, project.GuidNum);
                this.mCodeManager.SaveProject(project);
            }
            else
            {
                Debuger.Error(this.LogTAG, new string[] { "SaveProject: project is null" });
            }
        }

        /// <summary>
        /// Writes the project to folderPath/GuidNum/Title.dsp; for example, folder tmp/ with
        /// GuidNum g1 and title A gives tmp/g1/A.dsp. folderPath is joined by plain concatenation,
        /// so it needs a trailing separator. PathInFolder runs before the directory is created, so
        /// a rejected title leaves nothing on disk.
        /// </summary>
        public void SaveProjectForFTPTemp(BRIRERELScratchProject project, string folderPath)
        {
            if (project != null)
            {
                string path = folderPath + project.GuidNum + "/";
                string str2 = PathInFolder(folderPath, project.GuidNum + "/" + project.Title + ".dsp");
                Directory.CreateDirectory(path);
                project.Save(str2);
            }
            else
            {
                Debuger.Error(this.LogTAG, new string[] { "SaveProjectForFTPTemp: project is null" });
            }
        }

        /// <summary>
        /// Joins folder and relativePath and throws ArgumentException when the full path does not
        /// begin with the folder's full path, for instance when relativePath climbs out with a ..
        /// segment. An empty folder is treated as the current directory.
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
        /// Writes every loaded project, loading them from disk first if the dictionary is empty.
        /// </summary>
        public void SaveProjects()
        {
            this.GetDspEncryptKey();
            this.GetDspEncryptVector();
            this.mCodeManager.SaveProjects(this.ScratchProjectDictionary.Values.ToList<BRIRERELScratchProject>());
        }

        public void SaveSkillXml()
        {
            this.helper.Save();
        }

        /// <summary>
        /// Clears any slot the project holds. Then, for any type other than Normal, it records the
        /// new slot, saves the helper and empties SkillProjects so the next read rebuilds it from
        /// the helper. Slot keys are the enum's integer value as text, which SkillTypeForProject
        /// parses back.
        /// </summary>
        public void SetSkillProjectType(BRIRERELScratchProject project, BrirerelScratchProjectSkillType type)
        {
            if (this.IsSkill(project))
            {
                foreach (KeyValuePair<string, BRIRERELScratchProject> pair in (from kvp in this.SkillProjects
                    where kvp.Value.GuidNum == project.GuidNum
                    select kvp).ToList<KeyValuePair<string, BRIRERELScratchProject>>())
                {
                    this.SkillProjects.Remove(pair.Key);
                }
                this.helper.UnsetSkill(project.GuidNum);
            }
            if (type != BrirerelScratchProjectSkillType.Normal)
            {
                this.helper.SetSkillGuidWithIndex(project.GuidNum, ((int) type).ToString());
                this.helper.Save();
                this.SkillProjects.Clear();
            }
        }

        public void StopAudio()
        {
            if (this.mPlayAudioSource != null)
            {
                this.mPlayAudioSource.Stop();
            }
        }

        /// <summary>
        /// Lazy cache loaded from disk while null or empty, so an empty project set causes a folder
        /// scan on every access.
        /// </summary>
        private Dictionary<string, BRIRERELScratchProject> ScratchProjectDictionary
        {
            get
            {
                if (this.mScratchProjectDict == null)
                {
                    this.mScratchProjectDict = new Dictionary<string, BRIRERELScratchProject>();
                }
                if (this.mScratchProjectDict.Count != 0)
                {
                    return this.mScratchProjectDict;
                }
                this.GetDspEncryptKey();
                this.GetDspEncryptVector();
                this.mScratchProjectDict = this.mCodeManager.GetAllLocalProjects();
                return this.mScratchProjectDict;
            }
        }

        /// <summary>
        /// Copies the projects and sorts them newest ModifyTime first, parsing times with the en-US
        /// date format. If any time fails to parse, the sort stops, the failure is logged, and the
        /// list comes back in no defined order.
        /// </summary>
        public List<BRIRERELScratchProject> ScratchProjects
        {
            get
            {
                CultureInfo provider = CultureInfo.GetCultureInfo("en-US");
                List<BRIRERELScratchProject> list = this.ScratchProjectDictionary.Values.ToList<BRIRERELScratchProject>();
                try
                {
                    list.Sort(delegate (BRIRERELScratchProject proj1, BRIRERELScratchProject proj2) {
                        return DateTime.Compare(DateTime.Parse(proj2.ModifyTime, provider.DateTimeFormat), DateTime.Parse(proj1.ModifyTime, provider.DateTimeFormat));
                    });
                }
                catch
                {
                    Debuger.Log("log_ver1.0", new string[] { "DateTime parse failed" });
                }
                return list;
            }
        }

        /// <summary>
        /// Filters ScratchProjects, so Python projects keep its newest-first order.
        /// </summary>
        public List<BRIRERELScratchProject> PythonProjects
        {
            get
            {
                List<BRIRERELScratchProject> list = new List<BRIRERELScratchProject>();
                foreach (BRIRERELScratchProject project in this.ScratchProjects)
                {
                    if (project.CodeType == DspCodeType.PYTHON_CODE)
                    {
                        list.Add(project);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Filters ScratchProjects in the same way for block projects.
        /// </summary>
        public List<BRIRERELScratchProject> BlockProjects
        {
            get
            {
                List<BRIRERELScratchProject> list = new List<BRIRERELScratchProject>();
                foreach (BRIRERELScratchProject project in this.ScratchProjects)
                {
                    if (project.CodeType == DspCodeType.BLOCK_SCRATCH)
                    {
                        list.Add(project);
                    }
                }
                return list;
            }
        }

        public BRIRERELScratchProject CurrentEditingProject
        {
            get
            {
                return this.mCurrentEditingProject;
            }
            set
            {
                this.mCurrentEditingProject = value;
            }
        }

        /// <summary>
        /// Rebuilt from the helper's items when empty; slots whose guid matches no loaded project
        /// are left out.
        /// </summary>
        public Dictionary<string, BRIRERELScratchProject> SkillProjects
        {
            get
            {
                if (this.mSkillProjects == null)
                {
                    this.mSkillProjects = new Dictionary<string, BRIRERELScratchProject>();
                }
                if (this.mSkillProjects.Count != 0)
                {
                    return this.mSkillProjects;
                }
                foreach (KeyValuePair<string, BRIRERELScratchProjectSkillItem> pair in this.helper.SkillItems)
                {
                    BRIRERELScratchProject projectByGuid = this.GetProjectByGuid(pair.Value.Guid);
                    if (projectByGuid != null)
                    {
                        this.mSkillProjects[pair.Key] = projectByGuid;
                    }
                }
                return this.mSkillProjects;
            }
        }

        /// <summary>
        /// Returns null for an empty slot.
        /// </summary>
        public BRIRERELScratchProject ProjectBySkillIndex(string index)
        {
            if (this.SkillProjects.ContainsKey(index))
            {
                return this.SkillProjects[index];
            }
            return null;
        }
    }
}
