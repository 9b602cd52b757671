/*
 * Hands plain text to the Android share sheet and opens a store page. OnAndroidTextSharingClick
 * turns off the effect if it is on, then starts a coroutine. The coroutine waits for the end of
 * the frame, builds an ACTION_SEND intent carrying subject and body, wraps it in a chooser and
 * starts it from Unity's current activity. RateUs opens the same address as body.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    string subject = "Share";

    string body = "https://play.google.com/store/apps/details?id=com.brivobex.rollwool";

    public void OnAndroidTextSharingClick()
    {
        if (EffectSetting.Instance.isOn)
        {
            EffectSetting.Instance.EffectOff();
            EffectSetting.Instance.isOn = false;
        }
        StartCoroutine(ShareAndroidText());
    }

    IEnumerator ShareAndroidText()
    {
        yield return new WaitForEndOfFrame();
        // AndroidJavaClass and AndroidJavaObject need an Android runtime, so this path works only
        // in device builds.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        intentObject.Call<AndroidJavaObject>("setType", "text/plain");



        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");











        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Push Maze Puzzle Pro");
        currentActivity.Call("startActivity", jChooser);



    }


    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brivobex.rollwool");

       
       


    }
}
