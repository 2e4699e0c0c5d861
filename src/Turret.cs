/*
 * Drives a turret that wakes when the player comes within mAtkDistance, turns its barrel toward
 * the player and fires two pooled bullets per shot. Update gates everything on the game and camera
 * state and on mActiveObject being null. A woken turret adds itself to the active map's turret
 * list, and dying removes it. Aiming compares the barrel direction with the line to the player;
 * each shot raycasts from two skeleton bones to decide where each bullet stops and whether the
 * player is hit. Other code damages it through excuteDamage, which flashes it red, shrinks the HP
 * bar and breaks it.
 */
using UnityEngine;
using Spine.Unity;
using lormeRel;

public class Turret : MonoBehaviour
{
    /// <summary>
    /// Counts down one second between checks of whether turning is widening the gap to the player.
    /// </summary>
    private float cheachDelta = 1;
    [Tooltip("角速度")]
    public float mAngleSpeed;

    [Tooltip("攻击范围")]
    public float mAtkDistance;

    [Tooltip("子弹")]
    public GameObject mBulletObject1;
    public GameObject mBulletObject2;
    private string bulletPrefab = "";
    private GameObject mRole;
    /// <summary>
    /// Unsigned aim gap, in degrees, from the previous frame.
    /// </summary>
    private float mLastAngle;

    /// <summary>
    /// 0 is idle, 1 shooting, 2 appearing; both non-zero states hold Update until the animation
    /// completes and animaComplete returns to standby.
    /// </summary>
    private int mAnimaStateIdx = 0;

    private Spine.Unity.SkeletonAnimation mSkeleton;

    [Tooltip("伤害")]
    public float mDamage;

    [Tooltip("血量")]
    public float mHp;
    private float mHpSrc;

    [Tooltip("血条")]
    public GameObject mHpBar;
    private Vector3 mVHpScale;

    [Tooltip("激活炮台的对象")]
    public GameObject mActiveObject;

    [Tooltip("被子弹攻击的音效")]
    public AudioClip mHitedAudio;

    [Tooltip("发射子弹的音效")]
    public AudioClip mShootAudio;

    [Tooltip("被打爆的音效")]
    public AudioClip mDestroyAudio;

    private AudioSource mAudioSource;

    private bool mIsActive = false;

    /// <summary>
    /// -1 means no hit flash; otherwise it counts the seconds since the last hit, and the colour is
    /// restored to white after 0.1 s.
    /// </summary>
    private float mDamageTime = -1;
    // 怪物普通攻击间隔
    private float mattackDelta;
	// Use this for initialization
	void Start ()
    {
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        mSkeleton = this.GetComponent<Spine.Unity.SkeletonAnimation>();
        mSkeleton.state.Complete += new Spine.AnimationState.TrackEntryDelegate(this.animaComplete);
        // Original HP, used as the denominator when scaling the HP bar.
        mHpSrc = mHp;
        mVHpScale = mHpBar.transform.localScale;

        // The prefab path of the scene bullet is kept so that pooled instances can be fetched for
        // each shot; the scene bullets themselves are hidden below.
        BulletLogic bullet = mBulletObject1.GetComponent<BulletLogic>();
        bulletPrefab = bullet.mPrefab;
        BulletPool.getInstance().AddBullet(bullet.mPrefab, 2, false);

        mBulletObject1.SetActive(false);
        mBulletObject2.SetActive(false);

        mattackDelta = 0;
	}

    private void animaComplete(Spine.TrackEntry entry)
    {
        // A broken turret is disabled, so completions after its death are ignored.
        if(!this.enabled)
        {
            return;
        }
        if (mAnimaStateIdx == 1)
        {
            mAnimaStateIdx = 0;
            mSkeleton.state.SetAnimation(0, "body1_standby", true);
            
        }
        else if(mAnimaStateIdx == 2)
        {
            mAnimaStateIdx = 0;
            mSkeleton.state.SetAnimation(0, "body1_standby", true);
        }
    }

