/*
 * Value kinds: colour, vectors of two to four components, float and int.
 */
using System;

namespace TorroNia
{
    [Serializable]
    public enum EMaterialProcessData
    {
        Color,
        Vector3,
        Vector2,
        Vector4,
        Float,
        Int,
    }
}
