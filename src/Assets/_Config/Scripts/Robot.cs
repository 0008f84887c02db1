/*
 * AI hole. Every half to one second it picks a target: the nearest bigger hole close enough to
 * threaten it is fled from; otherwise the nearest smaller hole in chase range is chased; otherwise
 * the nearest building in ChaseBuildings; otherwise a random heading. Between picks it keeps
 * moving along the last direction.
 */
using UnityEngine;

namespace BlackHole
{
    public enum RobotType
    {
        High,
        Middle,
        Lower
    }

    public class Robot : BasePlayer
    {
        public RobotType RType;
        public int Number;

        private Transform _target;
        private bool _isFlee;
        private Vector3 _direction;
        private float _retargetTime;

        protected override void Update()
        {
            if (PlayerPool.CanMove(this))
            {
                // _retargetTime starts at 0, so the first frame the robot may move also picks its
                // first target.
                _retargetTime -= Time.deltaTime;
                if (_retargetTime <= 0)
                {
                    FindTarget();
                }

                // A target that has been deactivated no longer steers; the robot keeps its
                // previous direction.
                if (_target != null && _target.gameObject.activeInHierarchy)
                {
                    // Fleeing negates the offset so the robot heads straight away from the threat.
                    _direction = (_isFlee ? -1 : 1) * (_target.position - transform.position);
                    _direction.y = 0;
                }
                transform.position += _direction.normalized * MoveSpeed * Time.deltaTime;
            }
            base.Update();
        }

        private void FindTarget()
        {
            _retargetTime = Random.Range(0.5f, 1f);
            // A target already within half the radius is taken as reached and removed from
            // ChaseBuildings so it is not picked again.
            if (_target != null && Distance(_target) < HoleRadius / 2f)
            {
                ChaseBuildings.Remove(_target);
            }

            BasePlayer chase = null, flee = null;
            // The range is 40, 25 or 12 by type plus the radius, e.g. a Middle robot of radius 3
            // chases holes closer than 28. Each chase pick shrinks the range to its distance, so
            // the nearest one wins.
            float chaseDistance = (RType == RobotType.High ? 40 : RType == RobotType.Middle ? 25 : 12) + HoleRadius;
            float fleeDistance = float.MaxValue;
            foreach (var other in PlayerPool.GetPlayers())
            {
                if (other == this || other.IsDead)
                {
                    continue;
                }

                float distance = Distance(other.transform);
                // A bigger hole threatens within its radius plus 8; the nearest threat wins. Holes
                // of equal radius are neither chased nor fled.
                if (other.HoleRadius > HoleRadius && distance < other.HoleRadius + 8 && distance < fleeDistance)
                {
                    flee = other;
                    fleeDistance = distance;
                }
                else if (other.HoleRadius < HoleRadius && distance < chaseDistance)
                {
                    chase = other;
                    chaseDistance = distance;
                }
            }

            _isFlee = flee != null;
            _target = flee != null ? flee.transform : chase != null ? chase.transform : null;
            if (_target != null)
            {
                return;
            }

            // Only reached when no hole was chosen, so _target is null here.
            float nearest = float.MaxValue;
            foreach (var building in ChaseBuildings)
            {
                if (building != null && building.gameObject.activeInHierarchy && Distance(building) < nearest)
                {
                    nearest = Distance(building);
                    _target = building;
                }
            }

            // Nothing found: a uniform random heading is kept until the next retarget.
            if (_target == null)
            {
                float angle = Random.Range(0f, 2 * Mathf.PI);
                _direction = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
            }
        }

        private float Distance(Transform other)
        {
            Vector3 offset = other.position - transform.position;
            offset.y = 0;
            return offset.magnitude;
        }
    }
}
