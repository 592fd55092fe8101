/*
 * Developer lab tools. Awake shows the current lab and course environments and their custom URLs,
 * and the dropdown handlers write the chosen environment back to BRIRERELLabManager, saving the
 * typed URL when the custom environment is picked. Two handlers run AES over DSP project files in
 * persistent storage, using a key and vector from the DSP security key chain: one decrypts into a
 * decrypted_project subfolder, the other encrypts that subfolder's files in place. A third
 * converts every stored Scratch project that is not yet Python, stripping whole-line # comments
 * and giving it a new GUID.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewLab : UITool
    {
        public override string GetName()
        {
            return "实验室";
        }

        private Dropdown mLabEnvironmentDropdown;
        private Dropdown mCourseEnvironmentDropDown;

        void Awake()
        {
            mLabEnvironmentDropdown = transform.Find("Viewport/Content/LabEnvironmentNode/Dropdown").GetComponent<Dropdown>();
            mCourseEnvironmentDropDown = transform.Find("Viewport/Content/CourseEnvironmentNode/Dropdown").GetComponent<Dropdown>();

            // SetValueWithoutNotify shows the saved state without invoking the dropdowns'
            // onValueChanged listeners. The dropdown index is the enum value cast to int, so the
            // option order must follow LabEnvironment.
            mLabEnvironmentDropdown.SetValueWithoutNotify((int)BRIRERELLabManager.Instance.mLabEnvironment);
            mCourseEnvironmentDropDown.SetValueWithoutNotify((int)BRIRERELLabManager.Instance.mCourseEnvironment);

            transform.Find("Viewport/Content/LabEnvironmentUrlNode/InputField").GetComponent<InputField>().text = GlobeTestValue.LabCustomUrlCode;
            transform.Find("Viewport/Content/CourseEnvironmentUrlNode/InputField").GetComponent<InputField>().text = GlobeTestValue.LabCustomUrlCourse;
        }

        void OnDestroy()
        {
        }

        public void SetLabEnvironment(int value)
        {
            // The dropdown index is cast straight to LabEnvironment. The custom URL is read from
            // the field only at the moment Custom is chosen, so it must be typed before selecting
            // Custom, and later edits are not saved by this handler.
            BRIRERELLabManager.Instance.mLabEnvironment = (LabEnvironment)value;
            if (BRIRERELLabManager.Instance.mLabEnvironment == LabEnvironment.DevelopmentEnvironment_Custom)
            {
                GlobeTestValue.LabCustomUrlCode = transform.Find("Viewport/Content/LabEnvironmentUrlNode/InputField").GetComponent<InputField>().text;
            }  
        }

        public void SetCourseEnvironment(int value)
        {
            BRIRERELLabManager.Instance.mCourseEnvironment = (LabEnvironment)value;
            if (BRIRERELLabManager.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment_Custom)
            {
                GlobeTestValue.LabCustomUrlCourse = transform.Find("Viewport/Content/CourseEnvironmentUrlNode/InputField").GetComponent<InputField>().text;
            }
        }

        public void DecryptDsp()
        {
            string dspFolderPath = Common.GetPersistentDataPath + "/dsp_projects";
            string decryptDspFolderPath = dspFolderPath + "/decrypted_project";

            string dspEncryptKey = GetDspEncryptKey();
            string dspEncryptVector = GetDspEncryptVector();

            //检查目标文件夹是否存在，如果不存在则创建
            Directory.CreateDirectory(decryptDspFolderPath);
            // Directory.GetFiles lists only files at the top level, so the decrypted_project
            // subfolder's contents are not read back in.
            var files = Directory.GetFiles(dspFolderPath);
            foreach (var file in files)
            {

                // The name check is case-sensitive: "a.dsp" and "A.DSP" are processed, while
                // "a.Dsp" and "readme.txt" are skipped.
                if (Path.GetFileName(file).Contains("dsp") || Path.GetFileName(file).Contains("DSP"))
                {
                    // Each file is read whole as text, decrypted, and written under the same file
                    // name in decrypted_project, replacing any earlier copy there.
                    string dspContent = AESCrypt.decryptAES(File.ReadAllText(file), dspEncryptKey, dspEncryptVector, false);

                    string decryptFilePath = decryptDspFolderPath + "/" + Path.GetFileName(file);
                    File.WriteAllText(decryptFilePath, dspContent);
                    Debuger.Log("log_ver1.0", "Decrypt：decryptFilePath:" + decryptFilePath);
                }
            }

            Debuger.Log("log_ver1.0", "Decrypt：Complete");
        }

        public void EncryptDsp()
        {
            string dspFolderPath = Common.GetPersistentDataPath + "/dsp_projects/decrypted_project";
            // Source and destination are the same folder, so each matching file is overwritten
            // with its encrypted text.
            string encryptDspFolderPath = dspFolderPath;

            string dspEncryptKey = GetDspEncryptKey();
            string dspEncryptVector = GetDspEncryptVector();

            //检查目标文件夹是否存在，如果不存在则创建
            Directory.CreateDirectory(encryptDspFolderPath);
            var files = Directory.GetFiles(dspFolderPath);
            foreach (var file in files)
            {
                if (Path.GetFileName(file).Contains("dsp") || Path.GetFileName(file).Contains("DSP"))
                {
                    string dspContent = AESCrypt.encryptAES(File.ReadAllText(file), dspEncryptKey, dspEncryptVector, false);

                    string encryptFilePath = encryptDspFolderPath + "/" + Path.GetFileName(file);
                    File.WriteAllText(encryptFilePath, dspContent);
                    Debuger.Log("log_ver1.0", "Encrypt：encryptFilePath:" + encryptFilePath);
                }
            }

            Debuger.Log("log_ver1.0", "Encrypt：Complete");
        }

        public void BlockDspToPythonDsp()
        {
            for (int i = 0; i < BRIRERELLabManager.Instance.ScratchProjects.Count; i++)
            {
                var proj = BRIRERELLabManager.Instance.ScratchProjects[i];
                // Projects already of type PYTHON_CODE are left alone, so running this again only
                // touches projects not yet converted.
                if (proj.CodeType != DspCodeType.PYTHON_CODE)
                {
                    proj.CodeType = DspCodeType.PYTHON_CODE;
                    proj.GuidNum = Guid.NewGuid().ToString("N");

                    // Removes each line whose first non-blank character is #, together with its
                    // line break. Example: "a\n  # note\nb" becomes "a\nb".
                    Regex reg = new Regex(@"(^|\n)[\s]*#[^\n]+(\n|$)");
                    string str = proj.PythonCode;
                    proj.PythonCode = reg.Replace(str, "\n");

                    // Each project is saved as soon as it is converted, so if the loop stops
                    // partway, the projects before that point stay converted.
                    BRIRERELLabManager.Instance.SaveProject(proj);
                    Debuger.Log("log_ver1.0", "BlockDspToPythonDsp: Saved pyProject: " + proj.Title + ",index:" + i);
                }
            }

            Debuger.Log("log_ver1.0", "BlockDspToPythonDsp: Complete");
        }

        /// <summary>
        /// 获取DSP AES加密密钥
        /// </summary>
        /// <returns></returns>
        public static string GetDspEncryptKey()
        {
            return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIREREL_KEY_CHAIN_DSP);
        }

        public static string GetDspEncryptVector()
        {
            // Same key-chain lookup as GetDspEncryptKey, for the vector used alongside that key.
            return BRIRERELRoboSecurity.GetSecurityKeyByKeyChainIndex(BRIRERELKeyChainIndex.BRIREREL_KEY_CHAIN_DSP_VECTOR);
        }
    }
}
