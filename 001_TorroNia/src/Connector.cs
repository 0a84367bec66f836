/*
 * Carries length-prefixed messages over one TCP connection to a fixed server. Connector moves
 * through eNetState values: StartConnect opens a fresh TcpClient, the async connect and read
 * callbacks only record success, failure or a drop, and the owner's regular Update call turns
 * those states into the OnConnected, OnConnectFailed and OnDisconnected events. Once connected,
 * reading loops header then body: a four-byte little-endian length, then that many bytes plus a
 * two-byte opcode, raised through OnReceived with a NetEventArg_Received that wraps the shared
 * receive buffer. SendToServer writes bytes the caller has already framed.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace TorroNia
{
    /// <summary>
    /// Points at the receive buffer instead of copying it, so BufferSize, not Buffer.Length, marks
    /// where the message ends.
    /// </summary>
    public class NetEventArg_Received : EventArgs
    {
        byte[] buffer;
        int size;
        public NetEventArg_Received(byte[] byData, int nSize)
        {
            buffer = byData;
            size = nSize;
        }

        public byte[] Buffer
        {
            get { return buffer; }
        }

        public int BufferSize
        {
            get { return size; }
        }
    }
     

    /// <summary>
    /// 底层网络协议，提供连接，消息收发功能
    /// </summary>
    public class Connector
    {
        #region EventHandle
        // Connected事件
        public event System.EventHandler<System.EventArgs> OnConnected = null;
        // 连接失败事件
        public event System.EventHandler<System.EventArgs> OnConnectFailed = null;
        // 网络中断事件
        public event System.EventHandler<System.EventArgs> OnDisconnected = null;
        // 网络接收事件
        public event System.EventHandler<NetEventArg_Received> OnReceived = null;
        #endregion

        private TcpClient m_TcpClient = null;
        /// <summary>
        /// Set once connected and cleared by CloseConnect; pending read callbacks check it for null
        /// to stop.
        /// </summary>
        private NetworkStream m_NetStream = null;

        //********************
        //*自定义网络接收缓冲区*
        //********************
        /// <summary>
        /// 网络数据缓冲结构
        /// </summary>
        private byte[] m_byHead = new byte[NetDefine.HEAD_LEN_SIZE];
        /// <summary>
        /// The read of the next body only starts after OnReceived handlers return, and then
        /// overwrites this buffer, so handlers that keep data must copy it.
        /// </summary>
        private byte[] m_byReceiveBuf = new byte[NetDefine.BUFFER_LENGTH];
        /// <summary>
        /// Target length and bytes read so far for the read in progress, header or body.
        /// </summary>
        private BufferInfo m_BufferInfo;
        
        /// <summary>
        /// Written by the async callbacks and read by Update, which is where most transitions turn
        /// into events.
        /// </summary>
        eNetState m_eCurNetState = eNetState.NS_None;
        private IPAddress m_ServerIpAdd;
        private int m_nServerPort;

        /// <summary>
        /// 网络初始化
        /// </summary>
        /// <param name="sIP">ServerIp</param>
        /// <param name="nPort">ServerPort</param>
        public Connector(string sIP, int nPort)
        {
            // IPAddress.Parse accepts only a literal address; a host name throws FormatException
            // here.
            m_ServerIpAdd = IPAddress.Parse(sIP);
            m_nServerPort = nPort;
        }

        /// <summary>
        /// 当前连接状态
        /// </summary>
        public eNetState NetState
        {
            get
            {
                return m_eCurNetState;
            }
        }


        /// <summary>
        /// 连接中断
        /// </summary>
        void _NetDrop(eNetError reason)
        {
            // Each reason only picks the warning to log; all paths end in NS_ConnectDropped, so
            // the next Update closes the connection and raises OnDisconnected.
            switch (reason)
            {
                case eNetError.NE_ReadBufferOverflow:
                    PLDebug.LogWarning("读取数据包长度不合法（不大于0或者超出缓冲区长度）, 自动断开连接");
                    break;
                case eNetError.NE_WriteBufferOverflow:
                    PLDebug.LogWarning("写入数据包长度不合法（不大于0或者超出缓冲区长度）, 自动断开连接");
                    break;
                case eNetError.NE_OutOfWorking:
                    PLDebug.LogWarning("网络无法工作, 自动断开连接");
                    m_eCurNetState = eNetState.NS_AgaionConnect;
                    break;
                case eNetError.NE_WriteException:
                    PLDebug.LogWarning("网络写入异常, 自动断开连接");
                    break;
            }
            m_eCurNetState = eNetState.NS_ConnectDropped;
        }

        /// <summary>
        /// 网络引擎循环
        /// </summary>
        public void Update()
        {
            // Meant to be called every frame or tick: the async callbacks do not raise these
            // events themselves, so connect and drop outcomes wait here until the next call.
            switch (m_eCurNetState)
            {
                case eNetState.NS_ConnectSuccessed:
                    // Moving to NS_Working before raising OnConnected lets handlers send, since
                    // SendToServer requires that state.
                    m_eCurNetState = eNetState.NS_Working;
                    // 通知连接成功
                    if (OnConnected != null)
                        OnConnected(this, null);
                    break;

                case eNetState.NS_ConnectFailed:
                    // CloseConnect resets the state to NS_None before the event, so a handler may
                    // call StartConnect again.
                    CloseConnect();

                    // 通知连接失败
                    if (OnConnectFailed != null)
                        OnConnectFailed(this, null);
                    break;

                case eNetState.NS_ConnectDropped:
                    CloseConnect();

                    // 通知连接中断
                    if (OnDisconnected != null)
                        OnDisconnected(this, null);
                    break;

                case eNetState.NS_AgaionConnect:
                    m_TcpClient.Close();
                    NewTcpClient();
                    break;

                case eNetState.NS_None:
                    break;
                case eNetState.NS_Connecting:
                    break;
                case eNetState.NS_Working:
                    break;
                default:
                    NetTool.LogError("unreachable..");
                    break;
            }
        }

        public bool IsStopped()
        {
            // NS_None covers both never started and closed, since CloseConnect returns to it.
            return NetState == eNetState.NS_None;
        }

        public bool IsWorking()
        {
            return NetState == eNetState.NS_Working;
        }

        public void StartConnect()
        {
            // Only a stopped connector may connect; a call while connecting or working just logs
            // and returns.
            if (m_eCurNetState != eNetState.NS_None)
            {
                NetTool.LogWarning("Can not connect, because the netstate is" + m_eCurNetState.ToString());
                return;
            }
            m_eCurNetState = eNetState.NS_Connecting;

            NetTool.Log("Connect to " + m_ServerIpAdd + ":" + m_nServerPort);

            NewTcpClient();
        }

        /// <summary>
        /// 每次用新的TcpClient去连接服务器， 因为用老的连接失败过后重连服务器， 会导致各种问题，应用层表现为只能等待几十秒才能反复连上服务器
        /// </summary>
        void NewTcpClient()
        {
            // Both socket buffer sizes match BUFFER_LENGTH; the connect result arrives
            // asynchronously in ConnectCallback.
            m_TcpClient = new TcpClient();
            m_TcpClient.ReceiveBufferSize = NetDefine.BUFFER_LENGTH;
            m_TcpClient.SendBufferSize = NetDefine.BUFFER_LENGTH;
            m_TcpClient.BeginConnect(m_ServerIpAdd, m_nServerPort, new AsyncCallback(ConnectCallback), null);
        }

        public void CloseConnect()
        {
            if (m_eCurNetState == eNetState.NS_None)
            {
                NetTool.LogWarning("There's no connection to close!");
                return;
            }
            // The state is reset first and the stream nulled, so callbacks still pending see null
            // and stop.
            m_eCurNetState = eNetState.NS_None;

            NetTool.Log("Close connection from " + m_ServerIpAdd + ":" + m_nServerPort);

            m_NetStream = null;
            // A connection that failed, or was closed before, has no client left.
            m_TcpClient?.Close();
            m_TcpClient = null;
        }

        /// <summary>
        /// Connect的异步回调
        /// </summary>
        void ConnectCallback(IAsyncResult result)
        {
            if (!result.IsCompleted) return;
            if (m_TcpClient == null) return; // closed by CloseConnect while the connect was pending

            try
            {
                // A refused or timed-out connect throws here; it is swallowed and Connected below
                // decides the outcome.
                m_TcpClient.EndConnect(result);
            }
            catch (SocketException)
            {
            }
            if (m_TcpClient.Connected)
            {
                m_NetStream = m_TcpClient.GetStream();
                // The first header read starts before the success state is set, so reading is
                // already under way when Update raises OnConnected.
                ReceiveHeadLen();
                m_eCurNetState = eNetState.NS_ConnectSuccessed;
                NetTool.Log("Connecting successed.");
            }
            else
            {
                m_eCurNetState = eNetState.NS_ConnectFailed;
                NetTool.Log("Connecting failed.");
            }
        }

        void ReceiveHeadLen()
        {
            m_BufferInfo.nBufferSize = NetDefine.HEAD_LEN_SIZE;
            m_BufferInfo.nReadSize = 0;
            m_NetStream.BeginRead(m_byHead, 0, NetDefine.HEAD_LEN_SIZE,
                HeadLenCallBack, null);
        }

        /// <summary>
        /// Adds what the read brought to m_BufferInfo. A read of nothing means the server closed the
        /// connection: a drop, which the next Update reports, and false.
        /// </summary>
        bool EndReceive(IAsyncResult result)
        {
            int nRead = m_NetStream.EndRead(result);
            if (nRead == 0)
            {
                m_eCurNetState = eNetState.NS_ConnectDropped;
                return false;
            }
            m_BufferInfo.nReadSize += nRead;
            return true;
        }

        void HeadLenCallBack(IAsyncResult result)
        {
            if (m_NetStream == null) return; // closed by CloseConnect while the read was pending
            if (!EndReceive(result)) return;
            // A read may return fewer bytes than asked: for example 3 of the 4 header bytes leads
            // to a read of 1 more byte at offset 3.
            if (m_BufferInfo.nReadSize < m_BufferInfo.nBufferSize)
            {
                m_NetStream.BeginRead(m_byHead, m_BufferInfo.nReadSize, m_BufferInfo.nBufferSize - m_BufferInfo.nReadSize,
                    HeadLenCallBack, null);
                return;
            }
            //收到长度  开始收数据 
            if (!BitConverter.IsLittleEndian)
            {
                // Reversing on big-endian hosts makes ToUInt32 read the header as little-endian,
                // the order it arrives in.
                Array.Reverse(m_byHead);
            }
            // The length excludes the opcode: a header of 10 means 10 + HEAD_OP_SIZE = 12 bytes to
            // read.
            Int32 iLen = (Int32)(BitConverter.ToUInt32(m_byHead, 0)) + NetDefine.HEAD_OP_SIZE;

            m_BufferInfo.nBufferSize = iLen;
            m_BufferInfo.nReadSize = 0;
            // Refuses a body of 0 bytes or less, which a header above int range produces by
            // wrapping, and one of BUFFER_LENGTH bytes or more.
            if (iLen > 0 && iLen < NetDefine.BUFFER_LENGTH)
            {
                m_NetStream.BeginRead(m_byReceiveBuf, 0, iLen,
                    ReceiveCallBack, null);
            }
            else
            {
                _NetDrop(eNetError.NE_ReadBufferOverflow);
            }
        }

        /// <summary>
        /// 收到的数据保存到m_byReceiveBuf, 然后发送OnReceived事件到 NetWork
        /// </summary>
        void ReceiveCallBack(IAsyncResult result)
        {
            if (m_NetStream == null) return; // closed by CloseConnect while the read was pending
            if (!EndReceive(result)) return;
            if (m_BufferInfo.nReadSize < m_BufferInfo.nBufferSize)
            {
                m_NetStream.BeginRead(m_byReceiveBuf, m_BufferInfo.nReadSize, m_BufferInfo.nBufferSize - m_BufferInfo.nReadSize,
                    ReceiveCallBack, null);
                return;
            }
            // 通知接收 NetWork 接收到消息 从此
            if (OnReceived != null)
                OnReceived(this, new NetEventArg_Received(m_byReceiveBuf, m_BufferInfo.nReadSize));

            // Starts the next message's header read, keeping one read outstanding at a time.
            ReceiveHeadLen();
        }

        /// <summary>
        /// OpCode 发送端会封装
        /// </summary>
        public void SendToServer(byte[] byData)
        {
            // Sending while not working drops the connection, which the next Update reports
            // through OnDisconnected.
            if (m_eCurNetState != eNetState.NS_Working)
            {
                _NetDrop(eNetError.NE_OutOfWorking);
                return;
            }
            try
            {
                //直接向服务端发送字节流
                m_NetStream.BeginWrite(byData, 0, byData.Length, null, null);
            }
            catch (Exception e)
            {
                PLDebug.LogError(e.ToString());
                // Only errors thrown as the write starts are caught here.
                _NetDrop(eNetError.NE_WriteException);
            }
        }
    }
}
