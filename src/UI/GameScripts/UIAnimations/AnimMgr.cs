/*
 * Holds static DOTween helpers for UI transforms: one-shot pop, grow and hide effects, looping
 * scale and rotation pulses, and a rolling number display. Most helpers set a starting scale or
 * angle themselves. The looping ones kill earlier tweens on the transform first, so repeated calls
 * do not stack.
 */
using UnityEngine;
using DG.Tweening;
using SoulEngine.UI;

namespace BlackHole
{
    public class AnimMgr
    {
        /// <summary>
        /// Pops from scale one up to size and back, each half taking time / 2. For example, time
        /// 0.4 gives 0.2 s out with OutExpo and 0.2 s back linearly, and then the callback runs.
        /// </summary>
        public static void EnlargeAndShrink(Transform tr, float size, float time, System.Action callback = null)
        {
            tr.transform.localScale = Vector3.one;
            tr.DOScale(Vector3.one * size, time / 2).SetEase(Ease.OutExpo).OnComplete(() =>
              {
                  tr.DOScale(Vector3.one, time / 2).SetEase(Ease.Linear).OnComplete(() =>
                  {
                      if (callback != null)
                      {
                          callback();
                      }
                  });
              });
        }
        /// <summary>
        /// Grows from zero to enlargeSize in time / 2, then holds for overTime through a tween to
        /// the same scale. It then shrinks back to zero in time / 2 and calls back, for a total of
        /// time + overTime.
        /// </summary>
        public static void EnlargeAndCancleByOver(Transform tr, float enlargeSize, float time, float overTime = 1f, System.Action callback = null)
        {
            tr.transform.localScale = Vector3.zero;
            tr.DOScale(Vector3.one * enlargeSize, time / 2).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                tr.DOScale(Vector3.one * enlargeSize, overTime).OnComplete(() =>
                {
                    tr.DOScale(Vector3.zero, time / 2).SetEase(Ease.InExpo).OnComplete(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Grows from zero to enlargeSize over the whole time, then calls back.
        /// </summary>
        public static void Enlarge(Transform tr, float enlargeSize, float time, System.Action callback = null)
        {
            tr.transform.localScale = Vector3.zero;
            tr.DOScale(Vector3.one * enlargeSize, time).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }


        /// <summary>
        /// 时间大小变化
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="enlargeSize"></param>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public static void ScaleTimeLoops(Transform tr, float enlargeSize, float time, System.Action callback = null)
        {
            tr.DOKill();
            tr.transform.localScale = Vector3.one;
            // After a 3 s delay the pulse runs 6 yoyo loops, which is three out-and-back cycles
            // with each leg lasting time. On completion the transform's tweens are restarted,
            // including their delay.
            tr.DOScale(Vector3.one * enlargeSize, time).SetEase(Ease.Linear).SetLoops(6, LoopType.Yoyo).SetDelay(3).OnComplete(() =>
            {
                tr.DORestart(true);
            }).Play();
            tr.DOPlay();
        }

        /// <summary>
        /// 大小变化
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="enlargeSize"></param>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public static void ScaleLoops(Transform tr, float enlargeSize, float time, System.Action callback = null)
        {
            tr.transform.DOKill();
            tr.transform.localScale = Vector3.one;
            // With -1 the yoyo loops forever and ends only when the transform's tweens are killed,
            // as the next call here does.
            tr.transform.DOScale(Vector3.one * enlargeSize, time).SetEase(Ease.Linear).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
            tr.transform.DOPlay();
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="enlargeSize"></param>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public static void RotateLoops(Transform tr, float enlargeSize, float time, System.Action callback = null)
        {
            tr.transform.DOKill();
            tr.transform.localEulerAngles = Vector3.zero;
            // Uses the same timing as ScaleTimeLoops but rotates z from 0 to enlargeSize degrees;
            // RotateMode.Fast takes the shortest path to the target angle.
            tr.transform.DORotate(new Vector3(0, 0, enlargeSize), time,RotateMode.Fast).SetEase(Ease.Linear).SetDelay(3).SetLoops(6, LoopType.Yoyo).OnComplete(()=>
                {
                    tr.transform.transform.DORestart(true);
                }).Play();
            tr.transform.DOPlay();
        }

        /// <summary>
        /// Shows the object and runs three scale-to-one tweens lasting time / 2, overTime and time
        /// / 2. It then hides the object and calls back; if the scale is already one, these steps
        /// only wait.
        /// </summary>
        public static void ShowAndHideByOver(Transform tr, float time, float overTime, System.Action callback = null)
        {
            tr.gameObject.SetActive(true);
            tr.DOScale(Vector3.one, time / 2).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                tr.DOScale(Vector3.one, overTime).OnComplete(() =>
                {
                    tr.DOScale(Vector3.one, time / 2).SetEase(Ease.InExpo).OnComplete(() =>
                    {
                        tr.gameObject.SetActive(false);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Appends to the given sequence rather than playing alone, so it runs after earlier steps.
        /// The value is floored: for example, 10 to 15 over 1 s shows 10, 11 and so on, reaching 15
        /// only at the end.
        /// </summary>
        public static void ChangeRollNum(DG.Tweening.Sequence mScoreSequence, UnityEngine.UI.Text textComponent, float mOldScore, float newScore, float timer)
        {
            mScoreSequence.Append(DOTween.To((float value) =>
            {
                double score = System.Math.Floor(value);
                textComponent.text = score + string.Empty;
            }, mOldScore, newScore, timer).SetEase(Ease.Linear));
        }
    }
}
