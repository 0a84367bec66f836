/*
 * Resolves sorting layer names to Unity sorting layer ids once, and hands out increasing order
 * numbers from three independent counters.
 */
using UnityEngine;

namespace TorroNia
{
    public class DefineSortLayer
    {
        public static string Terrain = "Terrain";
        public static string Entity = "Entity";
        public static string Effect = "Effect";
        /// <summary>
        /// Counters start at 0 and are shared by all callers in the process.
        /// </summary>
        static int entitySortingId = 0;
        static int terrainSortingId = 0;
        static int effectSortingId = 0;
        public static int IntEntity;
        public static int IntTerrain;
        public static int IntEffect;
        static DefineSortLayer()
        {
            IntEntity = SortingLayer.NameToID(Entity);
            IntTerrain = SortingLayer.NameToID(Terrain);
            IntEffect = SortingLayer.NameToID(Effect);
        }
        
        public static int EntitySortingId
        {
            get
            {
                // Pre-increment: the first read returns 1, the next 2, so every read advances the
                // counter even if the value is discarded.
                return ++entitySortingId;
            }
        }
        public static int TerrainSortingId
        {
            get
            {
                return ++terrainSortingId;
            }
        }
        public static int EffectSortingId
        {
            get
            {
                return ++effectSortingId;
            }
        }
    }
}
