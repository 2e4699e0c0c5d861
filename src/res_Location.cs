using UnityEngine;

/// <summary>
/// en is 0, cht 1, ch 2; reordering changes each member's number.
/// </summary>
public enum res_Location : int
{
    res_Location_en=0,//英文
    res_Location_cht,//繁体
    res_Location_ch,//简体
}
