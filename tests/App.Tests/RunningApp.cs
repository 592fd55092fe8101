using System;
using System.IO;
using Base.AppService;
using BRIREREL.Foundations;
using COMMON;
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

        public void Dispose()
        {
            BRIRERELServiceManager.Instance.UnInitSingleton();
            Environment.SetEnvironmentVariable("BRIREREL_SERVER_URL", null);
            Engine.Reset();
            EventMachine.SetNull();
        }

        /// <summary>The stand-in web server that .ci/run starts; its address comes from STANDIN_SERVER_URL.</summary>
        public static string ServerUrl
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_SERVER_URL") ?? "http://127.0.0.1:5080"; }
        }
    }
}
