/*
 * Loading screen whose progress bar fills at a set rate per frame, then runs a completion callback
 * once and hides. Set chooses background, title and a random tip for the map and mode and calls
 * Show. Update advances the bar and swaps the status text by mode and progress.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;
using BlackHole;
using System;

public class UiLoadingPanel : UiPanel
{
    public Slider Slider_Progress;
    public Text Lab_desc;
    public Text Lab_pipei;
    public Text LabTitle;
    public RawImage RawImg_bg;
    public int GameMode;
    bool isMatch;
    private float changeInterval = 0.5f;
    private int currentIndex = 2;
    private string currentText = "正在匹配玩家...";
    private float index = 0.5f;
    private float speed = 0.02f;

    private float timer = 0;
    private float totalCount = 2;
    private System.Action finishLoad;

    protected override void Awake()
    {
        base.Awake();
        RawImg_bg = (RawImage)UIComponents["RawImg_bg"];
        Slider_Progress = (Slider)UIComponents["Slider_Progress"];
        Lab_desc = (Text)UIComponents["Lab_desc"];
        Lab_pipei = (Text)UIComponents["Lab_pipei"];
        LabTitle = (Text)UIComponents["Lab_Title"];
        currentText = MultiLanguageMgr.GetText(30000);
    }

    protected override void Update()
    {
        if (Slider_Progress.value < 1)
        {
            index += speed;
            // Bar value is index / totalCount: index starts at 0.5 and grows by speed each frame,
            // so Set with time 2 gives speed 0.02, starts near 0.25 and fills after 75 frames,
            // however long those frames take.
            Slider_Progress.value = index / totalCount;
            if (GameMode == 3)
            {
                Lab_pipei.text = MultiLanguageMgr.GetText(30003);
            }
            else
            {
                // Mode 3 always shows text 30003; other modes show 30000 up to half and 30003
                // after.
                if (Slider_Progress.value <= 0.5f)
                {
                    Lab_pipei.text = MultiLanguageMgr.GetText(30000);
                }
                else
                {
                    Lab_pipei.text = MultiLanguageMgr.GetText(30003);
                }
            }
        }
        else
        {
            isMatch = false;
            if (finishLoad != null)
            {
                finishLoad.Invoke();
                // Cleared after the call so the callback runs only once.
                finishLoad = null;
            }
            Hide();
        }
    }

    public override void Show()
    {
        base.Show();
        Slider_Progress.value = 0.05f;
        Lab_pipei.text = currentText;
        isMatch = true;
        // After a game over the match and title labels are hidden.
        if (CommonData.GameOver)
        {
            Lab_pipei.gameObject.SetActive(false);
            LabTitle.gameObject.SetActive(false);
        }
        else
        {
            Lab_pipei.gameObject.SetActive(true);
            LabTitle.gameObject.SetActive(true);
        }
    }

    public void Set(int mapId, int mode, float time, System.Action act)
    {
        GameMode = mode;
        finishLoad = act;
        speed = time / 100;
        timer = 0;
        index = 0.5f;
        RawImg_bg.texture = Resources.Load<Texture>("Textures/LoadingBg/bg-" + mapId);
        if (GameMode == 3)
        {
            LabTitle.text = MultiLanguageMgr.GetText(30004);
            var tempText = MultiLanguageMgr.GetText(31001);
            // Tips are stored as one '|'-separated text; Random.Range with an int upper bound can
            // pick any entry.
            string[] textList = tempText.Split('|');
            Lab_desc.text = textList[UnityEngine.Random.Range(0, textList.Length)];
        }
        else
        {
            LabTitle.text = MultiLanguageMgr.GetText(30000 + GameMode);
            var tempText = MultiLanguageMgr.GetText(31000 + GameMode);
            string[] textList = tempText.Split('|');
            Lab_desc.text = textList[UnityEngine.Random.Range(0, textList.Length)];
        }
        Show();

    }
}
