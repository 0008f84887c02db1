/*
 * Rocks the local rotation back and forth between the from and to Euler angles, taking duration
 * seconds for each one-way pass. It does this by moving a 0–1 factor that bounces at both ends.
 */
using UnityEngine;

public class AnimRotation : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;

    float mFactor = 0f;
    float mAmountPerDelta = 1000f;

    float mDuration = 0f;

    /// <summary>
    /// How much to move per second.
    /// </summary>
    public float amountPerDelta
    {
        get
        {
            // Recomputed only when duration changes, and then always positive, so a change during
            // the return pass restarts the forward direction. A duration of zero or less gives
            // 1000 per second.
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f);
            }
            return mAmountPerDelta;
        }
    }

    void Start()
    {
        transform.localRotation = Quaternion.Euler(from);
    }

    void Update()
    {
        mFactor += amountPerDelta * Time.deltaTime;

        // Overshoot is reflected and the direction flips: a factor of 1.2 becomes 0.8, and -0.3
        // becomes 0.3.
        if (mFactor > 1f)
        {
            mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
            mAmountPerDelta = -mAmountPerDelta;
        }
        else if (mFactor < 0f)
        {
            mFactor = -mFactor;
            mFactor -= Mathf.Floor(mFactor);
            mAmountPerDelta = -mAmountPerDelta;
        }

        mFactor = Mathf.Clamp01(mFactor);

        transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, mFactor), Mathf.Lerp(from.y, to.y, mFactor), Mathf.Lerp(from.z, to.z, mFactor)));
    }
}
