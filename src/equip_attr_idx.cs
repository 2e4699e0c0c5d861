/// <summary>
/// Equipment attribute indices; the last entry, 3, equals the number of attributes before it.
/// </summary>
public enum equip_attr_idx : int
{
    equip_attr_idx_def = 0,
    equip_attr_idx_hp,
    equip_attr_idx_spell,
    equip_attr_idx_count,
}
