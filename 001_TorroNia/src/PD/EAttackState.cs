namespace TorroNia.PD
{
    /// <summary>
    /// 装备属性
    /// </summary>
    public enum EAttackState
    {
        /// <summary>
        /// None is 0, so an unset attack state means no attribute.
        /// </summary>
        None,

        /// <summary>
        /// 火球属性
        /// </summary>
        Fire,
         

        /// <summary>
        /// 冰
        /// </summary>
        Lightning,
    }
}
