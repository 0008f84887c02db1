/*
 * Holds the game's catalogue of ad placements and decides whether a request reaches the SDK. Each
 * AdsItem pairs a placement name with a show type, and the constructor registers the non-iOS items
 * in adsItems so that names coming back from the SDK can be matched to an item. ShowAds shows a
 * tip when offline, then checks the server ad mode through SDKManager, the player's game count,
 * the interstitial gate and an allow-list, and only then asks the SDK to show the scene. The
 * result comes back through AdsCallback, which passes success or failure on to AdsController and
 * records the remove-ads reward. The remove-ads state is stored per calendar date in PlayerPrefs
 * and read back on construction.
 */
using System.Collections.Generic;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BlackHole;

public class AdsManager : Singleton<AdsManager>
{
    const string NextDayAdsKey = "AdsManager.IsGetNextDay";
    /// <summary>
    /// PlayerPrefs key holding the GetToday() string of the day the remove-ads reward was last
    /// granted; the constructor compares it with today's string.
    /// </summary>
    const string RemoveAdsKey = "AdsManager.RemoveAdsOneDay";
    /// <summary>
    /// Last server ad mode read by GetAdsType; ShowAds and both Can-show properties call GetAdsType
    /// before reading it, so each decision uses a freshly read mode.
    /// </summary>
    AdsType adsType;
    /// <summary>
    ///
    /// 以下可以填写不同的SDK广告位ID
    /// </summary>
    #region 新特权广告
    public const string ADS_dianjimoshi = "dianjimoshi"; //插屏  //点击普通难度
    /// <summary>
    /// Holds the same string as ADS_pifuqiehuan, so two items share one placement name and a lookup
    /// by that name finds qiehuanpifu, which is registered first.
    /// </summary>
    public const string ADS_qiehuanpifu = "pifuqiehuan"; //插屏  //切换皮肤

    public const string ADS_jixuyouxi = "jixuyouxi";                        //插屏  //继续游戏
    public const string ADS_shipinchaping = "shipinchaping";                //视频 //视频插屏,每次游戏开始或者重生时播放
    public const string ADS_zaixianjiangli3 = "guanggaorenwu"; //视频  //在线奖励3  //主界面任务领取
    public const string ADS_jianglifanbei = "jiagnlifanbei";                //视频 //奖励翻倍
    public const string ADS_sibeijiangli = "sibeijiangli";                  //视频 //死亡界面内容奖励翻倍
    public const string ADS_zaixianjiangli4 = "zaixianjiangli4"; //视频 //在线奖励4  //主界面任务
    public const string ADS_mianfeiniudan = "mianfeiniudan";                //视频 //新手引导 增加一个免费钮蛋按钮
    public const string ADS_buffjiacheng = "buffjiacheng";                  //视频 //usl道具加成 换成 骰子buff加成
    public const string ADS_banner = "holebanner";                         //横幅位置
    public const string ADS_mianfeipifu = "mianfeipifu2"; //视频 //新手引导 增加免费皮肤按钮
    public const string ADS_jiesuanniudan = "jiesuanniudan";                //视频 //钮蛋广告
    public const string ADS_mianfeiniudan3 = "mianfeiniudan3";              //视频 //钮蛋广告
    public const string ADS_jiesuomoshi = "jiesuomoshi";                    //视频 //解锁更多地形
    public const string ADS_wulianchou = "wulianchou";                      //视频 //钮蛋资源     
    public const string ADS_siwangfuhuo = "siwangfuhuo";                    //视频 //死亡复活
    public const string ADS_jiesuoditu = "jiesuoditu";                      //视频 //解锁地图
    public const string ADS_get_skin = "mingripifu";                     //视频 //明日皮肤
    public const string ADS_remove_ads_one_day = "qugaunggao";           //视频 //去广告一天
    public const string ADS_kaiping = "kaiping";                               //视频//开屏
    public const string ADS_jiesuanjiemian = "jiesuanjiemian";                 //插屏//结算界面
    public const string ADS_pifushiwan = "pifushiwan";                 //视频//皮肤试玩
    public const string ADS_ditushiwan = "ditushiwan";                 //视频//地图试玩
    public const string ADS_jinbi = "jinbi";                 //视频//金币加倍
    public const string ADS_gongnengjian = "gongnengjian";                 //插屏 //功能见
    public const string ADS_zailaiyiju = "zailaiyiju";                 //视频 //再来一局
    public const string ADS_dianjipifu = "dianjipifu";                 //插屏 //点击皮肤
    public const string ADS_pifuqiehuan = "pifuqiehuan";                 //插屏 //皮肤切换
    public const string ADS_dianjishezhi = "dianjishezhi";                 //插屏 //点击设置
    public const string ADS_kaijubianda = "kaijubianda";                 //视频 //开局翻倍
    public const string ADS_goumaijiasu = "goumaijias";                 //视频 //购买加速
    public const string ADS_kaijugoumaijiasu = "kaijugoumaijiasu";                 //视频 //开局购买加速

