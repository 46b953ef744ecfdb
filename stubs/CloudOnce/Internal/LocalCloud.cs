// Stand-in for the cloud library's local cache (not the library's API): every value of the local player in one text file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CloudOnce.Internal
{
    /// <summary>
    /// Keeps "key=value" lines in cloud.txt under Application.persistentDataPath. Cloud variables reach the
    /// file on Cloud.Storage.Save; achievement states and submitted scores reach it at once, as the service
    /// would keep them. The file is read again after EngineHost.Reset, when the data folder changed and on
    /// Cloud.Initialize.
    /// </summary>
    internal static class LocalCloud
    {
        private const string kFileName = "cloud.txt";

        private static string mFolder;
        private static Dictionary<string, string> mValues;
        private static Dictionary<string, string> mSaved;

        internal static bool signedIn;

        private static string FilePath
        {
            get { return Path.Combine(mFolder ?? string.Empty, kFileName); }
        }

        internal static void Load()
        {
            mFolder = Application.persistentDataPath;
            signedIn = false;
            mSaved = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        mSaved[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            mValues = new Dictionary<string, string>(mSaved);
        }

        // Forgets what was read, so a new start reads the file again.
        internal static void Unload()
        {
            mValues = null;
        }

        private static void LoadIfFolderChanged()
        {
            if (mValues == null || mFolder != Application.persistentDataPath)
            {
                Load();
            }
        }

        internal static bool SignedIn
        {
            get { LoadIfFolderChanged(); return signedIn; }
        }

        internal static string Get(string key)
        {
            LoadIfFolderChanged();
            string value;
            return mValues.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>writeNow: the value goes to the file at once (achievements, scores), else on Save.</summary>
        internal static void Set(string key, string value, bool writeNow = false)
        {
            LoadIfFolderChanged();
            mValues[key] = value;
            if (writeNow)
            {
                mSaved[key] = value;
                Write();
            }
        }

        internal static void Save()
        {
            LoadIfFolderChanged();
            mSaved = new Dictionary<string, string>(mValues);
            Write();
        }

        private static void Write()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in mSaved)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            if (!string.IsNullOrEmpty(mFolder))
            {
                Directory.CreateDirectory(mFolder);
            }
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Calls each handler whose target is not a destroyed engine object: static events outlive the
        /// scenes (and the host's restarts) whose objects subscribed.
        /// </summary>
        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                UnityEngine.Object target = handler.Target as UnityEngine.Object;
                if (target is null || target != null)
                {
                    handler.DynamicInvoke(args);
                }
            }
        }
    }
}
