/*
 * Level kinds numbered 0 to 3, with level_normal as the zero default.
 */
using UnityEngine;

public enum level_Type:int
{
    level_normal = 0,
    level_reward1,
    level_reward2,
    level_activity,
}
