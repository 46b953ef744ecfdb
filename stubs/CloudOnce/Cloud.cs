// Stand-in for the cloud library's entry class (not the library): a local player signs in and the cloud is the local file.
using System;
using CloudOnce.Internal;
using UnityEngine.SocialPlatforms;

namespace CloudOnce
{
    /// <summary>
    /// Everything answers at once. Initialize reads the local cloud file, signs the local player in
    /// and loads the cloud (OnCloudLoadComplete(true)).
    /// </summary>
    public static class Cloud
    {
        public static event Action<bool> OnCloudLoadComplete;

        public static bool IsSignedIn
        {
            get { return LocalCloud.SignedIn; }
        }

        public static string PlayerID
        {
            get { return "LocalPlayer"; }
        }

        public static string PlayerDisplayName
        {
            get { return "Player"; }
        }

        public static void Initialize()
        {
            LocalCloud.Load();
            SignIn(false);
            LoadCloud();
        }

        public static void SignIn(bool autoCloudLoad)
        {
            if (!IsSignedIn)
            {
                LocalCloud.signedIn = true;
                Console.WriteLine("Cloud: signed in as " + PlayerDisplayName);
            }
            if (autoCloudLoad)
            {
                LoadCloud();
            }
        }

        /// <summary>The values in memory are the local player's; loading only reports success.</summary>
        private static void LoadCloud()
        {
            LocalCloud.Raise(OnCloudLoadComplete, true);
        }

        /// <summary>Profiles of the given players: the local player's display name, else the ID as name.</summary>
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            IUserProfile[] profiles = new IUserProfile[userIDs.Length];
            for (int i = 0; i < userIDs.Length; i++)
            {
                LocalUserProfile profile = new LocalUserProfile();
                profile.id = userIDs[i];
                profile.userName = userIDs[i] == PlayerID ? PlayerDisplayName : (userIDs[i] ?? "Player");
                profiles[i] = profile;
            }
            callback(profiles);
        }

        public static class Storage
        {
            /// <summary>Writes the cloud variables to the local cloud file.</summary>
            public static void Save()
            {
                LocalCloud.Save();
            }
        }

        public static class Achievements
        {
            /// <summary>Prints what the overlay would show: every achievement with its state.</summary>
            public static void ShowOverlay()
            {
                Console.WriteLine("Achievements overlay:");
                foreach (UnifiedAchievement achievement in global::CloudOnce.Achievements.All)
                {
                    Console.WriteLine("  " + achievement.ID + ": "
                        + (achievement.IsUnlocked ? "unlocked" : Math.Floor(achievement.Progress) + "%"));
                }
            }
        }
    }
}
