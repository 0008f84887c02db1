/*
 * Shows the game's maps as a wheel of 3D mini scenes that turns with a vertical ScrollRect and
 * snaps to the map nearest a center marker. Awake builds one child per scene, each tilted 10
 * degrees further about x. Start wires clicks and the scroll listener, then Reset snaps to the
 * saved map. While the scroll moves or a snap tween runs, Update ties the wheel's angle to the
 * scroll position, and Turn picks the centered map, its colors and each model's depth. LateUpdate
 * detects when scrolling has settled and calls MoveToCenter, with _onChange, _finish and _endDrag
 * coordinating these steps.
 */
using System;
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.UI;
using DG.Tweening;
using BlackHole;

public class MiniScenesController : MonoBehaviour
{
    public ScrollRect Scroll;
    public Transform trMiniScenes;
    public Vector3 MiniScenesLocalPosition;
    public Transform TrCenterPosition;
    public Transform NearestScene;
    public Camera SCamera;
    public float offset;
    /// <summary>
    /// Scroll position recorded by the value listener, updated only while no snap tween runs;
    /// LateUpdate compares it with curFram to tell when scrolling has settled.
    /// </summary>
    private float _curProgress;
    private bool _onChange;
    public RawImage RawImg_bg1;
    public RawImage RawImg_bg2;
    public Image Img_BlockImg1;
    public Image Img_BlockImg2;
    private Tweener _tweener1;
    private Tweener _tweener2;
    private float curFram;
    public float Min = 44;
    public float Max = 90;
    public float fixSize = 1;
    public float OffsetAngle = 50;
    public int SceneCount = 6;
    /// <summary>
    /// False between a drag on the scroll view and the pointer release; while false, Update kills
    /// the snap tweens every frame.
    /// </summary>
    bool _endDrag = true;
    /// <summary>
    /// False from the start of a MoveToCenter snap until its rotation tween completes; scroll
    /// progress is not recorded and map clicks are ignored meanwhile.
    /// </summary>
    public bool _finish = true;

    void Awake()
    {
        offset = 0.4602661f;//根据场景设置
        // Angle of the last scene, so a scroll position of 0 turns the wheel by it: 6 scenes give
        // (6 - 1) * 10 = 50 degrees.
        OffsetAngle = (SceneCount - 1) * 10;
        RawImg_bg1 = transform.GetRawImageByName("RawImg_bg1");
        RawImg_bg2 = transform.GetRawImageByName("RawImg_bg2");
        Img_BlockImg1 = transform.GetImageByName("Img_BlockImg1");
        Img_BlockImg2 = transform.GetImageByName("Img_BlockImg2");
        SCamera = transform.GetChildByName("UiCamera").GetComponent<Camera>();
        trMiniScenes = transform.GetChildByName("MiniScenes");
        // Kept so Active can shift the wheel sideways and back while keeping its depth.
        MiniScenesLocalPosition = trMiniScenes.localPosition;
        TrCenterPosition = transform.GetChildByName("Tr_CenterPosition");
        Scroll = transform.GetScrollRectByName("ScrollView");
        this._curProgress = Scroll.verticalNormalizedPosition;
        Scroll.gameObject.OnDrag((o) =>
        {
            _endDrag = false;
        });
        Scroll.gameObject.OnUp((o) =>
        {
            _endDrag = true;
        });
        InitMiniScenes();
    }
    void InitMiniScenes()
    {
        for (int i = 0; i < SceneCount; i++)
        {

            GameObject go = trMiniScenes.gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/MiniScenes/" + i));
            // Scene i sits at 10 * i degrees about x; Start reapplies this scaled by fixSize.
            go.transform.eulerAngles = new Vector3(10, 0, 0) * i;
        }
    }

