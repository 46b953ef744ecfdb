// Stand-in for the Unity engine's Application and Debug (not the engine): platform, data folder, addresses, quitting and the console.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            // Fixed value: the network always counts as reachable, whatever the host's real
            // connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return EngineHost.Platform; }
        }

        public static string persistentDataPath { get; internal set; } = "";

        // The project's Assets folder: beside the data folder's Screenshots folder.
        public static string dataPath
        {
            get { return Path.Combine(persistentDataPath, "Assets"); }
        }

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Unity ignores Quit in the editor, but here it quits even though isEditor is always true.
        /// </summary>
        public static void Quit()
        {
            EngineHost.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Log(message);
        }
    }
}
