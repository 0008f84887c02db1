/*
 * Prepares a map's buildings and spawn slots. Awake registers this object with SceneMgr, destroys
 * building instances it created earlier, and collects the spawn slots. It then fits collider
 * objects whose names start with a category digit with BaseBuilding and a kinematic Rigidbody, and
 * passes the hierarchy to BuildingPool. SceneMgr draws player spawn positions from here and calls
 * OffShadowCast. The ContextMenu methods can be run from the inspector to tag child objects or add
 * and remove their components in the editor.
 */
using System.Collections.Generic;
using BlackHole;
using UnityEngine;
using UnityEngine.Rendering;
using SoulEngine;

public class SceneTools : MonoBehaviour
{
    public  Transform           TrRes1;
    public  Transform           TrRes2;
    public  Transform           Building;
    public  Transform           SphereBoundary;
    public  Transform           CreatePlayerPosition;
    public  string              TagName = "building";
    public  List<Transform>     BuildingAreaList = new List<Transform>();
    /// <summary>
    /// Filled by LoadBuildings and consumed one slot per GetCreatePosition call; nothing else
    /// refills it.
    /// </summary>
    private List<Transform>     _createPositions = new List<Transform>();
    /// <summary>
    /// Filled by SetBuildingAttribute and read by OffShadowCast; it is appended to and never
    /// cleared, so a repeated call lists an item again.
    /// </summary>
    private List<Transform>     _buildBuffer     = new List<Transform>();
    private BaseBuilding        tmpBuilding;

    private void Awake()
    {
        // SceneMgr also looks this object up in its own Awake, so assigning it here covers either
        // Awake order.
        UnitySingleton<SceneMgr>.Instance.SceneTools = this;
        // Clear, load, then set attributes, so the attribute pass sees the final hierarchy.
        ClearBuildings();
        LoadBuildings();
        SetBuildingAttribute();

        // Collects every active transform under this object, including the root itself.
        Transform[] buildings = gameObject.GetComponentsInChildren<Transform>();
        BuildingPool.InitPool(buildings);
    }

    private void Start()
    {
        Log.Info("SceneTools: " + BuildingPool.Sum);
    }

    /// <summary>
    /// 加载建筑
    /// </summary>
    [ContextMenu("Load Buildings")]
    public void LoadBuildings()
    {
        _createPositions.Clear();
        BuildingAreaList.Clear();

        CreatePlayerPosition = transform.GetChildByName("CreatePlayerPosition");
        // Each child of CreatePlayerPosition becomes one spawn slot.
        for (int i = 0; i < CreatePlayerPosition.childCount; i++)
        {
            _createPositions.Add(CreatePlayerPosition.GetChild(i));
        }

        Building = transform.Find("building");
        SphereBoundary = transform.Find("SphereBoundary");
        if (Building==null)
        {
            return;
        }
    }
    
    public Transform GetCreatePosition(Vector3 position)
    {
        // Moving the parent carries all its child slots along, so spawns land around the chosen
        // generate node.
        CreatePlayerPosition.position = position;
        // The chosen slot is removed, so no two calls return the same slot. Its position is then
        // shifted by up to 1 unit on X and Z.
        int curIndex = Random.Range(0, _createPositions.Count);
        Transform curPosition = _createPositions[curIndex];
        _createPositions.Remove(curPosition);
        curPosition.position += new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        return curPosition;
    }
    
    /// <summary>
    /// 清空建筑
    /// </summary>
    [ContextMenu("Clear Buildings")]
    public void ClearBuildings()
    {
        // DestroyImmediate is used so that this also works in edit mode from the context menu.
        foreach (Transform item in BuildingAreaList)
        {
            DestroyImmediate(item.gameObject);
        }

        BuildingAreaList.Clear();
    }

