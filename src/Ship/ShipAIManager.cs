/*
 * Keeps one scene-wide ship manager that gathers its child ShipTrigger components on Awake and
 * restarts those whose object name matches a requested name.
 */
using UnityEngine;
using SoulEngine;

public class ShipAIManager : UnitySingleton<ShipAIManager>
{
    private ShipTrigger[] pathManagers;
    protected override void Awake()
    {
        // Fetched once, so triggers added later are not seen.
        pathManagers = GetComponentsInChildren<ShipTrigger>();
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ReStart(string name)
    {
        Debug.LogError("ReStart ==== "+ name);
        if (pathManagers.Length > 0)
        {
            for (int i = 0; i < pathManagers.Length; i++)
            {
                // Every match restarts; no match does nothing.
                if (pathManagers[i].name == name)
                {
                    pathManagers[i].ReStart();
                }
            }
        }
    }

}
