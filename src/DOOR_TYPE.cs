/// <summary>
/// How a door opens (the DoorLogic.mType inspector field): by itself when the role comes near,
/// once its key objects are cleared, or when attacked by monsters, the role or both.
/// </summary>
public enum DOOR_TYPE
{
    DOOR_TYPE_AUTO = 0,
    DOOR_TYPE_NEEDKEY,
    DOOR_TYPE_NEEDATTACKBYMONSTER,
    DOOR_TYPE_NEEDATTACKBYROLE,
    DOOR_TYPE_NEEDATTACKBYALL,
}
