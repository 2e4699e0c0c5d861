/// <summary>
/// The kind of a level task (the LevelTarget.taskInfo.mType inspector field).
/// </summary>
public enum LevelTarget_type
{
    LevelTarget_passLevelTime = 0,
    LevelTarget_KillBoss,
    LevelTarget_SaveCivilian,
    LevelTarget_ClearEnemy,
    LevelTarget_clearObjs,
    LevelTarget_FindSomeThing,
    LevelTarget_MoveToTarget,
    LevelTarget_Findvip,
    LevelTarget_searchProp,
    LevelTarget_protectProp,
    LevelTarget_survivalTime,
    LevelTarget_killNum,
}
