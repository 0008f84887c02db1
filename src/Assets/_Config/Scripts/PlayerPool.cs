/*
 * Static registry of every hole in a match. LoadPlayer builds a hole from its skin's prefab and
 * records it, and the one on the player layer becomes Player. Queries skip entries whose objects
 * were destroyed. Clear destroys the objects and then Reset empties the list, Player and the stop
 * flag. StopAllHole and RecoverAllHole toggle the flag that CanMove checks for every hole.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BlackHole
{
    public static class PlayerPool
    {
        private static List<BasePlayer> _players = new List<BasePlayer>();

        public static Player Player { get; private set; }

        private static bool IsStop { get; set; }

        public static T LoadPlayer<T>(int id, int skin) where T : BasePlayer
        {
            // Column 6 of the skin row names the prefab under Prefabs/Hole.
            var prefab = Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[skin.ToString()][6]);
            T player = Object.Instantiate(prefab).AddComponent<T>();
            player.SetLayer(id);
            player.ChangeSkin(skin);
            if (player.IsTrail)
            {
                AnimTrailRoot.Instance.CreatePlayerTrail(player, player.SkinColor, 0);
            }
            _players.Add(player);
            // Only the hole on the player layer is stored as Player; if T is not Player, the cast
            // leaves it null.
            if (id == LayerMgr.Player)
            {
                Player = player as Player;
            }
            return player;
        }

        public static List<BasePlayer> GetPlayers()
        {
            // Unity's overloaded == makes destroyed holes equal null, so they are dropped. The
            // rest are ordered highest score first.
            return _players.Where(p => p != null).OrderByDescending(p => p.Score).ToList();
        }

        public static BasePlayer GetPlayer(int layer)
        {
            return _players.Find(p => p != null && p.gameObject.layer == layer);
        }

        public static bool IsPlayer(BasePlayer player)
        {
            return player == Player;
        }

        public static bool CanMove(BasePlayer player)
        {
            return player.IsGameStart && !player.IsDead && !IsStop && !CommonData.GameOver && !CommonData.IsPause;
        }

        /// <summary>
        /// Counts every living hole in the list, the player's included.
        /// </summary>
        public static int GetOtherPlayerCount()
        {
            return _players.Count(p => p != null && !p.IsDead);
        }

        /// <summary>
        /// Player must be set. Rank starts at 1 and rises by one for each living rival ahead; once
        /// the player is dead, every living rival counts. For scores 30, 20 and 10 with the player
        /// on 20, the rank is 2.
        /// </summary>
        public static int GetPlayerRank()
        {
            int rank = 1;
            foreach (var player in GetPlayers())
            {
                if (player != Player && !player.IsDead && (Player.IsDead || player.Score > Player.Score))
                {
                    rank++;
                }
            }
            return rank;
        }

        public static int GetRandomSkin()
        {
            // Skin keys are ids held as strings. The int overload of Random.Range excludes its
            // upper bound, so every key from index 0 to Count-1 can be drawn.
            return int.Parse(ConfigMgr.SkinConfig.Keys.ElementAt(Random.Range(0, ConfigMgr.SkinConfig.Count)));
        }

        public static string GetRandomName()
        {
            string name;
            do
            {
                // The loop ends only on a name that differs from the user's, so Names needs at
                // least one such entry.
                name = ConfigMgr.Names[Random.Range(0, ConfigMgr.Names.Length)].Trim();
            } while (name == HoleDataMgr.UserData.UserName);
            return name;
        }

        public static void Reset()
        {
            _players.Clear();
            Player = null;
            IsStop = false;
        }

        public static void Clear()
        {
            foreach (var player in _players)
            {
                if (player != null)
                {
                    Object.Destroy(player.gameObject);
                }
            }
            Reset();
        }

        public static void StopAllHole()
        {
            IsStop = true;
        }

        public static void RecoverAllHole()
        {
            IsStop = false;
        }
    }
}
