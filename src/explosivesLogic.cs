/*
 * Destructible explosive prop driven by a Spine animation. Damage lowers info.mAllHp, switches to
 * the animation stage the hp has fallen to and flashes the skeleton red for 0.1 s. At zero hp
 * Spine callbacks are hooked: an 'attacking' event damages active monsters in the trigger, and
 * animation completion shows mFire, which then burns them every mFireAtkDelta seconds.
 */
using lormeRel;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class explosivesLogic : BaseScript
{
    SkeletonAnimation skeletonAnimation;
    Spine.Skeleton skeleton;
    Spine.AnimationState spineAnimationState;
    [Serializable]
    public class AtkedStateInfo
    {
        /// <summary>
        /// One damage stage: once hp is at or below curHp, this animation plays.
        /// </summary>
        [Tooltip("当前状态下的血量值")]
        public float curHp;
        [Tooltip("当前状态下的动画名称")]
        public string curAnimaName;
    }
    [Serializable]
    public class AtkedInfo
    {
        [Tooltip("物体的总血量")]
        public float mAllHp;
        [Tooltip("物体的状态")]
        public AtkedStateInfo[] states;
        /// <summary>
        /// Stage currently shown; -1 until a first threshold is reached.
        /// </summary>
        [HideInInspector]
        public int mCurStateIdx = -1;
    }

    [Tooltip("对怪物的伤害")]
    public float mDamage;
    [Tooltip("爆炸物")]
    public GameObject mObject;
    [Tooltip("爆炸后的火")]
    public GameObject mFire;
    [Tooltip("火对怪物产生伤害的时间间隔")]
    public float mFireAtkDelta;
    [Tooltip("火的伤害值")]
    public float mFireDamage;
    [Tooltip("被打爆的声音")]
    public AudioClip mDestroyAudio;
    [Tooltip("被子弹打的声音")]
    public AudioClip mHitAudio;

    private AudioSource mAudioSource;

    [Tooltip("爆炸物的类型")]
    public ExplosiveType mType;
    [Tooltip("可攻击门的属性")]
    public AtkedInfo info;

    
    GameObject mRole;
    /// <summary>
    /// Monsters whose trigger colliders entered this prop's trigger; read by AtkMonster.
    /// </summary>
    List<GameObject> attackedMonster;
    float fireAtkTime;
    /// <summary>
    /// -1 means no flash in progress; otherwise seconds since the red flash began.
    /// </summary>
    float mHurtEftTime = -1.0f;
    // Use this for initialization
    void Start()
    {
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        skeletonAnimation = mObject.GetComponent<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.state;
        skeleton = skeletonAnimation.skeleton;

        attackedMonster = new List<GameObject>();
        if (mFire != null)
        {
            mFire.SetActive(false);
        }
        // The first burn tick comes one full mFireAtkDelta after the fire appears.
        fireAtkTime = mFireAtkDelta;
    }
    // Update is called once per frame
    void Update()
    {
        base.Update();
        if (mHurtEftTime >= 0)
        {
            mHurtEftTime += Time.deltaTime;
            // After 0.1 s the red tint set in damageEft goes back to white.
            if (mHurtEftTime >= 0.1f)
            {
                mHurtEftTime = -1.0f;
                skeleton.SetColor(Color.white);
            }
        }

        if (info.mAllHp <= 0.0f && mFire != null && mFire.activeSelf)
        {
            fireAtkTime -= Time.deltaTime;
            if (fireAtkTime <= 0.0f)
            {
                fireAtkTime = mFireAtkDelta;
                AtkMonster(mFireDamage);
            }
        }
    }

    void spineAmiantionCompelte(Spine.TrackEntry entry)
    {
        if (info.mAllHp <= 0 && mFire!=null)
        {
            mFire.SetActive(true);
        }
    }

    void spineAniamEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        // Blast damage lands on the animation's 'attacking' event, not when hp reaches zero.
        if (e.data.name == "attacking")
        {
            Camera.main.SendMessage("shake", 6);
            AtkMonster(mDamage);

        }
    }

    void AtkMonster(float damage)
    {
        // Counts monsters killed by this call and stores the count as ACHIVETYPE_MAX_BOOM when it
        // beats the value read at index 17.
        int deadNum = 0;
        for (int i = 0; i < attackedMonster.Count; i++)
        {
            if (attackedMonster[i] == null) continue;
            MonsterAi monsterAi = attackedMonster[i].GetComponent<MonsterAi>();
            // Monsters no longer active are skipped, which also covers ones left in the list after
            // dying.
            if (monsterAi.monsterState != MONSTER_STATE.MONSTER_STATE_ACTIVE) continue;
            monsterAi.excuteDamage(damage,true,true);
            if (monsterAi.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
            {
                deadNum += 1;
            }
        }
        if (deadNum > PlayerData.getAchiveValues(17))
        {
            PlayerData.setAvhiveValue(ACHIVETYPE.ACHIVETYPE_MAX_BOOM, deadNum);
        }
    }

    /// <summary>
    /// Hp drops at once, but damageEft(false) runs later through CallBackDelay, so no fire is
    /// attached.
    /// </summary>
    public void excuteDamageWithDelay(float damage,float delay)
    {
        if (info.mAllHp <= 0) return;
        info.mAllHp -= damage;
        CallBackDelay(delay, damageDelay);
    }

    void damageDelay()
    {
        damageEft(false);
    }

    public void excuteDamage(float damage,bool needfire =false)
    {
        // Further damage is ignored once hp is at or below zero.
        if (info.mAllHp<=0) return;
        info.mAllHp -= damage;
        damageEft(needfire);
    }

    void damageEft(bool needfire)
    {
        if (mHitAudio != null)
        {
            AudioManager.playAudio(mAudioSource, mHitAudio);
        }
        int validStateIdx = -1;
        // Picks the last stage whose threshold hp has reached: thresholds 80, 40, 0 with hp 35
        // give index 1. Above every threshold the index stays -1, matching the initial
        // mCurStateIdx, so nothing plays.
        for (int i = 0; i < info.states.Length; i++)
        {
            if (info.mAllHp <= info.states[i].curHp)
            {
                validStateIdx = i;
            }
        }
        if (info.mCurStateIdx != validStateIdx)
        {
            info.mCurStateIdx = validStateIdx;
            spineAnimationState.SetAnimation(0, info.states[validStateIdx].curAnimaName, false);
        }

       
        if (info.mAllHp <= 0)
        {
            mObject.GetComponent<BoxCollider2D>().enabled = false;
            // A fire attached by earlier hits is removed before the blast sequence.
            Transform fireTrans = transform.Find("fire");
            if (fireTrans != null)
            {
                GameObject.Destroy(fireTrans.gameObject);
            }

            // Subscribing only now makes the blast event and final fire react only to animations
            // played after death.
            spineAnimationState.Complete += spineAmiantionCompelte;
            spineAnimationState.Event += spineAniamEvent;
            if (mDestroyAudio != null)
            {
                AudioManager.playAudio(mAudioSource, mDestroyAudio);
            }
            clearTimeCounter();
        }
        else if(needfire)
        {
            // At most one attached fire at a time; its name lets this lookup and the death branch
            // find it, and it is destroyed after 5 seconds.
            if (transform.Find("fire")==null)
            {
                GameObject fire = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/fire"));
                fire.name = "fire";
                fire.transform.parent = transform;
                Vector3 initPos = Vector3.zero;
                initPos.z = -2.1f;
                fire.transform.localPosition = initPos;
                GameObject.Destroy(fire, 5.0f);
            }

        }
        skeleton.SetColor(Color.red);
        mHurtEftTime = 0.0f;
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        // A monster leaving while not active stays in the list; AtkMonster skips it by state.
        if (other.gameObject.CompareTag("monster") && other.isTrigger) 
        {
            MonsterAi monsterAi = other.gameObject.GetComponent<MonsterAi>();
            if (monsterAi.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE)
            {
                attackedMonster.Remove(other.gameObject);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("monster") && other.isTrigger)
        {
            attackedMonster.Add(other.gameObject);
        }
    }
   
}
