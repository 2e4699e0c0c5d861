/// <summary>
/// 召唤物状态
/// </summary>
public enum spineActionState : int
{
    /// <summary>
    /// 出场动画
    /// </summary>
    spineActionState_showout,
    /// <summary>
    /// 待机
    /// </summary>
    spineActionState_standby,
    /// <summary>
    /// 激活
    /// </summary>
    spineActionState_actived,

    /// <summary>
    /// No explicit value, so destory is 3; inserting members above it shifts it.
    /// </summary>
    spineActionState_destory,

}
