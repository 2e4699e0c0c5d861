/// <summary>
/// A door's state (DoorLogic.doorState). Auto and key doors go CLOSE and OPEN; attackable doors
/// start NORMAL, become BROKEN as they are damaged and DESTORY at zero health.
/// </summary>
public enum DOOR_STATE
{
    DOOR_STATE_CLOSE = 0,
    DOOR_STATE_OPEN,
    DOOR_STATE_NORMAL,
    DOOR_STATE_BROKEN,
    DOOR_STATE_DESTORY,
}
