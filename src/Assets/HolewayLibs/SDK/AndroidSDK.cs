/*
 * Implements ISDK on Android by forwarding each call to static methods of one Java SDK class
 * through Unity's AndroidJavaClass bridge. The static constructor caches the UnityPlayer class and
 * its current activity once, and the share, metadata and game-recommendation calls pass that
 * activity as their first argument. Other calls forward their arguments unchanged, and return
 * values come straight from the Java side.
 */
using SoulEngine.UI;
using SoulEngine;
using UnityEngine;
using Umeng;
using BlackHole;

public class AndroidSDK : ISDK
{
    public static AndroidJavaObject sJavaObject;
    public static AndroidJavaClass sJavaClass;

    /// <summary>
    /// A static constructor runs once before the type's first use, so the activity captured here is
    /// the one that is current at that moment.
    /// </summary>
    static AndroidSDK()
    {
        sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    AndroidJavaClass mSoulSDKClass;
    public AndroidSDK()
    {
        mSoulSDKClass = new AndroidJavaClass("com.alnodex.SoulSdk");
    }

    public void ShowAdsScene(string name)
    {
        mSoulSDKClass.CallStatic("showAdsWithScene", name);
    }

    public int GetAdsConfig()
    {
        return mSoulSDKClass.CallStatic<int>("getAdsServerConfig");
    }

    public bool IsShowAds(string name)
    {
        return mSoulSDKClass.CallStatic<bool>("isAdsReady", name);
    }

    public void hideWithScene(string name)
    {
        mSoulSDKClass.CallStatic("hideWithScene", name);
    }

    public bool hasNotchInScreen()
    {
        Debug.Log("android has not in screen");
        return mSoulSDKClass.CallStatic<bool>("hasNotchInScreen");
    }

    public void vibrate(int time)
    {
        Debug.Log("vibrate " + time);
        // The duration crosses the bridge as a string, e.g. 30 becomes "30".
        mSoulSDKClass.CallStatic("vibrate", time.ToString());
    }

    public void pay(string userId, string productID, string goods, string price, string order)
    {
        mSoulSDKClass.CallStatic("pay", userId, productID, goods, price, order);
    }

    public void resetPay(string order)
    {

    }

    public string GetMetaValue(string name)
    {
        // SDKManager.GetChannelName reads its channel key through this call.
        return mSoulSDKClass.CallStatic<string>("getMetaData", sJavaObject, name);
    }

    public void ShareImge(string image)
    {
        mSoulSDKClass.CallStatic("shareActionBoard", sJavaObject, image);
    }

    /// <summary>
    /// ShareImge, ShareContext and ShareChannel all call the same Java method name; the bridge
    /// picks the Java method by its argument list: two, five or six arguments counting the
    /// activity.
    /// </summary>
    public void ShareContext(string title, string context, string url, string icon)
    {
        mSoulSDKClass.CallStatic("shareActionBoard", sJavaObject, title, context, url, icon);
    }

    public void ShareChannel(string image, string title, string context, string url, string icon)
    {
        mSoulSDKClass.CallStatic("shareActionBoard", sJavaObject, image, title, context, url, icon);
    }

    public void GetUserId()
    {
    }

    public bool CanShowWechatAds()
    {
        return mSoulSDKClass.CallStatic<bool>("isShowWXApplet");
    }

    public void GoWechatApp(string appid, string username)
    {
        mSoulSDKClass.CallStatic("jumpwxApplet",appid,username);
    }

    public bool IsShowSoulAds()
    {
        return mSoulSDKClass.CallStatic<bool>("isShowPushVideo");
    }

    public void GoAdsGame(string id)
    {
        // Declared with a bool return type, and the result is discarded here.
        mSoulSDKClass.CallStatic<bool>("click", id);
    }

    public void JumpGameRecommend()
    {
        Debug.LogError("JumpGameRecommend ==== ");
        mSoulSDKClass.CallStatic("jumpGameRecommend", sJavaObject);
    }

    public string GetSoulAdsInfo()
    {
        return mSoulSDKClass.CallStatic<string>("getPushVideoADConfig");
    }

    public void SoulAdsShowReport(string id)
    {
        mSoulSDKClass.CallStatic("showVideoSuccessReport", id);
    }
}
