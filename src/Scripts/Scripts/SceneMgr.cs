/*
 * A scene singleton that wires the playing field together. On Awake it finds SceneTools, spawns
 * the scene canvas from Resources, finds the follow camera and subscribes to the GameStart and
 * GameOver events. GameStart sets up the camera and spawns the player and robots through
 * PlayerPool at spawn slots supplied by SceneTools. GameOver re-rolls CommonData.AiFlag from odds
 * persisted in UserData. Clear, also reached through ResetScene, empties the pool and destroys the
 * player object.
 */
using UnityEngine;
using SoulEngine;

namespace BlackHole
{
    /// <summary>
    /// 场景管理器
    /// </summary>
    public class SceneMgr : UnitySingleton<SceneMgr>
    {
        public FollowCamera    FollowCamera;
        public SceneTools      SceneTools;
        public Player          Player { get; private set; }
        public GameObject      SceneCanvas;
        public static MiniScenesController MiniScenesController;
        private BasePlayer _firstPlayer;
        private int[] _odds = { -20, -10, 0, 5, 10, 15, 20 };
        
        protected override void Awake()
        {
            base.Awake();
            SceneTools      = FindObjectOfType<SceneTools>();
            SceneCanvas     = gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/SceneCanvas"));
            FollowCamera    = gameObject.GetComponentInChildren<FollowCamera>();
            
            // The event names must match the strings that dispatchers use; this object is passed
            // as the listener owner.
            EventControl.AddListener<int>(this, "GameStart", GameStart);
            EventControl.AddListener(this, "GameOver", GameOver);
        }
        public void Record()
        {
            
        }
	    
        /// <summary>
        /// 游戏开始
        /// </summary>
        public void GameStart(int gameModel)
        {
            FollowCamera.PlaySetting();
            LoadRobots();
        }
        /// <summary>
        /// 游戏结束
        /// </summary>
        public void GameOver()
        {
            SetAiFlag();
        }
        /// <summary>
        /// 增加玩家胜率
        /// </summary>
        private void SetAiFlag()
        {
            // An index above 6 (the eighth entry or later in PlayerPool's list) raises StartOdds
            // by 10 per game, and nothing here lowers it.
            int playerIndex = PlayerPool.GetPlayers().IndexOf(Player);
            if (playerIndex > 6)
            {
                HoleDataMgr.UserData.StartOdds += 10;
            }

            // Only the lower bound is clamped; at 100 or more, every roll picks the 1000 range.
            if (HoleDataMgr.UserData.StartOdds < 0) HoleDataMgr.UserData.StartOdds = 0;
            // The roll is an integer from 0 to 99. For example, with StartOdds 30, a roll of 17
            // gives "1001"–"1004" and a roll of 45 gives "2001"–"2004".
            int odd = Random.Range(0, 100);
            if (odd<HoleDataMgr.UserData.StartOdds)
            {
                CommonData.AiFlag = (1000 + Random.Range(1, 5)).ToString();
            }
            else
            {
                CommonData.AiFlag = (2000 + Random.Range(1, 5)).ToString();
            }
            Log.Warning("StartOdds: " + HoleDataMgr.UserData.StartOdds + " --- AiFlag: " + CommonData.AiFlag);
        }
        
        public void Init()
        {
        }
        
        public void ResetScene()
        {
            Clear();
        }

        private void LoadRobots()
        {
            // The pool is reset before spawning so that the earlier round's players are gone.
            PlayerPool.Reset();
            Transform trGenerate = SceneTools.transform.GetChildByName("GenerateNodes");
            // One random GenerateNodes child anchors every spawn this round. GetCreatePosition
            // consumes a slot per call, so enough slots must remain: 20 in general, 7 in mode 1, 1
            // in mode 3.
            Vector3 generatePosition = trGenerate.GetChild(Random.Range(0, trGenerate.childCount)).position;
            int curSkin = HoleDataMgr.UserData.CurSkin;
            // A trial skin overrides the saved skin for this spawn only; UserData.CurSkin is left
            // unchanged.
            if (CommonData.IsTryUsingSkin)
            {
                curSkin = CommonData.tryUsingSkinId;
            }
            Player = PlayerPool.LoadPlayer<Player>(10, curSkin);
            Player.gameObject.name = "Player";
            Player.transform.position = SceneTools.GetCreatePosition(generatePosition).position;
            // With awardAdd, the player starts at hole 2 with Score 8 instead of hole 1 with Score
            // 0.
            if (CommonData.awardAdd)
            {
                Player.SetHole(2);
                Player.Score = 8;//测试直接变圆
            }
            else
            {
                 Player.SetHole(1);
                 Player.Score = 0;
            }
            Player.PlayerName = HoleDataMgr.UserData.UserName;
            Player.SetCamera(FollowCamera);

            if (CommonData.GameMode == 3)//塌缩模式
            {
                return;
            }
            // Up to 19 robots with ids 11–29. Indices 0–1 are High, 2–3 Middle and the rest Lower,
            // so mode 1 spawns two of each tier.
            for (int i = 0; i < 19; i++)
            {
                if (CommonData.GameMode == 1 && i >= 6) break;
                int robotId = 11 + i;
                int skin = PlayerPool.GetRandomSkin();
                Log.Debug("curSkin: " + skin);
                Robot robot = PlayerPool.LoadPlayer<Robot>(robotId, skin);
                if (i < 2)
                {
                    robot.RType = RobotType.High;
                }
                else if (i >= 2 && i < 4)
                {
                    robot.RType = RobotType.Middle;
                }
                else
                {
                    robot.RType = RobotType.Lower;
                }
                
                robot.transform.position = SceneTools.GetCreatePosition(generatePosition).position;
                robot.SetHole(1);
                robot.PlayerName = PlayerPool.GetRandomName();
                robot.Number = i;
                robot.gameObject.name = "Robot:" + i;
            }
        }
        
        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Drops references and pooled players before destroying the player object, so a later
            // GameStart starts from an empty pool.
            _firstPlayer = null;
            PlayerPool.Clear();

            if (Player != null)
            {
                Destroy(Player.gameObject);
                Player = null;
            }
        }
        
        /// <summary>
        /// Uses the first Light found among the children. Passing false also calls
        /// SceneTools.OffShadowCast with its default level -1, which switches off shadow casting on
        /// every buffered building.
        /// </summary>
        public void ActiveLight(bool state)
        {
            Light light = gameObject.GetComponentInChildren<Light>();
            if (light == null)
            {
                return;
            }  
            
            if (state)
            {
                light.shadows = LightShadows.Soft;
            }
            else
            {
                light.shadows = LightShadows.None;
                if (SceneTools != null)
                {
                    SceneTools.OffShadowCast();
                }
            }
        }
    }
}
