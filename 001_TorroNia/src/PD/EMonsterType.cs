/*
 * Monster kinds: numbered types 0 to 13, named kinds 14 to 18, then Chain at 200 and None at 300,
 * both kept apart from the contiguous range.
 */
namespace TorroNia.PD
{
    public enum EMonsterType
    {
        Type0 = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
        Type8 = 8,
        Type9 = 9,
        Type10 = 10,
        Type11 = 11,
        Type12 = 12,
        Type13 = 13,

        BlowMonster = 14,  // 酵素
        PirateShip = 15,    //海盗
        ChestMonster = 16,

        Axe = 17,
        Bird = 18,

        Chain = 200,
         None = 300,
    }
}
