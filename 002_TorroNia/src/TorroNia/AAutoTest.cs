/*
 * Declares an empty attribute type that carries no data or behavior of its own.
 */
namespace TorroNia
{
    public class AAutoTest : System.Attribute
    {
    }
}
