/*
 * Shows a short Android toast with the given text by reaching the Java UI classes through Unity's
 * JNI bridge; on any other platform the call does nothing.
 */
using UnityEngine;

// Show Android native toast
// http://forum.unity3d.com/threads/android-java-toast-always-short.365154/
public static class Android
{
    public static void ShowToast(string text)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The current activity is read from UnityPlayer's static field; the inner block only
            // limits the scope of the helper class handle.
            AndroidJavaObject currentActivity;
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            var javaString = new AndroidJavaObject("java.lang.String", text);
            // LENGTH_SHORT is read from the Java class rather than written as a number, so the
            // toast always uses the short duration.
            var toast = toastClass.CallStatic<AndroidJavaObject>("makeText", context, javaString, toastClass.GetStatic<int>("LENGTH_SHORT"));
            toast.Call("show");
        }
    }
}
