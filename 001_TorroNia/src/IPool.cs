/*
 * Contracts for a pool that can be cleared and can report a count, and for the objects it
 * initialises and unloads.
 */
namespace TorroNia
{
    public interface IPool
    {
        void Clear();
        int HasCount();
    }
    public interface IPoolObjectBase
    {
        /// <summary>
        /// 初始化对象时被调用
        /// </summary>
        void PoolInitObject();
        /// <summary>
        /// 卸载对象时被调用
        /// </summary>
        void PoolUnInitObject();
    }
}
