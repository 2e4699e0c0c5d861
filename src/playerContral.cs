/*
 * Runs the single-player hero from the two on-screen sticks. Start loads the current role from
 * PlayerData, takes the first slot that has a weapon, subscribes to the stick events and activates
 * the waiting map. The stick callbacks only set the mMoving and mEnableFire flags; Update runs the
 * timers, the reload and the firing, and FixedUpdate turns the flags into velocity and keeps the
 * camera on the hero. A shot goes fire, then shootBullet, which casts a ray, damages the first
 * thing in the way and sends a pooled bullet there. Game state, buffer timers, gun-star flags and
 * the health fraction are shared with other scripts through Global.
 */
using UnityEngine;
using Spine.Unity;
using ixbeNex;
using lormeRel;

/// <summary>
/// The single-player hero: moves with the left stick, aims and fires the guns of the role's slots
/// with the right stick (or at the nearest enemy in auto mode), reloads, takes damage and dies into
/// the revive dialog. The object's name is the one the other scripts look the hero up by.
/// </summary>
public class playerContral : MonoBehaviour
{
    /// <summary>
    /// Seconds of invulnerability: excuteDamage ignores hits while this is above zero, relife sets
    /// it to 3, and Update counts it down.
    /// </summary>
    [HideInInspector]
    public float AvoidInjureTime;
    /// <summary>
    /// Set by holdGun as the role's speed reduced by the weapon's MoveMole; for example a speed of
    /// 5 with MoveMole 0.2 gives 4.
    /// </summary>
    [HideInInspector]
    public float mMoveSpeed;
    // Reload countdown; the magazine is filled when it runs out.
    [HideInInspector]
    public float mBulletTime;
    /// <summary>
    /// Taken from the SkeletonAnimation in Awake; every animation runs on track 0.
    /// </summary>
    public Spine.AnimationState spineAnimationState;
    [HideInInspector]
    public structWeapon CurWeaponData;
    // Slot of the role's weapons in hand.
    [HideInInspector]
    public int UsedGunIdx;
    // Slot the picked-up (trial) gun is held in instead of the slot's own gun, or -1.
    [HideInInspector]
    public int TriedGunIdx = -1;
    /// <summary>
    /// The trial gun stays here while the player switches slots, so going back to slot TriedGunIdx
    /// puts it in hand again.
    /// </summary>
    public playerWeapon CurTriedGun;
    // The gun in hand: the slot's weapon or the tried gun.
    public playerWeapon CurUsedGun;

    /// <summary>
    /// Stopped whenever the hero should stand, since FixedUpdate only sets velocity while the game
    /// runs.
    /// </summary>
    private Rigidbody2D mBody;
    private BattleUi mBattleUi;
    private PlayerRole mRole;
    private JoyStick mMoveStick;
    private JoyStick mShootStick;
    private float mCurHp;
    private float mAllHp;
    private bool mMoving;
    private bool mEnableFire;
    /// <summary>
    /// Seconds since the last shot; Update fires once this reaches mFireDelta, the interval set by
    /// holdGun.
    /// </summary>
    private float mFireTiming;
    private float mFireDelta = 1;
    /// <summary>
    /// Multiplies the move velocity; setSlowDown lowers it and Update puts it back to 1 when
    /// mSlowTime runs out.
    /// </summary>
    private float mSlowMole = 1;
    private float mSlowTime;
    private int mFlogNum;
    /// <summary>
    /// The animation last started by setMoveAnima, so a repeated call does not restart it.
    /// </summary>
    private bool mIsMoveAnima;
    private StEvdanorPoint mPoint;
    /// <summary>
    /// Units per second, used both for the bullet's flight time and for the matching delay on
    /// delayed damage.
    /// </summary>
    private float mBulletSpeed = 20;

    void Awake()
    {
        // The object's name goes into Global in Awake, which Unity runs before any Start, so
        // scripts can look the hero up from their own Start.
        Global.mcurBattleRoleObjectName = gameObject.name;
        mBody = GetComponent<Rigidbody2D>();
        spineAnimationState = GetComponent<SkeletonAnimation>().state;
    }

