/*
 * Makes an object edible. Awake takes its size from the BoxCollider, reads its score from config
 * by the first four characters of its name, and records its starting pose. Enabling registers it
 * with BuildingPool and adds its score to Sum. Disabling, unless the game is over or IsDestroy is
 * set, marks it eaten and scores it for the player on CurLayer. It also restarts any attached ship
 * or dinosaur, and in game mode 2 other objects reappear after 30 seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace BlackHole
{
    public class BaseBuilding : MonoBehaviour
    {
        public string Key;
        public int Score;
        public float Mass;
        public Vector3 StartPosition;
        public Vector3 StartEulerAngles;

        /// <summary>
        /// 是否已经被玩家获得（高度小于玩家最低高度并且大小符合大小条件就被认为已经被玩家获得）
        /// </summary>
        public bool IsEated;

        /// <summary>
        /// 吃这个物体之后要做的操作（加分，播放特效。。。）
        /// </summary>
        public System.Action<BaseBuilding> EatedAction;

        /// <summary>
        /// 根据长宽高cubebounds，取可吃的阈值
        /// </summary>
        public float EatedSize;

        /// <summary>
        /// 离地高度
        /// </summary>
        public float High;

        /// <summary>
        /// 物品所属于的层级
        /// </summary>
        public int CurLayer;
        public int Layer = 8;
        
        private void Awake()
        {
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            // Edible size is the smaller horizontal extent. A collider size of (2,5,3) gives High
            // 5 and EatedSize 2, which also becomes Mass.
            High = col.size.y ;
            EatedSize = col.size.x < col.size.z ? col.size.x : col.size.z;
            SetLayer(Layer);
            // The name must have at least four characters, and its prefix must be a ScoreConfig
            // key whose entry at index 3 parses as an integer, or Awake throws.
            Key = gameObject.name.Substring(0, 4);
            Score = System.Int32.Parse(ConfigMgr.ScoreConfig[Key][3]);
            Mass = EatedSize;
            StartPosition = transform.localPosition;
            StartEulerAngles = transform.localEulerAngles;
        }
        
        private void FixedUpdate()
        {
            if (transform.position.y < -1 * High-5)
            {
                gameObject.SetActive(false);
            }
        }
        
        private void OnEnable()
        {
            BuildingPool.AddBuilding(transform);
            // This runs on every enable, so an object reactivated after being eaten calls
            // AddBuilding and adds its score to Sum again.
            BuildingPool.Sum += Score;
        }

        public bool IsDestroy;

        private void OnDisable()
        {
            if (CommonData.GameOver || IsDestroy) { return; }
            IsEated = true;
            BasePlayer player = PlayerPool.GetPlayer(CurLayer);
            if (player != null)
            {
                player.AddScore(this);
            }

            ShipTrigger trigger = gameObject.GetComponent<ShipTrigger>();
            if (trigger != null)
            {
                trigger.ReStart();
            }

            DinosaurTrigger dTrigger = gameObject.GetComponent<DinosaurTrigger>();
            if (dTrigger != null)
            {
                dTrigger.ReStart();
            }

            if (CommonData.GameMode == 2)
            {
                if (gameObject.GetComponent<CarActor>() != null || gameObject.GetComponent<PersonActor>() != null || CommonData.GameOver)
                {
                    return;
                }

                // The respawn happens when the 30-second scale tween to one completes. The object
                // is then reactivated, marked uneaten, made kinematic and put back at its starting
                // local pose.
                transform.DOScale(Vector3.one, 30).OnComplete(() =>
                {
                    if(gameObject == null)
                    {
                        return;
                    }
                    gameObject.SetActive(true);
                    IsEated = false;
                    gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    transform.localPosition = StartPosition;
                    transform.localEulerAngles = StartEulerAngles;
                });
            }
        }
        
        private void OnCollisionEnter(Collision collision)
        {
            if (transform.position.y < 1)
            {
                return;
            }
        }

        public void Set(System.Action<BaseBuilding> callback, int playerLay)
        {
            EatedAction = callback;
            CurLayer = playerLay;
        }

        public void SetLayer(int layer)
        {
            foreach (Transform child in transform.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = layer;
            }
        }

        private void OnDestroy()
        {
            IsDestroy = true;
        }
    }
}