    void Start()
    {
        // Screens taller than the 1280 reference widen the camera and the wheel's angles by the
        // same factor, e.g. a height of 1920 gives fixSize 1.5.
        if (UiManager.FixedSize.y > 1280)
        {
            fixSize = UiManager.FixedSize.y / 1280;
        }
        SCamera.fieldOfView *= fixSize;
        Scroll.onValueChanged.AddListener((Vector2 vect) =>
        {
            _onChange = true;
            if (_finish)
            {
                this._curProgress = Scroll.verticalNormalizedPosition;
            }
        });
        trMiniScenes.localEulerAngles = new Vector3(-1.5f, 0, 0); //修正初始显示
        for (int i = 0; i < trMiniScenes.childCount; i++)
        {
            trMiniScenes.GetChild(i).localEulerAngles = new Vector3(10, 0, 0) * fixSize * i;
            var trModel = trMiniScenes.GetChild(i);
            trModel.GetChildByName("Btn_Item").OnClick((o) =>
            {
                // Clicks are ignored until scrolling has settled and no snap is running; a visible
                // lock object sends MapUnlock instead of MapClick, both carrying the child's name.
                if (!_onChange && _finish)
                {
                    Log.Warning("OnClick: " + trModel.name);
                    if (trModel.GetChildByName("Obj_lock").gameObject.activeInHierarchy == true)
                    {
                        EventControl.Dispatch<string>(this, "MapUnlock", trModel.name);
                    }
                    else
                    {
                        EventControl.Dispatch<string>(this, "MapClick", trModel.name); //关卡选择
                    }

                }
            });
        }
        Reset();
    }

