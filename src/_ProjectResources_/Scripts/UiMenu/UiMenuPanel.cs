/*
 * Drives the game's main menu: Awake resolves every widget from the UIComponents lookup by key,
 * adds a UiMenuMediator, subscribes to named EventControl events and preloads hidden child panels.
 * BtnClick routes each press by the clicked object's name to sub-panels, coin purchases, ads or a
 * game start. A game starts through GotoGame, then ChooseLevel, then GameStart, which hides the
 * menu, stores state in HoleDataMgr and CommonData, and loads the configured scene behind a
 * loading panel whose callback opens the play panel. Show picks at most one popup in priority
 * order, then resets the scene, skin preview and button tweens.
 */
using System;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BlackHole

{
    /// <summary>
    /// Menu panel whose state lives mostly in the shared HoleDataMgr.UserData and CommonData
    /// objects, with display helpers and skin logic delegated to Mediator.
    /// </summary>
    public class UiMenuPanel : UiPanel
    {
        /// <summary>
        /// Awake overwrites this with a component added by AddComponent, so any inspector value is
        /// replaced, and it is null until Awake has run.
        /// </summary>
        public UiMenuMediator Mediator;


        public InputField InputName;
        public GameObject Obj_Anchor_LeftUp;
        public GameObject ObjAnchorRightUp;
        public GameObject Obj_Anchor_Bottom;
        public Image ImageSkinTag;
        public Transform TrBedge;
               
        public Image ExpSlider;   
        
        public Text Lab_Coin;
        public Text Lab_maxScore;
        public Image Img_ModeTag;
        public Image Img_MapTag;
        public Text Lab_Mode;
        public Text Lab_Map;
        public Button Btn_Link;
        
        public GameObject Obj_freend;
        public GameObject Obj_ndRed;        
        public GameObject Obj_freeIcon;
        public GameObject Obj_botBtn;

        public Button Btn_AwardAddTips;
        public Transform Tr_BtnsGrid;
        
        public RectTransform RectTr_lucknd;
        public RectTransform RectTr_onlineTime;
        public Text Lab_ndTimer;
        public Text Lab_jlTimer;
        public Button Btn_onlineAward;
        public Button Btn_Luckynd;
        public Button Btn_skinAds;
        public Transform Tr_FlyCoinIcon;
        
        public Button Btn_skinleft;
        public Button Btn_skinright;

        public GameObject Obj_Title1;
        public GameObject Obj_EnTitle1;
        
        //模式
        public GameObject Obj_mode;
        public GameObject Obj_modeTitle;
        public GameObject Obj_modelTips;

        
        //VIP
        public Button Btn_VipBuy;
        public Button Btn_MoreGame;
        
        //全面屏
        public Toggle Tgl_screen;
        public InputField Input_Time;
        public Transform Tr_awardAddTips;
        public GameObject Obj_tipsAward;
        public Image Img_SpeedUpBack;
        public Image Img_StartButSpeedUpBack;
        public Button Btn_StartSpeedUpClose;

        /// <summary>
        /// Counts both Show calls and button clicks; Show treats the value 1 as the menu's first
        /// display.
        /// </summary>
        private int ShowMenuCount;

        /// <summary>
        /// Each widget field is reassigned from UIComponents by key, so inspector values are
        /// replaced; an explicit cast throws InvalidCastException if the stored object is not of
        /// the cast type.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            Obj_Anchor_LeftUp = (GameObject) UIComponents["Obj_Anchor_LeftUp"];
            Btn_Link = (Button) UIComponents["Btn_Link"];


            // Keys do not always match field names: Input_Name fills InputName, Img_SkinTag fills
            // ImageSkinTag and Img_Exp fills ExpSlider.
            InputName = (InputField) UIComponents["Input_Name"];
            Input_Time = (InputField) UIComponents["Input_Time"];
            ObjAnchorRightUp = (GameObject) UIComponents["Obj_Anchor_RightUp"];
            Obj_Anchor_Bottom = (GameObject) UIComponents["Obj_Anchor_Bottom"];
            ImageSkinTag = (Image) UIComponents["Img_SkinTag"];
            // The name box shows the saved user name, or localized text 10011 when the saved name
            // is null or empty.
            string defaultName = MultiLanguageMgr.GetText(10011);
            InputName.text = string.IsNullOrEmpty(HoleDataMgr.UserData.UserName)
                ? defaultName
                : HoleDataMgr.UserData.UserName;
            Lab_Coin = (Text) UIComponents["Lab_Coin"];
            Lab_maxScore = (Text) UIComponents["Lab_maxScore"];
            Img_ModeTag = (Image) UIComponents["Img_ModeTag"];
            Img_MapTag = (Image) UIComponents["Img_MapTag"];
            Lab_Mode = (Text) UIComponents["Lab_Mode"];
            Lab_Map = (Text) UIComponents["Lab_Map"];

            TrBedge = (Transform) UIComponents["Tr_Bedge"];
            ExpSlider = (Image) UIComponents["Img_Exp"];
            
            Obj_freend = (GameObject) UIComponents["Obj_freend"];
            Obj_ndRed = (GameObject) UIComponents["Obj_ndRed"];
            Obj_freeIcon = (GameObject) UIComponents["Obj_freeIcon"];
            
            Obj_botBtn = (GameObject) UIComponents["Obj_botBtn"];

            Tr_BtnsGrid = (Transform) UIComponents["Tr_BtnsGrid"];

            RectTr_lucknd = (RectTransform) UIComponents["RectTr_lucknd"];
            RectTr_onlineTime = (RectTransform) UIComponents["RectTr_onlineTime"];
            Lab_jlTimer = (Text) UIComponents["Lab_jlTimer"];
            Lab_ndTimer = (Text) UIComponents["Lab_ndTimer"];
            Btn_onlineAward = (Button) UIComponents["Btn_onlineAward"];
            Btn_Luckynd = (Button) UIComponents["Btn_Luckynd"];
            Btn_skinAds = (Button) UIComponents["Btn_skinAds"];
            Btn_skinleft = (Button) UIComponents["Btn_skinleft"];
            Btn_skinright = (Button) UIComponents["Btn_skinright"];
            Btn_AwardAddTips = (Button) UIComponents["Btn_AwardAddTips"];

            Tr_FlyCoinIcon = (Transform) UIComponents["Tr_FlyCoinIcon"];

            Tgl_screen = (Toggle) UIComponents["Tgl_screen"];
            Tr_awardAddTips = (Transform) UIComponents["Tr_awardAddTips"];
            Obj_tipsAward = (GameObject) UIComponents["Obj_tipsAward"];

            Obj_Title1 = (GameObject) UIComponents["Obj_Title1"];
            Obj_EnTitle1 = (GameObject) UIComponents["Obj_EnTitle1"];
            
            Obj_mode = (GameObject) UIComponents["Obj_mode"];
            Obj_modeTitle = (GameObject) UIComponents["Obj_modeTitle"];
            Obj_modelTips = (GameObject) UIComponents["Obj_modelTips"];

            Btn_VipBuy = (Button) UIComponents["Btn_VipBuy"];
            Btn_MoreGame = (Button) UIComponents["Btn_MoreGame"];

            Img_SpeedUpBack = (Image) UIComponents["Img_SpeedUpBack"];
            Img_StartButSpeedUpBack = (Image) UIComponents["Img_StartButSpeedUpBack"];
            Btn_StartSpeedUpClose = (Button) UIComponents["Btn_StartSpeedUpClose"];
            
            // The mediator must exist before the listeners below, because the AddCoin listener
            // binds Mediator.CoinFlyEffect directly as its delegate.
            Mediator = gameObject.AddComponent<UiMenuMediator>();
            // Copies the saved game mode into CommonData so that BtnClick and GameStart read the
            // same mode.
            CommonData.SetGameMode(HoleDataMgr.UserData.GameModel);

            // Listeners are registered with this panel as owner, which lets OnDestroy unregister
            // them together.
            EventControl.AddListener<int>(this, "ChooseLevel", ChooseLevel);
            EventControl.AddListener<bool>(this, "NewSkinTag", ClearNewSkinTag);
            EventControl.AddListener<int>(this, "AddCoin", Mediator.CoinFlyEffect);
            EventControl.AddListener(this, "GotoGame", GotoGame);
            EventControl.AddListener(this, "CoinUpdate", UserCoinUpdate);

            // These child panels are created under the parent panel and hidden at once, so they
            // exist before any button opens a panel by the same path.
            var panel1 = ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel");
            panel1.Hide();
            var panel2 = ParentPanel.NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel");
            panel2.Hide();
            var panel3 = ParentPanel.NewChildPanel<UiMapsPanel>("UI/UIMapPanel/UiMapsPanel");
            panel3.Hide();
            NewChildPanel<UiHoleAdsPanel>("UI/UiMenu/SecondPanel/UiHoleAdsPanel").Hide();
            SoundManager.PlayBgSound();

            // The online award panel opens at startup only once PlayGameCount is 2 or more.
            if (HoleDataMgr.UserData.PlayGameCount > 1) {
                NewChildPanel<UiOlineAwardPanel>("UI/UiMenu/SecondPanel/UiOlineAwardPanel").Show();
            }

            // English shows the English title and hides Obj_Title1; Simplified Chinese hides
            // Obj_GoogleTitle and shows Obj_Title1; any other language leaves Obj_Title1 in its
            // prefab state.
            Obj_EnTitle1.SetActive(MultiLanguageMgr.LType == LanguageType.English);

            if (MultiLanguageMgr.LType == LanguageType.English) {
                Obj_Title1.SetActive(false);
            }

            if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified) {
                ((GameObject) UIComponents["Obj_GoogleTitle"]).SetActive(false);
                Obj_Title1.SetActive(true);
            }

            // Consumes a pending coin award once: the fly effect runs with 150 and the flag is
            // cleared, so a later Awake does not replay it.
            if (CommonData.coinAward) {
                Mediator.CoinFlyEffect(150);
                CommonData.coinAward = false;
            }

            // The More Games button is visible only when the SDK reports one specific channel
            // name.
            Btn_MoreGame.gameObject.SetActive(Singleton<SDKManager>.Instance.GetChannelName() == "oppo");
            
        }

        /// <summary>
        /// Each branch tests btn.name on its own rather than as an else-if chain, and several
        /// branches return early, which also skips the clickSkinCount reset at the end.
        /// </summary>
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            var isClickSkinSwitch = false;

            // Because clicks also raise this counter, the ShowMenuCount == 1 test in Show stops
            // passing once any button has been pressed.
            ShowMenuCount++;
            if (btn.name == "Btn_Skin")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                Btn_skinAds.gameObject.SetActive(false);
                var panel = ParentPanel.NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel");
                panel.Show();

                Mediator.MMSClick();
            }

            // Start goes straight into a game when no game has been played yet. In mode 2 it goes
            // in when every lockable skin is owned and otherwise opens the skin ad panel. In other
            // modes it does not start a game: it shows the speed-up offer and lets
            // Btn_StartSpeedUpClose or Btn_BuyStartUp continue.
            if (btn.name == "Btn_Start")
            {
                if (HoleDataMgr.UserData.PlayGameCount < 1)
                {
                    GotoGame();
                    return;
                }

                if (CommonData.GameMode == 2)
                {
                    if (HoleDataMgr.UserData.HaveAllLockSkin())
                    {
                        GotoGame();
                        return;
                    }
                    var skinAdsPanel = ParentPanel.NewChildPanel<UiSkinAdsPanel>("UI/UiMenu/SecondPanel/UiSkinAdsPanel");
                    skinAdsPanel.Show();
                    Singleton<SDKManager>.Instance.Event("OpenAdsSkin");
                    return;
                }
                else
                {
                    HoleDataMgr.UserData.openMainSkinOrSpeedUp ++;
                    Img_StartButSpeedUpBack.gameObject.SetActive(true);
                    // Invoke looks the method up by its string name, so renaming
                    // OpenBtnStartSpeedUpClose stops the close button from ever appearing, with no
                    // compile error.
                    Invoke("OpenBtnStartSpeedUpClose",3);
                    Singleton<SDKManager>.Instance.Event("OpenKaiJuSpeedUp");
                }
            }

            // Opening the award panel hides the menu and the skin preview, as the skin, mode and
            // map screens do.
            if (btn.name == "Btn_Luckynd")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                var panel = ParentPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel");
                panel.Show();
            }

            if (btn.name == "Btn_onlineAward")
            {
                var panel = NewChildPanel<UiOlineAwardPanel>("UI/UiMenu/SecondPanel/UiOlineAwardPanel");
                panel.Show();
            }

            // Mode choice stays locked while PlayGameCount is 2 or less: at 2 a localized tip is
            // shown, and at 3 the mode chooser opens.
            if (btn.name == "Btn_Mode")
            {
                if (HoleDataMgr.UserData.PlayGameCount <= 2)
                {
                    string text = string.Empty;
                    if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
                    {
                        text = "第三局解锁";
                    }
                    else
                    {
                        text = "Unlock Third";
                    }                    
                    
                    var panel2 = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel2.Init(text);
                }
                else
                {
                    Singleton<SDKManager>.Instance.Event("success_unlockmode");
                    Hide();
                    Mediator.Skin.gameObject.SetActive(false);

                    var panel = ParentPanel.NewChildPanel<UiModelChoose>("UI/UIModeChoose/UiModelChoosePanel");
                    panel.Show();

                    Mediator.MMSClick();
                }
            }
            
            if (btn.name == "Btn_Setting") {
                var panel = NewChildPanel<UISettingPanel>("UI/UISetting/UiSettingPanel");
                panel.Show();
            }

            if (btn.name == "Btn_Map")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                var panel = ParentPanel.NewChildPanel<UiMapsPanel>("UI/UIMapPanel/UiMapsPanel");
                panel.Show();

                Mediator.MMSClick();
            }

            if (btn.name == "Btn_Link") {
                Mediator.WXLinkReward();
            }

            if (btn.name == "Btn_MoreGame") {
                Singleton<SDKManager>.Instance.JumpGameRecommend();
            }
            
            // Arrow clicks pass 1 or 2 to SkinSwitch and set isClickSkinSwitch. These two buttons
            // are the only ones that keep Mediator.clickSkinCount from being reset below.
            if (btn.name == "Btn_skinleft") {

                isClickSkinSwitch = true;
                Mediator.SkinSwitch(1);
            }

            if (btn.name == "Btn_skinright") {
                isClickSkinSwitch = true;
                
                Mediator.SkinSwitch(2);
            }
            if (btn.name == "Btn_skinAds") {
                Singleton<SDKManager>.Instance.Event("tap_freeskin");
                Mediator.SkinUsingAds();
            }

            // Adds 100 coins and updates the coin label directly instead of going through the
            // CoinUpdate event.
            if (btn.name == "Btn_TestCoin")
            {
                HoleDataMgr.UserData.CurCoin += 100;
                Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
            }

            // Sets four progress counters to 100 in one step.
            if (btn.name == "Btn_TestMap")
            {
                HoleDataMgr.UserData.FirstClaModel = 100;
                HoleDataMgr.UserData.UnlockSkinCount = 100;
                HoleDataMgr.UserData.LoignCount = 100;
                HoleDataMgr.UserData.FinishSingleModel = 100;
            }
            
            // Zeroes awardStep and TimerCount.
            if (btn.name == "Btn_ResetND")
            {
                
                HoleDataMgr.UserData.awardStep = 0;
                HoleDataMgr.UserData.TimerCount = 0;

            }
            
            if (btn.name == "Btn_AddTime")
            {
                var timer = 0;
                // TryParse leaves timer at 0 when the text is not a valid integer, so bad input
                // adds nothing; "30" adds 30 to TimerCount.
                Int32.TryParse(Input_Time.text,out timer);
                HoleDataMgr.UserData.TimerCount += timer;

            }
            // Copies the toggle into ScreenAdapter and moves both top anchors 50 units down when
            // on, then back to 0 when off.
            if (btn.name == "Btn_screen") {
                ScreenAdapter.Instance.needAdapter = Tgl_screen.isOn;
                if (Tgl_screen.isOn) {
                    Obj_Anchor_LeftUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -50, 0);
                    ObjAnchorRightUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -50, 0);
                }
                else {
                    Obj_Anchor_LeftUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                    ObjAnchorRightUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                }
            }

            // When the buff ad is not ready, a tips panel is shown with no text set and the method
            // returns. Otherwise the ad is requested and the click falls through to the later
            // checks.
            if (btn.name == "Btn_AwardAddTips")
            {
                Singleton<SDKManager>.Instance.Event("powerup_tap");
                if (!Singleton<AdsManager>.Instance.AdsReady(AdsManager.Instance.buffjiacheng)) {
                    var panel1 = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel1.Show();
                    return;
                }
                else {
                    Singleton<AdsManager>.Instance.ShowAds(AdsManager.Instance.buffjiacheng);
                }

            }

            if (btn.name == "Btn_VipBuy")
            {
                var vipBuyPanel = ParentPanel.NewChildPanel<UiVIPBuyPanel>("UI/UiMenu/SecondPanel/UiVIPBuyPanel");
                vipBuyPanel.Show();
            }

            if (btn.name == "Btn_SpeedUp")
            {
                Img_SpeedUpBack.gameObject.SetActive(true);
                Singleton<SDKManager>.Instance.Event("ClickBtnSpeedUp");
            }

            if (btn.name == "Btn_SpeedUpClose")
            {
                Img_SpeedUpBack.gameObject.SetActive(false);
            }

            if (btn.name == "Btn_AdsBuy") {
                Debug.LogError("购买加速道具广告");
                Singleton<AdsManager>.Instance.ShowAds(AdsManager.Instance.goumaijiasu);
                Singleton<SDKManager>.Instance.Event("AdsBuySpeedUp");
            }

            // One speed-up prop costs 50 coins and five cost 250, the same unit price. With 60
            // coins, BuyOne leaves 10 and adds 1 prop, while BuyFive fails and shows the shortage
            // tip.
            if (btn.name == "Btn_BuyOne")
            {
                if (HoleDataMgr.UserData.CurCoin >= 50)
                {
                    HoleDataMgr.UserData.CurCoin -= 50;
                    Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
                    HoleDataMgr.UserData.speedUpPropsNum += 1;
                    Singleton<SDKManager>.Instance.Event("CoinBuySpeedUpOne");
                    var panel = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel.Init("获得疯狂加速 X 1");
                }
                else
                {
                    var panel = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel.Init("能量不足！");
                }
            }
            if (btn.name == "Btn_BuyFive")
            {
                if (HoleDataMgr.UserData.CurCoin >= 250)
                {
                    HoleDataMgr.UserData.CurCoin -= 250;
                    Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
                    HoleDataMgr.UserData.speedUpPropsNum += 5;
                    Singleton<SDKManager>.Instance.Event("CoinBuySpeedUpFive");
                    var panel = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel.Init("获得疯狂加速 X 5");
                }
                else
                {
                    var panel = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
                    panel.Init("能量不足！");
                }
            }

            // Closing the start offer hides the overlay. It then starts the game if all lockable
            // skins are owned; otherwise it counts openMainSkinOrSpeedUp again and opens the skin
            // ad panel.
            if (btn.name == "Btn_StartSpeedUpClose")
            {
                if (HoleDataMgr.UserData.HaveAllLockSkin())
                {
                    Img_StartButSpeedUpBack.gameObject.SetActive(false);
                    Btn_StartSpeedUpClose.gameObject.SetActive(false);
                    GotoGame();
                }
                else 
                {            
                    Img_StartButSpeedUpBack.gameObject.SetActive(false);
                    Btn_StartSpeedUpClose.gameObject.SetActive(false);
                    HoleDataMgr.UserData.openMainSkinOrSpeedUp ++;
                    var skinAdsPanel = ParentPanel.NewChildPanel<UiSkinAdsPanel>("UI/UiMenu/SecondPanel/UiSkinAdsPanel");
                    skinAdsPanel.Show();
                    Singleton<SDKManager>.Instance.Event("OpenAdsSkin");

                }

            }

            
            // Hides the start offer and requests its ad; the game is not started from this branch.
            if (btn.name == "Btn_BuyStartUp")
            {

                Img_StartButSpeedUpBack.gameObject.SetActive(false);
                Btn_StartSpeedUpClose.gameObject.SetActive(false);
                Singleton<AdsManager>.Instance.ShowAds(AdsManager.Instance.kaijugoumaijiasu);
                Singleton<SDKManager>.Instance.Event("BugKaiJuSpeedUp");

            }
            
            // Resets the mediator's consecutive skin-arrow count on any click other than the two
            // arrows, unless an earlier branch has returned.
            if (!isClickSkinSwitch) {
                Mediator.clickSkinCount = 0;
            }
        }


        /// <summary>
        /// Reads column 5 of the config row keyed by the index as a string; int.Parse throws
        /// FormatException if that cell is not an integer. A game starts only when IsBuyCity is
        /// true; otherwise nothing happens.
        /// </summary>
        public void ChooseLevel(int index)
        {
            var cost = int.Parse(ConfigMgr.ScenesConfig[index.ToString()][5]);
            if (HoleDataMgr.UserData.IsBuyCity(index))
            {
                GameStart(index);
            }
        }

        /// <summary>
        /// Reports analytics ID 10000 plus the index, so map 3 sends 10003.
        /// </summary>
        public void GameStart(int index)
        {
            Log.Info("GameStart: " + index);
            Singleton<SDKManager>.Instance.EventID(10000 + index);
            
            Mediator.Skin.gameObject.SetActive(false);
            // ClearTrySkin is dispatched before the menu hides, so listeners can drop any trial
            // skin before play begins.
            EventControl.Dispatch(this, "ClearTrySkin");

            Hide();


            // The typed name is saved only here, so edits to the name box are kept only once a
            // game starts.
            HoleDataMgr.UserData.UserName = InputName.text;
            CommonData.ClickDoubleAward = false;
            Mediator.IsShowAdsSkin = false;
            Btn_skinAds.gameObject.SetActive(false);
            // Models 1, 2 and 3 each send their own play event; any other model sends none.
            if (HoleDataMgr.UserData.GameModel == 1) {
                Singleton<SDKManager>.Instance.Event("play_classic");
            }
            else if (HoleDataMgr.UserData.GameModel == 2) {
                Singleton<SDKManager>.Instance.Event("play_champion");
            }
            else if (HoleDataMgr.UserData.GameModel == 3) {
                Singleton<SDKManager>.Instance.Event("play_single");
            }
            // Column 1 of the same config row is the scene name given to both CommonData and
            // SceneManager.LoadScene.
            var sceneIndex = ConfigMgr.ScenesConfig[index.ToString()][1];
            CommonData.SceneName = sceneIndex;
            BuildingPool.Sum = 0;
            var p = PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel");
            // CurMapId is updated inside the loading panel's callback, which also opens the play
            // panel and dispatches GameStart with 2.
            p.Set(index, CommonData.GameMode, 2.0f, () =>
                
                {
                    PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                    HoleDataMgr.UserData.CurMapId = index;
                    
                    EventControl.Dispatch(this, "GameStart", 2);

                }
            );
            // The loading panel is set up before LoadScene, which uses single mode by default and
            // replaces the current scene.
            SceneManager.LoadScene(sceneIndex);
        }

        /// <summary>
        /// Checked every frame: holding 6 and pressing 7 dispatches Map_Unlock for 2, and pressing
        /// 8 or 9 dispatches it for 3 or 4.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (Input.GetKey(KeyCode.Alpha6) && Input.GetKeyDown(KeyCode.Alpha7)) {
                EventControl.Dispatch(this, "Map_Unlock", 2);
            }

            if (Input.GetKeyDown(KeyCode.Alpha8)) {
                EventControl.Dispatch(this, "Map_Unlock", 3);
            }

            if (Input.GetKeyDown(KeyCode.Alpha9)) {
                EventControl.Dispatch(this, "Map_Unlock", 4);
            }
        }

        /// <summary>
        /// Shows at most one popup, checking in this order: new map unlocks, then a level-up, then
        /// the hole ad panel, then the online award or the result award.
        /// </summary>
        public override void Show() {
            base.Show();

            Btn_StartSpeedUpClose.gameObject.SetActive(false);
            ShowMenuCount++;
            // UserUpLevel(false) always runs, but its result counts only when no map was unlocked.
            var isShowUpLevel = Mediator.UserUpLevel(false);
            if (HoleDataMgr.UnLockMap())
            {
                Log.Error("UserUpLevel");
                // FindAll gathers the new cities first; each one then has isNew cleared and a
                // Map_Unlock event dispatched with its id.
                HoleDataMgr.UserData.CityList.FindAll(c => c.isNew).ForEach(c => { c.isNew = false; EventControl.Dispatch(this, "Map_Unlock", c.id); });
            }
            else if (isShowUpLevel)
            {
                Mediator.MainUIState(false);
                var panel5 = ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel");
                panel5.UpdateUpLevelInfo(Mediator.Level);
            }

            else if (HoleDataMgr.UserData.PlayGameCount > 3 &&Singleton<AdsManager>.Instance.AdsReady(AdsManager.Instance.buffjiacheng) &&    CommonData.ResultBackToMain && CommonData.DeadCount > 2 &&!CommonData.awardAdd && !HoleDataMgr.UserData.buyVip)
  
            {
                Log.Error("2222");
                // Reached only when PlayGameCount is over 3, the buff ad is ready, the player came
                // back from a result, DeadCount is over 2, no award bonus is active and no VIP is
                // bought.
                NewChildPanel<UiHoleAdsPanel>("UI/UiMenu/SecondPanel/UiHoleAdsPanel").Show();
            }
            else
            {
                // The online award needs PlayGameCount over 3 and the mediator's flag set, and
                // either the first display or a return from a result.
                if ((ShowMenuCount == 1 || CommonData.ResultBackToMain)
                    && HoleDataMgr.UserData.PlayGameCount > 3 && Mediator.isShowOnlineAward)
                {
                    Log.Error("3333");
                    NewChildPanel<UiOlineAwardPanel>("UI/UiMenu/SecondPanel/UiOlineAwardPanel").Show();
                }
                else if (HoleDataMgr.UserData.PlayGameCount > 0 && CommonData.ResultBackToMain)
                {
                    Log.Error("4444");
                    // The result award panel opens under WinPanel and the menu hides itself, so
                    // the later steps in this method still run on a hidden panel.
                    var panel5 = PanelRoot.WinPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel");
                    panel5.ResultInit();
                    Hide();
                }
                
             
            }

            // Restores full sound volume, then shows the banner ad for non-VIP users.
            SoundManager.SoundVolume(1);
            if (!HoleDataMgr.UserData.buyVip) {
                Singleton<AdsManager>.Instance.ShowAds(AdsManager.Instance.bannerAds);
            }

            HoleDataMgr.UserData.lastOperate = "last_main";
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            // DOKill stops earlier tweens so repeated Show calls don't stack them. The right arrow
            // keeps x scale at -1 to stay mirrored and pulses to -1.05, while the others pulse
            // from 1; SetLoops(-1, Yoyo) repeats without end.
            Btn_skinright.transform.DOKill();
            Btn_skinright.transform.localScale = new Vector3(-1 ,1 ,1);
            Btn_skinright.transform.DOScale(new Vector3(-1.05f, 1.05f, 1.05f), 0.8f).SetLoops(-1, LoopType.Yoyo);

            Btn_skinleft.transform.DOKill();
            Btn_skinleft.transform.localScale = Vector3.one;
            Btn_skinleft.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.8f).SetLoops(-1, LoopType.Yoyo);
            
            Btn_skinAds.transform.DOKill();
            Btn_skinAds.transform.localScale = Vector3.one;
            Btn_skinAds.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.8f).SetLoops(-1, LoopType.Yoyo);

            Mediator.RefreshUI();
            Mediator.AwardAddState(CommonData.awardAdd || HoleDataMgr.UserData.buyVip);

            // The skin tag is shown only when the free-skin ad is ready and the user owns fewer
            // skins than SkinConfig lists.
            if (Singleton<AdsManager>.Instance.AdsReady(AdsManager.Instance.mianfeipifu)
                && HoleDataMgr.UserData.SkinList.Count<ConfigMgr.SkinConfig.Count)
            {
                ImageSkinTag.gameObject.SetActive(true);
            }
            else
            {

                ImageSkinTag.gameObject.SetActive(false);
            }



            // Clears game-over and resets the scene before the hole skin is set up again.
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            // A trial skin, when one is active, takes the place of the equipped skin in the
            // preview.
            if (!CommonData.IsTryUsingSkin) {
                Mediator.InitHoleSkin();
            }
            else {
                Mediator.InitHoleSkin(CommonData.tryUsingSkinId);
            }
            Mediator.ShowAdsSkin();

            Mediator.Skin.gameObject.SetActive(true);

            ChooseModel();
            // The link button stays hidden for 3 seconds, then appears only if an ad texture
            // exists and IsExistLinkReward is true.
            Btn_Link.gameObject.SetActive(false);
            gameObject.Invoke(3,()=>{
                var adsTexture = WechatAdsManager.Instance.GetAdsTexture();
                if (adsTexture != null) {
                    Btn_Link.gameObject.SetActive(HoleDataMgr.UserData.IsExistLinkReward);
                    Btn_Link.GetComponentInChildren<RawImage>(true).texture = adsTexture;
                }
                else {
                    Log.Warning("------------------------ WX Texture Is Null");
                }
            });
            SceneMgr.Instance.FollowCamera.DefaultSetting();
            // Clearing this last means the result-based checks above react only on the first Show
            // after returning from a result.
            CommonData.ResultBackToMain = false;

        }

        public void ChooseModel()
        {
        }

        /// <summary>
        /// Walks SkinConfig rows keyed "0" to Count-1 as strings and stops at the first skin that
        /// is unlocked but not owned, so cnt ends as 0 or 1 and decides whether the skin tag shows.
        /// </summary>
        public void IsExistNewSkin()
        {
            var cnt = 0;
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                var skinId =int.Parse( ConfigMgr.SkinConfig[i.ToString()][0]);
                var isUnlock = HoleDataMgr.IsUnlock(skinId);
                var isGet = HoleDataMgr.UserData.IsGetSkin(skinId);

                if (isUnlock && isGet == false)
                {
                    cnt++;
                    break;
                }
            }

            if (cnt <= 0)
            {
                ImageSkinTag.gameObject.SetActive(false);
            }
            else
            {
                ImageSkinTag.gameObject.SetActive(true);
            }

            Debug.Log("cnt  =============  " + cnt);


        }

        public void ClearNewSkinTag(bool state=false)
        {
           
        }
        
        
        
        /// <summary>
        /// Target of the CoinUpdate event; it rereads the coin count from user data.
        /// </summary>
        public void UserCoinUpdate()
        {
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        /// <summary>
        /// Called by name 3 seconds after Start opens the speed-up offer, so the offer cannot be
        /// closed sooner.
        /// </summary>
        public void OpenBtnStartSpeedUpClose()
        {
            Btn_StartSpeedUpClose.gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts the saved map through ChooseLevel, so nothing happens if that map is not bought.
        /// </summary>
        public void GotoGame()
        {
            BuildingPool.Sum = 0;
            ChooseLevel(HoleDataMgr.UserData.CurMapId);
        }

        /// <summary>
        /// Unregisters the listeners that Awake added under this panel as owner, so events are not
        /// delivered to a destroyed panel.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();
            EventControl.RemvoeListener(this);
        }
    }
}
