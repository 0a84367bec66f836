namespace TorroNia
{
    /// <summary>
    /// Module lifecycle contract: Init to set up, Release to free resources.
    /// </summary>
    public interface IMa
    {
        bool IsInit { get; }
        /// <summary>
        /// 释放资源
        /// </summary>
        void Release();
        /// <summary>
        /// 模块初始化
        /// </summary>
        void Init();
    }
}