    void Update()
    {

        if (_onChange || !_finish) //正在转动
        {
            Turn();
            // Angle follows the scroll: position 1 gives -1.5 degrees and 0 gives -(OffsetAngle *
            // fixSize) - 1.5, e.g. -51.5 with six scenes and fixSize 1, the same angles
            // MoveToCenter targets for the first and last scene.
            trMiniScenes.localEulerAngles = new Vector3(-1 * OffsetAngle, 0, 0) * (1 - Scroll.verticalNormalizedPosition) * fixSize + new Vector3(-1.5f, 0, 0);
        }
        // A new drag takes over from any snap in progress.
        if (!_endDrag) //中止转动
        {
            _tweener1.Kill();
            _tweener2.Kill();
            _finish = true;
        }
    }
    void InitMapInfo(Transform trMap)
    {
        int id = int.Parse(trMap.name);
        // Maps missing from this list get their lock object hidden; nothing here shows it again.
        if (HoleDataMgr.UserData.GetLockMapList().Contains(id) == false)
        {
            trMap.GetChildByName("Obj_lock").gameObject.SetActive(false);
            Log.Info("lock map: " + trMap.name);
        }
        trMap.GetTextByName("Lab_name").text = MultiLanguageMgr.GetText(11001 + id);
        //判断是否是解锁地图
        if (trMap.GetChildByName("Obj_lock").gameObject.activeInHierarchy)
        {
            //未解锁
            trMap.GetTextByName("Lab_condition").text = MultiLanguageMgr.GetText(11101 + id);
        }
        else
        {
            trMap.GetTextByName("Lab_condition").text = MultiLanguageMgr.GetText(11000) + ":" + HoleDataMgr.UserData.GetMaxScore(id);
            trMap.GetChildByName("Image").gameObject.SetActive(false);
        }
    }
    void LateUpdate()
    {

        // Scrolling counts as settled once progress moved at most 0.005 since the last frame; the
        // snap then starts from NearestScene as Turn last set it.
        if (Math.Abs(curFram - _curProgress) <= 0.005f && _onChange && _finish)
        {
            _onChange = false;
            MoveToCenter();
        }
        curFram = _curProgress;
    }
    void Turn()
    {
        // A child becomes nearest only if its distance is below 100 and below every earlier
        // child's.
        float f_tmp = 100;

        for (int i = 0; i < trMiniScenes.childCount; i++)
        {

            var model = trMiniScenes.GetChild(i).Find("Model");
            // Only vertical distance from the center marker counts, in world units.
            float f_offset = Mathf.Abs(model.transform.position.y - TrCenterPosition.position.y);

            model.GetChildByName("Lab_name").gameObject.SetActive(f_offset < offset / 2f-0.015);
            // Within a third of offset the scene becomes the current map and sets background and
            // fog colors from columns 9 and 10 of its scene config.
            if (f_offset < offset / 3)
            {
                HoleDataMgr.UserData.CurMapId = int.Parse(trMiniScenes.GetChild(i).name);
                RawImg_bg1.color = KengineExtension.ConvertToColor(ConfigMgr.ScenesConfig[trMiniScenes.GetChild(i).name][9]);
                RawImg_bg2.color = KengineExtension.ConvertToColor(ConfigMgr.ScenesConfig[trMiniScenes.GetChild(i).name][10]);

                RenderSettings.fogColor = KengineExtension.ConvertToColor(ConfigMgr.ScenesConfig[(HoleDataMgr.UserData.CurMapId).ToString()][9]);
            }
            if (f_offset > offset)
            {
                model.localPosition = new Vector3(0, 0, Max);
            }
            else
            {
                // Depth moves linearly from Max at distance offset to Min at the center, e.g. Min
                // 44, Max 90 and half of offset away give 90 - 46 / 2 = 67.
                model.localPosition = new Vector3(0, 0, Max - (Max - Min) / offset * (offset - f_offset));
            }

            if (f_tmp > f_offset)
            {
                f_tmp = f_offset;
                NearestScene = trMiniScenes.GetChild(i);
            }
        }
    }
    public void Reset()
    {
        // Centers on the saved map by looking up the child whose name is its id.
        NearestScene = trMiniScenes.Find(HoleDataMgr.UserData.CurMapId.ToString());
        MoveToCenter();
    }
    void MoveToCenter()
    {
        // A running snap is left alone unless a drag is in progress.
        if (!_finish && _endDrag)//动画未结束
        {
            return;
        }
        _finish = false;
        _tweener1.Kill();
        _tweener2.Kill();
        if (NearestScene != null)
        {
            int id = int.Parse(NearestScene.name);
            // Scroll position that puts scene id at the center: with 6 children, id 2 gives 1 / 5
            // * 3 = 0.6, and the rotation target is -10 * 2 * fixSize - 1.5.
            float pos = 1f / (trMiniScenes.childCount - 1) * (trMiniScenes.childCount - id - 1);//唯一场景
            Vector3 v3 = new Vector3(-10, 0, 0) * id * fixSize + new Vector3(-1.5f, 0, 0);
            this._tweener2 = DOTween.To(() => Scroll.verticalNormalizedPosition, x => Scroll.verticalNormalizedPosition = x, pos, 0.2f);
            // Both tweens last 0.2 seconds; only the rotation tween's completion ends the snap.
            this._tweener1 = trMiniScenes.DOLocalRotate(v3, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _finish = true;
            });
        }
    }
    public void UpdateMapUnlock()
    {
        for (int i = 0; i < trMiniScenes.childCount; i++)
        {
            InitMapInfo(trMiniScenes.GetChild(i));
        }
    }
    public void Show()
    {
        // Turns on the first child, sets fog from the saved map's config and refreshes every map's
        // lock and score labels.
        transform.GetChild(0).gameObject.SetActive(true);
        RenderSettings.fogColor = KengineExtension.ConvertToColor(ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][9]);
        UpdateMapUnlock();
    }
    public void Hide()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }
    public void Active(bool state)
    {
        if (state == true)
        {
            // Inactive state shifts the wheel 100 units along x while keeping its depth; the
            // scroll view and fog follow the same state.
            trMiniScenes.transform.localPosition = new Vector3(0, 0, MiniScenesLocalPosition.z);
        }
        else
        {
            trMiniScenes.transform.localPosition = new Vector3(100, 0, MiniScenesLocalPosition.z);
        }
        Scroll.gameObject.SetActive(state);
        RenderSettings.fog = state;
    }
}
