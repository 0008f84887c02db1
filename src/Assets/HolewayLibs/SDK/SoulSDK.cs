/*
 * Serializable shapes for a list of ad items, each holding game name, video url, id and weight as
 * strings.
 */
using System;
using System.Collections.Generic;

namespace SoulSDK
{
    [Serializable]
    public class SoulAdsList
    {
        public List<SoulAdsItem> data;
    }

    [Serializable]
    public class SoulAdsItem
    {
        public string game_name;
        public string video_url;
        public string id;
        public string weight;
    }
}
