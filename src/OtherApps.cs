/*
 * Keeps an inspector list of other apps and games and picks one at random on request. The pick is
 * stored so later code reads the same entry through Current, which stays a default AppInfo with
 * null fields until the first pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OtherApps : MonoBehaviour
{
    private static OtherApps kInstance;

    public enum AppType
    {
        Game,
        App
    }

    public List<AppInfo> apps = new List<AppInfo>();
    private AppInfo mCurrentAppInfo;

    public AppInfo Current
    {
        get { return mCurrentAppInfo; }
    }

    public static OtherApps Instance
    {
        get { return kInstance; }
    }

    public AppInfo GetRandomAppInfo()
    {
        mCurrentAppInfo = apps.Random();

        return mCurrentAppInfo;
    }

    private void Awake()
    {
        kInstance = this;
    }

    [Serializable]
    public struct AppInfo
    {
        public Sprite sprite;
        public AppType appType;
        public string name;
        public string link;
    }
}
