/*
 * Destructible explosive on the map that bullets damage through excuteDamage. Each hit lowers hp,
 * flashes the skeleton red, plays hit audio and switches the Spine animation as hp crosses the
 * configured state thresholds. When hp reaches zero the collider is disabled. A Spine event named
 * "attacking" shakes the camera and damages players in the linked attack box, and once an
 * animation completes while dead, the fire object is switched on. Update then repeats fire damage
 * at a fixed interval and clears the red tint after 0.1 seconds. Start links the attack box back
 * to this object and hooks the Spine callbacks, so it has to run before any of this.
 */
using Evdanor.RoleControllers;
using NetGame;
using lormeRel;
using UnityEngine;
using Spine.Unity;

public class MapNetObject : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;
    Spine.AnimationState spineAnimationState;
    Spine.Skeleton skeleton;
    [Tooltip("伤害")]
    public float mDamage;
    [Tooltip("被打爆的声音")]
    public AudioClip mDestroyAudio;
    [Tooltip("被子弹打的声音")]
    public AudioClip mHitAudio;
    AudioSource mAudioSource;
    /// <summary>
    /// Negative means no flash is running; any value from 0 upward is counting toward the
    /// 0.1-second cutoff in Update.
    /// </summary>
    private float mHurtEftTime = -1;
    [Tooltip("可攻击的属性")]
    public AtkedInfo info;
    public MapNetExplosivesAttackBox m_AttackBox;
    [Tooltip("爆炸后的火")]
    public GameObject mFire;
    [Tooltip("火产生伤害的时间间隔")]
    public float mFireAtkDelta;
    [Tooltip("火的伤害值")]
    public float mFireDamage;
    /// <summary>
    /// Starts at 0, so the first fire tick after the fire appears deals damage at once.
    /// </summary>
    private float fireAtkTime;


    void Start()
    {
        // The attack box reads mObject.mFire when a player enters, so this link has to exist
        // before any trigger fires.
        m_AttackBox.mObject = this;
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.state;
        skeleton = skeletonAnimation.Skeleton;
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        spineAnimationState.Complete += spineAmiantionCompelte;
        spineAnimationState.Event += spineAniamEvent;
    }

    public void excuteDamage(float damage)
    {
        // Once hp is at or below zero, further hits are ignored, so no extra effects or state
        // changes run.
        if (info.mAllHp <= 0)
        {
            return;
        }
        //减少当前的血量
        info.mAllHp -= damage;
        //处理特效
        damageEft();
    }

    void damageEft()
    {
        if (mHitAudio != null && mAudioSource != null)
        {
            AudioManager.playAudio(mAudioSource, mHitAudio);
        }
        //处理状态跳转
        int idx = -1;
        // Keeps the last index in array order whose threshold is at or above hp. For thresholds
        // 100, 50 and 0 with hp 40, indices 0 and 1 match, so idx ends as 1.
        for (int i = 0; i < info.states.Length; i++)
        {
            if (info.mAllHp <= info.states[i].curHp)
            {
                idx = i;
            }
        }
        if (info.mCurStateIdx != idx)
        {
            info.mCurStateIdx = idx;
            // Plays the new state's animation once, not looped; its completion is what can light
            // the fire when dead.
            spineAnimationState.SetAnimation(0, info.states[idx].curAnimaName, false);
        }
        if (info.mAllHp <= 0)
        {
            // Disabling the collider keeps bullets from triggering on this object again.
            GetComponent<BoxCollider2D>().enabled = false;
            //播放爆炸的声音
            if (mDestroyAudio != null && mAudioSource != null)
            {
                AudioManager.playAudio(mAudioSource, mDestroyAudio);
            }

        }
        skeleton.SetColor(Color.red);
        mHurtEftTime = 0f;
    }

    void Update()
    {
        if (Global.mGameState == Game_State.Game_State_end)
        {
            return;
        }
        if (mHurtEftTime >= 0f)
        {
            mHurtEftTime += Time.deltaTime;
            if (mHurtEftTime >= 0.1f)
            {
                mHurtEftTime = -1;
                skeleton.SetColor(Color.white);
            }
        }
        if (info.mAllHp <= 0 && mFire != null && mFire.activeSelf)
        {
            fireAtkTime -= Time.deltaTime;
            if (fireAtkTime <= 0)
            {
                fireAtkTime = mFireAtkDelta;
                AttackPlayer(mFireDamage);
            }
        }
    }

    private void spineAmiantionCompelte(Spine.TrackEntry entry)
    {
        if (info.mAllHp <= 0 && mFire != null)
        {
            mFire.SetActive(true);
        }
    }

    private void spineAniamEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (Global.mGameState == Game_State.Game_State_end)
        {
            return;
        }
        if (e.data.name == "attacking")
        {
            Camera.main.SendMessage("shake", 6);
            AttackPlayer(mDamage);
        }
    }

    private void AttackPlayer(float damage)
    {
        // Runs backward so that RemoveAt only shifts entries that have already been visited.
        for (int i = m_AttackBox.collidPlayer.Count - 1; i >= 0; i--)
        {
            Vector2 p1 = transform.position;
            Vector2 p2 = m_AttackBox.collidPlayer[i].transform.position;
            if (Vector2.Distance(p1, p2) >= 2f)
            {
                //如果与玩家的距离超过了2f,则视为玩家离开了爆炸盒子的范围
                //关闭动态生成的火焰
                m_AttackBox.collidPlayer[i].mHurtFire.SetActive(false);
                //直接这里移除出去
                m_AttackBox.collidPlayer.RemoveAt(i);
            }
            else
            {
                //如果玩家还在有效的距离。设置下伤害值
                if (m_AttackBox.collidPlayer[i].photonView.isMine)
                {
                    // Only the owning client applies the damage, while the fire effect below is
                    // switched on for every client.
                    m_AttackBox.collidPlayer[i].setDamage(damage, -1);
                }
                //打开火焰
                if (!m_AttackBox.collidPlayer[i].mHurtFire.activeSelf)
                {
                    m_AttackBox.collidPlayer[i].mHurtFire.SetActive(true);
                }
            }
        }
    }

    [System.Serializable]
    public class AtkedInfo
    {
        [Tooltip("物体的总血量")]
        public float mAllHp;
        [Tooltip("物体的状态")]
        public AtkedStateInfo[] states;
        [HideInInspector]
        public int mCurStateIdx = -1;
    }

    [System.Serializable]
    public class AtkedStateInfo
    {
        [Tooltip("当前状态下的血量值")]
        public float curHp;
        [Tooltip("当前状态下的动画名称")]
        public string curAnimaName;
    }

}
