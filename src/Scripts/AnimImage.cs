/*
 * Plays a sprite list on the attached Image as a looping flipbook at FPS frames per second. It
 * advances at most one frame per Update and does nothing with fewer than two sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class AnimImage : MonoBehaviour
{
    public int FPS = 30;
    public List<Sprite> Sprites = new List<Sprite>();

    Image image;

    float mDelta = 0f;
    int mIndex = 0;

    float rate;

    void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        if (Sprites.Count > 1 && Application.isPlaying)
        {
            mDelta += Time.deltaTime;
            rate = 1f / FPS;
            // At FPS 30 the step is about 0.033 s, and leftover time carries into the next frame.
            if (rate < mDelta)
            {
                mDelta = mDelta - rate;
                if (++mIndex >= Sprites.Count) mIndex = 0;
                image.sprite = Sprites[mIndex];
            }
        }
    }
}
