/*
 * Singleton connection to the game server on top of NetWork, created by Instance on first access.
 * SendRPC overloads turn a GSOpCode into the ushort the base send expects. A successful connect is
 * passed on to the base handler, while failure and disconnect are handled here alone.
 */
using System;
using UnityEngine;
using TorroNia;

namespace TorroNia
{
    /// <summary>
    /// 游戏服务器连接类
    /// </summary>
    public class Connection_GS : NetWork
    {
        static Connection_GS mInstance;
        public static Connection_GS Instance
        {
            get
            {
                if (mInstance == null) mInstance = new Connection_GS();
                return mInstance;
            }
        }

        #region Override
        protected override void InitialProtocol()
        {
        }

        
        /// <summary>
        /// NetWork 发送协议重载  用 GSOpcode 调用的时候使用
        /// </summary>
        public void SendRPC(GSOpCode op)
        {
            base.SendRPC((ushort)op);
        }

        public void SendRPC<T>(GSOpCode op, T rpc)
        {
            base.SendRPC<T>((ushort)op, rpc);
        }
        #endregion

        #region Connect message
        protected override void OnConnected(System.Object src, System.EventArgs arg)
        {
            base.OnConnected(src, arg);
        }

        /// <summary>
        /// Empty and without a base call, so a failed game-server connect never reaches
        /// base.OnConnectFailed.
        /// </summary>
        protected override void OnConnectFailed(System.Object src, System.EventArgs arg)
        {
           
        }

        protected override void OnDisconnected(System.Object src, System.EventArgs arg)
        {
            // Logs only; base.OnDisconnected is not called.
            PLDebug.Log("Connection_GS 断开链接");
        }
        #endregion
    }
}
