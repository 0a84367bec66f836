/*
 * Serializable data for one animation: an integer type, a time step and a list of sprites, which
 * the parameterized constructor starts out empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorroNia
{
    [System.Serializable]
    public class AnimationInfoEntity
    {
        public int type;

        public float deltaTime = 0;

        public List<Sprite> animationSprite;

        public AnimationInfoEntity()
        {

        }
        public AnimationInfoEntity(int type, float deltaTime, int spriteNum = 1)
        {
            this.type = type;
            this.deltaTime = deltaTime;
            animationSprite = new List<Sprite>();

        }





    }


}
