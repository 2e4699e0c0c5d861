/*
 * These are flag values: OnlyTranslation (7) sets bits 1, 2 and 4, and NoScaleOrReflection (6)
 * sets bits 2 and 4.
 */
using System;

namespace Spine
{
    [Flags]
    public enum TransformMode : int
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
