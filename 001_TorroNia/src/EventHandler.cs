/*
 * Event callback that takes any number of untyped arguments as an object array.
 */
namespace TorroNia
{
    public delegate void EventHandler(params object[] args);
}
