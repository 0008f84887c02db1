/*
 * Moves a ship along its DOTween path, pausing and resuming it through StopAI and StartAI. When
 * BaseBuilding reports it eaten, ReStart marks it dead. Two seconds later DelayStart reactivates
 * it, clears IsEated, makes its body kinematic and restarts the path from the beginning.
 */
using DG.Tweening;
using UnityEngine;

public class ShipTrigger : MonoBehaviour
{
    private DOTweenPath path;
    private Vector3 orgPos;
    public bool isMoving;
    public bool isDead;
    private void Awake()
    {
        path = GetComponent<DOTweenPath>();
        orgPos = transform.localPosition;
        isMoving = false;
        isDead = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving && !isDead)
        {
            // Only the x and z tilt are zeroed, which keeps the heading around y.
            if (transform.localEulerAngles.x != 0 || transform.localEulerAngles.z != 0)
            {
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            }
        }
    }

    public void StartAI()
    {
        isMoving = true;
        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0));
        path.DOPlay();
    }
    public void StopAI()
    {
        isMoving = false;
        path.DOPause();
    }

    public void ReStart()
    {
        isDead = true;
        Invoke("DelayStart",2f);
    }

    void DelayStart()
    {
        isDead = false;
        isMoving = true;
        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0));
        gameObject.SetActive(true);
        GetComponent<BlackHole.BaseBuilding>().IsEated = false;
        GetComponent<Rigidbody>().isKinematic = true;
        path.DORestart();
    }
}
