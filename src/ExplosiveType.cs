/// <summary>
/// The kind of an explosive prop (the explosivesLogic.mType inspector field). No code reads it,
/// so only the default kind is declared.
/// </summary>
public enum ExplosiveType
{
    ExplosiveType_normal = 0,
}
