/*
 * Wire framing sizes: length header, opcode bytes, and largest message buffer.
 */
namespace TorroNia
{
    public class NetDefine
    {
        public static int HEAD_LEN_SIZE  = 4;
        public static int HEAD_OP_SIZE = 2;
        public static int BUFFER_LENGTH = 8388607;
    }
}
