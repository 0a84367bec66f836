
/*
 * Protocol callback that receives a single message as an untyped object.
 */
namespace TorroNia
{
    public delegate void ProtocolHandler(object o);
}
