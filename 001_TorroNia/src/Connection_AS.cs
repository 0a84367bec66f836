/*
 * Singleton connection to the account server on top of NetWork; Instance creates the one object on
 * first access and returns it afterwards. SendRPC overloads pass an AsOpCode on to the base send
 * as a ushort, and each connection event is logged before the base handler runs.
 */
using System;
using UnityEngine;
using TorroNia;

namespace TorroNia
{
    /// <summary>
    /// 账号服务器连接类
    /// </summary>
    public class Connection_AS : NetWork
    {
        static Connection_AS mInstance;
        public static Connection_AS Instance
        {
            get
            {
                if (mInstance == null) mInstance = new Connection_AS();
                return mInstance;
            }
        }

        #region Override
        protected override void InitialProtocol()
        {
        }
       
        /// <summary>
        /// NetWork 发送协议重载  用 AsOpCode 调用的时候使用
        /// </summary>
        public void SendRPC(AsOpCode op)
        {
            // The enum's numeric value is what the base send gets as the opcode.
            base.SendRPC((ushort)op);
        }

        public void SendRPC<T>(AsOpCode op, T rpc)
        {
            base.SendRPC<T>((ushort)op, rpc);
        }

      

        #endregion


        protected override void OnConnected(System.Object src, System.EventArgs arg)
        {
            PLDebug.Log("连接账号服务器成功");

            // Logged first, then passed to NetWork, as with failure and disconnect below.
            base.OnConnected(src, arg);
        }

        protected override void OnConnectFailed(System.Object src, System.EventArgs arg)
        {
            PLDebug.Log("连接账号服务器失败");
            base.OnConnectFailed(src, arg);
        }

        protected override void OnDisconnected(System.Object src, System.EventArgs arg)
        {
            PLDebug.Log("断开账号服务器");
            base.OnDisconnected(src, arg);
        }
    }
}
