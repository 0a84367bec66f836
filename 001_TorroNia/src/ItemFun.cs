/*
 * Filter base: IsSuit decides whether one item passes the given arguments.
 */
namespace TorroNia
{
    public abstract class ItemFun<T>
    {
        public abstract bool IsSuit(T item, object args);
    }
}
