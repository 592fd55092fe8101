/*
 * Links LAB events to the device's scratch commands: uploading DSP projects, installing them into
 * skill slots and uninstalling slots. When the connection key reports true, or the guidance step
 * "DeviceActivation" reaches state 2, skill slots 10 and 0 are uninstalled. Then each skill
 * project is reinstalled through the install event. An upload or install first asks the device
 * whether its cached project matches. On a match it reports success or installs directly.
 * Otherwise it asks which custom audio the device already holds, leaves those clips out of a
 * temporary .dsp, and requests an FTP upload. The device's scratch callback then removes local DSP
 * folders, broadcasts updates, and settles queued install callbacks in arrival order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using UnityEngine;

namespace Module.LAB.System
{
    public class SystemUploadDsp : ISystem
    {
        private bool mIsConnection = false;

        /// <summary>
        /// Paired with installAPMKeyQueue. Both are enqueued together in InstallSkillWithGuid and
        /// dequeued together in OnUploadScratchCallback, so matching entries share a position.
        /// </summary>
        Queue<Action<bool>> installAPMResultCallBackQueue = new Queue<Action<bool>>();
        Queue<string> installAPMKeyQueue = new Queue<string>();
        public void start()
        {
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(
                BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemConnection,
                this,
                (result) =>
                {
                    if (result.Succeeded)
                    {
                        // Connection state comes from the result's bool value; only a true value
                        // triggers an auto-install.
                        mIsConnection = result.Value.BoolValue;
                        if (mIsConnection)
                        {
                            AutoInstallSkill();
                        }
                    }
                },
                true);

            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(
                BRIRERELKeys.BRIRERELRobomasterSystemScratchCallback,
                this,
                (result) =>
                {
                    if (result.Succeeded)
                    {
                        // The callback payload is passed on even when it is not a scratch callback
                        // value, in which case it arrives as null.
                        var value = result.Value as BRIRERELScratchCallbackParamValue;
                        OnUploadScratchCallback(value);
                    }
                },
                true);

            EventMachine.Register(LABEventID.Event_UploadScratch, UploadProjectWithGuid);

            EventMachine.Register(LABEventID.Event_UploadScratchWithProject, UploadProject);

            EventMachine.Register(LABEventID.Event_InstallSkill, InstallSkillWithGuid);

            EventMachine.Register(LABEventID.Event_UninstallSkill, UninstallSkillWithSkillIndex);

            EventMachine.Register(LABEventID.Event_UploadDspWithFTP, OnUploadDspWithFTP);

            EventMachine.Register(CommonEventID.Event_GuidanceStep, OnDeviceActivationSucess);
        }

        public void update()
        {

        }
        public void stop()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);

            EventMachine.Unregister(LABEventID.Event_UploadScratch, UploadProjectWithGuid);

            EventMachine.Unregister(LABEventID.Event_UploadScratchWithProject, UploadProject);

            EventMachine.Unregister(LABEventID.Event_InstallSkill, InstallSkillWithGuid);

            EventMachine.Unregister(LABEventID.Event_UninstallSkill, UninstallSkillWithSkillIndex);

            EventMachine.Unregister(LABEventID.Event_UploadDspWithFTP, OnUploadDspWithFTP);

            EventMachine.Unregister(CommonEventID.Event_GuidanceStep, OnDeviceActivationSucess);
        }

        #region APM Deviece Event
        /// <summary>
        /// 自动安装技能列表中的Dsp工程,必须保证工程存在本地
        /// </summary>
        private void AutoInstallSkill()
        {
            // Slots 10 and 0 are uninstalled before reinstalling, with no callbacks, so their
            // results are ignored.
            UninstallSkillWithSkillIndex(new object[] { 10, null });
            UninstallSkillWithSkillIndex(new object[] { 0, null });
            // SkillProjects keys are slot numbers stored as strings and parsed with int.Parse, so
            // a non-numeric key throws a FormatException.
            foreach (var kvp in Singleton<BRIRERELLabManager>.Instance.SkillProjects)
            {
                var skillProject = kvp.Value;
                Action<bool> callback = (b) =>
                {
                    if (b)
                    {
                        Debuger.Log("log_ver1.0", new string[] { $"SystemUploadDsp:install skill sucess:{skillProject.Title}" });
                    }
                    else
                    {
                        Debuger.Log("log_ver1.0", new string[] { $"SystemUploadDsp:install skill fail:{skillProject.Title}" });
                    }
                };

                // Routed through the event machine to InstallSkillWithGuid with [guid, slot,
                // callback]; the callback only logs the outcome.
                EventMachine.SendEvent(LABEventID.Event_InstallSkill,
                    new object[] { skillProject.GuidNum, int.Parse(kvp.Key), callback });
            }
        }
        #endregion

        #region EventMachine
        private void OnDeviceActivationSucess(params object[] args)
        {
            // Expected args: [0] guidance step name, [1] its state index.
            string gridName = (string)args[0];
            int stateIndex = (int)args[1];
            if (gridName == "DeviceActivation" && stateIndex == 2)
            {
                AutoInstallSkill();
            }
        }
        void OnInitScratchState()
        {
            EventMachine.SendEvent(LABEventID.Event_UpdateScratch, new object[] { -1 });
        }

        private void OnUploadScratchCallback(BRIRERELScratchCallbackParamValue value)
        {
            //上传dsp工程回调
            if (value == null)
            {
                Debuger.Log("log_ver1.0", new string[] { "set mIsUploaded to false , callback null" });
                Debuger.Log("log_ver1.0", new string[] { "OnUploadScratchCallback: value  = null" });
                return;
            }
            Debuger.Log("log_ver1.0", new string[] { "OnUploadScratchCallback: " + value.resultCode });
            // Only Success counts for the DidUploadedScratch event, whereas install callbacks
            // further down treat UploadSuccess as success.
            bool b = value.resultCode == BRIRERELScratchResult.Success;
            EventMachine.SendEvent(LABEventID.Event_DidUploadedScratch, new object[] { b, value.key });
            //更新工程状态
            var project = Singleton<BRIRERELLabManager>.Instance.GetProjectByGuid(value.key);
            // IndexOf gives -1 when no project in the list matches, so listeners then receive -1.
            int index = Singleton<BRIRERELLabManager>.Instance.ScratchProjects.IndexOf(project);
            EventMachine.SendEvent(LABEventID.Event_UpdateScratch, new object[] { index });
            if (!string.IsNullOrEmpty(value.key))
            {
                // Removes the per-guid DSP folders under both the guide and code paths. Only
                // top-level files are deleted before the non-recursive Directory.Delete, and any
                // exception is caught and ignored.
                try
                {
                    {
                        var dspPath = Common.GetPersistentDataPath + "/" + BRIRERELScratchGuideManager.DspPath + value.key;
                        if (Directory.Exists(dspPath))
                        {
                            var files = new DirectoryInfo(dspPath).GetFiles();
                            foreach (var file in files)
                            {
                                File.Delete(file.FullName);
                            }
                            Directory.Delete(dspPath);
                        }
                    }
                    {
                        var dspPath = Common.GetPersistentDataPath + "/" + BRIRERELScratchCodeManager.DspPath + value.key;
                        if (Directory.Exists(dspPath))
                        {
                            var files = new DirectoryInfo(dspPath).GetFiles();
                            foreach (var file in files)
                            {
                                File.Delete(file.FullName);
                            }
                            Directory.Delete(dspPath);
                        }
                    }

                }
                catch (Exception e)
                {

                }
            }
            //上传结果回调
            if (
                value.resultCode == BRIRERELScratchResult.NotMatchDevice ||
                value.resultCode == BRIRERELScratchResult.VerifyMobileFailed ||
                value.resultCode == BRIRERELScratchResult.UploadSuccess ||
                value.resultCode == BRIRERELScratchResult.EncryptVersionOld ||
                value.resultCode == BRIRERELScratchResult.EncryptVersionError
            )
            {
                // Only these five result codes settle a queued install; any other code leaves both
                // queues untouched.
                Action<bool> callback = null;
                string key = null;
                // The key and callback are dequeued as a pair, and only when both queues hold an
                // entry.
                if (installAPMResultCallBackQueue.Count > 0 && installAPMKeyQueue.Count > 0)
                {
                    callback = installAPMResultCallBackQueue.Dequeue();
                    key = installAPMKeyQueue.Dequeue();
                }

                // A dequeued pair whose guid differs from the reported key is dropped without
                // calling its callback.
                if (callback != null && !string.IsNullOrEmpty(key) && key.Equals(value.key))
                {
                    // UploadSuccess reports true; the other four codes in the list above report
                    // false.
                    if (value.resultCode == BRIRERELScratchResult.UploadSuccess)
                    {
                        callback.Invoke(true);
                    }
                    else
                    {
                        callback.Invoke(false);
                    }
                    callback = null;
                    key = null;
                }
            }
        }

        private void UploadProjectWithGuid(params object[] args)
        {
            // Expected args: [0] project guid. The project is uploaded from the code DSP folder
            // with slot -1, so nothing is installed.
            string guid = (string)args[0];
            Debuger.Log("log_ver1.0", new string[] { "upload dsp :" + guid });
            var project = Singleton<BRIRERELLabManager>.Instance.GetProjectByGuid(guid);
            UploadDspWithFTP(project, Common.GetPersistentDataPath + "/" + BRIRERELScratchCodeManager.DspPath, -1);
        }

        private void UploadProject(params object[] args)
        {
            // Takes the project object itself instead of looking it up by guid.
            BRIRERELScratchProject project = (BRIRERELScratchProject)args[0];
            Debug.Log("upload dsp project: " + project.GuidNum);
            UploadDspWithFTP(project, Common.GetPersistentDataPath + "/" + BRIRERELScratchCodeManager.DspPath, -1);
        }

        private void OnUploadDspWithFTP(params object[] args)
        {
            BRIRERELScratchProject project = (BRIRERELScratchProject)args[0];
            // The caller supplies the folder; it must end with a path separator because the .dsp
            // path is built by appending the guid.
            string folderPath = (string)args[1];
            UploadDspWithFTP(project, folderPath, -1);
        }

        /// <param name="skillIndex"> =-1 上传 >=0 安装</param>
        private void UploadDspWithFTP(BRIRERELScratchProject project, string folderPath, int skillIndex)
        {
            // Last step of the chain, called with the device's audio match list (retCode 0) or
            // with -1 and a null list when the query failed. Either way it saves a temporary .dsp
            // and requests the FTP upload.
            Action<int, List<BRIRERELInquiryDspResourceMd5AckStruct>> InquiryDspAudioMd5CallBack = (retCode, resList) =>
            {
                //查询资源工程音频Md5
                BRIRERELScratchProject upLoadProject = null;
                upLoadProject = project;

                if (retCode == 0)
                {
                    // Works on a copy so that clearing audio data here leaves the stored project
                    // unchanged; the guid is copied over explicitly.
                    upLoadProject = project.CopyProject();
                    upLoadProject.GuidNum = project.GuidNum;

                    // Audio the device reports as already held (match 1) is marked unchanged and
                    // its data emptied, so only missing audio is sent.
                    for (int i = 0; i < resList.Count; i++)
                    {
                        //将app 端已经存在的音频进行清空
                        if (resList[i].match == 1)
                        {
                            //传0，不改动音频
                            upLoadProject.SetAudioModifyAttribute(resList[i].fileID.ToString(), false);
                            upLoadProject.SetAudioDataAttribute(resList[i].fileID.ToString(), ""); //跳过已存在音频，不需要重新上传
                        }
                    }
                    Singleton<BRIRERELLabManager>.Instance.SaveProjectForFTPTemp(upLoadProject, folderPath);
                }
                else
                {
                    // When the audio query failed, the full project with all its audio is saved.
                    Singleton<BRIRERELLabManager>.Instance.SaveProjectForFTPTemp(project, folderPath);
                }


                BRIRERELUploadScratchByFTPParamValue value = new BRIRERELUploadScratchByFTPParamValue();
                value.guid = project.GuidNum;
                value.SkillIndex = skillIndex;
                // For example folderPath ".../dsp/", guid "abc" and title "Demo" give
                // ".../dsp/abc/Demo.dsp".
                value.filePath = string.Format("{0}{1}/{2}.dsp", folderPath, project.GuidNum, project.Title);
                value.sign = project.Sign;


                // No callback is passed; the outcome arrives only through the scratch callback
                // listener registered in start().
                BRIRERELServiceManager.Instance.Command.SetValueForKey(
                    BRIRERELKeys.BRIRERELRobomasterSystemUploadScratchByFTP,
                    value,
                    null);
            };

            // Receives whether the device's cached copy matches. A mismatch leads to the audio md5
            // query; a match skips the transfer.
            Action<bool> InquiryDspMd5CallBack = match =>
            {
                //检查APM工程完整性，不存在或不完整，重新请求资源工程，获取Md5信息
                if (!match)
                {
                    //检查apm工程数据完整性,
                    var datas = project.GetAudioDataList();
                    // One (AudioID, Md5) entry per custom audio in the project, used by the device
                    // to tell which clips it already has.
                    List<BRIRERELDspResourceMd5Struct> list = new List<BRIRERELDspResourceMd5Struct>();
                    for (int i = 0; i < datas.Count; i++)
                    {
                        list.Add(new BRIRERELDspResourceMd5Struct(datas[i].AudioID, datas[i].Md5));
                    }
                    //从工程中获取自定义声音id和md5 填到结构体列表中
                    BRIRERELInquiryDspResourceMd5ParamValue customAudio = new BRIRERELInquiryDspResourceMd5ParamValue(project.GuidNum, BRIRERELInquiryDspResourceMd5ParamValue.EResourceType.customAudio, list);

                    BRIRERELServiceManager.Instance.Command.SetValueForKey(//先检查本地是否有工程
                        BRIRERELKeys.BRIRERELRobomasterSystemInquiryDspResourceMd5,
                        customAudio,
                        (result) =>
                        {
                            // A successful reply forwards its retCode and match list; a failed
                            // request falls back to uploading the full project.
                            if (result.Succeeded)
                            {
                                var value = result.Value as BRIRERELInquiryDspResourceMd5AckParamValue;
                                Debuger.Log("log_ver1.0", new string[] { "test dsp audio md5 2:" + value.type });
                                Debuger.Log("log_ver1.0", new string[] { "test dsp audio md5 2:" + value.resList.Count });
                                InquiryDspAudioMd5CallBack.Invoke(value.retCode, value.resList);//保存后上传
                            }
                            else
                            {
                                //上传项目
                                InquiryDspAudioMd5CallBack.Invoke(-1, null);
                            }
                        });
                }
                else
                {
                    // On a match, slot -1 reports the upload as done straight away, and any other
                    // slot installs the cached project directly.
                    if (skillIndex == -1)
                    {
                        EventMachine.SendEvent(LABEventID.Event_DidUploadedScratch, new object[]
                        {
                            true,
                            project.GuidNum
                        });
                    }
                    else
                    {
                        var value = new BRIRERELInstallScratchSkillParamValue();
                        value.guid = project.GuidNum;
                        value.sign = project.Sign;
                        value.SkillIndex = skillIndex;
                        BRIRERELServiceManager.Instance.Command.performAction(
                          BRIRERELKeys.BRIRERELRobomasterSystemInstallScratchSkill,
                          value);
                    }
                }
            };

            //查询缓存的apm工程是否完整
            var inquiryMd5Value = new BRIRERELInquiryDspMd5ParamValue(project.GuidNum, project.Sign);
            // First step: match counts only when retCode is 0 and match is 1; a failed request is
            // treated as a mismatch.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(
                BRIRERELKeys.BRIRERELRobomasterSystemInquiryDspMd5,
                inquiryMd5Value,
                (result) =>
                {
                    if (result.Succeeded)
                    {
                        var value = result.Value as BRIRERELInquiryDspMd5AckParamValue;
                        Debug.Log(string.Format("test dsp md5 {0} / {1}", value.retCode, value.match));
                        InquiryDspMd5CallBack.Invoke(value.retCode == 0 && value.match == 1);
                    }
                    else
                    {
                        //重新拉取资源工程 文件数据，并保存工程
                        InquiryDspMd5CallBack.Invoke(false);
                    }
                });
        }

        private void InstallSkillWithGuid(params object[] args)
        {
            // Expected args: [0] guid, [1] slot index, [2] an Action<bool> that may be null; fewer
            // than three args only logs an error.
            if (args.Length >= 3)
            {
                string guid = (string)args[0];
                var skillIndex = (int)args[1];
                Action<bool> resultCallBack = (Action<bool>)args[2];
                Debuger.Log("log_ver1.0", new string[] { "install dsp :" + guid + " at index : " + skillIndex.ToString() });
                var project = Singleton<BRIRERELLabManager>.Instance.GetProjectByGuid(guid);
                // An unknown guid returns before anything is queued, so the result callback is
                // never called.
                if (project == null)
                {
                    Debug.LogError("install skill failed : cannot find project , project guid : " + guid);
                    return;
                }
                UploadDspWithFTP(project, Common.GetPersistentDataPath + "/" + BRIRERELScratchCodeManager.DspPath,
                    skillIndex);
                // The pair is queued after the request has been started, and only when a callback
                // is given, so a null callback adds no entry.
                if (resultCallBack != null)
                {
                    installAPMKeyQueue.Enqueue(guid);
                    installAPMResultCallBackQueue.Enqueue(resultCallBack);
                }
            }
            else
            {
                Debug.LogError("install skill failed : lack of parameter ");
            }
        }


        private void UninstallSkillWithSkillIndex(params object[] args)
        {
            if (args.Length < 1)
            {
                return;
            }

            // Expected args: [0] slot index, [1] an optional Action<bool>, which receives whether
            // the uninstall action succeeded.
            int skillIndex = (int)args[0];
            Action<bool> callback = args.Length > 1 ? (Action<bool>)args[1] : null;
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue(skillIndex);
            BRIRERELServiceManager.Instance.Command.performAction(
                BRIRERELKeys.BRIRERELRobomasterSystemUninstallScratchSkill, paramValue,
                (result) =>
                {
                    if (callback != null)
                    {
                        callback.Invoke(result.Succeeded);
                    }
                });
        }
        #endregion
    }
}
