/*
 * Three enums for path settings: position is fixed or percent, spacing is length, fixed or
 * percent, and rotation is tangent, chain or chain with scale.
 */
namespace Spine
{
    public enum PositionMode : int
    {
        Fixed = 0,
        Percent,
    }

    public enum SpacingMode : int
    {
        Length = 0,
        Fixed,
        Percent,
    }

    public enum RotateMode : int
    {
        Tangent = 0,
        Chain,
        ChainScale,
    }
}
