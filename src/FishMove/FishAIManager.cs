using SoulEngine;
using UnityEngine;

public class FishAIManager : UnitySingleton<FishAIManager>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
