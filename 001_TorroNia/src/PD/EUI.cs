namespace TorroNia.PD
{
    /// <summary>
    /// 界面Id
    /// </summary>
    public enum EUI
    {
        None = 0,
        /// <summary>
        /// Login follows Start implicitly as 2.
        /// </summary>
        Start = 1,
        Login,
    }
}
