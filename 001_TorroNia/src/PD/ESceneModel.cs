/*
 * Scene modes from Common through System, numbered 0 to 5 by default.
 */
namespace TorroNia.PD
{
    public enum ESceneModel
    {
        Common,

        GoldMode,

        Chain,

        Blow,

        PirateShip,

        System,
    }
}
