/*
 * Drives a dinosaur along its DOTween path with move and stand animations. DinosaurAIManager
 * pauses and resumes it. BaseBuilding revives it four seconds after it is eaten. While it is
 * moving and alive, Update clears any x or z tilt so that only its heading remains.
 */
using DG.Tweening;
using UnityEngine;

public class DinosaurTrigger : MonoBehaviour
{
    private DOTweenPath path;
    private Vector3 orgPos;
    public bool isMoving;
    public bool isDead;
    private Animator anim;
    
    private void Awake()
    {
        path = GetComponent<DOTweenPath>();
        orgPos = transform.localPosition;
        anim = GetComponent<Animator>();
        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }

        isMoving = false;
        isDead = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        isMoving = true;
        anim.CrossFade("move",0.2f);
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving && !isDead)
        {
            if (transform.localEulerAngles.x != 0 || transform.localEulerAngles.z != 0)
            {
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            }
        }
    }

    public void StartAI()
    {
        isMoving = true;
        anim.CrossFade("move",0.2f);
        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0));
        path.DOPlay();
        
    }
    public void StopAI()
    {
        // The isMoving guard stops repeated StopAI calls from the manager's half-second check from
        // replaying the stand crossfade.
        if (isMoving)
        {
            isMoving = false;
            anim.CrossFade("stand",0.2f);
            path.DOPause();
        }
    }

    public void ReStart()
    {
        // isDead keeps the manager from restarting the dinosaur during the four-second wait.
        // DelayStart then reactivates the object, clears IsEated, makes the body kinematic again
        // and restarts the path from its start.
        isDead = true;
        Invoke("DelayStart",4f);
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