    /// <summary>
    /// 清楚所有建筑刚体组件
    /// </summary>
    [ContextMenu("Clear All Rigidbody")]
    public void ClearAllRigidbody()
    {
        Transform[] buildings = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform item in buildings)
        {
            // Only collider objects lose their Rigidbody and BaseBuilding; the BoxCollider itself
            // is kept.
            if (item.GetComponent<BoxCollider>()!=null)
            {
                Rigidbody body = item.GetComponent<Rigidbody>();
                if (body!=null)
                {
                    DestroyImmediate(body);
                }

                BaseBuilding building = item.GetComponent<BaseBuilding>();
                if (building!=null)
                {
                    DestroyImmediate(building);
                }
            }
        }
    }
    
    /// <summary>
    /// 设置建筑属性
    /// 设置tag
    /// 设置图层
    /// 挂载刚体脚本
    /// </summary>
    [ContextMenu("Set Building Attribute")]
    public void SetBuildingAttribute()
    {
        Transform[] buildings = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform item in buildings)
        {
            // The first character of the name is the building category, so every child must have a
            // non-empty name.
            string name = item.name.Substring(0, 1);
            if (item.GetComponent<BoxCollider>() == null) continue;
            
            // Categories 1–6 and 8 are set up, and only when a BoxCollider is present.
            if (name =="1" || name == "2" || name == "3" || name == "4" || name == "5" || name == "6" || name == "8")
            {
                if (item.GetComponent<BaseBuilding>() == null)
                {
                    item.gameObject.AddComponent<BaseBuilding>();
                }

                _buildBuffer.Add(item);
                
                Rigidbody body = item.GetComponent<Rigidbody>();
                if (body == null)
                {
                    body = item.gameObject.AddComponent<Rigidbody>();
                }

                // Layer 8 equals LayerMgr.Building.
                item.gameObject.layer = 8;
                item.tag = "building";
                int index = int.Parse(name);
                // Mass comes from the BaseBuilding component. The body starts kinematic, so
                // physics does not move it.
                body.mass = item.GetComponent<BaseBuilding>().Mass;
                body.isKinematic = true;
                body.drag = 1;
            }
        }
    }
    
    public void OffShadowCast(int level = -1)
    {
        foreach (var perTr in _buildBuffer)
        {
            if (perTr == null)
            {
                continue;
            }
            tmpBuilding = perTr.GetComponent<BaseBuilding>();
            if (tmpBuilding != null)
            {
                // With level 0 or below, shadow casting is switched off on all buffered buildings.
                // Levels 10–14 affect buildings with High at most 6. Levels 15 and up affect those
                // with High at most 10, and levels 1–9 affect none. For example, level 12 with
                // High 8 keeps its shadow, while level 15 with High 8 loses it. Nothing here turns
                // shadows back on.
                if (tmpBuilding.High <= 6 && level >= 10 || (tmpBuilding.High <= 10 && level >= 15 || level <= 0))
                {
                    if (perTr.gameObject.GetComponent<MeshRenderer>() != null)
                    {
                        perTr.gameObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 加载建筑
    /// </summary>
    /// <param name="list">建筑挂载点</param>
    /// <param name="areaList">建筑池</param>
    private void LoadBuilding(List<Transform> list, List<string> areaList)
    {
        // Each mount point receives a random name drawn from areaList, and the name is removed so
        // none repeats. The caller's list is consumed and must be at least as long as list. The
        // mount point is renamed, and each prefab found is tracked in BuildingAreaList so that
        // ClearBuildings can destroy it.
        for (int i = 0; i < list.Count; i++)
        {
            int    index = Random.Range(0, areaList.Count);
            string name  = areaList[index];
            areaList.Remove(name);

            Transform trArea = list[i];
            trArea.name = name;
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Buildings/" + name.Trim());
            if (prefab != null)
            {
                GameObject ins = trArea.gameObject.CreateLocalChild(prefab);
                BuildingAreaList.Add(ins.transform);
            }
            else
            {
                Log.Error("prefab is null... Prefabs/Buildings/"+name);
            }
        }
    }

    [ContextMenu("Set Tag Name")]
    public void SetTagName()
    {
        Transform[] trs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform item in trs)
        {
            string name = item.name.Substring(0, 1);
            // Tags categories 1–6 regardless of collider; category 8 is not tagged here.
            if (name=="1" || name=="2" || name == "3" || name == "4" || name == "5" || name == "6")
            {
                item.gameObject.tag = TagName;
            }
        }
    }
    
    [ContextMenu("Add Rigidbody And BaseBuilding Script To Building")]
    public void AddRigidbodyToBuilding()
    {
        Transform[] trs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform item in trs)
        {
            string name = item.name.Substring(0, 1);
            // Covers categories 1–6 only, and sets no layer, mass, kinematic flag or buffer entry,
            // unlike SetBuildingAttribute.
            if (name == "1" || name == "2" || name == "3" || name == "4" || name == "5" || name == "6")
            {
                if (item.GetComponent<BoxCollider>()!=null)
                {
                    item.gameObject.tag = TagName;
                
                    Rigidbody rig = item.GetComponent<Rigidbody>();
                    if (rig == null)
                    {
                        item.gameObject.AddComponent<Rigidbody>();
                    }

                    BaseBuilding building = item.gameObject.GetComponent<BaseBuilding>();
                    if (building == null)
                    {
                        item.gameObject.AddComponent<BaseBuilding>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 清楚建筑刚体组件
    /// </summary>
    [ContextMenu("Clear Rigidbody By Tag Name")]
    public void ClearRigidbodyByTagName()
    {
        Transform[] trs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform item in trs)
        {
            // Removes the Rigidbody from objects carrying TagName but leaves their BaseBuilding
            // components.
            if (item.gameObject.tag==TagName)
            {
                Rigidbody rig = item.GetComponent<Rigidbody>();
                if (rig!=null)
                {
                    DestroyImmediate(rig);
                }
            }
        }
    }
}
