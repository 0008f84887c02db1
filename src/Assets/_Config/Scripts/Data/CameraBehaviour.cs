/*
 * A camera that is a child of the local player. It makes buildings see-through between the camera
 * and the player by switching their shader, and shows screen-edge arrows toward other holes that
 * are off screen. A trigger collider added in Start fades anything touching the camera and
 * restores it on exit. Update also casts a ray toward the player each frame and restores buildings
 * no longer hit. Arrows are created per BasePlayer while _respawnArrow is set, and OnGameOver,
 * also called from OnDestroy, destroys them all.
 */
using System.Collections.Generic;
using BlackHole;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

public class CameraBehaviour : MonoBehaviour
{
    public Vector3 rayOffset = Vector3.zero;
    [Range(0, 100)]
    public float distancePercent = 80f;
    public GameObject arrowPrefab;
    public int arrowOffset; // 箭头与边缘的距离
    /// <summary>
    /// Tint applied to faded materials. Restoring switches the shader back but leaves this colour
    /// on the material.
    /// </summary>
    public Color32 color = new Color32(112, 124, 174, 61);

    private bool _respawnArrow = true;
    private Transform _transform;
    private Camera _camera;
    private Transform _player;
    /// <summary>
    /// Renderers hit this frame and those faded earlier. Comparing the two finds the buildings to
    /// make opaque again.
    /// </summary>
    private List<MeshRenderer> _currentRends, _lastRends;
    /// <summary>
    /// One arrow per other hole, kept until game over or destruction.
    /// </summary>
    private Dictionary<BasePlayer, GameObject> _dict = new Dictionary<BasePlayer, GameObject>();
    private RectTransform _canvasRT;

    void Start()
    {
        _transform = transform;
        _camera = GetComponent<Camera>();
        _player = _transform.parent;
        _currentRends = new List<MeshRenderer>();
        _lastRends = new List<MeshRenderer>();
        // Trigger volume so OnTriggerStay and OnTriggerExit fire for objects near the camera.
        gameObject.AddComponent<BoxCollider>().isTrigger = true;
        if (arrowPrefab == null)
        {
            arrowPrefab = Resources.Load<GameObject>("Prefabs/Arrow");
        }
        EventControl.AddListener<int>(this, "GameStart", OnGameStart);
        EventControl.AddListener(this, "GameOver", OnGameOver);
        _canvasRT = UiRoot.uiRoot.UiCanvas.Canvas.GetComponent<RectTransform>();
    }

    void OnDestroy()
    {
        // Destroys the arrows before the listeners are removed.
        OnGameOver();
        EventControl.RemvoeListener(this);
    }

    private void OnGameStart(int value)
    {
        _respawnArrow = true;
    }

    private void OnGameOver()
    {
        _respawnArrow = false;
        foreach (var pair in _dict)
        {
            Destroy(pair.Value);
        }
        _dict.Clear();
    }

    void OnTriggerStay(Collider c)
    {
        SetAlpha(c.transform, true);
    }

    void OnTriggerExit(Collider c)
    {
        SetAlpha(c.transform, false);
    }

    /// <summary>
    /// Swaps the shader on every material of every MeshRenderer under t. The colour is changed only
    /// when fading.
    /// </summary>
    private void SetAlpha(Transform t, bool alpha)
    {
        var rends = t.GetComponentsInChildren<MeshRenderer>();
        if (rends != null)
        {
            foreach (var rend in rends)
            {
                var mats = rend.materials;
                string shader = alpha ? "Mobile/Diffuse Alpha" : "Mobile/Diffuse";
                foreach (var mat in mats)
                {
                    mat.shader = Shader.Find(shader);
                    if (alpha)
                    {
                        mat.color = color;                        
                    }
                }
            }
        }
    }

