/*
 * The side on which a collision happened, or None.
 */
namespace TorroNia.PD
{
    /// <summary>
    /// 碰撞方向
    /// </summary>
    public enum ECollisionDir
    {
        None,
        Up,
        Bottom,
        Left,
        Right
    }
}
