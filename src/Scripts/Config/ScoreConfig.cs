/*
 * Plain record of five fields for one score row, with no behavior.
 */
using SoulEngine;

namespace BlackHole.Config
{
    public class ScoreData
    {
        public int ID;

        public string Name;

        public string Des;

        public int Score;

        public int Radius;
    }
}
