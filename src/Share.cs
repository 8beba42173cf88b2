/*
 * Opens Android's share sheet with a plain-text store link built from PackageName when the Button
 * on the same GameObject is clicked. ShareBtn builds an ACTION_SEND intent through Unity's Java
 * bridge, then starts a chooser from Unity's current activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    [SerializeField]
    private string PackageName;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(ShareBtn);
    }

    void ShareBtn()
    {
        AndroidJavaClass intentclass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentobject = new AndroidJavaObject("android.content.Intent");
        // These Intent methods return the intent itself, which is why they are called with an
        // AndroidJavaObject result.
        intentobject.Call<AndroidJavaObject>("setAction", intentclass.GetStatic<string>("ACTION_SEND"));
        intentobject.Call<AndroidJavaObject>("putExtra", intentclass.GetStatic<string>("EXTRA_TEXT"), "http://play.google.com/store/apps/details?id=" + PackageName);
        intentobject.Call<AndroidJavaObject>("setType", "text/plain");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The chooser gets an empty title and wraps the intent so the user picks which app
        // receives the text.
        AndroidJavaObject jChooser = intentclass.CallStatic<AndroidJavaObject>("createChooser", intentobject, string.Empty);
        currentActivity.Call("startActivity", jChooser);
    }
}
