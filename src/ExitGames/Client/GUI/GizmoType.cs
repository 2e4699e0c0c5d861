/*
 * Names four gizmo shapes, a wire or solid sphere and a wire or solid cube, numbered from zero.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType : int
    {
        WireSphere = 0,
        Sphere,
        WireCube,
        Cube,
    }
}
