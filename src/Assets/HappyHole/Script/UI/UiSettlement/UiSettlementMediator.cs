/*
 * Works out the end-of-round result and reward for one of three game modes. The panel's Init calls
 * one rank method per GameMode. Each method picks a rank, reads base star and gold amounts for it
 * from a ConfigMgr reward table and calls SetData. SetData applies bonus multipliers, credits
 * UserData and fills the labels. CurGlod and CurXing keep the final amounts so the panel can grant
 * its ad bonus from them.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using System;

namespace BlackHole
{
    public class UiSettlementMediator : SoulEngine.UI.UiMediator
    {
        UiSettlementPanel _mUiSettlementPanel;

        public Text TitleLab, RankLab, XingLab, GlodLab, KilledLab, ProgressLab, RewardLab;
        public Slider ProgressSlider;

        public int CurGlod;
        public int CurXing;

        Player _mPlayer;

        protected override void Awake()
        {
            base.Awake();
            // The cast expects the owning UiSettlementPanel. That panel adds this component in its
            // own Awake, which runs this Awake at once, so the labels exist before Init calls a
            // rank method.
            _mUiSettlementPanel = (UiSettlementPanel)Panel;
            _mPlayer = PlayerPool.Player;
            TitleLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Title"];
            RankLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Rank"];
            XingLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Xing"];
            GlodLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Glod"];
            KilledLab = (Text)_mUiSettlementPanel.UIComponents["Lab_IsKilled"];
            ProgressLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Progress"];
            RewardLab = (Text)_mUiSettlementPanel.UIComponents["Lab_Reward"];
            ProgressSlider = (Slider)_mUiSettlementPanel.UIComponents["Slider_Progress"];
        }

        public void ClassicRank()
        {
            // Rows are named by their index, and only rows 0 to 6 exist. List order is the
            // standing, with index 0 being first place.
            Transform localroot = transform.GetChildByName("Tr_ItemGrid");
            for (int i = 0; i < PlayerPool.GetPlayers().Count; i++)
            {
                if (i >= 7)
                {
                    continue;
                }

                Transform child = localroot.Find(i + string.Empty);
                BasePlayer player = PlayerPool.GetPlayers()[i];

                child.GetTextByName("LabName").text = player.PlayerName;
                child.GetTextByName("LabName").color = player.SkinColor;
                child.GetTextByName("LabScore").text = player.Score + "分";
                child.GetTextByName("LabScore").color = player.SkinColor;

                // The local player is matched by display name, so the title, reward and counters
                // below apply only to that match.
                if (player.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    // Title ids are consecutive per place: 50001 for first place, 50002 for
                    // second, and so on.
                    TitleLab.text = MultiLanguageMgr.GetText(50001 + i);
                    HoleDataMgr.UserData.SetMaxScore(player.Score, HoleDataMgr.UserData.CurMapId);
                    HoleDataMgr.UserData.LastRank = i + 1;

                    if (i > 0)
                    {
                        //失败清空计算值
                        HoleDataMgr.UserData.WinCount = 0;
                    }
                    else
                    {
                        HoleDataMgr.UserData.WinCount++;
                        HoleDataMgr.UserData.FirstClaModel++;
                    }

                    // Rows are keyed by the 1-based place; column 1 holds stars and column 2 holds
                    // gold. There is no key check here, so a missing row throws
                    // KeyNotFoundException.
                    CurXing = int.Parse(ConfigMgr.ClassicReward[(i + 1).ToString()][1]);
                    CurGlod = int.Parse(ConfigMgr.ClassicReward[(i + 1).ToString()][2]);
                    SetData();
                    Singleton<SDKManager>.Instance.EventResult(HoleDataMgr.UserData.Level.ToString(), (i + 1).ToString());
                    Singleton<SDKManager>.Instance.RankResult((i + 1).ToString());
                    // Each score falls into one bucket: a score of 850 sends score_800, and
                    // anything below 100 sends score_0.
                    if (player.Score >= 1000)
                        Singleton<SDKManager>.Instance.Event("score_1000");
                    else if (player.Score >= 900 && player.Score < 1000)
                        Singleton<SDKManager>.Instance.Event("score_900");
                    else if (player.Score >= 800 && player.Score < 900)
                        Singleton<SDKManager>.Instance.Event("score_800");
                    else if (player.Score >= 600 && player.Score < 800)
                        Singleton<SDKManager>.Instance.Event("score_600");
                    else if (player.Score >= 300 && player.Score < 600)
                        Singleton<SDKManager>.Instance.Event("score_300");
                    else if (player.Score >= 100 && player.Score < 300)
                        Singleton<SDKManager>.Instance.Event("score_100");
                    else
                        Singleton<SDKManager>.Instance.Event("score_0");
                }
            }
        }

        public void SurvivalRank()
        {
            int rank = PlayerPool.GetPlayerRank();

            RankLab.text = "排名：" + rank;

            if (rank > 1)
            {
                HoleDataMgr.UserData.WinCount = 0;
                TitleLab.text = MultiLanguageMgr.GetText(51003);
                BasePlayer killPlayer = _mPlayer.AttAckPlayer;
                // The killer line needs AttAckPlayer set whenever IsDead is true. Its HoleColor is
                // placed into a rich-text colour tag.
                if (_mPlayer.IsDead)
                {
                    string text = string.Format("{0}<color=#{1}><size=36>{2}</size></color>{3}", MultiLanguageMgr.GetText(20010), killPlayer.HoleColor.Trim(), killPlayer.PlayerName, MultiLanguageMgr.GetText(20011));
                    KilledLab.text = text;
                }
                else
                {
                    KilledLab.gameObject.SetActive(false);
                }
            }
            else
            {
                HoleDataMgr.UserData.WinCount++;
                TitleLab.text = MultiLanguageMgr.GetText(51004);
                KilledLab.gameObject.SetActive(false);
            }

            string rankVal = rank.ToString();

            // A rank without a row grants nothing and skips SetData. Base amounts are scaled by
            // 1.5 and truncated first, so a configured 7 becomes 10.
            if (ConfigMgr.SurvivalReward.ContainsKey(rankVal))
            {
                CurXing = (int)(1.5f * int.Parse(ConfigMgr.SurvivalReward[rankVal][1]));
                CurGlod = (int)(1.5f * int.Parse(ConfigMgr.SurvivalReward[rankVal][2]));
                SetData();
            }
            Singleton<SDKManager>.Instance.RankResult(rank.ToString());

            HoleDataMgr.UserData.LastRank = rank;

            // One free play is counted while the free counter is zero or below; otherwise an ad
            // play is counted. The panel's Init reads both counters right after this.
            if (HoleDataMgr.UserData.challengeFreeCount <= 0)
            {
                HoleDataMgr.UserData.challengeFreeCount++;
            }
            else
            {
                HoleDataMgr.UserData.challengeAdsCount++;
            }
        }

        public void PersonRank()
        {
            // The 1f forces float division, so a score of 450 out of 600 gives 0.75.
            float progress = _mPlayer.Score * 1f / BuildingPool.Sum;

            if (progress >= 0.95f)
                HoleDataMgr.UserData.FinishSingleModel++;

            ProgressSlider.value = progress;
            // Floors to two decimals of percent: 0.12349 becomes 1234, then 12.34, shown as 12.34%
            // and offered as the best progress.
            ProgressLab.text = (Math.Floor(progress * 10000f)) / 100 + "%";

            HoleDataMgr.UserData.SetMaxProgress((float)Math.Floor(progress * 10000f) / 100);

            int rank = 1;
            float value = 0;

            // Rank is one plus the index of the last threshold reached among 0.2, 0.5, 0.7, 0.8,
            // 0.9, 0.95 and 1, and it stays 1 below 0.5. For 0.75 the first three thresholds pass
            // and 0.8 breaks, giving rank 3; a progress of 1 or more gives 7.
            for (int i = 0; i < 7; i++)
            {
                if (i == 0) value = 0.2f;
                if (i == 1) value = 0.5f;
                if (i == 2) value = 0.7f;
                if (i == 3) value = 0.8f;
                if (i == 4) value = 0.9f;
                if (i == 5) value = 0.95f;
                if (i == 6) value = 1f;
                if (progress < value)
                {
                    break;
                }

                rank = i + 1;
            }

            if (progress >= 1)
                Singleton<SDKManager>.Instance.Event("single_100");
            else if (progress >= 0.9 && progress < 1)
                Singleton<SDKManager>.Instance.Event("single_90");
            else if (progress >= 0.7 && progress < 0.9)
                Singleton<SDKManager>.Instance.Event("single_70");
            else if (progress >= 0.5 && progress < 0.7)
                Singleton<SDKManager>.Instance.Event("single_50");
            else if (progress >= 0.3 && progress < 0.5)
                Singleton<SDKManager>.Instance.Event("single_30");
            else
                Singleton<SDKManager>.Instance.Event("single_0");

            Log.Info("personRank: " + rank);
            CurXing = (int)(1.5f * int.Parse(ConfigMgr.PersonReward[rank.ToString()][1]));
            CurGlod = (int)(1.5f * int.Parse(ConfigMgr.PersonReward[rank.ToString()][2]));

            // This label is set before SetData, so it shows gold without the skin, award and VIP
            // multipliers.
            RewardLab.text = "+" + CurGlod;

            SetData();

            if (HoleDataMgr.UserData.personalFreeCount <= 0)
            {
                HoleDataMgr.UserData.personalFreeCount++;
            }
            else
            {
                HoleDataMgr.UserData.personalAdsCount++;
            }
        }

        /// <summary>
        /// Each multiplier truncates to int. With 100 gold, skin 23 gives 150, the award bonus
        /// makes it 225 and VIP makes it 337. The totals are credited once per call, and the
        /// panel's ad bonus adds on top of them.
        /// </summary>
        void SetData()
        {
            int skin = HoleDataMgr.UserData.CurSkin;
            // An active trial skin replaces the owned skin for the bonus check.
            if (CommonData.IsTryUsingSkin)
            {
                skin = CommonData.tryUsingSkinId;
            }
            if (skin == 23 || skin == 25)
            {
                CurGlod = (int)(1.5f * CurGlod);
            }
            else if (skin == 24)
            {
                CurXing = (int)(1.5f * CurXing);
            }

            float awardRatio = 1f;
            //添加豪礼额外奖励
            if (CommonData.awardAdd)
            {
                awardRatio = 1.5f;
            }

            CurXing = (int)(CurXing * awardRatio);
            CurGlod = (int)(CurGlod * awardRatio);

            if (HoleDataMgr.UserData.buyVip)
            {
                CurXing = (int)(CurXing * 1.5);
                CurGlod = (int)(CurGlod * 1.5);
            }

            HoleDataMgr.UserData.CurExp += CurXing;
            HoleDataMgr.UserData.CurCoin += CurGlod;

            XingLab.text = string.Format("+{0}{1}", CurXing, MultiLanguageMgr.GetText(51001));
            GlodLab.text = string.Format("+{0}{1}", CurGlod, MultiLanguageMgr.GetText(51002));
        }
    }
}
