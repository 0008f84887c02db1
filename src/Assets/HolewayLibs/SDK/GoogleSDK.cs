/*
 * Implements ISDK with the same Java bridge as AndroidSDK for ads, notch detection, vibration and
 * payment. Sharing, WeChat, game recommendation and metadata are not bridged: these members are
 * empty, only log, or return fixed values.
 */
using UnityEngine;

public class GoogleSDK : ISDK
{
    public static AndroidJavaObject sJavaObject;
    public static AndroidJavaClass sJavaClass;

    static GoogleSDK()
    {
        sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
    }


    AndroidJavaClass mSoulSDKClass;
    public GoogleSDK()
    {
        mSoulSDKClass = new AndroidJavaClass("com.alnodex.SoulSdk");
    }

    /// <summary>
    /// Only forwards the name; the ad outcome is not returned from this call.
    /// </summary>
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
        // The duration crosses the bridge as a string.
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
        // With an empty string here, SDKManager.GetChannelName returns an empty channel name.
        return string.Empty;
    }

    public void ShareImge(string image)
    {

    }

    public void ShareContext(string title, string context, string url, string icon)
    {

    }

    public void ShareChannel(string image, string title, string context, string url, string icon)
    {

    }

    public void GetUserId()
    {
    }

    public bool CanShowWechatAds()
    {
        // Both this and IsShowSoulAds report the feature as unavailable on every call.
        return false;
    }

    public void GoWechatApp(string appid, string username)
    {
    }

    public bool IsShowSoulAds()
    {
        return false;
    }

    public void GoAdsGame(string id)
    {
        Debug.Log("go game " + id);
    }

    public void SoulAdsShowReport(string id)
    {
        Debug.Log("report show ads " + id);
    }

    public string GetSoulAdsInfo()
    {
        // An empty JSON array, whereas EditorSDK returns an object with a data list.
        return "[]";
    }


    public void JumpGameRecommend()
    {
        Debug.Log("JumpGameRecommend ==== ");

    }
}