    void Start()
    {
        mBattleUi = GameObject.Find("Canvas").GetComponent<BattleUi>();
        mRole = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
        mAllHp = mRole.getRoleHp();
        mCurHp = mAllHp;

        // Takes the first slot from 0 that holds a weapon; for slots [-1, 7, 3] this gives 1. Slot
        // 2 is taken unchecked when the first two are empty.
        UsedGunIdx = 0;
        while (UsedGunIdx < 2 && mRole.mCurUsedWeapon[UsedGunIdx] == -1)
        {
            UsedGunIdx++;
        }
        // holdGun needs mRole and mBattleUi, so it must stay below the two lines that set them.
        holdGun();

        mMoveStick = mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>();
        mShootStick = mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_2").GetComponent<JoyStick>();
        mMoveStick.onActive += MoveStickActive;
        mMoveStick.onDisActive += MoveStickDisActive;
        mShootStick.onActive += ShootStickActive;
        mShootStick.onMove += ShootStickDrag;
        mShootStick.onDisActive += ShootStickDisActive;

        spineAnimationState.SetAnimation(0, "normal_standby", true);
        mBattleUi.updateHpPectet(HpPecent(), mCurHp);
        mBattleUi.showFreeGun();
        AudioManager.playMusic(Camera.main.GetComponent<AudioSource>(), Global.mLevelData[PlayerData.mCurFightLevel].mMusic);

        // The map waits, inactive, from the loading scene until the hero it looks up is here.
        if (Global.mMapObject != null)
        {
            Global.mMapObject.SetActive(true);
        }
        // Until this line Update does nothing but keep the body still.
        Global.mGameState = Game_State.Game_State_Runing;
    }

    // The map was kept over the scene change for the hero; it goes with him.
    void OnDestroy()
    {
        if (Global.mMapObject != null)
        {
            Destroy(Global.mMapObject);
        }
    }

    // Takes the gun of the slot in hand, or the tried gun when it is held there.
    void holdGun()
    {
        // The tried gun belongs to one slot only; the other slots keep their own guns.
        if (TriedGunIdx != -1 && TriedGunIdx == UsedGunIdx)
        {
            CurUsedGun = CurTriedGun;
        }
        else
        {
            CurUsedGun = PlayerData.getWeaponByGetIdx(mRole.mCurUsedWeapon[UsedGunIdx]);
        }
        CurWeaponData = CurUsedGun.getWpData();
        // The fire interval is the gun's rate plus the equipment's fire-rate buffer.
        mFireDelta = CurUsedGun.getFireRate() + mRole.getEquipBufferFirRate();
        mMoveSpeed = mRole.getMoveSpeed(-1) * (1 - CurWeaponData.MoveMole);
        // A gun change cancels a reload that is running, and the new gun's magazine stays as it
        // was.
        mBulletTime = 0;
        if (CurUsedGun == CurTriedGun)
        {
            mBattleUi.updateGunIcon(CurUsedGun, true);
        }
        else
        {
            mBattleUi.updateGunIcon(UsedGunIdx);
        }
    }

    void Update()
    {
        // While not running, the body stops and no timer moves, so invulnerability, slow-down and
        // buffer times pause too.
        if (Global.mGameState != Game_State.Game_State_Runing)
        {
            mBody.velocity = Vector2.zero;
            return;
        }
        if (AvoidInjureTime > 0)
        {
            AvoidInjureTime -= Time.deltaTime;
        }
        if (mSlowTime > 0)
        {
            mSlowTime -= Time.deltaTime;
            if (mSlowTime <= 0)
            {
                mSlowMole = 1;
            }
        }
        if (Global.mBufferBulletTime > 0)
        {
            Global.mBufferBulletTime -= Time.deltaTime;
        }
        if (Global.mBuffer2BulletTime > 0)
        {
            Global.mBuffer2BulletTime -= Time.deltaTime;
        }
        // The trial gun goes back when the trial time is up, unless the player owns that gun.
        if (TriedGunIdx != -1 && Global.mIsUseFreeGun && Global.mTrialUseTime < 0 && !PlayerData.isGetWeapon(CurTriedGun.mWeaponId))
        {
            ThrowGun();
        }
        // A reload that finishes this frame fills the magazine before the firing check below.
        if (mBulletTime > 0)
        {
            mBulletTime -= Time.deltaTime;
            if (mBulletTime <= 0)
            {
                loadBullet();
            }
        }

        // The shot timer runs even while not firing, so the first shot after pressing the stick
        // can go at once.
        mFireTiming += Time.deltaTime;
        if (mEnableFire)
        {
            if (Global.mAutoContral)
            {
                // In auto mode the aim is taken from the nearest visible enemy every frame,
                // whatever the right stick shows.
                GameObject target = searchTarget();
                if (target != null)
                {
                    LookAt(target.transform.position);
                }
            }
            // No shot while a reload runs or before the interval has passed.
            if (mFireTiming >= mFireDelta && mBulletTime <= 0)
            {
                fire();
            }
        }
    }

