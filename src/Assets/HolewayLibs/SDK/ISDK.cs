/// <summary>
/// Platform SDK contract covering ad scenes and their config, screen notch and vibration, payment
/// and its reset, metadata lookup, three kinds of sharing, the user id, WeChat jumps, and a second
/// ad channel with game recommendation and show reports. GetUserId returns void, so the id does not
/// come back through that call.
/// </summary>
public interface ISDK
{
    void ShowAdsScene(string name);
    int GetAdsConfig();
    bool IsShowAds(string name);
    void hideWithScene(string name);
    bool hasNotchInScreen();
    void vibrate(int time);
    void pay(string userId, string productID, string goods, string price, string order);
    void resetPay(string order);
    string GetMetaValue(string name);
    void ShareImge(string image);
    void ShareContext(string title, string context, string url, string icon);
    void ShareChannel(string image, string title, string context, string url, string icon);
    void GetUserId();
    bool CanShowWechatAds();
    void GoWechatApp(string appid, string username);
    bool IsShowSoulAds();
    void GoAdsGame(string id);
    void JumpGameRecommend();
    string GetSoulAdsInfo();
    void SoulAdsShowReport(string id);
}
