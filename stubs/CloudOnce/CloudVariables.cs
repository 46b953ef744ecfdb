// Stand-in for the cloud variables the cloud library generates for a game (not the library): kept in the local cloud file.
using System.Globalization;
using CloudOnce.Internal;

namespace CloudOnce
{
    /// <summary>Changes are kept in memory and reach the file on Cloud.Storage.Save.</summary>
    public static class CloudVariables
    {
        public static string SavedProgress
        {
            get { return LocalCloud.Get("SavedProgress") ?? string.Empty; }
            set { LocalCloud.Set("SavedProgress", value); }
        }

        public static int Last
        {
            get { return (int)GetLong("Last"); }
            set { SetLong("Last", value); }
        }

        public static int Best
        {
            get { return (int)GetLong("Best"); }
            set { SetLong("Best", value); }
        }

        public static int EarnedCoins
        {
            get { return (int)GetLong("EarnedCoins"); }
            set { SetLong("EarnedCoins", value); }
        }

        public static long LastReceivedCoinsDate
        {
            get { return GetLong("LastReceivedCoinsDate"); }
            set { SetLong("LastReceivedCoinsDate", value); }
        }

        public static bool AdFreeVersion
        {
            get { return GetBool("AdFreeVersion"); }
            set { SetBool("AdFreeVersion", value); }
        }

        public static bool TwitterFollowed
        {
            get { return GetBool("TwitterFollowed"); }
            set { SetBool("TwitterFollowed", value); }
        }

        public static bool AppRated
        {
            get { return GetBool("AppRated"); }
            set { SetBool("AppRated", value); }
        }

        public static bool InstalledAnotherApp
        {
            get { return GetBool("InstalledAnotherApp"); }
            set { SetBool("InstalledAnotherApp", value); }
        }

        public static bool DailyCoinPackage
        {
            get { return GetBool("DailyCoinPackage"); }
            set { SetBool("DailyCoinPackage", value); }
        }

        public static bool DailyCoinPackageX2
        {
            get { return GetBool("DailyCoinPackageX2"); }
            set { SetBool("DailyCoinPackageX2", value); }
        }

        private static long GetLong(string key)
        {
            string value = LocalCloud.Get(key);
            return value == null ? 0L : long.Parse(value, CultureInfo.InvariantCulture);
        }

        private static void SetLong(string key, long value)
        {
            LocalCloud.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        private static bool GetBool(string key)
        {
            return LocalCloud.Get(key) == "true";
        }

        private static void SetBool(string key, bool value)
        {
            LocalCloud.Set(key, value ? "true" : "false");
        }
    }
}
