/*
 * Holds the inspector-set tuning for one monster: base and growth values for hit points, attack
 * and defense, movement and activation ranges, drop chances, and lists of hit-point-triggered and
 * timer-driven events. HpEvent and DropData are plain serialized records with no logic of their
 * own. TimeEvent holds its own timer. Each call to its update takes the owning MonsterAi and a
 * time step, and when the timer fires it turns the monster toward the role, plays a Spine
 * animation, zeroes the rigidbody velocity and stores itself in monster.m_curActivedObj. drawLine
 * draws debug lines to the objects this monster wakes after activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterData : MonoBehaviour
{
        /// <summary>
        /// Only one real buffer kind exists besides NONE (-1), and mBufferType defaults to NONE.
        /// </summary>
        public enum MonsterBuffer
        {
                MONSTER_BUFFER_NONE = -1,
                MONSTER_BUFFER_0 = 0,
        }

        /// <summary>
        /// Every member has an explicit number, and Unity serializes enums as integers, so a saved
        /// HpEvent.mType stays valid if members are reordered but changes meaning if a number is
        /// changed.
        /// </summary>
        public enum MONSTER_HP_EVENT
        {
                MONSTER_HP_EVENT_NONE = -1,
                //0__根据召唤的怪物数目召唤
                MONSTER_HP_EVENT_CALLENEMY = 0,

                //1__震动屏幕
                MONSTER_HP_EVENT_ShakeScreen = 1,

                //2__怪物改变状态
                MONSTER_HP_EVENT_CHANGESTATE = 2,
                //怪物激活地砖或门
                MONSTER_HP_EVENT_ActiveObj = 3,
        }

        /// <summary>
        /// Each combat stat comes as a base value paired with a ...Coe growth value. Nothing in
        /// this class combines them with mLevel.
        /// </summary>
        [Tooltip("怪物血量初始值")]
        public float mHp = 0;

        [Tooltip("怪物血量成长值")]
        public float mHpCoe = 0;

        [Tooltip("怪物攻击初始值")]
        public float mAtk = 20;

        [Tooltip("怪物攻击成长值")]
        public float mAtkCoe = 15;

        [Tooltip("怪物防御初始值")]
        public float mDefense = 0;

        [Tooltip("怪物防御成长值")]
        public float mDefenseCoe = 0;

        [Tooltip("怪物的移动速度")]
        public float mMoveSpeed = 100;

        [Tooltip("攻击距离")]
        public float mAtkDis = 0.8f;

        [Tooltip("地图上的怪物被激活的距离")]
        public float mActiveDistance = -1;

        [Tooltip("怪物是否有游荡状态")]
        public bool wanderable;

        [Tooltip("怪物携带buff类型")]
        public MonsterBuffer mBufferType = MonsterBuffer.MONSTER_BUFFER_NONE;

        [Tooltip("预制体名称")]
        public string mPrefableName = "";

        /// <summary>
        /// drawLine draws a line to each entry here, and null entries are skipped.
        /// </summary>
        [Tooltip("激活后唤醒的怪物")]
        public GameObject[] objActivedAfterActive;

        /// <summary>
        /// mType chooses which of the fields below matter for a given threshold, as the grouping
        /// comments show.
        /// </summary>
        [Serializable]
        public class HpEvent
        {
                [Tooltip("血量触发值(百分比)")]
                public float mHp;
                //召唤0
                [Tooltip("召唤的怪物预制体名称")]
                public string mActiveMonster;
                public int mMonsterNum;

                [Tooltip("事件处理类型")]
                public MONSTER_HP_EVENT mType;

                [Tooltip("对象参数")]
                public GameObject mObjectValue;
                [Tooltip("是否使用主角位置")]
                public bool mUseRolePos;

                [Tooltip("执行动画")]
                public string mActionName;

                [Tooltip("替换攻击动画名称")]
                public string replaceAtkName;
                [Tooltip("替换移动动画名称")]
                public string replaceMoveName;
                [Tooltip("替换死亡动画名称")]
                public string replaceDieName;
                [Tooltip("替换受伤动画名称")]
                public string replaceHurtName;
                [Tooltip("替换受伤音效")]

                public AudioClip replaceHurtAudio;
        }

        [Tooltip("怪物等级")]
        public int mLevel;

        [Tooltip("无尽模式击杀怪物掉落的分数")]
        public int mDropScore = 0;

        [Serializable]
        public class DropData
        {
                [Tooltip("掉落宝箱的概率")]
                public int mBoxRdm;

                [Tooltip("掉落子弹的概率")]
                public int mBulletRdm;

                [Tooltip("掉落手榴弹的概率")]
                public int mBomb1Rdm;

                [Tooltip("掉落减速弹的概率")]
                public int mBomb2Rdm;

                [Tooltip("掉落钱的概率")]
                public int mMoneyRdm;

                [Tooltip("掉落钱的数量")]
                public int mMoneyNum;

                [Tooltip("掉落血包的概率")]
                public int mHpRdm;

                [Tooltip("掉落核弹的概率")]
                public int mNuclearRdm;

                [Tooltip("掉落冰弹的概率")]
                public int mIceBombRdm;

                [Tooltip("掉落旋转射弹的概率")]
                public int mRotateShootRdm;

                [Tooltip("无尽掉落枪支的概率")]
                public int mGunRdm;

                [Tooltip("关卡中掉落枪支的概率")]
                public int[] mGunRdm2;

                [Tooltip("关卡中掉落枪支的id")]
                public int[] mDropGunIdx2;

                [Tooltip("掉落散射弹的概率")]
                public int mBufferBulletRdm;

                [Tooltip("掉落子母弹的概率")]
                public int mBuffer2BulletRdm;

                [Tooltip("掉落宝箱ID")]
                public int mBoxId = -1;

                [Tooltip("无尽掉落枪支的id")]
                public int mDropGunIdx = -1;
        }

        [Tooltip("掉落数据")]
        public DropData mDrop;

        [Tooltip("血量事件")]
        public HpEvent[] mHpEvent;

        /// <summary>
        /// A timer-driven monster action configured in the inspector. update counts time, decides
        /// whether the action fires, and sets up the monster for it. What the action then does is
        /// left to code that reads monster.m_curActivedObj.
        /// </summary>
        [Serializable]
        public class TimeEvent
        {
                [Tooltip("触发的时间间隔")]
                public float mEventDelta = 0;

                /// <summary>
                /// update itself never reads this limit or mHpMinPecentLimit, so any hit-point
                /// gating happens outside this class.
                /// </summary>
                [Tooltip("事件受最高血量的限制")]
                [Range(0, 1)]
                public float mHpMaxPecentLimit = 1;
                [Tooltip("事件受最低血量的限制")]
                [Range(0, 1)]
                public float mHpMinPecentLimit = 0;
                /// <summary>
                /// When mLoop is false this counts the remaining runs, and update stops once it
                /// drops below zero. A value of N therefore gives N+1 firings: 2 fires at 2→1, 1→0
                /// and 0→-1, then stops. The default -1 never fires. Refunds in the shoot and
                /// changeAtkAction branches do not count as runs.
                /// </summary>
                [Tooltip("事件执行次数,开启了循环此数据无效")]
                public int mLoopNum = -1;
                [Tooltip("事件是否循环")]
                public bool mLoop = true;
                [Tooltip("事件处理事物类型")]
                public monster_TimeEvent_type mtype;
                [Tooltip("执行动画")]
                public string mActionName;
                [Tooltip("是否使用主角位置")]
                public bool mUseRolePos;
                [Tooltip("是否一个动作中有发射多个")]
                public bool MultipleShootInOnAction;

                /// <summary>
                /// These are general value slots whose meaning depends on mtype. mIntValue 1 makes
                /// activeObject copy the monster's rotation. A positive mFloatValue is the shoot
                /// range. mStrValue is the replacement attack animation for changeAtkAction.
                /// mGameObjectValue is the object activeObject enables. mStrList is the pool that
                /// callMonster picks a random index from.
                /// </summary>
                public int mIntValue;
                public float mFloatValue;
                public string mStrValue;
                public GameObject mGameObjectValue;
                public List<string> mStrList;

                [HideInInspector]
                public bool mEnable = true;

                /// <summary>
                /// Stays -1 until callMonster runs with MultipleShootInOnAction set. Otherwise it
                /// keeps whatever index was picked last.
                /// </summary>
                [HideInInspector]
                public int mTmpValue = -1;

                /// <summary>
                /// Private, so Unity does not serialize it, and every loaded instance starts
                /// counting from zero.
                /// </summary>
                float mTimecount = 0;
                /// <summary>
                /// Adds dt to the private counter and fires the action once the counter reaches
                /// mEventDelta. Each firing ends by storing this event in monster.m_curActivedObj.
                /// </summary>
                public void update(MonsterAi monster, float dt)
                {
                        // A non-positive interval disables the event entirely.
                        if (mEventDelta <= 0)
                        {
                                return;
                        }
                        // A non-looping event whose runs are used up stops here.
                        if (mLoopNum < 0 && !mLoop)
                        {
                                return;
                        }
                        // This return comes before the counter is advanced, so time spent changing
                        // state or dead does not count toward the next firing.
                        if (monster.monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE
                        || monster.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
                        {
                                return;
                        }
                        mTimecount += dt;
                        if (mTimecount >= mEventDelta)
                        {

                                // The counter is reset to zero instead of having mEventDelta
                                // subtracted, so overshoot is dropped. With mEventDelta 2, a frame
                                // that brings the count to 2.3 fires, and the next firing needs a
                                // further full 2 seconds.
                                mTimecount = 0;
                                if (!mLoop)
                                {
                                        // A run is spent before the branch runs. Branches that
                                        // postpone the action add it back.
                                        mLoopNum -= 1;
                                }
                                switch (mtype)
                                {
                                        // Faces the role unless the monster is static, plays the
                                        // one-shot action, stops movement and records itself.
                                        case monster_TimeEvent_type.monster_TimeEvent_exctueAction:
                                                {
                                                        Vector2 targetPos = monster.mRole.transform.position;
                                                        if (!monster.mIsStatic)
                                                        {
                                                                monster.LookAt(targetPos);
                                                        }

                                                        // With a null or empty action name the current
                                                        // animation is left playing.
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                // Clearing every track first stops other tracks from
                                                                // playing over the one-shot action on track 0. The
                                                                // animation state is then marked as attacking.
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.m_curActivedObj = this;

                                                }
                                                break;
                                        // The same as exctueAction, but with an optional range
                                        // check against the role first.
                                        case monster_TimeEvent_type.monster_TimeEvent_shoot:
                                                {
                                                        Vector2 targetPos_ = monster.mRole.transform.position;
                                                        float distance = 0;

                                                        Vector2 pos = targetPos_;
                                                        Vector2 curPos = monster.transform.position;
                                                        distance = Vector2.Distance(pos, curPos);
                                                        // A positive mFloatValue is the maximum shooting
                                                        // distance. Zero or less means no range limit.
                                                        if (mFloatValue > 0)
                                                        {
                                                                if (distance > mFloatValue)
                                                                {
                                                                        // Out of range, the counter is set back to
                                                                        // mEventDelta so the next call passes the >= test
                                                                        // and retries at once, and the spent run is
                                                                        // refunded. With mFloatValue 5 and the role 7 away,
                                                                        // it retries every frame until the role is within 5.
                                                                        mTimecount = mEventDelta;
                                                                        if (!mLoop)
                                                                        {
                                                                                mLoopNum += 1;
                                                                        }
                                                                        return;
                                                                }
                                                        }
                                                        Vector2 targetPos = monster.mRole.transform.position;
                                                        if (!monster.mIsStatic)
                                                        {
                                                                monster.LookAt(targetPos);
                                                        }
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                        // Like exctueAction, but when MultipleShootInOnAction is
                                        // set it first picks mTmpValue from 0 to mStrList.Count -
                                        // 1. With an empty list Range(0, 0) returns 0.
                                        case monster_TimeEvent_type.monster_TimeEvent_callMonster:
                                                {
                                                        Vector2 targetPos = monster.mRole.transform.position;
                                                        if (!monster.mIsStatic)
                                                        {
                                                                monster.LookAt(targetPos);
                                                        }
                                                        if (MultipleShootInOnAction)
                                                        {
                                                                mTmpValue = UnityEngine.Random.Range(0, mStrList.Count);
                                                        }
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                        // While the monster is idle the swap is postponed to the
                                        // next call and the run refunded. Otherwise
                                        // monsterAnimaNameAtk is replaced with mStrValue. Velocity
                                        // is zeroed and the event recorded in both cases.
                                        case monster_TimeEvent_type.monster_TimeEvent_changeAtkAction:
                                                {

                                                        if (monster.mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_IDLE)
                                                        {
                                                                mTimecount = mEventDelta;
                                                                if (!mLoop)
                                                                {
                                                                        mLoopNum += 1;
                                                                }
                                                        }
                                                        else
                                                        {
                                                                monster.monsterAnimaNameAtk = mStrValue;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                        // Unlike the other branches, this one turns toward the
                                        // role even when the monster is static.
                                        case monster_TimeEvent_type.monster_TimeEvent_Instantiate:
                                                {
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.LookAt(monster.mRole.transform.position);
                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                        // Enables mGameObjectValue and, when mIntValue is 1, gives
                                        // it the monster's current rotation. This branch neither
                                        // stops the monster nor turns it toward the role.
                                        case monster_TimeEvent_type.monster_TimeEvent_activeObject:
                                                {
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        if (mGameObjectValue != null)
                                                        {
                                                                mGameObjectValue.SetActive(true);
                                                                if (mIntValue == 1)
                                                                {
                                                                        mGameObjectValue.transform.rotation = monster.transform.rotation;
                                                                }
                                                        }


                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                        // Within this class, this branch only plays the action,
                                        // stops movement and records the event.
                                        case monster_TimeEvent_type.monster_TimeEvent_changeRolePos:
                                                {
                                                        if (mActionName != null && mActionName.Length > 0)
                                                        {
                                                                monster.spineAnimationState.ClearTracks();
                                                                monster.spineAnimationState.SetAnimation(0, mActionName, false);
                                                                monster.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                                                        }
                                                        monster.mRigidbody.velocity = Vector2.zero;
                                                        monster.m_curActivedObj = this;
                                                }
                                                break;
                                }
                        }
                }
        }
        public TimeEvent[] mTimeEvent;

        /// <summary>
        /// Debug.DrawLine with no duration lasts one frame, so this must be called every frame to
        /// stay visible.
        /// </summary>
        public void drawLine()
        {
                if (objActivedAfterActive == null)
                {
                        return;
                }
                for (int i = 0; i < objActivedAfterActive.Length; i++)
                {
                        if (objActivedAfterActive[i] != null)
                        {
                                Debug.DrawLine(transform.position, objActivedAfterActive[i].transform.position, Color.green);
                        }
                }
        }

}
