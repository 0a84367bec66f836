namespace TorroNia.PD
{
    /// <summary>
    /// 子弹类型
    /// </summary>
    public enum EBulletType
    {
        /// <summary>
        /// Bullet1 is 0, so an unset bullet type reads as Bullet1.
        /// </summary>
        Bullet1 = 0,   // 玩家子弹
        BackBall = 1,  // 玩家技能子弹
        BulletFire = 2,   //火球
        BulletElectricity =3 ,  //冰块
    }
}
