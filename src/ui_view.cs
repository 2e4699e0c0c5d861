/// <summary>
/// UI view identifiers; none is -1 and the twelve views run from 0 to 11, with city first.
/// </summary>
public enum ui_view : int
{
    ui_view_none = -1,
    ui_view_city = 0,
    ui_view_equip,
    ui_view_upgrade,
    ui_view_skill,
    ui_view_shop,
    ui_view_mian,
    ui_view_startcinema,
    ui_view_arsenal,
    ui_view_achive,
    ui_view_endless,
    ui_view_mulity,
    ui_view_mulityequip,
}
