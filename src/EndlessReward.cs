/*
 * Holds inspector-editable endless-mode reward tiers. Each RewardData pairs a kill-count range
 * with cash, two grenade counts, a pingji grade, an int count named suipianNum and an id array;
 * the class has no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndlessReward : MonoBehaviour
{
    [TooltipAttribute("奖励数据")]
    public List<RewardData> mRewadData = new List<RewardData>();
    public enum pingji
    {
        E,
        D,
        C,
        B,
        A,
        S
    }
    [Serializable]
    public class RewardData
    {
        [TooltipAttribute("击杀怪物下限")]
        public int mMinKillNum;
        [TooltipAttribute("击杀怪物上限")]
        public int mMaxKillNum;
        [TooltipAttribute("奖励的现金数")]
        public int mCashNum;
        [TooltipAttribute("手雷数量")]
        public int mBomb1;
        [TooltipAttribute("减速雷数量")]
        public int mBomb2;
        [TooltipAttribute("分数评级")]
        public pingji pj;
        [TooltipAttribute("掉落的宝箱数量")]
        public int suipianNum;
        [TooltipAttribute("掉落的宝箱id")]
        public int[] suipian;
    }
}
