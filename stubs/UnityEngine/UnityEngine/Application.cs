// Stand-in for UnityEngine.Application: paths, platform and version of this desktop run, log events, URL opening and quit recorded for the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string sProjectRoot;
        private static string sPersistentDataPath;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        // Last URL given to OpenURL (nothing is opened, the URL is logged); read by tests.
        public static string LastOpenedURL { get; private set; }

        // Set by Quit; the host reads it and ends the run.
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// These values never vary with the machine: platform, isEditor, isMobilePlatform,
        /// internetReachability and systemLanguage are fixed, unlike Unity, which reports the real
        /// player and system.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static string version
        {
            get
            {
                // The version comes from the APP_VERSION environment variable, or 1.0.0 when it is
                // unset or empty, rather than from the player settings as in Unity.
                string value = Environment.GetEnvironmentVariable("APP_VERSION");
                return string.IsNullOrEmpty(value) ? "1.0.0" : value;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        // The folder holding App.csproj (or APP_ROOT), found from where the program runs.
        internal static string ProjectRoot
        {
            get
            {
                if (sProjectRoot != null)
                {
                    return sProjectRoot;
                }
                string root = Environment.GetEnvironmentVariable("APP_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
                    while (directory != null && !File.Exists(Path.Combine(directory.FullName, "App.csproj")))
                    {
                        directory = directory.Parent;
                    }
                    root = directory == null ? Directory.GetCurrentDirectory() : directory.FullName;
                }
                sProjectRoot = Path.GetFullPath(root);
                return sProjectRoot;
            }
        }

        public static string dataPath
        {
            get { return Path.Combine(ProjectRoot, "002_Module"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(ProjectRoot, "002_Module", "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (sPersistentDataPath == null)
                {
                    // The path is taken from APP_DATA_PATH or a folder in the system temp path,
                    // unlike Unity's per-company and per-product folder, and is cached until
                    // ResetState clears it.
                    string path = Environment.GetEnvironmentVariable("APP_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "app-data");
                    }
                    Directory.CreateDirectory(path);
                    sPersistentDataPath = path;
                }
                return sPersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.Error.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        // A failing handler is reported on standard error only, so logging never throws.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try
            {
                LogCallback threaded = logMessageReceivedThreaded;
                if (threaded != null)
                {
                    threaded(condition, stackTrace, type);
                }
                LogCallback mainThread = logMessageReceived;
                if (mainThread != null)
                {
                    mainThread(condition, stackTrace, type);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Log handler failed: " + e);
            }
        }

        internal static void ResetState()
        {
            LastOpenedURL = null;
            QuitRequested = false;
            sPersistentDataPath = null;
        }
    }
}
