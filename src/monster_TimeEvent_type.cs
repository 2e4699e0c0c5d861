/// <summary>
/// Kinds of timed monster events numbered 0 to 6, from running an action to changing the role's
/// position.
/// </summary>
public enum monster_TimeEvent_type : int
{
    monster_TimeEvent_exctueAction = 0,
    monster_TimeEvent_callMonster,
    monster_TimeEvent_changeAtkAction,
    monster_TimeEvent_shoot,
    monster_TimeEvent_Instantiate,
    monster_TimeEvent_activeObject,
    monster_TimeEvent_changeRolePos,
}
