/*
 * Plain data for ads: a named ad item with its show type, the server's ad level, and a
 * serializable scene-and-type pair.
 */
using System;

public class AdsItem
{
    public string Name;
    public AdsShowType ShowType;
}

public enum AdsShowType
{
    Inter,
    Video,
    Banner
}

// 服务器广告配置：0 或范围外为关闭
public enum AdsType
{
    None,
    Normal,
    All
}

[Serializable]
public class AdsBackInfo
{
    public string senceName;
    public string adsType;
}