    public void excuteDamage(float damage)
    {
        if(!this.enabled)
        {
            return;
        }
        // Damage is ignored while mActiveObject is still set, which matches the dormant state in
        // Update.
        if (mActiveObject != null)
        {
            return;
        }
        mHp -= damage;
        mSkeleton.skeleton.SetColor(Color.red);
        if(mHitedAudio != null)
        {
            AudioManager.playAudio(mAudioSource, mHitedAudio);
        }

        // Breaks once HP falls below 0; clamping to 0 then shrinks the bar to zero width.
        if (mHp < 0)
        {
            mSkeleton.state.SetAnimation(0, "body1_broken", false);
            if (mDestroyAudio != null)
            {
                AudioManager.playAudio(mAudioSource,mDestroyAudio);
            }
            mHp = 0;
            // Disabling stops Update, so a broken turret never aims or fires again.
            this.enabled = false;
            mSkeleton.skeleton.SetColor(Color.white);
            mDamageTime = -1;
            Global.mcurActivedMap.mturrets.Remove(this);
        }
        Vector3 pos = mVHpScale;
        // Example: with mHpSrc 100, 30 damage leaves 70, so the bar keeps 0.7 of its original x
        // scale.
        pos.x *= ( mHp  / mHpSrc);
        mHpBar.transform.localScale = pos;
        mDamageTime = 0;
    }

