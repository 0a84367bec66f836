/*
 * Player abilities: the Fire and Ice skills and the SuperGun weapon.
 */
namespace TorroNia.PD
{
    public enum ESkill
    {
        Fire,
        Ice,      //玩家技能

        SuperGun,    //  玩家武器 
    }
}
