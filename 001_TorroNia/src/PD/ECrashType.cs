namespace TorroNia.PD
{
    public enum ECrashType
    {
        /// <summary>
        /// Values after None are implicit, so inserting a member shifts every later value.
        /// </summary>
        None = 0,
        ButtleRay, // 玩家子弹
        ButtleBlackBall,   //玩家黑球

        // 技能
        SkillFire,    // 火球
        SkillIce,  //  冰山

        //武器
        SuperGun,

        //常规怪物
        Monster,

        PirateMonster,  //海盗码畔
        BlowMonster,   //酵素
        Chain,   //r 怪物的锁链
        ChainQiTa, // 其他锁链
        PirateMonsterAttackAnchor, // 锚
    }
}
