/*
 * Defines the kinds of star task a level can require, and a struct describing one task by its id,
 * text, type and value.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Xml.Serialization;

public enum star_task_type : int
{
    /// <summary>
    /// Because this entry is zero, it is the default for any unset task type.
    /// </summary>
    star_task_type_none = 0,
    star_task_type_passLevel,//通关关卡
    star_task_type_savecivilianNum,//保存市民数
    star_task_type_hpPecent,//boss剩余血量百分比
    star_task_typ_monsterpass,//无伤通过
    star_task_type_opendoor,//开X个门
    star_task_usehandgun,//只用手枪通过
    star_task_type_gettargetnum,//击倒X个指定目标
    star_task_type_viphp,//boss仅剩X血
    star_task_type_useappointedGun,//只使用指定枪通过
    star_task_type_timelimite,//X听内通过，
}

namespace lormeRel
{
    public struct levelStarTast
    {
        public int mId;
        public string mDescrib;
        /// <summary>
        /// Stored as a plain int, not as a star_task_type.
        /// </summary>
        public int mType;
        public int mValue;
    }
}
