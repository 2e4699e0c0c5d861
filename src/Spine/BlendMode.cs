/*
 * Lists four blend modes numbered 0 to 3, with normal as the zero default.
 */
namespace Spine
{
    public enum BlendMode : int
    {
        normal = 0,
        additive,
        multiply,
        screen,
    }
}
