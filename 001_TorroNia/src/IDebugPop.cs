/*
 * Contract for showing a message string through either Box or PopBox.
 */
namespace TorroNia
{
    public interface IDebugPop
    {
        void Box(string msg);
        void PopBox(string msg);
    }
}
