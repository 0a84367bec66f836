/*
 * Maps fixed layer names to Unity layer indexes and builds bitmasks that combine several layers
 * for queries. The Int fields are filled once in the static constructor, on first use of the
 * class, while the mask properties call LayerMask.NameToLayer again on every read.
 */
using UnityEngine;

namespace TorroNia
{
    public class DefineLayerMask
    {
 
        public static string Terrain = "Terrain";
        public static string Effect = "Effect";
        public static string Player = "Player";

        public static string Construction = "Construction";

        public static string Obstacle = "Obstacle";

        public static string MouseNoClick = "MouseNoClick";

        public static string Entity = "Entity";



        /// <summary>
        /// Layer indexes from LayerMask.NameToLayer; Unity returns -1 for a name not defined in the
        /// project's layer settings.
        /// </summary>
        public static int IntTerrain;
        public static int IntEffect; 
        public static int IntPlayer;
        public static int IntConstruction;
        public static int IntObstacle;
        public static int IntMouseNoClick;
        public static int IntEntity;

        static DefineLayerMask()
        {
            IntTerrain = LayerMask.NameToLayer(Terrain);
            IntEffect = LayerMask.NameToLayer(Effect);
            IntPlayer = LayerMask.NameToLayer(Player);
            IntConstruction = LayerMask.NameToLayer(Construction);
            IntObstacle = LayerMask.NameToLayer(Obstacle);
            IntMouseNoClick = LayerMask.NameToLayer(MouseNoClick);
            IntEntity = LayerMask.NameToLayer(Entity);

        }
     
        public static int PlayerTerrainConstruction
        {
            get
            {
                // Sets one bit per layer index; << binds tighter than |, so with Player at 8,
                // Terrain at 9 and Construction at 10 the mask is 256 | 512 | 1024 = 1792.
                return 1 << LayerMask.NameToLayer("Player") |
                       1 << LayerMask.NameToLayer("Terrain") |
                       1 << LayerMask.NameToLayer("Construction");
            }
        }

        public static int PlayerTerrainConstructionUIEntity
        {
            get
            {
                // Also includes the "UI" layer, which has no name constant or Int field in this
                // class.
                return 1 << LayerMask.NameToLayer("Player") |
                       1 << LayerMask.NameToLayer("Terrain") |
                       1 << LayerMask.NameToLayer("Construction") |
                       1 << LayerMask.NameToLayer("UI")|
                       1 << LayerMask.NameToLayer("Entity");
            }
        }
        public static int ConstructionObstacle
        {
            get
            {
                return 1 << LayerMask.NameToLayer(Obstacle)| 1 << LayerMask.NameToLayer(Construction);
            }
        }
        public static int EffectPlayer
        {
            get
            {
                return 1 << LayerMask.NameToLayer(Effect) | 1 << LayerMask.NameToLayer(Player);
            }
        }
    }
}