	// Update is called once per frame
	void Update ()
    {
        if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        if (mActiveObject != null)
        {
            return;
        }

        if(mDamageTime >= 0)
        {
            mDamageTime += Time.deltaTime;
            if(mDamageTime > 0.1f)
            {
                mSkeleton.skeleton.SetColor(Color.white);
                mDamageTime = -1;
            }
        }

        // The cooldown ticks only on frames that get past the game-state and dormancy checks
        // above.
        mattackDelta -= Time.deltaTime;
        if (mattackDelta > 0)
        {
            return;
        }

        if (mAnimaStateIdx == 2)
        {
            return;
        }
        if (mAnimaStateIdx == 1)
        {
            return;
        }

        Vector2 turretPos = this.transform.position;
        Vector2 rePos = mRole.transform.position;
        // Out of range, the turret neither turns nor fires.
        if (Vector2.Distance(turretPos, rePos) <= mAtkDistance)
        {

            // The first in-range frame only plays the appear animation and registers the turret;
            // aiming begins after that animation completes.
            if (!mIsActive)
            {
                mIsActive = true;
                mSkeleton.state.SetAnimation(0, "body1_appear", false);
                mAnimaStateIdx = 2;
                Global.mcurActivedMap.mturrets.Add(this);
            }
            else
            {
                // Rotates Vector2.down by the turret's z angle to get the barrel direction: z 0
                // gives (0, -1), and z 90 gives (1, 0).
                Vector2 mOriginVec = Vector2.down;
                float cAngle = this.transform.rotation.eulerAngles.z;
                Vector2 vec = Vector2.zero;
                float sinValue = Mathf.Sin(cAngle * Mathf.Deg2Rad);
                float cosValue = Mathf.Cos(cAngle * Mathf.Deg2Rad);
                vec.x = mOriginVec.x * cosValue - mOriginVec.y * sinValue;
                vec.y = mOriginVec.x * sinValue + mOriginVec.y * cosValue;
                Vector2 vecTarget = rePos - turretPos;
                // Vector2.Angle is unsigned, from 0 to 180, so it shows how far off the aim is but
                // not which way to turn.
                float angleDelta = Vector2.Angle(vec,vecTarget);

                // A gap within 3 degrees counts as aimed.
                if (Mathf.Abs(angleDelta) <= 3)
                {
                    if (mattackDelta > 0)
                    {
                        return;
                    }
                    mAnimaStateIdx = 1;
                    mSkeleton.state.ClearTracks();
                    mSkeleton.state.SetAnimation(0, "body1_shoot", true);
                    
                    // The next shot waits one full cycle of the shoot animation.
                    mattackDelta = mSkeleton.state.GetCurrent(0).Animation.duration;

                    // Bones "1" and "2" give the two muzzle positions in world space.
                    Spine.Bone bone = mSkeleton.skeleton.FindBone("1");
                    Spine.Bone bone2 = mSkeleton.skeleton.FindBone("2");
                    Vector3 leftHand = bone.GetWorldPosition(this.transform);
                    Vector3 rightHand = bone2.GetWorldPosition(this.transform);


                    mBulletObject1 = BulletPool.getInstance().GetBullet(bulletPrefab);
                    mBulletObject2 = BulletPool.getInstance().GetBullet(bulletPrefab);

                    Vector3 v3Angle = Vector3.zero;
                    v3Angle.z = cAngle - 90;
                    mBulletObject1.transform.rotation = Quaternion.Euler(v3Angle);
                    mBulletObject2.transform.rotation = Quaternion.Euler(v3Angle);
                    Vector2 pos1 = Vector2.zero;
                    pos1.x = leftHand.x;
                    pos1.y = leftHand.y;

                    Vector2 pos2 = Vector2.zero;
                    pos2.x = rightHand.x;
                    pos2.y = rightHand.y;

                    
                    // (cos(c-90), sin(c-90)) equals (sin c, -cos c), the same barrel direction
                    // computed above, so the rays follow the barrel.
                    float sinValue1 = Mathf.Sin((cAngle - 90) * Mathf.Deg2Rad);
                    float cosValue1 = Mathf.Cos((cAngle - 90) * Mathf.Deg2Rad);

                    Vector2 vecLineToTarget1 = Vector2.zero;
                    vecLineToTarget1.x = 100 * cosValue1;
                    vecLineToTarget1.y = 100 * sinValue1;

                    BulletLogic bullet1 = mBulletObject1.GetComponent<BulletLogic>();
                    bullet1.reset(0);
                    bullet1.mNeedRecycle = true;

                    BulletLogic bullet2 = mBulletObject2.GetComponent<BulletLogic>();
                    bullet2.reset(0);
                    bullet2.mNeedRecycle = true;

                    bullet1.waiteForRecy = 0;
                    bullet2.waiteForRecy = 0;

                    RaycastHit2D[] raycastHits = Physics2D.RaycastAll(pos1, vecLineToTarget1);
                    RaycastHit2D[] raycastHits2 = Physics2D.RaycastAll(pos2, vecLineToTarget1);


                    int nCount = raycastHits.Length;
                    float len = 0;
                    Vector2 bulletTargetPos = Vector2.zero;
                    // Scans hits in array order; a map, door, explosive or the player stops the
                    // scan and sets where the bullet lands, and any other collider is passed
                    // through.
                    for (int i = 0; i < nCount; i++)
                    {
                        RaycastHit2D raycastHit = raycastHits[i];
                        if(raycastHit.collider.CompareTag("map"))
                        {
                            len = raycastHit.distance;
                            bulletTargetPos = raycastHit.point;
                            bullet1.mHitEft.transform.position = raycastHit.point;
                            break;
                        }
                        else if(raycastHit.collider.CompareTag("door"))
                        {
                            len = raycastHit.distance;
                            bulletTargetPos = raycastHit.point;
                            // Door, explosive and player hits extend the travel distance by 0.1
                            // past the hit point; map hits do not.
                            len = len + 0.1f;
                            bullet1.mHitEft.transform.position = raycastHit.point;
                            break;
                        }
                        else if(raycastHit.collider.CompareTag("explosive"))
                        {
                            len = raycastHit.distance;
                            len = len + 0.1f;
                            bulletTargetPos = raycastHit.point;
                            bullet1.mHitEft.transform.position = raycastHit.point;
                            break;
                        }
                        else if(raycastHit.collider.gameObject == mRole)
                        {
                            playerContral contral = mRole.GetComponent<playerContral>();
                            // The player takes damage at the moment of firing, not when the bullet
                            // arrives.
                            contral.excuteDamage(mDamage);
                            len = raycastHit.distance;
                            len = len + 0.1f;
                            bulletTargetPos = raycastHit.point;
                            bullet1.mHitEft.transform.position = raycastHit.point;
                            // The failure cause is recorded only when this hit brings the player's
                            // HP percent to zero or below.
                            if(contral.HpPecent() <= 0)
                            {
                                Global.faildType = "killed by turret";
                            }
                            break;
                        }
                    }
                    Vector3 pos = Vector3.zero;
                    pos.x = leftHand.x;
                    pos.y = leftHand.y;
                    // Bullets sit at z -0.5, with x and y taken from the muzzle bone.
                    pos.z = -0.5f;
                    mBulletObject1.transform.position = pos;
                    Vector3 effectAngle1 = mBulletObject1.transform.eulerAngles;
                    // The hit effect takes the bullet's rotation.
                    bullet1.mHitEft.transform.rotation = Quaternion.Euler(effectAngle1);
                    // 子弹运动到碰撞点的时间
                    bullet1.waiteForRecy = 0;
                    // Bullets travel 30 units per second: 6 units to a door plus 0.1 gives 6.1 /
                    // 30, about 0.2 s. With no matching hit, len stays 0 and the target stays at
                    // the world origin.
                    float moveTime = len / 30;

                   

                    bullet1.MovetTo(bulletTargetPos, moveTime, 0);
                    

                    nCount = raycastHits2.Length;
                    
                    // The same scan for the second muzzle, which damages the player again if its
                    // ray also reaches them.
                    for (int i = 0; i < nCount; i++)
                    {
                        RaycastHit2D raycastHit = raycastHits2[i];
                        if (raycastHit.collider.CompareTag("map"))
                        {
                            float _len = raycastHit.distance;
                            bullet2.mHitEft.transform.position = raycastHit.point;
                            bulletTargetPos = raycastHit.point;
                            break;
                        }
                        else if (raycastHit.collider.CompareTag("door"))
                        {
                            float _len = raycastHit.distance;
                            bullet2.mHitEft.transform.position = raycastHit.point;
                            bulletTargetPos = raycastHit.point;
                            break;
                        }
                        else if(raycastHit.collider.CompareTag("explosive"))
                        {
                            float _len = raycastHit.distance;
                            bullet2.mHitEft.transform.position = raycastHit.point;
                            bulletTargetPos = raycastHit.point;
                            break;
                        }
                        else if (raycastHit.collider.gameObject == mRole)
                        {
                            playerContral contral = mRole.GetComponent<playerContral>();
                            contral.excuteDamage(mDamage);
                            float _len = raycastHit.distance;
                            bullet2.mHitEft.transform.position = raycastHit.point;
                            bulletTargetPos = raycastHit.point;
                            if(contral.HpPecent() <= 0)
                            {
                                Global.faildType = "killed by turret";
                            }
                            break;
                        }
                    }
                    Vector3 pos12 = Vector3.zero;
                    pos12.x = rightHand.x;
                    pos12.y = rightHand.y;
                    pos12.z = -0.5f;
                    mBulletObject2.transform.position = pos12;

                    Vector3 effectAngle = mBulletObject2.transform.eulerAngles;
                    bullet2.mHitEft.transform.rotation = Quaternion.Euler(effectAngle);
                    moveTime = len / 30;

                    bullet2.MovetTo(bulletTargetPos, moveTime, 0);
                    // 两孔子弹的音效播放一次即可
                    if (mShootAudio != null)
                    {
                        AudioManager.playAudio(mAudioSource, mShootAudio);
                    }
                }
                else
                {
                    // While off aim, the current gap is compared with the previous frame's once a
                    // second, and a growing gap reverses the turn direction; for example, 41
                    // degrees now after 40 last frame flips the sign of mAngleSpeed.
                    cheachDelta -= Time.deltaTime;
                    if(cheachDelta <= 0)
                    {
                        cheachDelta = 1;
                        if(Mathf.Abs(angleDelta) > mLastAngle)
                        {
                            mAngleSpeed = - mAngleSpeed;
                        }
                    }

                    mLastAngle = Mathf.Abs(angleDelta);
                    // Turns by mAngleSpeed degrees per second.
                    cAngle += mAngleSpeed * Time.deltaTime;

                    Vector3 pos = Vector3.zero;
                    pos.z = cAngle;
                    this.transform.rotation = Quaternion.Euler(pos);
                    // Resets the HP bar's world rotation so the bar stays level while the turret
                    // turns.
                    mHpBar.transform.rotation = Quaternion.Euler(Vector3.zero);
                }
                
            }
            
        }
  
	}
}
