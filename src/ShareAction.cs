/*
 * A lazily created singleton, not a MonoBehaviour, that builds Android ACTION_SEND intents through
 * Unity's JNI wrappers and starts them from the current Unity activity. It sends plain text, or a
 * GIF file with a caption. It relies on Android Java classes, so it works only in an Android
 * player.
 */
using UnityEngine;



public class ShareAction
{
    #region singleton
    private static ShareAction mInstance;
    public static ShareAction Instance
    {
        get
        {
            // The instance is created on first access and reused after.
            if (mInstance == null)
            {
                mInstance = new ShareAction();
            }
            return mInstance;
        }
    }
    #endregion

    public void ShareAction_Text(string stext)
    {
        Debug.Log("[ShareAction_Text] ANDROID");
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the intent, hence Call with an object result.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), stext);


        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log(unity);
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The intent is started directly, without a chooser built here.
        currentActivity.Call("startActivity", intentObject);

    }

    public void ShareAction_Image(string path,string text)
    {
        Debug.Log("[ShareAction_Image] ANDROID");
        Debug.Log(path);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

    
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"),uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        // The type is set last, after the stream and text extras.
        intentObject.Call<AndroidJavaObject>("setType", "image/gif");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
