/*
 * Routes incoming messages by op code. RegisterMsg stores a type name and handler for each code.
 * ReceiveProtocol decodes a buffer whose first HEAD_OP_SIZE bytes are the op code and whose rest
 * is a protobuf body, resolves the type by name through AssemblyTool.SearchType and queues the
 * result. ProcessMsg later runs queued handlers, and the queue is locked so receiving and
 * processing may run on different threads.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace TorroNia
{
public class Protocol {

	private Dictionary<ushort, ProtocolInfo> mProtocolHandlers = new Dictionary<ushort, ProtocolInfo>();

	private struct ProtocolInfo {
		public string name;
		public ProtocolHandler handler;
		public ProtocolInfo(string n, ProtocolHandler h) {
			name = n;
			handler = h;
		}
	}

	public void RegisterMsg(ushort opCode, string msgType, ProtocolHandler h) {
		// Registering an op code again replaces the earlier entry.
		mProtocolHandlers[opCode] = new ProtocolInfo(msgType, h);
	}

	private bool HasMsg(ushort type) {
		return mProtocolHandlers.ContainsKey(type);
	}

	// to save huge protocol object and reduse gc
	private Queue<ProtocolMsg> ProtocolMsgs = new Queue<ProtocolMsg>();
	private void EnqueueProtocolMsg(ProtocolHandler handler, object msg) {
		var pm = new ProtocolMsg();
		pm.handler = handler;
		pm.msg = msg;
		lock(ProtocolMsgs) {
			ProtocolMsgs.Enqueue(pm);
		}
	}

	private ProtocolMsg DequeueProtocolMsg() {
		lock (ProtocolMsgs) {
			if (ProtocolMsgs.Count > 0) {
				return ProtocolMsgs.Dequeue();
			} else {
				return null;
			}
		}
	}

	private class ProtocolMsg {
		public ProtocolHandler handler;
		public object msg;
	}

	public void ReceiveProtocol(object src, NetEventArg_Received mea) {
		// protect
		if (mea.BufferSize <= 0 || mea.BufferSize > NetDefine.BUFFER_LENGTH) {
			// Empty buffers and ones larger than BUFFER_LENGTH are dropped here.
			return;
		}

		if (!BitConverter.IsLittleEndian) {
			// Reverses the op code bytes in the buffer itself so the little-endian value reads
			// correctly.
			Array.Reverse(mea.Buffer, 0, NetDefine.HEAD_OP_SIZE);
		}

		var type = BitConverter.ToUInt16(mea.Buffer, 0);
		if (!HasMsg(type)) {
			PLDebug.LogWarning("unknown protocol type:" + type);
			return;
		}

		var value = mProtocolHandlers[type];
		var stream = new MemoryStream(mea.Buffer, NetDefine.HEAD_OP_SIZE, mea.BufferSize - NetDefine.HEAD_OP_SIZE);
		try {
			object msg = ProtoBuf.Serializer.Deserialize(AssemblyTool.SearchType(value.name), stream);
			EnqueueProtocolMsg(value.handler, msg);
		} catch (Exception e) {
			NetTool.LogError("ProtoBuf Deserialize Failed: Type[" + type + "],Name[" + value.name + "]\n" + e);
		}
		stream.Close();
	}

	// 高并发情况下处理消息队列
	public void ProcessMsg() {
		// 每帧最多处理五条
		for (int i = 0; i < 5; i++) {
			var protocol = DequeueProtocolMsg();
			if (protocol == null) {
				return;
			}
			// Handlers run on the calling thread, in arrival order.
			protocol.handler(protocol.msg);
		}
	}
}
}