    public const string ADS_guanggaojiasu = "guanggaojiasu";                 //视频 //开局购买加速
    public const string ADS_mainskin = "shiwanpifu";
    public const string Ads_mainRenwu = "renwu";

    /// <summary>
    /// Each item is the runtime handle for one placement: ShowAds, AdsReady and HideAds send only
    /// its Name to the SDK, and ShowType decides whether ShowAds applies the interstitial gate or
    /// fires the video request event.
    /// </summary>
    public AdsItem dianjimoshi = new AdsItem()
    {
        Name = ADS_dianjimoshi,
        ShowType = AdsShowType.Inter
    };

    public AdsItem qiehuanpifu = new AdsItem()
    {
        Name = ADS_qiehuanpifu,
        ShowType = AdsShowType.Inter
    };

    public AdsItem jixuyouxi = new AdsItem()
    {
        Name = ADS_jixuyouxi,
        ShowType = AdsShowType.Inter
    };
    /// <summary>
    /// Registered as Inter, so it is one of the only two Inter items that ShowAds lets through to
    /// the SDK, together with jixuyouxi.
    /// </summary>
    public AdsItem shipinchaping = new AdsItem()
    {
        Name = ADS_shipinchaping,
        ShowType = AdsShowType.Inter
    };
    public AdsItem zaixianjiangli3 = new AdsItem()
    {
        Name = ADS_zaixianjiangli3,
        ShowType = AdsShowType.Video
    };
    public AdsItem jianglifanbei = new AdsItem()
    {
        Name = ADS_jianglifanbei,
        ShowType = AdsShowType.Video
    };
    public AdsItem sibeijiangli = new AdsItem()
    {
        Name = ADS_sibeijiangli,
        ShowType = AdsShowType.Video
    };
    public AdsItem mianfeipifu = new AdsItem()
    {
        Name = ADS_mianfeipifu,
        ShowType = AdsShowType.Video
    };
    public AdsItem zaixianjiangli4 = new AdsItem()
    {
        Name = ADS_zaixianjiangli4,
        ShowType = AdsShowType.Video
    };
    public AdsItem mianfeiniudan = new AdsItem()
    {
        Name = ADS_mianfeiniudan,
        ShowType = AdsShowType.Video
    };
    public AdsItem buffjiacheng = new AdsItem()
    {
        Name = ADS_buffjiacheng,
        ShowType = AdsShowType.Video
    };    
    /// <summary>
    /// ShowAds compares against this exact instance, not against the Banner type, when it holds
    /// back banners for players with fewer than two games.
    /// </summary>
    public AdsItem bannerAds = new AdsItem()
    {
        Name = ADS_banner,
        ShowType = AdsShowType.Banner
    };

    public AdsItem jiesuanniudan = new AdsItem()
    {
        Name = ADS_jiesuanniudan,
        ShowType = AdsShowType.Video
    };
    public AdsItem mianfeiniudan3 = new AdsItem()
    {
        Name = ADS_mianfeiniudan3,
        ShowType = AdsShowType.Video
    };

