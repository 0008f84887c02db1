/*
 * Shows a tip panel for one skin. The panel follows the horizontal position of a chosen item
 * transform and shrinks as it moves away from the centre. ShowSkinTips reads the skin's config row
 * for the description. It also builds a coloured progress line from user data and resets the
 * panel's scale and position. After that, Update keeps the panel aligned with the item every
 * frame.
 */
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSkinTipsPanel : UiPanel
    {

        public Text LabContent;
        public Text LabCurProgress;

        public Transform TrCurItem;

        protected override void Awake()
        {
            base.Awake();

            // Index 0 puts this panel first among its siblings, so it is drawn behind them.
            gameObject.GetRectTransform().SetSiblingIndex(0);


            LabContent = UIComponents["Lab_Content"] as Text;
            LabCurProgress = UIComponents["Lab_CurProgress"] as Text;
        }

        protected override void Update()
        {
            base.Update();
            // Nothing moves until ShowSkinTips has supplied an item.
            if (TrCurItem != null)
            {
                // Only world X follows the item; Y and Z keep the panel's own values.
                transform.position = new Vector3(TrCurItem.transform.position.x, transform.position.y, transform.position.z);
                // Scale falls linearly with local X distance, for example x = 180 gives (360 - 90)
                // / 360 = 0.75, and x = 0 gives 1.
                transform.localScale = Vector3.one * ((360 - Mathf.Abs(transform.localPosition.x) / 2)/ 360);
            }
        }

        public void ShowSkinTips(Transform trItem, string key)
        {
            Show();

            TrCurItem = trItem;

            // The panel is already shown and the item already tracked, so an unknown key leaves
            // whatever texts were set before.
            if (!ConfigMgr.SkinConfig.ContainsKey(key)) return;
            string[] skinConfig = ConfigMgr.SkinConfig[key];

            UserData userdata = HoleDataMgr.UserData;


            LabContent.text = skinConfig[3];

            string progress = string.Empty;

            // The key must parse as an integer. Column 2 of the config row is a hex colour used in
            // a rich-text tag.
            switch (int.Parse(key))
            {
                case 8:
                    progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "连续登陆：" + userdata.LoignCount + " 天"); break; 
                case 9:
                    progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "当前段位：" + ConfigMgr.UserLevelConfig[userdata.Level.ToString()][2]); break; 
                // Same output as case 9.
                case 10: 
                    progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "当前段位：" + ConfigMgr.UserLevelConfig[userdata.Level.ToString()][2]); break;
                // This case and any id not listed leave progress empty, which clears the label.
                case 11:
                    break;
                case 12: progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "最高分：" + userdata.EateLouMaxCount); break; 
                case 13: progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "最高分：" + userdata.EateCarMaxCount); break; 
                case 14: progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "最高分：" + userdata.EatePeopleMaxCount); break;
                case 15: progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "最高分：" + userdata.EatePoliceMaxCount); break;
                case 16: progress = string.Format("<color=#{0}>{1}</color>", skinConfig[2].Trim(), "最高分：" + userdata.KillMaxCount); break;
            }

            LabCurProgress.text = progress;

            // This resets the panel before tracking resumes; the next Update overwrites X again
            // from the item.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }

    }
}
