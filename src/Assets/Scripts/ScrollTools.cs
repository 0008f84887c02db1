/*
 * Snaps a horizontal ScrollRect to six evenly spaced map pages and maps page indices to map ids.
 * While the user is not dragging and the scroll has slowed, Update eases toward the nearest page
 * and dispatches MapScroll once per drag when it arrives; OnEnable and the arrow methods place it
 * on a page directly.
 */
using SoulEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollTools : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    ScrollRect scrollRect = null;
    bool isDrag;
    float targetPosition;
    float[] array = new float[] { 0, 0.2f, 0.4f, 0.6f, 0.8f, 1.0f };
    public int cur_index = 0;
    int cur_MapId;
    /// <summary>
    /// Page order differs from map id order: pages 0 and 5 hold maps 0 and 5, page 4 holds map 1,
    /// and pages 1 to 3 hold maps 2 to 4; OnEnable applies the inverse.
    /// </summary>
    public int Cur_MapId
    {
        get
        {
            if(cur_index == 0 || cur_index == 5)
            {
                return cur_index;
            }
            if (cur_index == 4)
            {
                return 1;
            }

            return cur_index+1;
        }
    }
    public float moveSpeed = 9;
    bool stopScroll = true;
    // Use this for initialization
    void Awake()
    {
        scrollRect = gameObject.GetComponent<ScrollRect>();
    }
	void OnEnable () {
        if(BlackHole.HoleDataMgr.UserData.CurMapId == 0 || BlackHole.HoleDataMgr.UserData.CurMapId == 5)
        {
            cur_index = BlackHole.HoleDataMgr.UserData.CurMapId;
        }else if(BlackHole.HoleDataMgr.UserData.CurMapId == 1)
        {
            cur_index =  4;
        }else
        {
            cur_index = BlackHole.HoleDataMgr.UserData.CurMapId - 1;
        }
		scrollRect.horizontalNormalizedPosition = array[cur_index];
        SoulEngine.EventControl.Dispatch(this, "MapScroll");
    }
	
	void Update () {

		if (!isDrag)
		{
            // Snapping waits until speed falls below 120, then eases by Time.deltaTime * moveSpeed
            // each frame, about 0.15 of the gap at 60 frames per second.
            if (scrollRect.velocity.magnitude < 120)
            {
                cur_index = CheckIndex();
                targetPosition = array[cur_index];
                scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetPosition, Time.deltaTime * moveSpeed);
                // stopScroll is cleared only by OnBeginDrag, so MapScroll fires once after each
                // drag and not after TurnLeft or TurnRight.
                if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - targetPosition) < 0.05f && !stopScroll)
                {
                    stopScroll = true;
                    SoulEngine.EventControl.Dispatch(this, "MapScroll");
                    Log.Info("scrollRect.velocity.magnitude == " + scrollRect.velocity.magnitude);
                }
            }
		}
	}
    int CheckIndex()
    {
		float temposition = scrollRect.horizontalNormalizedPosition;
		int index = 0;
		float tempDistance = Mathf.Abs(array[index] - temposition);
		for (int i = 0; i < array.Length; i++)
		{
			float distance = Mathf.Abs(array[i] - temposition);
			// Strict comparison keeps the lower index on a tie; a position of 0.33 is nearest 0.4
			// and gives index 2.
			if (distance < tempDistance)
			{
				index = i;
				tempDistance = distance;
			}
		}
		return index;
    }

	public void OnBeginDrag(PointerEventData eventData)
	{
		isDrag = true;
        stopScroll = false;
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		isDrag = false;

    }
	public void OnDrag(PointerEventData eventData)
	{
		isDrag = true;
	}
    public void TurnLeft()
    {
        if(cur_index == 0)
        {
            return;
        }
        cur_index--;
        scrollRect.horizontalNormalizedPosition = array[cur_index];
    }
    public void TurnRight()
    {
        if (cur_index == 5)
        {
            return;
        }
        cur_index++;
        scrollRect.horizontalNormalizedPosition = array[cur_index];
    }
}