    public AdsItem jiesuomoshi = new AdsItem()
    {
        Name = ADS_jiesuomoshi,
        ShowType = AdsShowType.Video
    };
    public AdsItem wulianchou = new AdsItem()
    {
        Name = ADS_wulianchou,
        ShowType = AdsShowType.Video
    };
    public AdsItem siwangfuhuo = new AdsItem()
    {
        Name = ADS_siwangfuhuo,
        ShowType = AdsShowType.Video
    };
    public AdsItem jiesuoditu = new AdsItem()
    {
        Name = ADS_jiesuoditu,
        ShowType = AdsShowType.Video
    };
    public AdsItem getSkinAds = new AdsItem()
    {
        Name = ADS_get_skin,
        ShowType = AdsShowType.Video
    };
    /// <summary>
    /// A callback whose first name segment equals this item's Name grants remove-ads for the rest
    /// of the day in AdsCallback.
    /// </summary>
    public AdsItem removeAdsAds = new AdsItem()
    {
        Name = ADS_remove_ads_one_day,
        ShowType = AdsShowType.Video
    };
    public AdsItem kaiping = new AdsItem()
    {
        Name = ADS_kaiping,
        ShowType = AdsShowType.Video
    };
    public AdsItem jiesuanjiemian = new AdsItem()
    {
        Name = ADS_jiesuanjiemian,
        ShowType = AdsShowType.Inter
    };
    public AdsItem pifushiwan = new AdsItem()
    {
        Name = ADS_pifushiwan,
        ShowType = AdsShowType.Video
    };
    public AdsItem ditushiwan = new AdsItem()
    {
        Name = ADS_ditushiwan,
        ShowType = AdsShowType.Video
    };
    public AdsItem jinbi = new AdsItem()
    {
        Name = ADS_jinbi,
        ShowType = AdsShowType.Video
    };
    public AdsItem gongnengjian = new AdsItem()
    {
        Name = ADS_gongnengjian,
        ShowType = AdsShowType.Inter
    };
    public AdsItem zailaiyiju = new AdsItem()
    {
        Name = ADS_zailaiyiju,
        ShowType = AdsShowType.Video
    };
    public AdsItem dianjipifu = new AdsItem()
    {
        Name = ADS_dianjipifu,
        ShowType = AdsShowType.Inter
    };
    public AdsItem pifuqiehuan = new AdsItem()
    {
        Name = ADS_pifuqiehuan,
        ShowType = AdsShowType.Inter
    };
    public AdsItem dianjishezhi = new AdsItem()
    {
        Name = ADS_dianjishezhi,
        ShowType = AdsShowType.Inter
    };

    public AdsItem kaijubianda = new AdsItem()
    {
        Name = ADS_kaijubianda,
        ShowType = AdsShowType.Video
    };
     public AdsItem goumaijiasu = new AdsItem()
    {
        Name = ADS_goumaijiasu,
        ShowType = AdsShowType.Video
    };
     public AdsItem kaijugoumaijiasu = new AdsItem()
    {
        Name = ADS_kaijugoumaijiasu,
        ShowType = AdsShowType.Video
    };
     public AdsItem guanggaojiasu = new AdsItem()
    {
        Name = ADS_guanggaojiasu,
        ShowType = AdsShowType.Video
    };
    public AdsItem mainskin = new AdsItem()
    {
        Name = ADS_mainskin,
        ShowType = AdsShowType.Video
    };
    public AdsItem mainRenwu = new AdsItem()
    {
        Name = Ads_mainRenwu,
        ShowType = AdsShowType.Video
    };
    

    /// <summary>
    /// IOS广告
    /// </summary>
    public AdsItem adsIos1 = new AdsItem()
    {
        Name = "1",
        ShowType = AdsShowType.Video
    };
    /// <summary>
    /// The iOS items are never added to adsItems, so GetAdsItemByAdsName returns null for their
    /// names.
    /// </summary>
    public AdsItem adsIos2 = new AdsItem()
    {
        Name = "2",
        ShowType = AdsShowType.Video
    };
    public AdsItem adsIos3;
    public AdsItem adsIos4 = new AdsItem()
    {
        Name = "3",
        ShowType = AdsShowType.Video
    };
    public AdsItem adsIos5 = new AdsItem()
    {
        Name = "4",
        ShowType = AdsShowType.Video
    };
    public AdsItem adsIos6 = new AdsItem()
    {
        Name = "5",
        ShowType = AdsShowType.Video
    };
    public AdsItem adsIos7 = new AdsItem()
    {
        Name = "6",
        ShowType = AdsShowType.Video
    };
    public AdsItem adsIos8 = new AdsItem()
    {
        Name = "7",
        ShowType = AdsShowType.Banner
    };
    public AdsItem adsIos9 = new AdsItem()
    {
        Name = "8",
        ShowType = AdsShowType.Video
    };

