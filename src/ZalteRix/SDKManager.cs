using UnityEngine;
using SoulEngine;

public class SDKManager : Singleton<SDKManager>
{
    ISDK sdk;
    string userid;
    bool SdkEnabled = true;
    
    public SDKManager()
    {
        userid = PlayerPrefs.GetString("SDK.UserId", null);
        Debug.unityLogger.logEnabled = false;

        #if UNITY_ANDROID
        sdk = new AndroidSDK();
        #elif UNITY_IOS
        sdk = new IOSSDK();
        #else
        sdk = new EditorSDK();
        #endif

        if (SdkEnabled)
        {
            BuglyAgent.EnableExceptionHandler();
        }
    }

    public void ShowAdsScene(string name)
    {
        sdk.ShowAdsScene(name);
    }

    public int GetAdsConfig()
    {
        return sdk.GetAdsConfig();
    }

    public bool IsShowAds(string name)
    {
        return sdk.IsShowAds(name);
    }

    public void hideWithScene(string name)
    {
        sdk.hideWithScene(name);
    }

    public bool hasNotchInScreen()
    {
        return sdk.hasNotchInScreen();
    }

    public void JumpGameRecommend()
    {
        sdk.JumpGameRecommend();
    }

    public void EventID(int id)
    {
        if (!SdkEnabled)
            return;
        string evt = BlackHole.ConfigMgr.UmengEvent[id.ToString()][1];
        Event(evt);
    }

    public void Event(string evt)
    {
        if (!SdkEnabled)
            return;
        Umeng.Analytics.Event(evt);
    }

    public void EventResult(string Level, string Rank)
    {
        if (!SdkEnabled)
            return;
        Umeng.Analytics.Event("Level_" + Level, Rank);
    }

    public void RankResult(string Rank)
    {
        if (!SdkEnabled)
            return;
        Umeng.Analytics.Event("rank_" + Rank);
    }

    public void Vibrate(int ms)
    {
        sdk.vibrate(ms);
    }

    public void Pay(string productID, string goods, string price, string order)
    {
        Debug.Log(" Unity === Pay =====" + productID + "goods = " + goods + " price=" + price);
        sdk.pay(userid, productID, goods, price, order);
    }

    public void ResetPay(string order)
    {
        sdk.resetPay(order);
    }

    public string GetChannelName()
    {
        return sdk.GetMetaValue("ALNODEX_CHANNEL");
    }

    public void ShareImage(string image)
    {
        sdk.ShareImge(image);
    }

    public void ShareContext(string title, string context, string url, string icon = "app_icon")
    {
        sdk.ShareContext(title, context, url, icon);
    }

    public void ShareChannel(string title, string context, string url = "", string icon = "app_icon", string image = "share_picture")
    {
        sdk.ShareChannel(image, title, context, url, icon);
    }

    public void GetUserId()
    {
        sdk.GetUserId();
    }

    public string UserId
    {
        get { return userid; }
        set
        {
            userid = value;
            PlayerPrefs.SetString("SDK.UserId", value);
        }
    }

    public bool HasUserId
    {
        get { return !string.IsNullOrEmpty(userid); }
    }

    public bool CanShowWechatAds()
    {
        return sdk.CanShowWechatAds();
    }

    public void GoWechatApp(string appid, string username)
    {
        sdk.GoWechatApp(appid, username);
    }

    public bool IsShowSoulAds()
    {
        bool show = sdk.IsShowSoulAds();
        Debug.Log("IsShowSoulAds " + show);
        return show;
    }

    public void GoAdsGame(string url)
    {
        sdk.GoAdsGame(url);
    }

    public string GetSoulAdsInfo()
    {
        string info = sdk.GetSoulAdsInfo();
        Debug.Log("Get Soul Ads Info " + info);
        return info;
    }

    public void SoulAdsShowReport(string id)
    {
        sdk.SoulAdsShowReport(id);
    }
}
