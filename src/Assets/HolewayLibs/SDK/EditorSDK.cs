/*
 * Implements ISDK for builds that are neither Android nor iOS, answering with fixed values: ad
 * mode 1, every ad ready, a notch present, and both CanShowWechatAds and IsShowSoulAds true.
 * ShowAdsScene completes at once by calling SDKHandler.AdsCallback with the same JSON shape that
 * the handler parses, so the reward path through AdsManager and AdsController runs without a
 * device.
 */
using UnityEngine;
using System.Collections.Generic;
using SoulEngine;

public class EditorSDK : ISDK
{

    public int GetAdsConfig()
    {
        // 1 lies in AdsManager's accepted range of 0 to 2, so ads stay enabled.
        return 1;
    }
    public bool hasNotchInScreen()
    {
        return true;
    }

    public void hideWithScene(string name)
    {
        Debug.Log("hide ads " + name);
    }

    public bool IsShowAds(string name)
    {
        return true;
    }

    public void ShowAdsScene(string name)
    {
        Debug.Log("show ads " + name);
        // adsType is "inters", not "videos", so AdsManager never sends the video success event for
        // these ads.
        UnitySingleton<SDKHandler>.Instance.AdsCallback("{\"senceName\":\"" + name + "\",\"adsType\":\"inters\"}");
    }

    public void vibrate(int time)
    {
    }

    public void pay(string userId, string productID, string goods, string price, string order)
    {
        Debug.Log(string.Format("pay productID:{0} -- goods:{1}", productID, goods));
    }

    public void resetPay(string order)
    {
        Debug.Log(string.Format("resetPay order:{0}", order));
    }

    public string GetMetaValue(string name)
    {
        // Returns the same fixed value for any key, so the channel name never changes here.
        return "alnodex";
    }

    public void ShareImge(string image)
    {
        Debug.Log("分享：" + image);
    }

    public void ShareContext(string title, string context, string url, string icon)
    {
        Debug.Log("分享：" + title + "," + context);
    }
    public void ShareChannel(string image, string title, string context, string url, string icon)
    {

    }

    public void GetUserId()
    {
    }

    public bool CanShowWechatAds()
    {
        return true;
    }

    public void GoWechatApp(string appid, string username)
    {
    }

    public bool IsShowSoulAds()
    {
        return true;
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
        // Builds two sample entries and serialises them with JsonUtility into a JSON object whose
        // data field holds the list; weights are stored as strings.
        var data = new SoulSDK.SoulAdsList();
        data.data = new List<SoulSDK.SoulAdsItem>();
        data.data.Add(new SoulSDK.SoulAdsItem
        {
            game_name = "平衡球",
            video_url = "http://localhost/DravaTo/Game1.mp4",
            id = "go test ball",
            weight = "20"
        });
        data.data.Add(new SoulSDK.SoulAdsItem
        {
            game_name = "黑洞",
            video_url = "http://localhost/DravaTo/Game2.mp4",
            id = "go test hole",
            weight = "200"
        });
        string json = JsonUtility.ToJson(data);
        Debug.Log(json);
        return json;
    }

    public void JumpGameRecommend()
    {
        Debug.Log("JumpGameRecommend ==== ");

    }
}
