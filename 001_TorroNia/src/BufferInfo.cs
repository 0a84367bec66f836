/*
 * Tracks a buffer's total byte size and the number of bytes read so far.
 */
using UnityEngine;

namespace TorroNia{
	public struct BufferInfo
	{
		public  int nBufferSize;//缓冲区字节数
		public  int nReadSize;//当前已读取的字节数
	}
}
