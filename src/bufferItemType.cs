/// <summary>
/// Five buffer item kinds numbered 0 to 4, with bomb as the zero default.
/// </summary>
public enum bufferItemType : int
{
    bufferItemType_bomb = 0,
    bufferItemType_ice,
    bufferItemType_Rotateshoot,
    bufferItemType_sanshe,
    bufferItemType_zimudang,
}
