/// <summary>
/// Weapon attribute indices; the last entry, 4, equals the number of attributes before it.
/// </summary>
public enum weapon_attr_idx : int
{
    weapon_attr_idx_atk = 0,
    weapon_attr_idx_bulletTime,
    weapon_attr_idx_rps,
    weapon_attr_idx_bulletNum,
    weapon_attr_idx_count,
}