    void FixedUpdate()
    {
        if (Global.mGameState == Game_State.Game_State_Runing)
        {
            if (mMoving)
            {
                mBody.velocity = mMoveStick.m_dir * mMoveSpeed * mSlowMole;
                // While the fire stick is idle the hero faces the way he walks.
                if (!mEnableFire && mMoveStick.m_dir != Vector2.zero)
                {
                    LookAt((Vector2)transform.position + mMoveStick.m_dir);
                }
            }
            else
            {
                mBody.velocity = Vector2.zero;
            }
        }
        // The camera follows unless another script has locked it or changed its state; z of -10
        // keeps it in front of the scene.
        if (!Global.mLockGameCamer && Global.mCameraState == Camera_state.Camera_state_normal)
        {
            Vector3 v = transform.position;
            v.z = -10;
            Camera.main.transform.position = v;
        }
    }

    #region 摇杆
    void MoveStickActive()
    {
        mMoving = true;
        setMoveAnima(true);
    }

    void MoveStickDisActive()
    {
        mMoving = false;
        mBody.velocity = Vector2.zero;
        setMoveAnima(false);
    }

    void ShootStickActive()
    {
        mEnableFire = true;
        if (!Global.mAutoContral)
        {
            // Aims at the stick's first direction at once, without waiting for a drag event.
            ShootStickDrag(mShootStick.m_dir);
        }
    }

    void ShootStickDrag(Vector2 dir)
    {
        // A zero direction would aim along the x axis, so it is ignored.
        if (Global.mAutoContral || dir == Vector2.zero)
        {
            return;
        }
        LookAt((Vector2)transform.position + dir);
    }

    void ShootStickDisActive()
    {
        mEnableFire = false;
    }

    /// <summary>
    /// Releases both sticks and clears the flags; velocity and animation are left to the caller,
    /// unlike StandBy.
    /// </summary>
    public void DisJoyStick()
    {
        mMoveStick.DisActive();
        mShootStick.DisActive();
        mMoving = false;
        mEnableFire = false;
    }

    public void StandBy()
    {
        mBody.velocity = Vector2.zero;
        mMoving = false;
        mEnableFire = false;
        setMoveAnima(false);
    }

    void setMoveAnima(bool move)
    {
        if (mIsMoveAnima == move)
        {
            return;
        }
        mIsMoveAnima = move;
        spineAnimationState.SetAnimation(0, move ? "normal_move" : "normal_standby", true);
    }

    void LookAt(Vector2 p)
    {
        Vector2 dir = p - (Vector2)transform.position;
        // Vector2.Angle gives 0 to 180 without a sign, so the sign comes from dir.y. The -90 makes
        // the hero's local up face the target: dir (1, 0) gives a z rotation of -90, and dir (0,
        // 1) gives 0.
        float angle = Vector2.Angle(Vector2.right, dir);
        if (dir.y < 0)
        {
            angle = -angle;
        }
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
    }
    #endregion

    #region 射击
    // The nearest enemy within the gun's range that no wall hides: monsters, turrets and eggs.
    GameObject searchTarget()
    {
        MapScript map = Global.mcurActivedMap;
        if (map == null)
        {
            return null;
        }
        GameObject target = null;
        // Starting at the gun's range drops every enemy beyond it.
        float minDis = CurWeaponData.mAtkDistance;
        for (int i = 0; i < map.mMonsters.Count; i++)
        {
            MonsterAi ai = map.mMonsters[i];
            // Dead, inactive and sleeping monsters are not aimed at.
            if (ai != null && ai.monsterState != MONSTER_STATE.MONSTER_STATE_DETH && ai.monsterState != MONSTER_STATE.MONSTER_STATE_NONE
                && ai.monsterState != MONSTER_STATE.MONSTER_STATE_SLEEP)
            {
                nearer(ai.gameObject, ref target, ref minDis);
            }
        }
        for (int i = 0; i < map.mturrets.Count; i++)
        {
            if (map.mturrets[i] != null)
            {
                nearer(map.mturrets[i].gameObject, ref target, ref minDis);
            }
        }
        for (int i = 0; i < map.mmonstereggs.Count; i++)
        {
            if (map.mmonstereggs[i] != null && !map.mmonstereggs[i].misDie)
            {
                nearer(map.mmonstereggs[i].gameObject, ref target, ref minDis);
            }
        }
        return target;
    }

