/*
 * Enums for Xbox controller buttons and axes. Each starts with None = 0 as its default value.
 * Buttons run from 1 to 10, and axes from 1 to 8 cover the sticks, D-pad and triggers.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Xbox手柄按键
    /// </summary>
    public enum XboxControllerButtons
    {
        None = 0,
        A = 1,
        B = 2,
        X = 3,
        Y = 4,
        Leftstick = 5,
        Rightstick = 6,
        View = 7,
        Menu = 8,
        LeftBumper = 9,
        RightBumper = 10
    }

    /// <summary>
    /// Xbox手柄摇杆 与 按键
    /// </summary>
    public enum XboxControllerAxes
    {
        None = 0,
        LeftstickHorizontal = 1,
        LeftstickVertical = 2,
        DpadHorizontal = 3,
        DpadVertical = 4,
        RightstickHorizontal = 5,
        RightstickVertical = 6,
        LeftTrigger = 7,
        RightTrigger = 8
    }
}
