/// <summary>
/// Payment kinds numbered 0 to 3, with diamond as the zero default.
/// </summary>
public enum payType : int
{
    payType_diamond = 0,
    payType_gold,
    payType_money,
    payType_activityitem,
}
