/// <summary>
/// A monster's AI state (MonsterAi.monsterState). NONE is 0, the value of a spawned monster before
/// Start turns it to SLEEP.
/// </summary>
public enum MONSTER_STATE
{
    MONSTER_STATE_NONE = 0,
    MONSTER_STATE_SLEEP,
    MONSTER_STATE_ACTIVE,
    MONSTER_STATE_CHANGESTATE,
    MONSTER_STATE_Pause,
    MONSTER_STATE_DETH,
}
