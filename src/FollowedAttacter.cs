/*
 * Extends the companion follow behaviour with health, a death state and automatic fire at the
 * nearest monster. Update first clears an expired red damage tint, then holds the companion still
 * during the camera move action or outside the running game state, and skips the rest once it is
 * dead. While active, it refreshes the target and the in-range flag through getNearestMonster,
 * moves in the same three distance bands as a plain follower and faces the target when there is
 * one. It calls fire whenever the attack timer reaches mAttackDelta.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using lormeRel;

public class FollowedAttacter : MonoBehaviour {

    [Tooltip("与主角保持的距离")]
    public float mDisToRole = 2.0f;

    [Tooltip("被主角激活的距离")]
    public float mActiveDis = 1.5f;

    [Tooltip("血量")]
    public float mHp;

    [Tooltip("伤害")]
    public float mDamage = 100.0f;

    [Tooltip("攻击距离")]
    public float mAttackDistance = 3.0f;

    [Tooltip("攻击间隔")]
    public float mAttackDelta = 0.2f;

    [Tooltip("开启特效")]
    public SkeletonAnimation skeletonAnimationFireEft;

    [Tooltip("每次发射的子弹数量")]
    public int mFireBulletNum = 6;

    private Transform mRole;
    private playerContral mPlayer;
    private SkeletonAnimation mSpineAnimation;
    private bool isActive = false;
    private Rigidbody2D mRigidbody;
    private Rigidbody2D mRoleRigidbody;
    /// <summary>
    /// Seconds since the red tint was applied; -1 means no tint is showing. excuteDamage sets it to
    /// 0, and Update restores white after 0.1 s.
    /// </summary>
    private float ColorTime = -1.0f;
    /// <summary>
    /// 0 standby2, 1 move, 2 died; the freeze branches in Update leave 2 alone, so the death
    /// animation is never replaced.
    /// </summary>
    private int AnimaIdx = 0;
    /// <summary>
    /// Written only by getNearestMonster, and fire is reached only in a frame where it is true.
    /// </summary>
    private bool mCanAttack = false;
    private GameObject mNearestMonster = null;
    private float mAttackTiming = 0;
    private AudioSource mAudioSource = null;

    /// <summary>
    /// False while the SG_shoot effect plays, so fire does not restart it; the Complete handler
    /// registered in Start sets it back.
    /// </summary>
    private bool mIsFireEftCopmlete = true;
    void Start() {

        mRole = GameObject.Find(Global.mcurBattleRoleObjectName).transform;
        mPlayer = mRole.GetComponent<playerContral>();

        mRigidbody = gameObject.GetComponent<Rigidbody2D>();
        mRoleRigidbody = mRole.GetComponent<Rigidbody2D>();

        mSpineAnimation = GetComponent<SkeletonAnimation>();
        mSpineAnimation.state.SetAnimation(0, "standby2", loop: true);

        Vector3 pos = this.transform.position;
        pos.z = -1.1f;
        this.transform.position = pos;
        AnimaIdx = 0;

        //射线图层
        string[] layerNames = { "maplayer", "door", "monsterlayer" };
        // Rays report only colliders on these layers; fire then tells the hits apart by tag.
        mBulletRayMask = LayerMask.GetMask(layerNames);

        mAudioSource = Camera.main.GetComponent<AudioSource>();
        // The Complete handler is subscribed once here to keep mIsFireEftCopmlete in step with the
        // effect, and the effect's local x and y are zeroed so it sits on this object.
        if (skeletonAnimationFireEft != null) {
            skeletonAnimationFireEft.state.Complete += spineFireEftComplete;
            Vector3 eftPos = skeletonAnimationFireEft.gameObject.transform.localPosition;
            eftPos.x = 0;
            eftPos.y = 0;
            skeletonAnimationFireEft.gameObject.transform.localPosition = eftPos;
        }
    }

    void spineFireEftComplete(Spine.TrackEntry entry) {
        mIsFireEftCopmlete = true;
    }

    /// <summary>
    /// Subtracts damage from mHp. At zero or below, it plays the died animation and sets AnimaIdx
    /// to 2, which stops movement and firing in Update. Otherwise it tints the skeleton red and
    /// starts ColorTime.
    /// </summary>
    public void excuteDamage(float damage) {
        mHp -= damage;
        if (mHp <= 0) {
            mSpineAnimation.state.SetAnimation(0, "died", true);
            AnimaIdx = 2;
        }
        else {
            if (mSpineAnimation != null) {
                mSpineAnimation.Skeleton.SetColor(Color.red);
                ColorTime = 0;
            }
        }
    }

    /// <summary>
    /// Scans the active map's monsters, counting only active or paused ones, and returns the
    /// closest by 2D distance, or null when none qualifies. It also resets mCanAttack and sets it
    /// only if that closest distance is within mAttackDistance, e.g. 2.5 against the default 3.
    /// </summary>
    GameObject getNearestMonster() {
        int len = Global.mcurActivedMap.mMonsters.Count;
        Vector2 curPos = this.transform.position;
        float minV = 1111111f;
        GameObject minGo = null;
        mCanAttack = false;
        for (int i = 0; i < len; ++i) {
            MonsterAi mo = Global.mcurActivedMap.mMonsters[i];
            if (mo.monsterState == MONSTER_STATE.MONSTER_STATE_ACTIVE || mo.monsterState == MONSTER_STATE.MONSTER_STATE_Pause) {
                Vector2 v = mo.transform.position;
                float dis = Vector2.Distance(curPos, v);
                if (dis < minV) {
                    minV = dis;
                    minGo = mo.gameObject;
                }
            }
        }
        if (minV <= mAttackDistance) {
            mCanAttack = true;
        }
        return minGo;
    }

    void Update() {

        if (ColorTime >= 0) {
            ColorTime += Time.deltaTime;
            if (ColorTime >= 0.1f) {
                ColorTime = -1;
                if (mSpineAnimation != null) {
                    mSpineAnimation.skeleton.SetColor(Color.white);
                }
            }
        }

        // The camera move action is checked before the game state, so the companion halts even
        // while the game is running.
        if (Global.mCameraState == Camera_state.Camera_state_moveAction) {
            mRigidbody.velocity = Vector2.zero;
            if (AnimaIdx != 0 && AnimaIdx != 2) {
                AnimaIdx = 0;
                mSpineAnimation.state.SetAnimation(0, "standby2", loop: true);
            }
            return;
        }

        if (Global.mGameState != Game_State.Game_State_Runing) {
            if (Global.mGameState == Game_State.Game_State_end) {
                gameObject.SetActive(false);
            }
            else {
                mRigidbody.velocity = Vector2.zero;
                if (AnimaIdx != 0 && AnimaIdx != 2) {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby2", loop: true);
                }
            }
            return;
        }

        // Once dead, it neither moves, turns nor fires, while the tint and freeze checks above
        // still run.
        if (AnimaIdx == 2) {
            return;
        }
        Vector3 curPos = this.transform.position;
        Vector3 rolePos = mRole.position;
        curPos.z = 0;
        rolePos.z = 0;
        float curDis = Vector3.Distance(curPos, rolePos);
        if (!isActive) {
            if (curDis < mActiveDis) {
                isActive = true;
            }
            return;
        }

        // Refreshed every active frame before movement, so the facing below and the attack check
        // at the end use this frame's target.
        mNearestMonster = getNearestMonster();
        if (curDis > mDisToRole) {
            Vector3 dir = rolePos - curPos;
            Vector2 dir2d = Vector2.zero;
            dir2d.x = dir.x;
            dir2d.y = dir.y;

            float velocityMag2d = mRoleRigidbody.velocity.magnitude;
            if (velocityMag2d == 0) {
                velocityMag2d = mPlayer.mMoveSpeed;
            }
            // Catch-up band: one unit faster than the hero, or mMoveSpeed plus one while he
            // stands.
            mRigidbody.velocity = (velocityMag2d + 1) * dir2d.normalized;
            if (AnimaIdx != 1) {
                AnimaIdx = 1;
                mSpineAnimation.state.SetAnimation(0, "move", loop: true);
            }

            //计算方向
            if (mNearestMonster != null) {
                // Facing a monster takes priority over facing the hero. Vector2.Angle uses only
                // direction, so forward needs no normalizing; a monster straight above gives 90
                // and thus rotation 0.
                Vector2 forward = (Vector2)mNearestMonster.transform.position - (Vector2)curPos;
                float angle = Vector2.Angle(Vector2.right, forward);
                if (forward.y < 0) {
                    angle = -angle;
                }
                Vector3 euler = Vector3.zero;
                euler.z = angle - 90.0f;
                gameObject.transform.rotation = Quaternion.Euler(euler);
            }
            else {
                float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
                if (dir2d.normalized.y < 0) {
                    angle = -angle;
                }
                angle -= 90;
                Vector3 euler = Vector3.zero;
                euler.z = angle;
                this.transform.rotation = Quaternion.Euler(euler);
            }
        }
        else if (curDis > mDisToRole / 2.0f) {
            Vector3 dir = rolePos - curPos;
            Vector2 dir2d = Vector2.zero;
            dir2d.x = dir.x;
            dir2d.y = dir.y;

            // Middle band: the hero's speed, or mMoveSpeed minus one while he stands, so it eases
            // off before reaching the stop band.
            float velocityMag2d = mRoleRigidbody.velocity.magnitude;
            if (velocityMag2d == 0) {
                velocityMag2d = mPlayer.mMoveSpeed - 1;
            }
            mRigidbody.velocity = velocityMag2d * dir2d.normalized;
            if (AnimaIdx != 1) {
                AnimaIdx = 1;
                mSpineAnimation.state.SetAnimation(0, "move", loop: true);
            }

            //计算方向
            if (mNearestMonster != null) {
                Vector2 forward = (Vector2)mNearestMonster.transform.position - (Vector2)curPos;
                float angle = Vector2.Angle(Vector2.right, forward);
                if (forward.y < 0) {
                    angle = -angle;
                }
                Vector3 euler = Vector3.zero;
                euler.z = angle - 90.0f;
                gameObject.transform.rotation = Quaternion.Euler(euler);
            }
            else {
                float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
                if (dir2d.normalized.y < 0) {
                    angle = -angle;
                }
                angle -= 90;
                Vector3 euler = Vector3.zero;
                euler.z = angle;
                this.transform.rotation = Quaternion.Euler(euler);
            }
        }
        else {

            mRigidbody.velocity = Vector2.zero;
            float velocityMag2d = mRoleRigidbody.velocity.magnitude;
            // In the stop band it idles while the hero stands and keeps facing the nearest
            // monster. While the hero moves it turns with him.
            if (velocityMag2d == 0) {
                if (AnimaIdx != 0) {
                    AnimaIdx = 0;
                    mSpineAnimation.state.SetAnimation(0, "standby2", loop: true);
                }

                if (mNearestMonster != null) {
                    Vector2 forward = (Vector2)mNearestMonster.transform.position - (Vector2)curPos;
                    float angle = Vector2.Angle(Vector2.right, forward);
                    if (forward.y < 0) {
                        angle = -angle;
                    }
                    Vector3 euler = Vector3.zero;
                    euler.z = angle - 90.0f;
                    gameObject.transform.rotation = Quaternion.Euler(euler);
                }
            }
            else if (velocityMag2d != 0) {
                Vector3 dir = rolePos - curPos;
                Vector2 dir2d = Vector2.zero;
                dir2d.x = dir.x;
                dir2d.y = dir.y;
                if (mNearestMonster != null) {
                    Vector2 forward = (Vector2)mNearestMonster.transform.position - (Vector2)curPos;
                    float angle = Vector2.Angle(Vector2.right, forward);
                    if (forward.y < 0) {
                        angle = -angle;
                    }
                    Vector3 euler = Vector3.zero;
                    euler.z = angle - 90.0f;
                    gameObject.transform.rotation = Quaternion.Euler(euler);
                }
                else {
                    float angle = Vector2.Angle(Vector2.right, dir2d.normalized);
                    if (dir2d.normalized.y < 0) {
                        angle = -angle;
                    }
                    angle -= 90;
                    Vector3 euler = Vector3.zero;
                    euler.z = angle;
                    this.transform.rotation = Quaternion.Euler(euler);
                }
            }
        }

        // The timer keeps counting while nothing is in range and resets only on a shot, so a
        // monster that steps into range after a lull is shot that same frame.
        mAttackTiming += Time.deltaTime;
        if (mCanAttack && mAttackTiming >= mAttackDelta) {
            mAttackTiming = 0;
            fire();
        }
    }

    //射线图层
    private int mBulletRayMask = 1;
    /// <summary>
    /// Fires mFireBulletNum pooled bullets from the world position of the gun_pistol_1 bone. Each
    /// bullet gets a spread angle and a ray that decides where it stops and what it damages, then
    /// is moved there over a timed interval. After the loop, the shoot effect and a shot sound play
    /// once.
    /// </summary>
    void fire() {
        Vector3 bonePosition = mSpineAnimation.Skeleton.FindBone("gun_pistol_1").GetWorldPosition(transform);
        Vector3 gunRotation = transform.rotation.eulerAngles;

        System.String prefabName = "Prefabs/sd_bullet";

        bonePosition.z = -1;
        float gap = 0f;
        float maxyanweiangle = 20.0f;
        int len = mFireBulletNum;
        for (int i = 0; i < len; ++i) {
            GameObject objBullet = BulletPool.getInstance().GetBullet(prefabName);
            float yanweiangle = 0;
            if (len > 1) {
                // Spreads bullets evenly over maxyanweiangle degrees centred on the aim, plus an
                // integer jitter from -2 to 1; with 6 bullets the step is 4 degrees, from -10 to
                // 10 before jitter. A single bullet gets jitter from -5 to 4 instead.
                yanweiangle = i * (maxyanweiangle / (len - 1)) - maxyanweiangle / 2 + UnityEngine.Random.Range(0, 4) - 2;
            }
            else {
                yanweiangle = UnityEngine.Random.Range(0, 10) - 5;
            }
            Vector3 temp = Vector3.zero;
            // The facing rotation is the aim angle minus 90, so adding 90 back gives the world
            // angle of travel, which the sin and cos below turn into the ray direction.
            temp.z = gunRotation.z + 90.0f + yanweiangle;
            objBullet.transform.rotation = Quaternion.Euler(temp);

            Vector2 originPoint = Vector2.zero;
            originPoint.x = bonePosition.x;
            originPoint.y = bonePosition.y;
            float sin = Mathf.Sin((gunRotation.z + 90.0f + yanweiangle) * Mathf.Deg2Rad);
            float cos = Mathf.Cos((gunRotation.z + 90.0f + yanweiangle) * Mathf.Deg2Rad);
            Vector2 rayDir = Vector2.zero;
            rayDir.x = 100 * cos;
            rayDir.y = 100 * sin;

            // The ray starts 0.3 units behind the bone along the shot, so colliders right at the
            // muzzle are still crossed.
            originPoint.x -= 0.3f * cos;
            originPoint.y -= 0.3f * sin;

            BulletLogic mLogic = objBullet.GetComponent<BulletLogic>();
            mLogic.reset(gap);

            // Hits come back ordered by distance, up to 30 units; the length of rayDir does not
            // change the reach.
            RaycastHit2D[] arr = Physics2D.RaycastAll(originPoint, rayDir, 30, mBulletRayMask);
            int count = arr.Length;
            int monsterNum = 0;
            float farestDis = 0.0f;
            Vector2 farestPos = Vector2.zero;
            for (int j = 0; j < count; ++j) {
                RaycastHit2D hit = arr[j];
                // A map collider ends the shot: the hit effect is placed there at depth -2.1, and
                // the bullet stops at that point.
                if (hit.collider.CompareTag("map")) {
                    farestDis = hit.distance;
                    mLogic.mHitEft.transform.position = hit.point;
                    Vector3 curPos1 = mLogic.mHitEft.transform.position;
                    curPos1.z = -2.1f;
                    mLogic.mHitEft.transform.position = curPos1;
                    farestPos = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("door")) {
                    // A door also ends the shot, just past the hit, and only the two attackable
                    // door types take mDamage.
                    farestDis = hit.distance;
                    farestDis += 0.1f;
                    mLogic.mHitEft.transform.position = hit.point;
                    Vector3 curPos1 = mLogic.mHitEft.transform.position;
                    curPos1.z = -2.1f;
                    mLogic.mHitEft.transform.position = curPos1;
                    farestPos = hit.point;
                    DoorLogic mDoor = hit.rigidbody.gameObject.GetComponent<DoorLogic>();
                    if (mDoor.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE
                        || mDoor.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL
                        ) {
                        mDoor.excuteDamage(mDamage, false);
                    }

                    break;
                }
                else if (hit.collider.CompareTag("monster") && hit.collider.isTrigger) {
                    // Monster triggers take damage delayed by distance over 12, so 6 units gives
                    // 0.5 s. The shot passes through the first monster and stops 0.2 units beyond
                    // the second, with the hit effect hidden.
                    hit.rigidbody.gameObject.GetComponent<MonsterAi>().excuteDamageWithDelay(mDamage, hit.distance / 12.0f);
                    ++monsterNum;
                    if (monsterNum >= 2) {
                        farestDis = hit.distance;
                        mLogic.setEftVisiavle(false);
                        farestPos.x = hit.point.x + 0.2f * cos;
                        farestPos.y = hit.point.y + 0.2f * sin;
                        break;
                    }
                }
            }
            //end for

            Vector3 temp1 = Vector3.zero;
            temp1.x = bonePosition.x;
            temp1.y = bonePosition.y;
            temp1.z = -0.5f;
            objBullet.transform.position = temp1;
            // Travel time is distance over 15, then randomised between 0.05 and that value; 6
            // units gives 0.4, so a time from 0.05 to 0.4.
            float destTime = farestDis / 15.0f;
            destTime = UnityEngine.Random.Range(0.05f, destTime);
            mLogic.waiteForRecy = 0;
            mLogic.MovetTo(farestPos, destTime, 0);
            Vector3 temp2 = objBullet.transform.eulerAngles;
            mLogic.mHitEft.transform.rotation = Quaternion.Euler(temp2);
        }

        // Starts the non-looping SG_shoot effect only once the previous one has completed.
        if (mIsFireEftCopmlete) {
            mIsFireEftCopmlete = false;
            skeletonAnimationFireEft.state.SetAnimation(0, "SG_shoot", loop: false);
        }


        // The clip name depends on PlayerData.OpenedLevel: two or less plays one clip, higher
        // plays the other.
        if (PlayerData.OpenedLevel <= 2) {
            AudioManager.playAudio(mAudioSource, "shouqiang");
        }
        else {
            AudioManager.playAudio(mAudioSource, "M870p");
        }
    }

    //end class
}
