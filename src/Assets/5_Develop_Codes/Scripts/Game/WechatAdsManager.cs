/*
 * Keeps the WeChat init data handed to SetInitData and uses it to load the ad image from Resources
 * and to open a WeChat app through SDKManager.
 */
using System;
using UnityEngine;

[Serializable]
public class WechatInitData
{
    public string appid;
    public string username;
    public string image;
}

public class WechatAdsManager : Singleton<WechatAdsManager>
{
    private WechatInitData initData;

    public void SetInitData(WechatInitData data)
    {
        initData = data;
    }

    public Texture GetAdsTexture()
    {
        // Gives null until SetInitData has run; otherwise image is loaded as a Resources path.
        return initData == null ? null : Resources.Load<Texture>(initData.image);
    }

    public void GoWechatApp(Action onDone)
    {
        // onDone runs only when the SDK allows WeChat ads, so a caller waiting on it gets nothing
        // otherwise. SetInitData must have run first, because appid and username are read from
        // initData.
        if (SDKManager.Instance.CanShowWechatAds())
        {
            SDKManager.Instance.GoWechatApp(initData.appid, initData.username);
            onDone();
        }
    }
}
