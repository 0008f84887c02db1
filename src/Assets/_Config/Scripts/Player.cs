/*
 * The hole steered by the user: it moves toward the pointer, attaches the follow camera, and
 * reports level-ups and its death as events.
 */
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    public class Player : BasePlayer
    {
        protected override void Update()
        {
            if (PlayerPool.CanMove(this) && (Input.touchCount > 0 || Input.GetMouseButton(0)))
            {
                Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
                // The pointer's offset from screen centre is laid on the ground plane, with screen
                // y becoming world z. Normalising makes speed independent of that distance, and a
                // pointer exactly at centre gives a zero vector, so the hole stays put.
                var direction = new Vector3(pointer.x - Screen.width / 2f, 0, pointer.y - Screen.height / 2f);
                transform.position += direction.normalized * MoveSpeed * Time.deltaTime;
            }
            // The base update runs every frame, whether or not the hole moved.
            base.Update();
        }

        public void SetCamera(FollowCamera followCamera)
        {
            followCamera.SetTarget(this);
            transform.GetChildByName("Camera").gameObject.SetActive(true);
        }

        protected override void UpLevel()
        {
            base.UpLevel();
            EventControl.Dispatch(this, "HoleUp", HoleLevel);
        }

        public override void IsKilled(BasePlayer player)
        {
            base.IsKilled(player);
            EventControl.Dispatch(this, "IsDead", player);
        }
    }
}
