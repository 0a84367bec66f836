using System.Net.Sockets;


namespace TorroNia
{
    /// <summary>
    /// 网络错误码
    /// </summary>
    public enum eNetError
    {
        /// <summary>
        /// NE_None is 0, and the error codes follow as 1–4.
        /// </summary>
        NE_None = 0,
        NE_ReadBufferOverflow, //读缓冲区溢出
        NE_WriteBufferOverflow, //写缓冲区溢出
        NE_OutOfWorking, //断线,原因可能是心跳包超时
        NE_WriteException, //写异常
    }

    /// <summary>
    /// 网络状态
    /// </summary>
    public enum eNetState
    {
        /// <summary>
        /// States start at 1, so a zero-initialised eNetState matches no member.
        /// </summary>
        NS_None = 1,			//默认状态
        NS_Connecting,			//正在连接
        NS_ConnectFailed,		//连接失败
        NS_ConnectSuccessed,	//成功连接
        NS_Working,				//正常工作状态
        NS_ConnectDropped,		//断开连接
        NS_AgaionConnect,		//重新连接
    }
}
