/*
 * Plain record of three integers for one hole-level row, with no behavior.
 */
using SoulEngine;

namespace BlackHole.Config
{
    public class HoleLevelData
    {
        public int MaxScore;
        public int Level;
        public int Radius;
    }
}
