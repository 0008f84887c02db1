/*
 * A single skin tile in the skin selection panel. Awake caches the child widgets. UiSkinPanel sets
 * id, then calls Init, which loads the tile's config row and draws it. The click handlers change
 * the saved or trial skin and then ask the panel to redraw every tile. SwitchSkin picks one of
 * three looks (in use, unlocked with its level frame, or greyed out) from skin ownership in
 * HoleDataMgr.UserData, the trial flags in CommonData, and the panel's trySkinList and
 * trySkinItem. Init must run before any click or redraw, because skinPanel and skinConfig are only
 * set there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using BlackHole;

public class UiSkinItem : MonoBehaviour
{
    /// <summary>
    /// Row key into ConfigMgr.SkinConfig, assigned by the panel before Init; skins 23, 24 and 25
    /// also get a bonus tip label.
    /// </summary>
    public int id;//小球的id 
    /// <summary>
    /// Filled in Init. Index 9 is the level 1–4 that picks one of the Defalut1–4 frames, index 7 is
    /// the prefab name for ids 6 and up, and index 8 being "-" suppresses the tips popup.
    /// </summary>
    public string[] skinConfig; // 每个球的配置属性
    public UiSkinPanel skinPanel;
    private Button Btn_Bg;//切换小球
    private GameObject Obj_using;//已使用的标识
    private GameObject Obj_Tips;
    private Text Lab_Tips;
    private Text usingText;
    private Image Img_skin;//小球
    private GameObject Defalut1;//普通球美术
    private GameObject Defalut2;//保底球美术
    private GameObject Defalut3;//金色球美术
    private GameObject Defalut4;//紫色球美术
    private GameObject Active;//激活状态
    private GameObject Gray;//未激活状态
    private Button Btn_tryUse;//试用该皮肤
    private GameObject Obj_Xing;//购买方式_星星
    private GameObject Obj_Gold;//购买方式_金币皮肤
    private GameObject Obj_Vip;//购买方式_vip皮肤
    /// <summary>
    /// Public so UiSkinPanel.BuySkin_Callback can hide it on the tile stored in tempBuyItem.
    /// </summary>
    public Button Btn_buyIt;//购买该皮肤

    private bool isClickItem; //是否点击该Item


    private void Awake()
    {
        Btn_Bg = transform.GetChildByName("Btn_Bg").GetComponent<Button>();
        Obj_using = transform.GetChildByName("Obj_using").gameObject;
        usingText = Obj_using.GetComponentInChildren<Text>();
        Obj_Tips = transform.GetChildByName("Obj_Tips").gameObject;
        Lab_Tips = Obj_Tips.GetComponentInChildren<Text>();
        Img_skin = transform.GetChildByName("Img_skin").GetComponent<Image>();
        // Transform.Find takes a slash path relative to this tile and returns null when nothing
        // matches, so .gameObject needs that child to exist.
        Defalut1 = transform.Find("Btn_Bg/Defalut1").gameObject;
        Defalut2 = transform.GetChildByName("Btn_Bg/Defalut2").gameObject;
        Defalut3 = transform.Find("Btn_Bg/Defalut3").gameObject;
        Defalut4 = transform.GetChildByName("Btn_Bg/Defalut4").gameObject;
        Active = transform.GetChildByName("Btn_Bg/Active").gameObject;
        Gray = transform.GetChildByName("Btn_Bg/Gray").gameObject;
        Btn_tryUse = transform.GetButtonByName("Btn_tryUse");
        Obj_Xing = transform.GetChildByName("Obj_Xing").gameObject;
        Obj_Gold = transform.GetChildByName("Obj_Gold").gameObject;
        Obj_Vip = transform.GetChildByName("Obj_Vip").gameObject;
        Btn_buyIt = transform.GetChildByName("Btn_buyIt").GetComponent<Button>();

        // Localized once per tile; every tile shows the same in-use label.
        usingText.text = MultiLanguageMgr.GetText(10404);
    }
    // Start is called before the first frame update
    void Start()
    {
        // RemoveAllListeners only drops listeners added from code, so each button ends up with
        // exactly one runtime handler from this tile.
        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Bg.onClick.AddListener(SwitchSkin_Click);
        Btn_tryUse.onClick.RemoveAllListeners();
        Btn_tryUse.onClick.AddListener(TryUsing_Click);
        Btn_buyIt.onClick.RemoveAllListeners();
        Btn_buyIt.onClick.AddListener(BtnSkin_Click);
    }

    private void BtnSkin_Click()
    {
        Debug.LogError("  BtnSkin_Click ==== ");
        // Starts a purchase with the pay id that UiSkinPanel.BuySkin_Callback checks. The result
        // arrives later through the "Pay" event and unlocks skin 25 whichever tile was pressed;
        // tempBuyItem lets that callback find this tile's buy button.
        SDKManager.Instance.Pay("helo3.", "稀有皮肤", "0.99", "");
        skinPanel.tempBuyItem = this;
    }

    /// <summary>
    /// 切换小球 Btn_Bg
    /// </summary>
    private void SwitchSkin_Click()
    {
        SoundManager.PlaySound("tap_button");
        isClickItem = true;
        // The shake can finish off-size, so OnComplete puts the sprite back to scale 1.
        Img_skin.transform.DOShakeScale(0.6f, 0.6f, 10, 90, true).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            
            Img_skin.transform.localScale = Vector3.one;
        });


        // The tile is selectable when it is owned, when it is the active trial id, or when it is
        // in the panel's trial list.
        if (HoleDataMgr.UserData.IsGetSkin(id) || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || skinPanel.TrySkinList(id) != null)
        {
            UiSkinItem il = skinPanel.TrySkinList(id);

            // Ownership wins: the skin becomes the saved current skin and trial mode ends.
            // Otherwise trial mode switches only for a skin in the trial list; a tile that matches
            // only tryUsingSkinId leaves the flags as they are.
            if (HoleDataMgr.UserData.IsGetSkin(id))
            {
                HoleDataMgr.UserData.CurSkin = id;
                CommonData.IsTryUsingSkin = false;
            }
            else if (il != null)
            {
                CommonData.IsTryUsingSkin = true;
                CommonData.tryUsingSkinId = id;
            }
            // Redraws all tiles, so the previously used tile loses its in-use badge.
            skinPanel.SwitchSkin();
        }
        else
        {
            // A locked bonus skin shows its own tip and closes the tips on every other tile. Any
            // other skin closes all tiles' tips (-1 matches no id) and opens the shared tips child
            // panel unless config index 8 is "-".
            if (id == 23 || id == 24 || id == 25)
            {
                TipsState(true);
                skinPanel.SwitchTipsSkin(id);
            }
            else
            {
                skinPanel.SwitchTipsSkin(-1);
                if (skinConfig[8] != "-") skinPanel.GetChildPanel<UiSkinTipsPanel>().ShowSkinTips(transform, id.ToString());
            }

        }
    }

    public void TipsState(bool state)
    {
        if (state)
        {
            // The tip pops in from scale 0 to 1 over 0.25 s.
            Obj_Tips.transform.localScale = Vector3.zero;
            Obj_Tips.SetActive(true);
            Obj_Tips.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCirc);
        }
        else
        {
            Obj_Tips.SetActive(false);
        }
    }


    /// <summary>
    /// The purchase markers and the buy button all start hidden here, and nothing in this file
    /// shows them again.
    /// </summary>
    public void Init(UiSkinPanel _skinPanel)
    {
        skinPanel = _skinPanel;
        skinConfig = ConfigMgr.SkinConfig[id.ToString()];
        RefreshItem();

        Obj_Xing.SetActive(false);
        Obj_Gold.SetActive(false);
        Obj_Vip.SetActive(false);
        Btn_buyIt.gameObject.SetActive(false);

        string _name = MultiLanguageMgr.GetText(51001);
        string _namelish = MultiLanguageMgr.GetText(51002);

        // Tip text is text 70024, then name text 51002 for skins 23 and 25 or 51001 for skin 24,
        // then " +50%".
        if (id == 23 || id == 25)
        {
            Lab_Tips.text = MultiLanguageMgr.GetText(70024) + _namelish + " +50%";
        }
        else if (id == 24)
        {
            Lab_Tips.text = MultiLanguageMgr.GetText(70024) + _name + " +50%";
        }

    }

    public void RefreshItem()
    {
        GameObject obj;
        // Ids 0–5 load a prefab named by the id itself; later ids use config index 7. Only the
        // prefab's Image sprite is used.
        if (id < 6)
        {
            obj = Resources.Load<GameObject>("Prefabs/UiSkins/" + id);
        }
        else
        {
            obj = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinConfig[7]);
        }

        Img_skin.sprite = obj.GetComponent<Image>().sprite;
        var rect = Img_skin.transform.GetComponent<RectTransform>();
        Sprite curSprite = Img_skin.sprite;

        // Fits the sprite into a 128 box while keeping its aspect ratio. A 256×128 sprite (ratio
        // 2) becomes 128×64, a 100×200 sprite becomes 64×128, and a square one takes the else
        // branch and becomes 128×128.
        if (curSprite.rect.width / curSprite.rect.height > 1)
        {
            rect.sizeDelta = new Vector2(128, curSprite.rect.height * 128 / curSprite.rect.width);
        }
        else
        {
            rect.sizeDelta = new Vector2(curSprite.rect.width * 128 / curSprite.rect.height, 128);
        }

        SwitchSkin();
    }

    public void SwitchSkin()
    {
        // int.Parse throws if config index 9 is not a number.
        int level = int.Parse(skinConfig[9]);
        TipsState(false);


        // && binds tighter than ||. The tile counts as in use when it is the saved skin and no
        // trial is active, or when it is the trial skin. It then shows the bright Active frame and
        // the badge, with no level frame.
        if (HoleDataMgr.UserData.CurSkin == id && !CommonData.IsTryUsingSkin || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id))
        {

            Img_skin.material = null;
            Obj_using.SetActive(true);
            //4个颜色
            Defalut1.SetActive(false);
            Defalut2.SetActive(false);
            Defalut3.SetActive(false);
            Defalut4.SetActive(false);
            Active.SetActive(true);
            Gray.SetActive(false);

            if (id == 23 || id == 24 || id == 25)
            {
                TipsState(true);
            }
        }
        else
        {
            //总共4个等级          
            if (level == 1)
            {
                Obj_using.SetActive(false);
                Defalut1.SetActive(true);
                Defalut2.SetActive(false);
                Defalut3.SetActive(false);
                Defalut4.SetActive(false);
                Active.SetActive(false);
                Gray.SetActive(false);

                Img_skin.material = null;
            }
            else
            {
                // For levels 2–4 only the frame at index level-1 may show (level 3 shows
                // Defalut3), and only when the tile is unlocked in some way.
                var positiveTransforms = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
                //总共4个颜色
                Obj_using.SetActive(false);
                var isGetSkin = HoleDataMgr.UserData.IsGetSkin(id);

                // Unlocked here means owned, in the trial list, the active trial id, or the tile
                // the panel is offering for a free trial.
                var isTrySkin = skinPanel.trySkinList.Count > 0 && skinPanel.TrySkinList(id) != null;
                for (var i = 0; i < positiveTransforms.Length; i++)
                {
                    positiveTransforms[i].SetActive(false);
                    if (i == level - 1)
                    {
                        if (isGetSkin || isTrySkin || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || (skinPanel.trySkinItem != null && skinPanel.trySkinItem.id == id))
                            positiveTransforms[i].SetActive(true);
                    }
                }

                // The same test picks the colouring: unlocked tiles draw normally, locked ones get
                // the Gray overlay and the panel's grey material.
                if (isGetSkin || isTrySkin || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || (skinPanel.trySkinItem != null && skinPanel.trySkinItem.id == id))
                {
                    Active.SetActive(false);
                    Gray.SetActive(false);
                    Img_skin.material = null;
                }
                else
                {
                    Active.SetActive(false);
                    Gray.SetActive(true);
                    Img_skin.material = skinPanel.greyMat;
                }

            }
        }

    }



    /// <summary>
    /// The panel calls this on the randomly offered trial tile. It shows the try button and draws
    /// the tile as unlocked with its level frame, without changing ownership.
    /// </summary>
    public void TrySkin()
    {
        Btn_tryUse.gameObject.SetActive(true);

        Active.SetActive(false);
        Gray.SetActive(false);
        Img_skin.material = null;
        //总共4个颜色
        var positiveTransforms = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
        int level = int.Parse(skinConfig[9]);

        for (var i = 0; i < positiveTransforms.Length; i++)
        {
            positiveTransforms[i].SetActive(false);
            if (i == level - 1)
            {
                positiveTransforms[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stores the id in CommonData.tryUsingSkinId before the ad, and the panel's ad callback finds
    /// the tile by that id. When no ad is ready it shows the no-network tip and leaves the id
    /// unchanged.
    /// </summary>
    private void TryUsing_Click()
    {
        SoundManager.PlaySound("tap_button");
        SDKManager.Instance.Event("tap_freeskin");
        if (!AdsManager.Instance.AdsReady(AdsManager.Instance.mianfeipifu))
        {
            //打开提示没有网络
            PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
            return;
        }
        CommonData.tryUsingSkinId = id;
        AdsManager.Instance.ShowAds(AdsManager.Instance.mianfeipifu);
    }

    /// <summary>
    /// Called by the panel after a completed trial ad. It draws the same in-use look as
    /// SwitchSkin's first branch and hides the try button.
    /// </summary>
    public void TryUsingCallBack_Click()
    {
        Img_skin.material = null;
        Obj_using.SetActive(true);
        Btn_tryUse.gameObject.SetActive(false);
        //4个颜色
        Defalut1.SetActive(false);
        Defalut2.SetActive(false);
        Defalut3.SetActive(false);
        Defalut4.SetActive(false);
        Active.SetActive(true);
        Gray.SetActive(false);

        if (id == 23 || id == 24 || id == 25)
        {
            TipsState(true);
        }
    }

    /// <summary>
    /// Used when the panel closes on an offered trial that was never watched: the tile goes back to
    /// the greyed locked look.
    /// </summary>
    public void ResetTrySkin()
    {
        Active.SetActive(false);
        Gray.SetActive(true);
        Img_skin.material = skinPanel.greyMat;
        Btn_tryUse.gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws the tile as unlocked but not in use: level frame on, badge off, normal material. The
    /// panel uses it on earlier trial tiles and on the saved skin when a new trial starts.
    /// </summary>
    public void CurSkinChange()
    {

        int level = int.Parse(skinConfig[9]);
        var positiveTransforms = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
        //总共4个颜色
        Obj_using.SetActive(false);
        for (var i = 0; i < positiveTransforms.Length; i++)
        {
            positiveTransforms[i].SetActive(false);
            if (i == level - 1)
            {
                positiveTransforms[i].SetActive(true);
            }
        }
        Active.SetActive(false);
        Gray.SetActive(false);
        Img_skin.material = null;
    }




    void Update()
    {
    }
}
