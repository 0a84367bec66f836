/*
 * Client connection wrapper pairing a Connector, which moves bytes, with a Protocol, which decodes
 * and queues messages. StartNetWork builds the Protocol once and calls the virtual InitialProtocol
 * so a subclass can register handlers, then builds the Connector, hooks its events and starts
 * connecting. Update must be called repeatedly to run queued handlers and let the connector
 * advance. StopNetWork unhooks and drops both, so a later start builds fresh ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace TorroNia
{
public class NetWork
{

	private Connector	m_Connector;
	private Protocol	m_Protocol;
	private string m_sIP = "";
	private int m_nPort;

	public string IP{get{return m_sIP;}}
	public int Port{ get{ return m_nPort; } }

	/// <summary>
	/// 是否正在连接中
	/// </summary>
	public bool IsWorking{
		get{
			return m_Connector != null && m_Connector.IsWorking();
		}
	}

	public void StartNetWork(string ip, int port)
	{
		m_sIP		=	ip;
		m_nPort = port;

		// InitialProtocol runs only after m_Protocol is set, because RegisterMsg forwards to it.
		if (m_Protocol == null)
		{
			m_Protocol = new Protocol();
			InitialProtocol();
		}

		// If a connector already exists, only the stored IP and port change; the live connection
		// keeps its old address.
		if (m_Connector == null)
		{

			m_Connector = new Connector(m_sIP, m_nPort); 
			m_Connector.OnConnected		+=	OnConnected;
			m_Connector.OnConnectFailed	+=	OnConnectFailed;
			m_Connector.OnDisconnected	+=	OnDisconnected;
			m_Connector.OnReceived		+=	ReceiveProtocol;
			m_Connector.StartConnect();
		}
	}

	public void StopNetWork()
	{
		if (m_Protocol != null)
		{
			m_Protocol = null;
		}

		if (m_Connector != null)
		{
			m_Connector.OnConnected		-=	OnConnected;
			m_Connector.OnConnectFailed -=	OnConnectFailed;
			m_Connector.OnDisconnected	-=	OnDisconnected;
			m_Connector.OnReceived		-=	ReceiveProtocol;
			if (!m_Connector.IsStopped())
			{
				m_Connector.CloseConnect();
			}
			m_Connector = null;
		}
	}

	public void Update()
	{
		if (m_Protocol != null)
		{
			m_Protocol.ProcessMsg();
		}

		if (m_Connector != null)
		{
			m_Connector.Update();
		}
	}

	private void SendData(byte[] byData)
	{
		// With no connector, as before StartNetWork or after StopNetWork, data is dropped without
		// notice.
		if (m_Connector != null)
		{
			m_Connector.SendToServer(byData);
		}
	}

	/// <summary>
	/// Sends the RPC.(0业务号)
	/// </summary>
	/// <param name="op">Op.</param>
	public void SendRPC(ushort op)
	{
		// Header only: a zero length field followed by the op code, with no body.
		byte[] byBufLenght = new byte[NetDefine.HEAD_LEN_SIZE + NetDefine.HEAD_OP_SIZE];
		BitConverter.GetBytes(0).CopyTo(byBufLenght, 0);
		BitConverter.GetBytes(op).CopyTo(byBufLenght, NetDefine.HEAD_LEN_SIZE);
		// BitConverter writes in host order; on big-endian hosts each field is reversed so the
		// wire order is little-endian.
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(byBufLenght, 0, NetDefine.HEAD_LEN_SIZE);
			Array.Reverse(byBufLenght, NetDefine.HEAD_LEN_SIZE, NetDefine.HEAD_OP_SIZE);
		}

		SendData(byBufLenght);
	}

	public void SendRPC<T>(ushort op, T rpc)
	{
		MemoryStream st = new MemoryStream();
		ProtoBuf.Serializer.Serialize(st, rpc);
		int nLenght = (int)st.Length;
		byte[] byBufLenght = new byte[NetDefine.HEAD_LEN_SIZE + NetDefine.HEAD_OP_SIZE + nLenght];
		// The length field counts only the serialized body, not the header; the body follows at
		// offset HEAD_LEN_SIZE + HEAD_OP_SIZE.
		BitConverter.GetBytes(nLenght).CopyTo(byBufLenght, 0);
		BitConverter.GetBytes(op).CopyTo(byBufLenght, NetDefine.HEAD_LEN_SIZE);
		if (!BitConverter.IsLittleEndian)
		{
			Array.Reverse(byBufLenght, 0, NetDefine.HEAD_LEN_SIZE);
			Array.Reverse(byBufLenght, NetDefine.HEAD_LEN_SIZE, NetDefine.HEAD_OP_SIZE);
		}
		st.ToArray().CopyTo(byBufLenght, NetDefine.HEAD_LEN_SIZE + NetDefine.HEAD_OP_SIZE);
		st.Close();
		SendData(byBufLenght);
	}

	protected void RegisterMsg(ushort opCode, string msgType, ProtocolHandler h)
	{
		m_Protocol.RegisterMsg(opCode, msgType, h);
	}

	protected virtual void InitialProtocol() 
	{ 
	} 

	protected virtual void OnConnected(object src, EventArgs arg) 
	{
		PLDebug.Log("链接成功");
	}

	protected virtual void OnConnectFailed(object src, EventArgs arg) 
	{
		PLDebug.Log ("连接失败");
	}

	protected virtual void OnDisconnected(object src, EventArgs arg) 
	{
		PLDebug.Log ("断开链接");
	}

	protected virtual void ReceiveProtocol(object src, NetEventArg_Received arg)
	{
		if (m_Protocol != null)
		{
			m_Protocol.ReceiveProtocol(src, arg);
		}
	}
}
}