    void nearer(GameObject obj, ref GameObject target, ref float minDis)
    {
        Vector2 pos = transform.position;
        Vector2 objPos = obj.transform.position;
        float dis = Vector2.Distance(pos, objPos);
        // Only walls on "maplayer" hide a target. With <=, a later candidate at exactly the same
        // distance replaces the earlier one.
        if (dis <= minDis && Physics2D.Raycast(pos, objPos - pos, dis, LayerMask.GetMask("maplayer")).collider == null)
        {
            minDis = dis;
            target = obj;
        }
    }

    void fire()
    {
        // An empty magazine fires nothing: it starts a reload while there is reserve, and
        // otherwise drops the trial gun. mFireTiming is not reset, so the next frame tries again.
        if (CurUsedGun.BulletNumInCharger <= 0)
        {
            if (CurUsedGun.BulletNum > 0)
            {
                reload();
            }
            else if (CurUsedGun == CurTriedGun)
            {
                ThrowGun();
            }
            return;
        }
        mFireTiming = 0;
        CurUsedGun.BulletNumInCharger -= 1;

        // Only the handgun keeps the handgun star; the first gun fired is the one kept for the
        // appointed-gun star, and any other gun ends it.
        if (CurWeaponData.mGunType != GUN_TYPE.GUN_TYPE_HANDGUN)
        {
            Global.mKeepUseHandGun = false;
        }
        if (!Global.mKeepUseGun)
        {
            Global.mKeepUseGun = true;
            Global.mKeepUseGunId = CurWeaponData.mId;
        }
        else if (Global.mKeepUseGunId != CurWeaponData.mId)
        {
            Global.mKeepUseGunId = -1;
        }

        // A shotgun fires a fan of pellets, the spread buffer three bullets; 5 degrees apart.
        int num = 1;
        if (CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
        {
            // For example, with mSanDangQiangBulletNum at 7 a shotgun fires 5 pellets.
            num = Global.mSanDangQiangBulletNum - 2;
        }
        else if (Global.mBufferBulletTime > 0)
        {
            num = 3;
        }
        // Adding 90 undoes LookAt's -90, giving the aim angle; the fan starts (num - 1) * 2.5
        // degrees below it, so 3 bullets go at -5, 0 and +5 around the aim.
        float angle = transform.rotation.eulerAngles.z + 90 - (num - 1) * 2.5f;
        for (int i = 0; i < num; i++)
        {
            shootBullet(angle + i * 5);
        }
        Camera.main.SendMessage("playeSound", CurWeaponData.mShootSound);

        mBattleUi.updateBulletNum(CurUsedGun);
        // Reloads straight after the last round, not at the next trigger pull.
        if (CurUsedGun.BulletNumInCharger <= 0 && CurUsedGun.BulletNum > 0)
        {
            reload();
        }
    }

    // One bullet along the angle: the first enemy or wall on its way takes the hit (monsters and
    // eggs when the bullet arrives), and the pooled bullet flies to that point.
    void shootBullet(float angle)
    {
        Vector2 start = transform.position;
        Vector2 dir = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        float range = CurWeaponData.mAtkDistance;
        float distance = range;
        float damage = getDamage();
        // The loop stops at the first hit that takes the bullet, in the order the array gives.
        RaycastHit2D[] hits = Physics2D.RaycastAll(start, dir, range);
        foreach (RaycastHit2D hit in hits)
        {
            GameObject obj = hit.collider.gameObject;
            // Skips the hero's own colliders.
            if (obj == gameObject || hit.collider.attachedRigidbody == mBody)
            {
                continue;
            }
            MonsterAi[] monster = obj.GetComponents<MonsterAi>();
            Turret[] turret = obj.GetComponents<Turret>();
            DoorLogic[] door = obj.GetComponents<DoorLogic>();
            MonsterEggs[] egg = obj.GetComponents<MonsterEggs>();
            if (monster.Length > 0)
            {
                // Only a monster's trigger collider takes the hit; its solid collider lets the
                // bullet through.
                if (!hit.collider.isTrigger)
                {
                    continue;
                }
                // The damage waits for the flight time, for example 10 units / 20 = 0.5 s.
                monster[0].excuteDamageWithDelay(damage, hit.distance / mBulletSpeed);
            }
            else if (turret.Length > 0)
            {
                turret[0].excuteDamage(damage);
            }
            else if (door.Length > 0)
            {
                // Other doors take no damage but still stop the bullet at the break below.
                if (door[0].mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE || door[0].mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                {
                    door[0].excuteDamage(damage, false);
                }
            }
            else if (egg.Length > 0)
            {
                egg[0].excuteDamageWithDelay(damage, hit.distance / mBulletSpeed);
            }
            else if (obj.CompareTag("explosive"))
            {
                obj.GetComponent<SkeletonUtility>().boneRoot.Find("root").GetComponentInChildren<explosivesLogic>().excuteDamageWithDelay(damage, hit.distance / mBulletSpeed);
            }
            else if (!obj.CompareTag("map"))
            {
                // Anything not matched above and not tagged "map" lets the bullet pass.
                continue;
            }
            distance = hit.distance;
            break;
        }

        GameObject bullet = BulletPool.getInstance().GetBullet("Prefabs/" + CurWeaponData.mBulletPrefab);
        BulletLogic logic = bullet.GetComponent<BulletLogic>();
        logic.reset();
        // Child shots are on only while the second buffer timer runs.
        logic.mEnableShootChildren = Global.mBuffer2BulletTime > 0;
        Vector3 pos = start;
        pos.z = -0.5f;
        bullet.transform.position = pos;
        bullet.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        // The bullet flies from the hero to the stop point, or to full range if nothing stopped
        // it, at mBulletSpeed.
        logic.MovetTo(start + dir * distance, distance / mBulletSpeed);
    }

    public float getDamage()
    {
        return CurUsedGun.getAtk() + mRole.getEquipBufferDamage();
    }

    void reload()
    {
        // A running reload is not restarted.
        if (mBulletTime > 0)
        {
            return;
        }
        mBulletTime = CurUsedGun.getBulletTime();
        mBattleUi.showBulletEft();
    }

    // The reload is done: the magazine is filled from the reserve.
    void loadBullet()
    {
        mBulletTime = 0;
        // Tops up the magazine, but only from what the reserve holds: max 30, 12 loaded, 10 in
        // reserve gives need 18, cut to 10, so 22 loaded and 0 in reserve.
        int need = CurUsedGun.getMaxBulletNumInCharge() - CurUsedGun.BulletNumInCharger;
        if (need > CurUsedGun.BulletNum)
        {
            need = CurUsedGun.BulletNum;
        }
        CurUsedGun.BulletNum -= need;
        CurUsedGun.BulletNumInCharger += need;
        mBattleUi.updateBulletNum(CurUsedGun);
    }

    /// <summary>
    /// Refreshes the bullet display after another script changes the gun's rounds, and reloads if
    /// the magazine is empty.
    /// </summary>
    public void UpdateBulletNum()
    {
        mBattleUi.updateBulletNum(CurUsedGun);
        if (CurUsedGun.BulletNumInCharger <= 0 && CurUsedGun.BulletNum > 0)
        {
            reload();
        }
    }
    #endregion

    #region 换枪
    public void changeGun(bool next)
    {
        int idx = UsedGunIdx;
        for (int i = 0; i < 3; i++)
        {
            // Steps forward by 1, or back by 1 as +2 mod 3, at most three times. From slot 0 going
            // back it tries 2, then 1, then 0. If no other slot has a weapon, it ends where it
            // started and nothing changes.
            idx = (idx + (next ? 1 : 2)) % 3;
            if (mRole.mCurUsedWeapon[idx] != -1)
            {
                break;
            }
        }
        if (idx == UsedGunIdx)
        {
            return;
        }
        UsedGunIdx = idx;
        holdGun();
    }

    // A picked-up gun, or the trial gun, is held in the current slot over its own gun, with these
    // rounds; the same gun picked up again only adds them.
    public void PickUpGun(int weaponId, int bulletNum)
    {
        // A different weapon gets a new, empty gun object; the same weapon keeps its object and
        // only adds the rounds.
        if (CurTriedGun == null || CurTriedGun.mWeaponId != weaponId)
        {
            CurTriedGun = new playerWeapon();
            CurTriedGun.mWeaponId = weaponId;
            CurTriedGun.BulletNum = 0;
            CurTriedGun.BulletNumInCharger = 0;
        }
        CurTriedGun.BulletNum += bulletNum;
        TriedGunIdx = UsedGunIdx;
        Global.m_FreeUseGunIdx = weaponId;
        holdGun();
        // The magazine is filled from the picked-up rounds at once, without the reload timer.
        loadBullet();
        mBattleUi.ShowGetProp(CurWeaponData.mName, "prop3");
    }

    public void ThrowGun()
    {
        if (TriedGunIdx == -1)
        {
            return;
        }
        TriedGunIdx = -1;
        CurTriedGun = null;
        holdGun();
    }
    #endregion

    #region 生命
    public float HpPecent()
    {
        // The health fraction from 0 to 1 that the health bar and Global.mHpPecnet use.
        return mCurHp / mAllHp;
    }

    // Armour takes off sqrt(defense) percent, as for the monsters; dying opens the revive dialog.
    public void excuteDamage(float damage)
    {
        // No damage when the hero is already down, invulnerable or the game is not running.
        if (mCurHp <= 0 || AvoidInjureTime > 0 || Global.mGameState != Game_State.Game_State_Runing)
        {
            return;
        }
        // A defense of 25 takes off sqrt(25) = 5 percent, so a 100 hit does 95.
        damage *= 1 - Mathf.Sqrt(mRole.getDef()) / 100;
        mCurHp -= damage;
        if (mCurHp < 0)
        {
            mCurHp = 0;
        }
        Global.mHpPecnet = HpPecent();
        mBattleUi.updateHpPectet(HpPecent(), mCurHp);
        mBattleUi.showHurtEft();
        // Death only releases the sticks and opens the dialog; the game state is left as it is
        // here.
        if (mCurHp <= 0)
        {
            DisJoyStick();
            mBody.velocity = Vector2.zero;
            spineAnimationState.SetAnimation(0, "normal_standby", true);
            mBattleUi.showRelifeDialog();
        }
    }

    // Back on his feet with full health and a few seconds of safety.
    public void relife()
    {
        Global.mRelifeNum++;
        mCurHp = mAllHp;
        AvoidInjureTime = 3;
        Global.mHpPecnet = HpPecent();
        mBattleUi.updateHpPectet(HpPecent(), mCurHp);
        // Setting the state back to running lets Update and the damage checks work again.
        Global.mGameState = Game_State.Game_State_Runing;
    }

    public void addHp(float percent)
    {
        // percent is a fraction of full health: 0.4 of 200 heals 80, capped at the maximum.
        mCurHp += mAllHp * percent;
        if (mCurHp > mAllHp)
        {
            mCurHp = mAllHp;
        }
        Global.mHpPecnet = HpPecent();
        mBattleUi.updateHpPectet(HpPecent(), mCurHp);
    }

    public bool useHpNum()
    {
        // Returns false and heals nothing when the hero is down or at full health, so the caller
        // can keep the item.
        if (mCurHp <= 0 || mCurHp >= mAllHp)
        {
            return false;
        }
        addHp(0.4f);
        return true;
    }

    public void setSlowDown(float factor, float duration)
    {
        // A second slow-down replaces the first one, its factor and its time alike.
        mSlowMole = factor;
        mSlowTime = duration;
    }

    public void addFlog()
    {
        mFlogNum++;
    }

    public void RemoveFlog()
    {
        if (mFlogNum > 0)
        {
            mFlogNum--;
        }
    }

    public void updateBossHp(float percent)
    {
        mBattleUi.updateBossHp(percent);
    }
    #endregion

    // The hero's place in the map's path graph, for the monsters' path search: the old point is
    // taken out and put back at the hero's map-local position.
    public StEvdanorPoint flushPoint(GameObject map, StEvdanorGraph graph)
    {
        if (mPoint == null)
        {
            mPoint = new StEvdanorPoint();
        }
        else
        {
            // deltPoint removes the lines that lead into the point, and reset clears its own
            // lines, so the caller must link it again. Its id can change with every call.
            graph.deltPoint(mPoint.mId);
            mPoint.reset();
        }
        mPoint.mVec2 = map.transform.InverseTransformPoint(transform.position);
        mPoint.mId = graph.nextFreeId();
        mPoint.mGraph = graph;
        graph.addPoint(mPoint);
        return mPoint;
    }
}
