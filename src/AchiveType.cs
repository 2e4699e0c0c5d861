/// <summary>
/// Achievement row indices (rows of achivement.xml and of PlayerData.mAchiveValues).
/// </summary>
public enum AchiveType
{
    // Monster nests shot open (MonsterEggs). Indices 1 to 19 are taken, so it follows them.
    HIT_DROP_SHELLS = 20,
}
