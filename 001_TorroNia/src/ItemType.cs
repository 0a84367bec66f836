/*
 * Item categories numbered 0 to 9, with Currency set apart at 999.
 */
namespace TorroNia
{
    public enum ItemType
    {
        Equip = 0,
        Consume = 1,
        Material = 2,
        Task = 3,
        Gem = 4,
        SkillBook = 5,
        SkillGoods = 6,
        NumberGoods = 7,
        Chest = 8,
        TimeLimit = 9,
        Currency = 999,
    }
}
