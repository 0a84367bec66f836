/*
 * The ways an effect can be played, numbered 0 to 4.
 */
namespace TorroNia
{
    public enum EEffectPlayType
    {
        Normal = 0,
        Bind = 1,
        BindPosition = 2,
        Track = 3,
        Motion = 4,
    }
}