    void Update()
    {
        // Aims at the parent's position shifted by rayOffset.
        Vector3 target = _player.position + rayOffset;
        Vector3 offset = target - _transform.position;
        float dw = Vector3.Distance(_transform.position, target);
        float protectDistance = dw / 100f * distancePercent;
        // origin lies distancePercent of the way to the target. At 50 units and 80% the ray is 40
        // long, so objects right at the player are not faded.
        Vector3 origin = _transform.position + (protectDistance / dw) * offset;
        float distance = Vector3.Distance(_transform.position, origin);

        // Only hits tagged "building" are faded and tracked. Their own MeshRenderer must exist to
        // be tracked.
        RaycastHit[] hits = Physics.RaycastAll(_transform.position, offset, distance);

        foreach (RaycastHit hit in hits)
        {
            string tag = hit.collider.gameObject.tag;
            if (tag == "building")
            {
                SetAlpha(hit.transform,true);
                var rend = hit.transform.GetComponent<MeshRenderer>();
                if (rend && !_currentRends.Contains(rend))
                {
                    _currentRends.Add(rend);
                }
            }
        }

        // Walks backwards so RemoveAt leaves earlier indices valid. Destroyed renderers are just
        // dropped.
        for (int i = _lastRends.Count - 1; i >= 0; i--)
        {
            var rend = _lastRends[i];
            if (!_currentRends.Contains(rend))
            {
                if (rend)
                {
                    SetAlpha(rend.transform,false);
                }
                _lastRends.RemoveAt(i);
            }
        }
        // Renderers still hit may now appear more than once in _lastRends.
        _lastRends.AddRange(_currentRends);
        _currentRends.Clear();

        var player = SceneMgr.Instance.Player;
        // Nothing to point at once the local player or the pool is gone.
        if (player == null || PlayerPool.GetPlayers().Count < 1)
        {
            // 回大厅时Destory Player.
            return;
        }

        foreach (var p in PlayerPool.GetPlayers())
        {
            if (!p.Equals(player))
            {
                // 保证arrowPrefab不会出现第一人称加载不出来
                if (!_dict.ContainsKey(p) && _respawnArrow)
                {
                    // Set as first sibling so the arrow draws behind other UI under the canvas. It
                    // takes the target's skin colour.
                    var ui = Instantiate(arrowPrefab, UiRoot.uiRoot.UiCanvas.transform);
                    ui.transform.SetAsFirstSibling();
                    ui.GetComponentInChildren<Image>().color = p.SkinColor;
                    _dict.Add(p, ui);
                }
                if (_dict != null && _dict.Count > 0)// 当loading后去SceneTwo时会出现活宝宝已经消失了后箭头还存在的BUG！
                {
                    // 判断挂掉了箭头则消失
                    if (p.IsDead)
                    {
                        // A dead hole's arrow is hidden but kept, so it shows again after the hole
                        // is revived.
                        _dict[p].SetActive(false);
                    }
                    else
                    {
                        SetOthersAt(player.transform.position, p.transform.position, _dict[p]);
                        // The arrow is shown only while the target is outside the view.
                        bool isInViewport = IsInViewport(p.transform.position);
                        _dict[p].SetActive(!isInViewport);
                    }
                }
                
            }
        }
    }

    private void SetOthersAt(Vector3 playerPos, Vector3 otherPos, GameObject ui)
    {
        // The x/z ground offset becomes UI x/y, so world z maps to screen up.
        Vector3 diff = new Vector3(otherPos.x, 0, otherPos.z) - new Vector3(playerPos.x, 0, playerPos.z);
        diff = new Vector3(diff.x, diff.z, 0); // UI坐标系需要置换y轴

        // Vector3.Angle is unsigned. The z sign of the cross product with up makes it positive for
        // counter-clockwise rotation.
        float angle = Vector3.Angle(Vector3.up, diff);
        Vector3 c = Vector3.Cross(Vector3.up, diff);
        angle *= Mathf.Sign(Vector3.Dot(c, Vector3.forward));
        ui.transform.eulerAngles = new Vector3(0, 0, angle);

        float halfWidth = _canvasRT.sizeDelta.x * 0.5f;
        float halfHeight = _canvasRT.sizeDelta.y * 0.5f;
        // Moves the arrow out to the larger half-size plus arrowOffset, then clamps each axis to
        // the canvas rectangle. On a 1080x1920 canvas with offset 0 the length is 960 and x is
        // clamped to ±540.
        diff = diff.normalized * (halfWidth > halfHeight ? (halfWidth + arrowOffset) : (halfHeight + arrowOffset));
        if (diff.x > halfWidth) diff.x = halfWidth;
        if (diff.x < -halfWidth) diff.x = -halfWidth;
        if (diff.y > halfHeight) diff.y = halfHeight;
        if (diff.y < -halfHeight) diff.y = -halfHeight;
        ui.GetComponent<RectTransform>().anchoredPosition3D = diff;
    }

    private bool IsInViewport(Vector3 worldPos)
    {
        // Viewport x and y from 0 to 1 cover the visible area.
        Vector3 pos = _camera.WorldToViewportPoint(worldPos);
        Vector3 selfToOtherDir = (worldPos - _transform.position).normalized;
        float dot = Vector3.Dot(_transform.forward, selfToOtherDir);
        // The dot test rejects points behind the camera even when their viewport x and y fall
        // within 0 to 1.
        if (dot > 0 && pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1)
        {
            return true;
        }
        return false;
    }
}
