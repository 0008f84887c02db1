/*
 * A camera that either holds a fixed view over the map's configured hole position or smoothly
 * follows a hole, rising and backing away as the hole grows. PlaySetting turns following on, and
 * DefaultSetting turns it off and moves the camera to the fixed view. IsGrey is only stored here.
 */
using System.Globalization;
using UnityEngine;

namespace BlackHole
{
    public class FollowCamera : MonoBehaviour
    {
        public bool IsGrey;

        private BasePlayer _target;
        private bool _isFollow;

        public void PlaySetting()
        {
            _isFollow = true;
        }

        public void SetTarget(BasePlayer target)
        {
            _target = target;
            // Snaps the camera into place at once so following starts without a long glide.
            transform.position = FollowPosition();
            transform.LookAt(_target.transform.position);
        }

        public void DefaultSetting()
        {
            _isFollow = false;
            // Column 13 of the scene row holds "x|z", parsed with the invariant culture so locales
            // with comma decimals still read it.
            string[] holePos = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][13].Split('|');
            var hole = new Vector3(float.Parse(holePos[0], CultureInfo.InvariantCulture), 0f, float.Parse(holePos[1], CultureInfo.InvariantCulture));
            transform.position = hole + new Vector3(0, 30, -24);
            transform.LookAt(hole);
        }

        public void ActiveGrey(bool state)
        {
            IsGrey = state;
        }

        private void LateUpdate()
        {
            if (_isFollow && _target != null)
            {
                // Lerp by deltaTime × 5 closes about a sixth of the gap per frame at 30 fps.
                transform.position = Vector3.Lerp(transform.position, FollowPosition(), Time.deltaTime * 5);
                transform.LookAt(_target.transform.position);
            }
        }

        private Vector3 FollowPosition()
        {
            // A radius of 2 puts the camera 19 above and 13.6 behind the hole.
            return _target.transform.position + new Vector3(0, 14 + _target.HoleRadius * 2.5f, -10 - _target.HoleRadius * 1.8f);
        }
    }
}
