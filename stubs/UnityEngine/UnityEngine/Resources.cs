// Stand-in for UnityEngine.Resources: data files under 002_Module/Resources load as TextAssets; prefabs, images, sounds and other assets load as blank placeholders, a prefab with the scripts its <path>.prefab file lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Without a type, a data file gives a TextAsset, a path in an Audio or Audios folder a sound, anything else a prefab.
        public static Object Load(string path)
        {
            if (FindFile(path) != null)
            {
                return Load(path, typeof(TextAsset));
            }
            string folder = path.Split('/')[0];
            if (folder == "Audio" || folder == "Audios")
            {
                return Load(path, typeof(AudioClip));
            }
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object loaded;
            if (sLoaded.TryGetValue(key, out loaded) && loaded != null)
            {
                return loaded;
            }
            loaded = Create(path, systemTypeInstance);
            if (loaded != null)
            {
                sLoaded[key] = loaded;
            }
            return loaded;
        }

        // Prefabs are not written, so a folder of prefabs loads as none.
        public static Object[] LoadAll(string path)
        {
            // Data files in the folder are not returned either, while Unity's LoadAll returns
            // every asset stored under the path.
            return new Object[0];
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity frees assets that nothing references and finishes the operation
            // asynchronously. Here the operation is already done, nothing is freed, and the cache
            // of loaded objects keeps every entry.
            AsyncOperation operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        private static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                string file = FindFile(path);
                if (file == null)
                {
                    return null;
                }
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = name;
                return asset;
            }
            // Any path gives a prefab here, and any other concrete Object type a blank named
            // instance below, whether or not an asset is stored there; Unity's Resources.Load
            // returns null for a path with no asset.
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = PrefabContent.CreateTemplate(name);
                string prefabFile = ResourcePath(path) + ".prefab";
                if (File.Exists(prefabFile))
                {
                    PrefabContent.AddScripts(prefab, File.ReadAllLines(prefabFile));
                }
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = (GameObject)Load(path, typeof(GameObject));
                return template.GetComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            Object placeholder;
            try
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                placeholder = (Object)RuntimeHelpers.GetUninitializedObject(type);
                placeholder.AssignNewInstanceId();
            }
            placeholder.name = name;
            return placeholder;
        }

        private static string ResourcePath(string path)
        {
            return Path.Combine(Application.ProjectRoot, "002_Module", "Resources", path.Replace('/', Path.DirectorySeparatorChar));
        }

        // A data file of that name; a prefab's script list is not one.
        private static string FindFile(string path)
        {
            string full = ResourcePath(path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string[] files = Directory.GetFiles(directory, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (!file.EndsWith(".meta", StringComparison.Ordinal) && !file.EndsWith(".prefab", StringComparison.Ordinal))
                {
                    return file;
                }
            }
            return null;
        }

        internal static void ResetCache()
        {
            sLoaded.Clear();
        }
    }
}
