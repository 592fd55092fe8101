using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Base.AppService;
using BRIREREL.Foundations;
using COMMON;
using LOGIC;
using UnityEngine;

namespace App.Tests
{
    /// <summary>
    /// Starts the program as Player does (the UI canvas and the root carrying LogicState) on a fresh
    /// scene, with no stored login unless asked to keep it, and takes it down again.
    /// </summary>
    internal sealed class RunningApp : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly FrameLoop Loop;

        public RunningApp(string serverUrl = null, bool keepStoredLogin = false)
        {
            Engine.Reset();
            // The program-wide flags start as a new process has them.
            GlobeValue.IsInGuidanceState = false;
            GlobeValue.IsDeviceActivating = false;
            GlobeValue.IsInUpgrading = false;
            GlobeValue.IsMotorAddressing = false;
            Environment.SetEnvironmentVariable("BRIREREL_SERVER_URL", serverUrl);
            if (!keepStoredLogin)
            {
                AccountManager.Instance.DeleteModelsInFileAndMemory();
            }
            new GameObject("UIViewRoot").AddComponent<UI.UIViewRoot>();
            new GameObject("LogicRoot").AddComponent<LOGIC.LogicState>();
            Loop = new FrameLoop(Output);
        }

        public string Do(string action)
        {
            Output.GetStringBuilder().Clear();
            Loop.Execute(action);
            return Output.ToString();
        }

        /// <summary>
        /// Stops the running systems (newest first), so that listeners they hold on the static setting and data
        /// trees go with them, as they would with the process; then takes the scene down.
        /// </summary>
        public void Dispose()
        {
            List<ISystem> systems = (List<ISystem>)typeof(SystemManager)
                .GetField("mSystemList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SystemManager.Instance);
            for (int index = systems.Count - 1; index >= 0; index--)
            {
                try
                {
                    SystemManager.StopSystem(systems[index].GetType());
                }
                catch (Exception exception)
                {
                    // A test may leave a system half torn down; the rest still have to go.
                    Debug.Log("teardown: " + exception.Message);
                }
            }
            Engine.Reset();
            BRIRERELServiceManager.Instance.UnInitSingleton();
            Environment.SetEnvironmentVariable("BRIREREL_SERVER_URL", null);
            EventMachine.SetNull();
            // The setting and configuration trees are built again from the files, as by the next process.
            typeof(SettingManager).GetField("mRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ConfigurationManager).GetField("mRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Prompts still waiting for the open one go with the process.
            ((Queue<object[]>)typeof(InfoShow).GetField("mWaitingPrompts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        /// <summary>The stand-in web server that .ci/run starts; its address comes from STANDIN_SERVER_URL.</summary>
        public static string ServerUrl
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_SERVER_URL") ?? "http://127.0.0.1:5080"; }
        }

        /// <summary>
        /// The SMS code the stand-in web server last wrote to its console (server.log in APP_DATA_PATH, where .ci/run
        /// puts it) for this phone and UserCenterSMSType; it has no phone to send it to. Waits a few seconds for it.
        /// </summary>
        public static string SmsCodeSentTo(string phone, UserCenterSMSType smsType)
        {
            string log = Path.Combine(Environment.GetEnvironmentVariable("APP_DATA_PATH") ?? "", "server.log");
            string sent = "[account] SMS code for +86 " + phone + " (type " + (int)smsType + "): ";
            for (int attempt = 0; attempt < 50; attempt++)
            {
                string line = File.Exists(log) ? Array.FindLast(File.ReadAllLines(log), l => l.StartsWith(sent)) : null;
                if (line != null)
                {
                    return line.Substring(sent.Length);
                }
                System.Threading.Thread.Sleep(100);
            }
            throw new InvalidOperationException("no SMS code for " + phone + " in " + log);
        }
    }
}
