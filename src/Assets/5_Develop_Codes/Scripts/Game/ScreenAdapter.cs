/*
 * Keeps one persistent instance that asks the SDK in Awake whether the screen has a notch and, if
 * it does, lets UI code push top-anchored transforms down by a fixed 50 units.
 */
using UnityEngine;

public class ScreenAdapter : MonoBehaviour
{
    public static ScreenAdapter Instance = null;

    public bool needAdapter = false;
    int topHeight = 0;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        if (SDKManager.Instance.hasNotchInScreen())
        {
            needAdapter = true;
            topHeight = 50;
        }
    }

    public bool NeedAdapter { get { return needAdapter; } }

    public int TopHeight { get { return topHeight; } }

    public void ChangeTopAchor(Transform go, int otherH = 0)
    {
        if (!needAdapter)
            return;
        // Each call subtracts the offset again, so two calls on one transform move it down by 100.
        go.localPosition = new Vector3(go.localPosition.x, go.localPosition.y - topHeight, go.localPosition.z);
    }

}
