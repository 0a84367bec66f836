namespace TorroNia.PD
{

    /// <summary>
    /// AB is 0, so an unassigned ELoadType means AB.
    /// </summary>
    public enum ELoadType
    {
        AB,
        /// <summary>
        /// 编辑模式
        /// </summary>
        Editor,

        Resource,

        /// <summary>
        /// 热更
        /// </summary>
        TestAB,
    }
}
