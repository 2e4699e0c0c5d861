/// <summary>
/// Shake strengths sent to MianCamera.shake(float), where 3 is the default level.
/// </summary>
public static class CameraShake
{
    public enum CameraShakeType
    {
        // The strength a scripted screen shake falls back to (nearToRoleLogic).
        CameraShake_FAR = 5,
    }
}
