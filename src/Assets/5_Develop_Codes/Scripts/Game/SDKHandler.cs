/*
 * Receives results from the native SDK as single string arguments and turns them into game calls:
 * ad completions go to AdsManager.AdsCallback, payment results become "Pay" events through
 * EventControl, a login stores the user id in SDKManager, and WeChat init JSON is handed to
 * WechatAdsManager.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using System;


/// <summary>
/// SDK调用Unity方法特定返回
/// </summary>
public class SDKHandler : UnitySingleton<SDKHandler>
{
    /// <summary>
    /// 支付返回回调
    /// </summary>
    public Action<bool, string> PayCallBack;

    /// <summary>
    /// 广告返回
    /// </summary>
    public void AdsCallback(string info)
    {
        var data = JsonUtility.FromJson<AdsBackInfo>(info);
        Debug.Log(data.senceName + "," + data.adsType);
        // Appending "|1" makes AdsManager treat every reported ad as a success; adsType is passed
        // on, so only the type "videos" fires the success event.
        AdsManager.Instance.AdsCallback(data.senceName + "|1", data.adsType);
        SoulEngine.Log.Debug(" --- AdsCallback --- : " + data.adsType);
    }

    public void onShareResult(string state)
    {
        switch (state)
        {
            case "ok":
                break;
        }
    }


    /// <summary>
    /// 登录成功
    /// </summary>
    public void LoginSucCallBack(string id)
    {
        SDKManager.Instance.UserId = id;
    }

    /// <summary>
    /// 登录失败
    /// </summary>
    /// <param name="msg"></param>
    public void LoginFailCallBack(string msg)
    {

    }


    /// <summary>
    /// iosads
    /// </summary>
    public void IOSAdsDone(string adsName)
    {
        Debug.Log("ios ads done " + adsName);
        // The raw name carries no flag, so AdsManager counts it as a success, and the empty type
        // means no success event is sent.
        AdsManager.Instance.AdsCallback(adsName,string.Empty);

    }

    /// <summary>
    /// 支付成功回调
    /// </summary>
    /// <param name="arg"></param>
    public void PaySuccCallBack(string arg)
    {
        SoulEngine.Log.Debug("PaySuccCallBack: " + arg);
        // Listeners get the success flag first and the SDK's raw argument second.
        EventControl.Dispatch(this, "Pay", true, arg);
    }
    /// <summary>
    /// /支付失败回调
    /// </summary>
    /// <param name="arg"></param>
    public void PayFailCallBack(string arg)
    {
        SoulEngine.Log.Debug("PayFailCallBack: " + arg);
        EventControl.Dispatch(this, "Pay", false, arg);
    }

    public void WeChatInitData(string jsonData)
    {
        Debug.Log("wechat init "+jsonData);
        if(!string.IsNullOrEmpty(jsonData))
        {
            WechatInitData init =  JsonUtility.FromJson<WechatInitData>(jsonData);
            if(init!=null)
            {
                WechatAdsManager.Instance.SetInitData(init);
            }
        }
    }
}