    /// <summary>
    /// Plain string forms of the iOS item names; each holds the same value as the adsIos field with
    /// the matching suffix, e.g. ADS_4 and adsIos4 both use "3".
    /// </summary>
    public const string ADS_1 = "1";
    public const string ADS_2 = "2";
    public const string ADS_4 = "3";
    public const string ADS_5 = "4";
    public const string ADS_6 = "5";
    public const string ADS_7 = "6";
    public const string ADS_8 = "7";
    public const string ADS_9 = "8";
    #endregion

    bool firstShowBanner;

    /// <summary>
    /// Filled in the constructor; order matters because GetAdsItemByAdsName returns the first item
    /// whose name matches.
    /// </summary>
    public List<AdsItem> adsItems = new List<AdsItem>();

    /// <summary>
    /// Singleton&lt;AdsManager&gt;.Instance creates the shared manager through this constructor on
    /// first access.
    /// </summary>
    public AdsManager()
    {
        adsItems.Add(dianjimoshi);
        adsItems.Add(qiehuanpifu);
        adsItems.Add(jixuyouxi);
        adsItems.Add(shipinchaping);
        adsItems.Add(zaixianjiangli3);
        adsItems.Add(jianglifanbei);
        adsItems.Add(sibeijiangli);
        adsItems.Add(mianfeipifu);
        adsItems.Add(zaixianjiangli4);
        adsItems.Add(mianfeiniudan);
        adsItems.Add(buffjiacheng);
        adsItems.Add(bannerAds);
        adsItems.Add(jiesuanniudan);
        adsItems.Add(mianfeiniudan3);
        adsItems.Add(jiesuomoshi);
        adsItems.Add(wulianchou);
        adsItems.Add(siwangfuhuo);
        adsItems.Add(jiesuoditu);
        adsItems.Add(getSkinAds);
        adsItems.Add(removeAdsAds);
        adsItems.Add(kaiping);
        adsItems.Add(jiesuanjiemian);
        adsItems.Add(pifushiwan);
        adsItems.Add(ditushiwan);
        adsItems.Add(jinbi);
        adsItems.Add(gongnengjian);
        adsItems.Add(zailaiyiju);
        adsItems.Add(dianjipifu);
        adsItems.Add(pifuqiehuan);
        adsItems.Add(dianjishezhi);
        adsItems.Add(kaijubianda);
        adsItems.Add(goumaijiasu);
        adsItems.Add(kaijugoumaijiasu);
        adsItems.Add(guanggaojiasu);
        adsItems.Add(mainskin);
        adsItems.Add(mainRenwu);
        // isRemoveAds becomes true only when the stored string equals today's; a missing key or
        // another day's date leaves it false, so the reward lapses once a restart happens on a
        // later date.
        isRemoveAds = PlayerPrefs.GetString(RemoveAdsKey, string.Empty) == GetToday();

    }

    /// <summary>
    /// Linear scan by string equality that returns the first registered item with that name, or
    /// null when none matches, which includes a null name and every iOS item.
    /// </summary>
    public AdsItem GetAdsItemByAdsName(string name)
    {
        foreach (var item in adsItems)
        {
            if (name == item.Name)
                return item;
        }
        return null;
    }

    string GetToday()
    {
        // Short date pattern of the current culture in local time; only equality with a stored
        // value is used, so the same day formatted under another culture would not match.
        return System.DateTime.Now.ToString("d");
    }

    /// <summary>
    /// Reads the server ad mode on every call; 0, 1 and 2 are cast to AdsType directly, and
    /// anything else, e.g. -1 or 3, becomes AdsType.None, which blocks ShowAds and both button
    /// properties.
    /// </summary>
    public void GetAdsType()
    {
        int type = SDKManager.Instance.GetAdsConfig();
        if (type >= 0 && type <= 2)
            adsType = (AdsType)type;
        else
            adsType = AdsType.None;
    }

    /// <summary>
    /// The checks run in order, and each early return ends the request silently, with no callback
    /// to AdsController.
    /// </summary>
    public void ShowAds(AdsItem ads)
    {
        // When offline a tip panel is opened, but the request still goes on to the checks below.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SoulEngine.UI.PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Init("网络开小差了");
        }

        GetAdsType();

        if (adsType == AdsType.None)
            return;

        // Banners stay hidden until the player has played at least two games: counts 0 and 1
        // return here.
        if (ads == bannerAds && HoleDataMgr.UserData.PlayGameCount < 2)
            return;

