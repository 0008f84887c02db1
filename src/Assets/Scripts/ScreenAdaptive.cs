using BlackHole;
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
public class ScreenAdaptive : MonoBehaviour {


    private void Start()
    {
        transform.GetRectTransform().sizeDelta = UiManager.FixedSize;
    }
    // Update is called once per frame
    void Update () {
		
	}
}
