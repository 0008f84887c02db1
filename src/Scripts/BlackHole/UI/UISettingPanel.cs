/*
 * A settings panel that reads its toggle indicators from UIComponents on Awake and shows them once
 * from HoleDataMgr.UserData.setting. After that, each click flips the music, sound, vibration or
 * graphic-quality setting. Every toggle first writes the stored setting and then sets its
 * indicator's active state from that value, so the indicator and the data stay matched. Show hides
 * the help sub-panel, moves the content back to the origin, reports an analytics event, dispatches
 * "AdsBtn" and scales the background in from zero. The static SetGraphicLevel applies a requested
 * level from outside the panel by looking it up in the Level list.
 */
using DG.Tweening;
using System.Collections.Generic;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// UI设置面板
    /// </summary>
    public class UISettingPanel : UiPanel
    {
        public Button BtnClose;
        public Transform Tr_bg;

        public GameObject Obj_ckMusic;
        public GameObject Obj_yinxiao;
        public GameObject Obj_shake;
        public GameObject Obj_huazi;
        public GameObject Obj_Con;
        public GameObject Obj_Panel;
        /// <summary>
        /// These are the graphic levels that SetGraphicLevel accepts. Index 0 is the only one that
        /// switches scene lighting off.
        /// </summary>
        public static List<int> Level = new List<int>(){1,5};
        bool adsCanOpen;
        protected override void Awake()
        {
            base.Awake();
            adsCanOpen = true;
            // The fields are fetched from UIComponents by name and replace whatever was assigned
            // before. Initialize below uses these references, so the lookups must run first.
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Obj_Con = (GameObject)UIComponents["Obj_Con"];

            //游戏音乐
            Obj_ckMusic = (GameObject)UIComponents["Obj_ckMusic"];
            //游戏音效
            Obj_yinxiao = (GameObject)UIComponents["Obj_yinxiao"];
            //游戏震动
            Obj_shake = (GameObject)UIComponents["Obj_shake"];
            //游戏画质
            Obj_huazi = (GameObject)UIComponents["Obj_huazi"];
            //游戏玩法
            Obj_Panel = (GameObject)UIComponents["Obj_Panel"];

            // This has to run after all the lookups above, because it sets the active state of
            // each toggle indicator.
            Initialize();
        }
        public override void Show()
        {
            base.Show();
            Singleton<SDKManager>.Instance.Event("tap_setting");
            // Every opening starts with the help sub-panel hidden and the content back at the
            // origin, which undoes what Btn_panel may have left.
            Obj_Panel.gameObject.SetActive(false);
            Obj_Con.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            EventControl.Dispatch(this, "AdsBtn", Singleton<AdsManager>.Instance.dianjishezhi);
            // The scale is set to zero before the tween so that the 0.3 s OutExpo pop-in starts
            // from nothing on every Show.
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            // The name checks are separate ifs and Close does not return, so the remaining checks
            // still run after closing. None of them match these two names.
            if (btn.name == "Btn_Close" || btn.name == "Btn_SettingBG")
            {
                Close();
                
            }

            if (btn.name == "Btn_huazhi")
            {
               
                // Graphic quality toggles between 5 and 1, and any stored value other than 5
                // becomes 5. Scene lighting and the indicator are both on only at level 5.
                if (HoleDataMgr.UserData.setting.GraphicLevel==5)
                {
                    HoleDataMgr.UserData.setting.GraphicLevel = 1;
                   
                }
                else
                {
                    HoleDataMgr.UserData.setting.GraphicLevel = 5;
                }
                SceneMgr.Instance.ActiveLight(HoleDataMgr.UserData.setting.GraphicLevel==5);
                // The stored level is passed directly as Unity's quality-settings index.
                QualitySettings.SetQualityLevel(HoleDataMgr.UserData.setting.GraphicLevel);
                Obj_huazi.SetActive(HoleDataMgr.UserData.setting.GraphicLevel==5);            
            }

            if (btn.name=="Btn_shake")
            {               
                // Only 0 and 1 are flipped. Any other stored value is left unchanged, and the
                // indicator then shows as off.
                if(HoleDataMgr.UserData.setting.ShockOpen==1)//设置选项卡 点击关闭
                {
                    HoleDataMgr.UserData.setting.ShockOpen = 0;
                }
                else if(HoleDataMgr.UserData.setting.ShockOpen==0)//设置选项卡 点击开启
                {
                    HoleDataMgr.UserData.setting.ShockOpen = 1;
                }
                Obj_shake.SetActive(HoleDataMgr.UserData.setting.ShockOpen == 1);
            }

            if (btn.name == "Btn_music")
            {
                
                // Background music is stopped or started immediately, in step with the flag.
                if (HoleDataMgr.UserData.setting.Music == 1)
                {
                    HoleDataMgr.UserData.setting.Music = 0;
                    SoundManager.StopBgSound();
                }
                else if(HoleDataMgr.UserData.setting.Music == 0)
                {
                    HoleDataMgr.UserData.setting.Music = 1;                  
                    SoundManager.PlayBgSound();
                }
                Obj_ckMusic.SetActive(HoleDataMgr.UserData.setting.Music == 1);
            }
            if (btn.name == "Btn_yinxiao")
            {

                // Only the flag and the indicator change here. No sound is stopped or played.
                if (HoleDataMgr.UserData.setting.Sound == 1)
                {
                    HoleDataMgr.UserData.setting.Sound = 0;
                }
                else if (HoleDataMgr.UserData.setting.Sound == 0)
                {
                    HoleDataMgr.UserData.setting.Sound = 1;                   
                }
                Obj_yinxiao.SetActive(HoleDataMgr.UserData.setting.Sound == 1);
            }

            if (btn.name == "Btn_Reset")//测试
            {
                Singleton<SDKManager>.Instance.ResetPay("123");
            }

            if (btn.name== "Btn_LabClose")
            {
                Obj_Panel.gameObject.SetActive(false);
            }
            // Opening the help sub-panel also moves the content back to the origin.
            if (btn.name=="Btn_panel")
            {
                Obj_Con.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                Obj_Panel.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 初始化设置选项的显示状态
        /// </summary>
        protected void Initialize()
        {
            // Each indicator is on only when its flag equals 1, or when the level equals 5. Any
            // other stored value shows as off.
            Obj_ckMusic.SetActive(HoleDataMgr.UserData.setting.Music == 1);
            Obj_yinxiao.SetActive(HoleDataMgr.UserData.setting.Sound == 1);
            Obj_shake.SetActive(HoleDataMgr.UserData.setting.ShockOpen == 1);
            Obj_huazi.SetActive(HoleDataMgr.UserData.setting.GraphicLevel == 5);
        }

        protected void Click()
        {
            Close();
        }
        /// <summary>
        /// Maps a requested level onto the Level list, and a value that is not in the list falls
        /// back to index 1 (level 5). For example, L=1 gives index 0, stores 1 and turns lighting
        /// off, while L=3 is not found, so it gives index 1, stores 5 and turns lighting on. Unlike
        /// the button toggle, this method does not update the panel's indicator.
        /// </summary>
        public static void SetGraphicLevel(int L)
        {
            Debug.LogError("SetGraphicLevel ===== "+L);
            var index = Level.IndexOf(L);
            if (index==-1)
            {
                index = 1;
                HoleDataMgr.UserData.setting.GraphicLevel = Level[index];
            }
            HoleDataMgr.UserData.setting.GraphicLevel = Level[index % Level.Count];
            SceneMgr.Instance.ActiveLight(index != 0);
            QualitySettings.SetQualityLevel(Level[index % Level.Count]);
        }


    }
}