        // The first Inter request made while CommonData.isPlayInAds is false only sets that flag,
        // so that request is skipped and later ones go on to the next check.
        if (ads.ShowType == AdsShowType.Inter && !CommonData.isPlayInAds)
        {
            CommonData.isPlayInAds = true;
            return;
        }

        // Of the Inter items only shipinchaping and jixuyouxi reach the SDK; any other Inter item,
        // e.g. dianjimoshi or jiesuanjiemian, stops here.
        if (ads.ShowType == AdsShowType.Inter && ads.Name != ADS_shipinchaping && ads.Name != ADS_jixuyouxi)//播放类
        {
            return;
        }

        // Video requests are counted with an analytics event before showing; AdsCallback sends the
        // matching success event.
        if (ads.ShowType == AdsShowType.Video)
        {
            Debug.Log(" Video  " + ads.Name);
            SDKManager.Instance.Event("request_shiping");
        }
        Log.Debug("----- banner... -----");
        Log.Error("Unity===================== UnityUnityUnityUnity " + ads.Name);
        // The outcome is not returned here; it arrives through SDKHandler calling AdsCallback,
        // which EditorSDK does at once.
        SDKManager.Instance.ShowAdsScene(ads.Name);

    }

    /// <summary>
    /// Accepts either a bare placement name or "name|flag", where flag "1" means success, and type
    /// "videos" adds the success analytics event. E.g. ("jinbi|1", "videos") calls Handler("jinbi",
    /// true) and logs success, ("jinbi|0", "videos") calls Handler("jinbi", false), and ("jinbi",
    /// "") calls Handler("jinbi", true) with no event.
    /// </summary>
    public void AdsCallback(string name, string type)
    {
        // The remove-ads grant is checked on the first segment before the flag is read, so it is
        // recorded whatever the flag is.
        if (name.Split('|')[0] == removeAdsAds.Name)
        {
            isRemoveAds = true;
            // Persisting today's string lets a restart on the same date restore the state in the
            // constructor.
            PlayerPrefs.SetString(RemoveAdsKey, GetToday());
        }
        string[] items = name.Split('|');
        if (items.Length >= 2)
        {
            Singleton<AdsController>.Instance.Handler(items[0], items[1] == "1");
            if (items[1] == "1")
            {
                if (type == "videos")
                {
                    SDKManager.Instance.Event("success_shiping");
                }
            }
        }
        else
        {
            // A name without '|' is treated as a success; SDKHandler.IOSAdsDone reports in this
            // form.
            Singleton<AdsController>.Instance.Handler(name, true);
            if (type == "videos")
            {
                SDKManager.Instance.Event("success_shiping");
            }
        }
    }

    /// <summary>
    /// Passes the question straight to the SDK; EditorSDK answers true for every name.
    /// </summary>
    public bool AdsReady(AdsItem ads)
    {
        //广告是否准备好了
        return SDKManager.Instance.IsShowAds(ads.Name);
    }



    /// <summary>
    /// Sends only the name to the SDK's hide call and changes no local state.
    /// </summary>
    public void HideAds(AdsItem ads)
    {
        Debug.Log("Unity ===== " + ads.Name);
        SDKManager.Instance.hideWithScene(ads.Name);
    }


    #region Video Ads

    /// <summary>
    /// Set by the constructor from the stored date and set to true by AdsCallback; nothing in this
    /// class clears it while the instance lives.
    /// </summary>
    bool isRemoveAds;


    public bool IsRemoveAdsToday { get { return isRemoveAds; } }

    public bool CanShowGetSkinBtn
    {
        get
        {
            GetAdsType();
            // Needs an ad mode other than None and a ready getSkinAds placement; the remove-ads
            // state is not consulted.
            return adsType != AdsType.None && AdsReady(getSkinAds);
            //非审核包 且 服务器配置 且 正确加载了广告
        }
    }

    public bool CanShowRemoveAdsBtn
    {
        get
        {
            GetAdsType();
            // && short-circuits, so the SDK readiness query runs only when remove-ads has not been
            // granted today and the mode is not None.
            return !isRemoveAds && adsType != AdsType.None && AdsReady(removeAdsAds);
        }
    }
    //             非审核包 且 服务器配置 且 正确加载了广告  且今天还没去广告 

    #endregion
}
