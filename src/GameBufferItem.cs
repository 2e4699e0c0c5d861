/*
 * Runs a pickup placed on the map. While the game is running it counts down a lifetime, and it
 * activates when the battle role comes within mActiveDistance. On activation it does one of three
 * things: it changes Global bullet timers, it fires a ring of bullets, or it explodes with area
 * damage. With a SkeletonAnimation, expiry and activation play the "die" and "bomb" animations,
 * and actionEvent and actionComplete, hooked up in Start, apply the damage and destroy the object.
 * Without a skeleton, the item only pulses and spins by tweens and is destroyed at once.
 * mActionState goes from standby to actived, or to destory for the rotating-shoot type, which
 * bufferUpdate then services until mRotateShootNum bullets are out.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class GameBufferItem : MonoBehaviour
{
    [Tooltip("道具存在的时间")]
    public float mShowTime =10;


    [Tooltip("道具类型")]
    public bufferItemType mBufType;

    [Tooltip("触发距离")]
    public float mActiveDistance =0.2f;
    [Tooltip("伤害大小")]
    public float mDamage = 0;

    [Tooltip("眩晕时间")]
    public float mXuanYunShijian = 0;

    [Tooltip("旋转发射的间隔")]
    public float mRotateShootDelta = 0.01f;
    [Tooltip("旋转发射的数量")]
    public float mRotateShootNum = 20;

    [Tooltip("攻击范围半径")]
    public float mDamageRadius = 2.7f;

    /// <summary>
    /// When true, the bomb event damages only the battle role within mDamageRadius; when false, it
    /// damages and stuns monsters of the active map instead.
    /// </summary>
    [HideInInspector]
    public bool attackrole = false;


    /// <summary>
    /// bufferUpdate and actionComplete branch on this: standby until picked up, actived once
    /// touched, destory while a rotating-shoot item is firing.
    /// </summary>
    protected spineActionState mActionState = spineActionState.spineActionState_standby;
    private SkeletonAnimation mSkeleton;

    /// <summary>
    /// Set when the lifetime first runs out, so the die animation or Destroy is started a single
    /// time.
    /// </summary>
    bool isdismiss = false;
    GameObject mRole;

    /// <summary>
    /// Time gathered toward the next rotating-shoot bullet; Start seeds it with mRotateShootDelta
    /// so the first bullet fires on the first firing frame.
    /// </summary>
    float mRotateShootTiming;

    /// <summary>
    /// Bullets fired so far; it also sets each bullet's angle at 15 degrees per shot, so 20 shots
    /// cover 0 to 285 degrees.
    /// </summary>
    int mShootedNum = 0;


    private void Start()
    {
        mSkeleton = GetComponent<SkeletonAnimation>();
        // Subscribing here sends the end of every animation to actionComplete and every Spine
        // event, such as the bomb frame, to actionEvent.
        if (mSkeleton != null)
        {
            mSkeleton.state.Complete += actionComplete;
            mSkeleton.state.Event += actionEvent;
        }
        else
        {
            // Without a skeleton, tweens animate the item: a scale pulse from 1 to 1.1 and back
            // over 1.4 seconds that loops forever, plus a steady 360-degree spin every 4 seconds.
            Tweener t1 = transform.DOScale(Vector3.one * 1.1f, 0.7f);
            t1.SetEase(Ease.Linear);
            Tweener t2 = transform.DOScale(Vector3.one, 0.7f);
            t2.SetEase(Ease.Linear);
            Sequence seq = DOTween.Sequence();
            seq.Append(t1);
            seq.Append(t2);
            seq.SetLoops(-1);
            Tweener roteate = transform.DOBlendableRotateBy(new Vector3(0, 0, 360), 4, RotateMode.Fast);
            roteate.SetLoops(-1);
            roteate.SetEase(Ease.Linear);
        }
        // Found once by name; bufferUpdate and actionEvent read its position, so the role must
        // exist when Start runs.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);

        mRotateShootTiming = mRotateShootDelta;

        // Endless mode replaces the Inspector lifetime with 15 seconds.
        if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
        {
            mShowTime = 15;
        }
    }


    private void Update()
    {
        bufferUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Update passes Time.deltaTime. Outside the running state nothing happens, so the lifetime and
    /// the firing also pause.
    /// </summary>
    public virtual void bufferUpdate(float Deltatime)
    {
        if (Global.mGameState != Game_State.Game_State_Runing)
            return;

        if (mActionState == spineActionState.spineActionState_standby)
        {
            mShowTime -= Deltatime;
            if( mShowTime <= 0 && !isdismiss)
            {
                isdismiss = true;
                if (mSkeleton != null)
                {
                    mSkeleton.state.SetAnimation(0, "die", false);
                }
                else
                {
                    Destroy(this.gameObject);
                }
                return;
            }

            Vector2 tmp1 = mRole.transform.position;
            Vector2 tmp2 = transform.position;
            // Pickup uses 2D distance and ignores z; with the default 0.2, the role must nearly
            // overlap the item.
            if (Vector2.Distance(tmp1, tmp2) <= mActiveDistance)
            {
                mActionState = spineActionState.spineActionState_actived;
                // For the rotating-shoot type, bufActived overwrites the actived state with
                // destory, so the firing block below starts in this same frame.
                bufActived();
                if (mSkeleton != null)
                {
                    // ClearTracks drops the looping standby animation so bomb plays alone; its
                    // event and its end then reach actionEvent and actionComplete.
                    mSkeleton.state.ClearTracks();
                    mSkeleton.state.SetAnimation(0, "bomb", false);
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
        }

        if (mActionState == spineActionState.spineActionState_destory && mBufType == bufferItemType.bufferItemType_Rotateshoot)
        {
            mRotateShootTiming += Deltatime;
            // With the default 0.01 delta and a 60 fps frame of about 0.0167 seconds, this passes
            // every frame, so one bullet leaves per frame at most.
            if(mRotateShootTiming >= mRotateShootDelta)
            {
                // The timer is reset to zero rather than reduced, so leftover time is dropped.
                mRotateShootTiming = 0;
                GameObject bullet = Resources.Load<GameObject>("Prefabs/bfshoot");
                var ss = Instantiate(bullet);
                Vector3 tmppos = transform.position;
                tmppos.z = -2.1f;
                ss.transform.position = tmppos;
				Vector3 angle = Vector3.zero;
				angle.z = mShootedNum * 15;
                ss.transform.rotation = Quaternion.Euler(angle);
                Rigidbody2D body = ss.GetComponent<Rigidbody2D>();
                Vector2 bodyspeed = Vector2.zero;

                // Sin and cos are swapped into y and x below, so velocity is Speed times (cos,
                // sin) of the angle: at 90 degrees the bullet moves straight up, matching its z
                // rotation.
                float bsx = Mathf.Sin(angle.z * Mathf.Deg2Rad);
                float bsy = Mathf.Cos(angle.z * Mathf.Deg2Rad);
                BufferShoot bfs = ss.GetComponent<BufferShoot>();
                bfs.mDamage = mDamage;
                bodyspeed.x = bfs.Speed * bsy;
                bodyspeed.y = bfs.Speed * bsx;
                body.velocity = bodyspeed;

                mShootedNum++;

                Camera.main.SendMessage("playeSound", "item_shoot");

                if (mShootedNum >= mRotateShootNum)
                {
                    Destroy(this.gameObject);
                }

            }
        }
    }



    /// <summary>
    /// The sanshe and zimudang types load Global.mBufferBulletDelta into one of two Global timers
    /// and zero the other.
    /// </summary>
    void bufActived()
    {
        if(mBufType == bufferItemType.bufferItemType_Rotateshoot)
        {
            mActionState = spineActionState.spineActionState_destory;
        }else if(mBufType == bufferItemType.bufferItemType_sanshe)
        {
			Global.mBuffer2BulletTime = 0;
            Global.mBufferBulletTime = Global.mBufferBulletDelta;
        }else if(mBufType == bufferItemType.bufferItemType_zimudang)
        {
            Global.mBufferBulletTime = 0;
            Global.mBuffer2BulletTime = Global.mBufferBulletDelta;
        }

    }


    /// <summary>
    /// sanshe and zimudang act only through bufActived, so their events are ignored; other
    /// non-rotating types apply area effects on the event named bomb.
    /// </summary>
    private void actionEvent(Spine.TrackEntry entry, Spine.Event e)
    {
		if(mBufType == bufferItemType.bufferItemType_zimudang || 
		mBufType == bufferItemType.bufferItemType_sanshe )
		{
			return;
		}
        if (mBufType != bufferItemType.bufferItemType_Rotateshoot && e.data.Name == "bomb")
        {
            Camera.main.SendMessage("playeSound", "explode_grenade1");

            if (attackrole)
            {
                Vector2 tmp1 = mRole.transform.position;
                Vector2 tmp2 = transform.position;
                if (Vector2.Distance(tmp1, tmp2) <= mDamageRadius)
                {
                    mRole.GetComponent<playerContral>().excuteDamage(mDamage);
                }
            }
            else
            {
                for(int i = (Global.mcurActivedMap.mMonsters.Count -1); i >= 0; i--)
                {
                    var monster = Global.mcurActivedMap.mMonsters[i];
                    if (monster != null)
                    {
                        Vector2 tmp1 = monster.transform.position;
                        Vector2 tmp2 = transform.position;
                        if (Vector2.Distance(tmp1, tmp2) <= mDamageRadius)
                        {
                            // Damage and stun are independent: an item with zero mDamage can still
                            // stun, and each effect shakes the camera with its own strength, 12 or
                            // 3.
                            if (mDamage > 0)
                            {
                                monster.excuteDamage(mDamage);
                                Camera.main.SendMessage("shake", 12.0f);
                            }
                            if (mXuanYunShijian > 0)
                            {
                                monster.pauseMonster(mXuanYunShijian);
                                Camera.main.SendMessage("shake", 3.0f);
                            }
                        }
                    }
                   
                }
            }

        }
    }

    /// <summary>
    /// Runs when any animation ends. Once the lifetime is over, any ending destroys the item. A
    /// standby item restarts the looping standby animation, and an activated non-rotating item is
    /// destroyed when bomb ends.
    /// </summary>
    private void actionComplete(Spine.TrackEntry entry)
    {
        if (mShowTime <= 0)
        {
            Destroy(this.gameObject);
            return;
        }
        // The rotating-shoot type is in the destory state here, so it stays alive until
        // bufferUpdate has fired every bullet.
        if (mActionState == spineActionState.spineActionState_standby)
        {
            mActionState = spineActionState.spineActionState_standby;
            mSkeleton.state.SetAnimation(0, "standby", true);
        }else if(mActionState == spineActionState.spineActionState_actived && mBufType != bufferItemType.bufferItemType_Rotateshoot)
        {
            mActionState = spineActionState.spineActionState_destory;
            Destroy(this.gameObject);
        }



    }

}
