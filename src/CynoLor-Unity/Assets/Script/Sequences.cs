/*
 * Builds a sequence on one target that moves up while rotating, then squashes, with a sideways
 * move spanning both steps.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;
    void Start()
    {
        var seq = DOTween.Sequence();
        seq.Append(target.DOMoveY(2, 1));
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        seq.Append(target.DOScaleY(0.2f, 1));
        // Duration() reads 2 here: 1 for the joined move and rotation, plus 1 for the scale.
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative());

        seq.SetLoops(4, LoopType.Yoyo);
    }
}
