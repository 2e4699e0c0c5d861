/// <summary>
/// Purchase kinds; none is -1, so the zero default of this enum is buyType_bomb.
/// </summary>
public enum buyType : int
{
    buyType_none = -1,
    buyType_bomb = 0,
    buyType_bomb1,
    buyType_hp,
    buyType_phy,
}
