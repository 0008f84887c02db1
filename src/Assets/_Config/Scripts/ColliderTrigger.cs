/*
 * A trigger on a hole that starts a building falling into it. Enter and stay events run the same
 * check, so a building that was too large or too far off when it entered is still caught later,
 * once the hole grows or moves over it. The building's onEat callback and the hole's layer are
 * handed on when it falls.
 */
using System;
using UnityEngine;

namespace BlackHole
{
    public class ColliderTrigger : MonoBehaviour
    {
        private BasePlayer _owner;
        private Action<BaseBuilding> _onEat;

        public void Set(BasePlayer owner, Action<BaseBuilding> onEat)
        {
            _owner = owner;
            _onEat = onEat;
        }

        private void OnTriggerEnter(Collider other)
        {
            Swallow(other);
        }

        private void OnTriggerStay(Collider other)
        {
            Swallow(other);
        }

        private void Swallow(Collider other)
        {
            var building = other.GetComponent<BaseBuilding>();
            // Set must run before any trigger event, because _owner is read here. Dead holes
            // swallow nothing, and buildings whose EatedSize is above the hole radius are skipped.
            if (_owner.IsDead || building == null || building.IsEated || building.EatedSize > _owner.HoleRadius)
            {
                return;
            }

            var body = other.GetComponent<Rigidbody>();
            Vector3 offset = other.transform.position - _owner.transform.position;
            offset.y = 0;
            // Acts only on the first capture, since isKinematic is cleared below and later stay
            // events then fail this test. The centre must lie within half the radius on the ground
            // plane, e.g. under 2 units for a radius of 4.
            if (body.isKinematic && offset.magnitude < _owner.HoleRadius / 2f)
            {
                building.Set(_onEat, _owner.gameObject.layer);
                body.isKinematic = false;
                body.useGravity = true;
                // Path-driven movers are paused so their tween stops moving a body that is now
                // under gravity.
                var path = other.GetComponent<DG.Tweening.DOTweenPath>();
                if (path != null)
                {
                    path.DOPause();
                }
                var dinosaur = other.GetComponent<DinosaurTrigger>();
                if (dinosaur != null)
                {
                    dinosaur.isDead = true; // else DinosaurAIManager starts it walking again while it falls
                }
            }
        }
    }
}
