/*
 * A growing hole that eats buildings and smaller holes. Each frame a live hole checks every other
 * live hole in PlayerPool and kills the smaller one when it sits far enough inside the larger one.
 * Then it clamps its own position to the bounds of the current scene. Score comes from eaten
 * buildings, through the AddScore callback given to ColliderTrigger, and from kill rewards.
 * Crossing UpLevelExp calls UpLevel, which reloads size and thresholds through SetHole. Awake
 * registers GameOver, SpeedUpEvent and AddEffect listeners that OnDestroy removes, and buildings
 * only count once GameStart runs three seconds after Start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SoulEngine;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace BlackHole
{
    public class BasePlayer : MonoBehaviour
    {
        public HoleSkin Skin;
        public BasePlayerInfo BaseInfo;

        public bool IsGameStart { get; private set; }
        public bool IsDead { get; private set; }
        public string PlayerName;
        public int PlayerLevel;
        public int HoleLevel; //球洞等级
        public int HoleRadius; //球洞大小
        public float MoveSpeed;
        public int Score;
        public int EateBuildingScore;
        public int CurLevelExp; //当前等级budil经验值
        public int UpLevelExp; //升级经验值

        private Transform _trTongzi;
        public GameObject HuangguanObj;
        public GameObject BlackHole;
        public GameObject Effect;
        public ColliderTrigger ColliderTrigger;
        public List<Transform> ChaseBuildings;

        public string HoleColor;
        public Color SkinColor;
        public bool IsTrail;

        public BasePlayer AttAckPlayer;


        /// <summary>
        /// True while this object is on the layer named "player", which SetLayer can change.
        /// </summary>
        protected bool IsPlayer => gameObject.layer == LayerMask.NameToLayer("player");

        /// <summary>
        /// Scratch value for the horizontal distance to the other hole being checked in Update.
        /// </summary>
        private float _tmpDistance;

        /// <summary>
        /// Angle of this hole around the Haidao boundary centre, recomputed on each clamp.
        /// </summary>
        private float radians;

        /// <summary>
        /// Reward handed to the killer, computed in IsKilled from this hole's level.
        /// </summary>
        private int _addScore;

        /// <summary>
        /// Starts at level 1, radius 2 and speed 10. Expects children named Tongzi, Huangguan,
        /// BlackHole and ColliderTrigger.
        /// </summary>
        protected virtual void Awake()
        {
            Skin = gameObject.AddComponent<HoleSkin>();
            BaseInfo = gameObject.AddComponent<BasePlayerInfo>();

            IsGameStart = false;
            HoleLevel = 1; //初始等级
            HoleRadius = 2;
            IsDead = false;
            MoveSpeed = 10;
            _trTongzi = transform.GetChildByName("Tongzi");
            HuangguanObj = transform.GetChildByName("Huangguan").gameObject;
            BlackHole = transform.GetChildByName("BlackHole").gameObject;
            BlackHole.SetActive(true);

            ColliderTrigger = transform.GetChildByName("ColliderTrigger").gameObject
                .AddComponent<ColliderTrigger>();
            ColliderTrigger.Set(this, AddScore);

            // On GameOver, buildings stop counting and the global speed-up flag is cleared.
            EventControl.AddListener(this, "GameOver", () =>
            {
                IsGameStart = false;
                CommonData.IsSpeedUp = false;
            });
            EventControl.AddListener(this, "SpeedUpEvent", SpeedUp);
            EventControl.AddListener(this, "AddEffect", AddSpeedUpEffect);
        }

        protected virtual void Start()
        {
            // Until this named Invoke fires, IsGameStart stays false and AddScore(BaseBuilding)
            // ignores buildings.
            Invoke("GameStart", 3);
        }

        private void GameStart()
        {
            IsGameStart = true;
        }

        protected virtual void Update()
        {
            if (!IsDead)
            {
                foreach (var player in PlayerPool.GetPlayers())
                {
                    if (player == this || player.IsDead)
                    {
                        continue;
                    }

                    // Replaces the other hole's height with this one's, so only the x/z gap
                    // counts.
                    _tmpDistance = Vector3.Distance(
                        new Vector3(player.transform.position.x, gameObject.transform.position.y, player.transform.position.z),
                        transform.position);

                    // The smaller centre must lie within half the radius difference. For radii 6
                    // and 2 the limit is 2, so centres 1.5 apart end in a kill. Equal radii give a
                    // limit of 0 and never kill. The winner's check skips the loser next time
                    // because IsDead is already set.
                    if (_tmpDistance < Math.Abs(player.HoleRadius - HoleRadius) / 2f)
                    {
                        // The other hole is larger, so this one dies and the other gets the kill
                        // count.
                        if (player.HoleRadius > HoleRadius)
                        {
                            IsKilled(player);
                            player.BaseInfo.KillCount = player.BaseInfo.KillCount + 1;
                            HoleDataMgr.UnLockNewSkinAndNotice();
                        }
                        else
                        {
                            player.IsKilled(this);
                            BaseInfo.KillCount = BaseInfo.KillCount + 1;
                            HoleDataMgr.UnLockNewSkinAndNotice();
                        }
                    }
                }
            }

            MoveLimit();
            // soundTimer lets coldSoundPlay grow until it reaches soundLimit. AddScore waits for
            // that before it restarts the eat sound.
            if (soundTimer)
            {
                coldSoundPlay += Time.deltaTime;
                if (coldSoundPlay >= soundLimit)
                {
                    soundTimer = false;
                }
            }
        }

        /// <summary>
        /// Scenes other than Haidao use a square of half-size L. When |x| or |z| reaches L minus
        /// half the radius, the hole is put 0.05 inside that edge with its sign kept, and y is
        /// forced to 0.
        /// </summary>
        private void MoveLimit()
        {
            if (CommonData.GameOver)
            {
                return;
            }

            if (CommonData.SceneName == "City")
            {
                if (Math.Abs(transform.position.x) >= 124.5f - HoleRadius / 2f)
                {
                    // City with radius 4 gives a limit of 122.5. A hole at x = 123 is moved to
                    // 122.45, and one at x = -123 to -122.45.
                    float x = (124.5f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }
                
                if (Math.Abs(transform.position.z) >= 124.5f - HoleRadius / 2f)
                {
                    float z = (124.5f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            // Haidao uses a circle of radius 206 around SphereBoundary instead of a square, and
            // the hole radius is not subtracted.
            if (CommonData.SceneName == "Haidao" && Vector3.Distance(transform.position,
                    SceneMgr.Instance.SceneTools.SphereBoundary.position) >= 206)
            {
                var position = transform.position - SceneMgr.Instance.SceneTools.SphereBoundary.position;
                // Atan2(x, z) pairs with Sin for x and Cos for z. The point lands back on the
                // circle, then moves 0.1 toward the centre so it sits just inside.
                radians = Mathf.Atan2(position.x, position.z);
                transform.position = new Vector3(Mathf.Sin(radians) * 206, 0,
                    Mathf.Cos(radians) * 206) + SceneMgr.Instance.SceneTools.SphereBoundary.position - position.normalized*0.1f;
            }

            if (CommonData.SceneName == "Jurassic")
            {
                if (Math.Abs(transform.position.x) >= 165 - HoleRadius / 2f)
                {
                    float x = (165f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 165 - HoleRadius / 2f)
                {
                    float z = (165f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            if (CommonData.SceneName == "Changan")
            {
                if (Math.Abs(transform.position.x) >= 114 - HoleRadius / 2f)
                {
                    float x = (114f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 114 - HoleRadius / 2f)
                {
                    float z = (114f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }


            if (CommonData.SceneName == "Christmas")
            {
                if (Math.Abs(transform.position.x) >= 120 - HoleRadius / 2f)
                {
                    float x = (120f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 165 - HoleRadius / 2f)
                {
                    float z = (165f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            if (CommonData.SceneName == "Candyworld")
            {
                if (Math.Abs(transform.position.x) >= 130 - HoleRadius / 2f)
                {
                    float x = (130f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 130 - HoleRadius / 2f)
                {
                    float z = (130f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }
        }

        /// <summary>
        /// Looks up the SkinConfig row keyed by the index as text. Column 2 holds the colour string
        /// and column 5 equal to "1" turns the trail on.
        /// </summary>
        public void ChangeSkin(int index)
        {
            if (ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                HoleColor = ConfigMgr.SkinConfig[index.ToString()][2];
                IsTrail = ConfigMgr.SkinConfig[index.ToString()][5] == "1" ? true : false;
            }
            else
            {
                Log.Error("ChangeSkin: " + index);
            }

            // On an unknown index only an error is logged. The previous HoleColor is converted and
            // Skin.Change still runs.
            SkinColor = HoleColor.ConvertToColor();
            Skin.Change(index);
        }

        // @Physisc 被吃
        public virtual void IsKilled(BasePlayer player)
        {
            // Hides the hole, its skin and its label, and pays the killer HoleLevel*5+5 (level 3
            // gives 20). Score events are sent only when the killer is the local player.
            AttAckPlayer = player;
            IsDead = true;
            BlackHole.SetActive(false);
            Skin.SkinObj.SetActive(false);
            BaseInfo.ObjPlayerInfo.SetActive(false);

            _addScore = HoleLevel * 5 + 5;
            player.AddScore(_addScore);
            if (PlayerPool.IsPlayer(player))
            {
                EventControl.Dispatch(this, "ScoreUpdate", _addScore);
                EventControl.Dispatch(this, "KillPlayer", _addScore, this);
            }

            if (PlayerPool.IsPlayer(this))
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(true);
            }

            // Mode 1 revives the hole after 5 seconds. Mode 2 deactivates the object instead.
            if (CommonData.GameMode == 1)
            {
                Invoke("Resurrection", 5);
            }

            if (CommonData.GameMode == 2)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The local player is matched by object name. It only loses the grey camera effect and
        /// revives in place.
        /// </summary>
        public virtual void Resurrection()
        {
            IsDead = false;
            BlackHole.SetActive(true);
            Skin.SkinObj.SetActive(true);
            BaseInfo.ObjPlayerInfo.SetActive(true);
            if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            }
            else
            {
                // Other holes jump by an integer offset from -30 to 29 on each axis. MoveLimit
                // pulls them back inside the bounds on the next frame.
                transform.position = new Vector3(
                    transform.position.x + Random.Range(-30, 30),
                    0,
                    transform.position.z + Random.Range(-30, 30));
            }
        }

        public void SetLayer(int layer)
        {
            Transform[] trAry = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < trAry.Length; ++i)
            {
                // Every transform under this object, itself included, gets the layer, except any
                // named ColliderTrigger, which is forced to layer 9.
                trAry[i].gameObject.layer = (trAry[i].name == "ColliderTrigger" ? 9 : layer);
            }
        }

        /// <summary>
        /// Eat sound state. The current source, the time since the last play and the minimum gap
        /// between plays limit how often the sound can restart.
        /// </summary>
        private AudioSource eat_building;
        private float coldSoundPlay = 0;
        private bool soundTimer;
        private float soundLimit = 0.25f;

        // @Physics 吃建筑
        public void AddScore(BaseBuilding building)
        {
            // Counts only objects tagged "building" whose name has at least four characters, and
            // only after the game has started.
            if (building.gameObject.tag == "building" && building.name.Length >= "XXXX".Length && IsGameStart)
            {
                // Runs before the ScoreConfig check, so a key with no score entry still updates
                // the counters.
                BaseInfo.CalculateCount(building.Key);
                if (!ConfigMgr.ScoreConfig.ContainsKey(building.Key))
                {
                    return;
                }

                Score = Score + building.Score;
                EateBuildingScore += building.Score;

                // The sound and ScoreUpdate event are only for the object named like SceneMgr's
                // player.
                if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
                {
                    // Restarts only when no sound has played yet, or the last one finished and at
                    // least soundLimit seconds have passed.
                    if (eat_building == null || (!eat_building.isPlaying && coldSoundPlay >= soundLimit))
                    {
                        coldSoundPlay = 0;
                        soundTimer = true;
                        eat_building = SoundManager.PlaySound("eat_building");
                    }
                    EventControl.Dispatch(this, "ScoreUpdate", building.Score);
                }
            
                // Progress within the current level. With CurLevelExp 100, UpLevelExp 200 and
                // Score 150 the bar reads 0.5. It is reset at 1 or more because the level-up below
                // follows.
                Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1.0f / (UpLevelExp - CurLevelExp);
                if (Skin.CurExpImage.fillAmount >= 1)
                {
                    Skin.CurExpImage.fillAmount = 0;
                }

                // Level is capped at 20. One call raises at most one level, even if Score passes
                // several thresholds.
                if (Score >= UpLevelExp && CurLevelExp < UpLevelExp && HoleLevel < 20)
                {
                    UpLevel();
                }
            }
        }
        
        /// <summary>
        /// Kill-reward path. It skips the IsGameStart gate and sends no event, but fills the bar
        /// and levels up the same way.
        /// </summary>
        public void AddScore(int score)
        {
            Score += score;

            Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1.0f / (UpLevelExp - CurLevelExp);
            if (Skin.CurExpImage.fillAmount >= 1)
            {
                Skin.CurExpImage.fillAmount = 0;
            }

            if (Score >= UpLevelExp && CurLevelExp < UpLevelExp && HoleLevel < 20)
            {
                UpLevel();
            }
        }

        /// <summary>
        /// Speed is 10 + 0.5 per level above 1, so level 5 gives 12, or 26.4 with the local
        /// player's speed-up.
        /// </summary>
        protected virtual void UpLevel()
        {
            HoleLevel += 1;
            // If SetHole finds no row for the new level, UpLevelExp stays as it was. CurLevelExp
            // then equals it, which stops any further level-up.
            CurLevelExp = UpLevelExp;
            SetHole(HoleLevel);
            if (Effect != null)
            {
                SetEffectScale(Effect);
            }

            MoveSpeed = 10 + (HoleLevel - 1) * 0.5f;
            if (CommonData.IsSpeedUp&&PlayerPool.IsPlayer(this))
            {
                MoveSpeed = (10 + (HoleLevel - 1)*0.5f)*2.2f;
            }
            // Moves the Tongzi child to just below the hole, at y -0.1.
            if (_trTongzi != null)
            {
                _trTongzi.transform.position =
                    new Vector3(transform.position.x, -0.1f, transform.position.z);
            }
        }

        /// <summary>
        /// 设置黑洞等级
        /// </summary>
        /// <param name="level"></param>
        public void SetHole(int level)
        {
            // A level with no HoleLevelConfig row leaves everything unchanged.
            var key = level.ToString();
            if (!ConfigMgr.HoleLevelConfig.ContainsKey(key))
            {
                return;
            }

            HoleLevel = level;
            if (HoleLevel > 1)
            {
                // The previous row's column 1 becomes the start of this level's bar. Level 1 keeps
                // whatever CurLevelExp already holds.
                CurLevelExp = int.Parse(ConfigMgr.HoleLevelConfig[(level - 1).ToString()][1]);
            }

            var data = ConfigMgr.HoleLevelConfig[key];
            UpLevelExp = int.Parse(data[1]);
            HoleRadius = int.Parse(data[2]);
            // Column 2 is the radius and is also the uniform scale, tweened over 0.2 seconds.
            transform.DOScale(Vector3.one * HoleRadius, 0.2f);

            // Refreshes the buildings this radius can eat, using BuildingPool's size and height
            // filter.
            ChaseBuildings = BuildingPool.GetEateBuildings(HoleRadius);
        }

        /// <summary>
        /// Uses the same speed formula as UpLevel, times 2.2, and only for the local player.
        /// </summary>
        public void SpeedUp()
        {
            if (PlayerPool.IsPlayer(this))
            {
                Debug.LogError("加速成功启动！    " + MoveSpeed);
                MoveSpeed = (10 + (HoleLevel - 1)*0.5f)*2.2f;
                Debug.LogError("当前速度！    " + MoveSpeed);
            }
        }

        /// <summary>
        /// 激活皇冠
        /// </summary>
        /// <param name="state"></param>
        public void ActiveHuangguan(bool state)
        {
            HuangguanObj.SetActive(state);
        }

        /// <summary>
        /// 加速特效 
        /// </summary>
        public void AddSpeedUpEffect()
        {
            // Each call creates a new effect child and keeps only the newest in Effect, which
            // UpLevel rescales.
            if (PlayerPool.IsPlayer(this))
            {
                Effect = gameObject.CreateLocalChild(Resources.Load<GameObject>("Effect/tx/hole_0_jiasu_tx"));
                Effect.transform.localPosition = new Vector3(0, 0.1f, 0);
                SetEffectScale(Effect);
            }
        }

        public void SetEffectScale(GameObject effect)
        {
            // Scale is 0.6 + 0.25 per level, so level 4 gives 1.6, and it applies to the children
            // of the effect's first child.
            float a = 0.6f + 0.25f * HoleLevel;
            foreach (Transform q in effect.transform.GetChild(0))
            {
                q.localScale = Vector3.one * a;
            }
        }
        /// <summary>
        /// Removes every listener this object registered through EventControl.
        /// </summary>
        protected virtual void OnDestroy()
        {
            eat_building = null;
            coldSoundPlay = 0;
            soundTimer = false;
            soundLimit = 0.8f;
            EventControl.RemvoeListener(this);
        }
    }
}
