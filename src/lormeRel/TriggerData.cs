using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// A monster trigger of the map file (MapScript.loadMapData): a box around (mPosX, mPosY) with
    /// half sizes mRangeX and mRangeY. Entering it spawns mMonsters, mTriggerCoun times, every
    /// mDelta seconds; mTime counts down to the next spawn.
    /// </summary>
    public class TriggerData
    {
        public int mIdx;
        public float mPosX;
        public float mPosY;
        public float mRangeX;
        public float mRangeY;
        public int mTriggerCoun;
        public float mDelta;
        public float mTime;
        public List<MonseterDataForTrigger> mMonsters = new List<MonseterDataForTrigger>();
    }

    /// <summary>
    /// One monster of a trigger: its prefab, map-local position and stats, which GameObjectPool
    /// copies onto the spawned MonsterData. mTiming counts down from mShowTime once the trigger
    /// fires.
    /// </summary>
    public class MonseterDataForTrigger
    {
        public string mPrefabName;
        public float mPosX;
        public float mPosY;
        public float mAtk;
        public float mAtkCoe;
        public float mHp;
        public float mHpCoe;
        public float mDefense;
        public float mDefenseCoe;
        public float mMoveSpeed;
        public float mShowTime;
        public int mLevel;
        public MonsterData.MonsterBuffer mBufferType;
        public string mName;
        public float mTiming;

        /// <summary>
        /// A member-wise copy, so the same trigger entry can wait in the spawn pool twice.
        /// </summary>
        public MonseterDataForTrigger Clone()
        {
            return (MonseterDataForTrigger)MemberwiseClone();
        }
    }
}
