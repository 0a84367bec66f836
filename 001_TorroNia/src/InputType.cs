namespace TorroNia
{
    /// <summary>
    /// 输入设备
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// MouseAndKeyboard is 0, so it is the default.
        /// </summary>
        MouseAndKeyboard = 0, //电脑
        Controller = 1, //手柄
    }
}
