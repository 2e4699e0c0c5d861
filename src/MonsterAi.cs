/*
 * Runs one monster in a 2D Unity battle scene. It sleeps or wanders near its spawn point until the
 * battle role comes within its activation distance, then chases a target and attacks when close
 * enough. The chase goes straight at the player in endless mode or when the map has no graph, and
 * otherwise follows a route searched over a point graph shared by all monsters. Spine animation
 * callbacks decide when hits land and when minions or projectiles spawn, and they return the
 * monster to its move loop after attack, hurt and state-change animations. HP thresholds and timed
 * events from the MonsterData component add summons, screen shakes and animation swaps. Death pays
 * out score, achievements and drops, then recycles the object into the pool. The graph, the last
 * search target and a per-frame refresh flag are static, so all monsters reuse one refreshed role
 * point per frame, and LateUpdate clears that flag.
 */
using lormeRel;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterAi : BaseScript
{
    //地图根节点
    public GameObject mMapObject;
    /// <summary>
    /// MapScript on the parent map object, cached in Start. Searches read its civilian list, and
    /// this class adds and removes itself in its monster list and adjusts its active-monster
    /// counters.
    /// </summary>
    private MapScript mMapLogic;

    /// <summary>
    /// Temporary graph point at this monster's map-local position. It is allocated once, reused by
    /// every search, and reset after each one.
    /// </summary>
    private StEvdanorPoint mLastPoint;
    /// <summary>
    /// Grows by deltaTime each active frame. Start sets it equal to the interval so the first
    /// active frame searches at once, and a wall collision sets it back to zero so the deflection
    /// plays for a full interval before the next search.
    /// </summary>
    private float mSeachPathTime;     //计算寻路时间,
    /// <summary>
    /// Start raises this to 0.5 s in endless mode or when the map has no graph, where each search
    /// is just a straight MoveTo toward the player.
    /// </summary>
    private float mSeachPathDelta = 0.15f;     //寻路间隔
    /// <summary>
    /// Waypoints stored from the target back to the start: index 0 is the target point and the last
    /// index is the monster's own temporary point, so movement walks the list downward.
    /// </summary>
    private List<StEvdanorPoint> mMovePath;
    /// <summary>
    /// Index of the current waypoint. It is set to Count-1 after a search and decremented before
    /// each leg, so the first leg heads for index Count-2.
    /// </summary>
    private int mPathIdx;
    /// <summary>
    /// 0 means the next waypoint may be taken; 1 means the monster is heading for mNextPoint and
    /// has not yet come within 0.1 units of it.
    /// </summary>
    private int mMoveState;
    /// <summary>
    /// Also linked to the temporary point in addPointToGraph, so a fresh search can still reach the
    /// waypoint the monster is already heading for.
    /// </summary>
    private StEvdanorPoint mNextPoint;
    [HideInInspector]
    public GameObject mRole;
    /// <summary>
    /// Set by searchPath to the role or a civilian, and forced to the player each frame in endless
    /// or no-graph mode. The attack-range check measures against it.
    /// </summary>
    private GameObject mTargetEnemy;
    private playerContral mPlayer;

//================状态=======================
    public MONSTER_STATE monsterState;
    [HideInInspector]
    public MONSTER_ANIMA_STATE mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;

//================HP==========================
    private float mSrcHp;
    /// <summary>
    /// Together with mSrcHp (HP right after level scaling), this gives the ratio mHp / mSrcHp. That
    /// ratio drives HP events, the HP window of each time event and the boss bar.
    /// </summary>
    private float mHp;
    /// <summary>
    /// Scaled defence. Damage is multiplied by 1 - sqrt(mDef)/100, so a defence of 400 gives sqrt
    /// 20 and keeps 80% of each hit.
    /// </summary>
    private float mDef;   //防御
    /// <summary>
    /// Bone root from SkeletonUtility. On death every other child except the fire effect is
    /// destroyed, but this one is kept so the corpse can still animate.
    /// </summary>
    private Transform mSkeleRoot;
//================移动=========================
    [HideInInspector]
    public float mSpeedMoleTime;
    /// <summary>
    /// When set, the hurt animation never plays; monsterHurt flashes the skeleton red for 0.1 s
    /// instead.
    /// </summary>
    [TooltipAttribute("是否忽略受伤动作")]
    public bool mIgnoreHurt = false;
    /// <summary>
    /// When set, wakeUp gives a 1.5x speed multiplier for one second.
    /// </summary>
    [TooltipAttribute("激活时会不会冲向主角")]
    public bool mWakeUpRush = false;
//===============动画相关========================
    [TooltipAttribute("攻击受伤的冒血特效")]
    public string hitEft = "Prefabs/hit_eft";
    [TooltipAttribute("移动动作名称")]
    public string monsterAnimaNameMove = "move";
    [TooltipAttribute("攻击动作名称")]
    public string monsterAnimaNameAtk = "attack1";
    [TooltipAttribute("死亡动作名称")]
    public string monsterAnimaNameDeath = "died";
    [TooltipAttribute("受伤动作名称")]
    public string monsterAnimaNamehurt = "hurt";
    [TooltipAttribute("打击特效的动画")]
    public string mHitEftActionName;
    /// <summary>
    /// Fetched in Awake and again lazily in wakeUp, pauseMonster and monsterDeath. Setting its
    /// valid flag is how this class stops and restarts skeleton updates.
    /// </summary>
    private SkeletonAnimation skeletonAnimation;
    public Spine.AnimationState spineAnimationState;
    public Skeleton skeleton;
//==============怪物属性=================
    [HideInInspector]
    public MonsterData mMonsterData;
    //================attack===========
    private GameObject minMapObj;
    /// <summary>
    /// When assigned, "attacking1" events resolve hits from this box's collision flags. When null,
    /// Start broadcasts the damage to children and attack events are forwarded through
    /// BroadcastMessage instead.
    /// </summary>
    public GameObject mAtkBox;
    private monsterAtkBox mBoxScript;
    [HideInInspector]
    public string mSrcAtkName = "attack1";
    /// <summary>
    /// Static, so each Start overwrites it with its own map's graph, and every monster searches the
    /// same graph.
    /// </summary>
    private static StEvdanorGraph mGraph = null;
    /// <summary>
    /// Static target point of the most recent search. Monsters in the same frame reuse the role's
    /// point without refreshing it again.
    /// </summary>
    private static StEvdanorPoint mLastTarget = null;
    /// <summary>
    /// Static flag set by the first search in a frame that refreshes the role's graph point.
    /// LateUpdate clears it so the next frame refreshes once more.
    /// </summary>
    private static bool mflushRolePoint = false;
    /// <summary>
    /// Ids of graph points already picked in the current addPointToGraph call, one slot for each of
    /// its five passes; -1 marks an empty slot.
    /// </summary>
    private int[] usedId = new int[5]{ -1, -1, -1, -1, -1};
    /// <summary>
    /// Spawn position, recorded before the z clamp. It anchors wandering, and the sleep wake check
    /// measures the role's distance to this point rather than to the current position.
    /// </summary>
    private Vector2 mSrcPos;
    /// <summary>
    /// True while a wandering monster walks back to its spawn point.
    /// </summary>
    private bool mWanderToSrc = false;
    /// <summary>
    /// Count of HP events fired so far. Entries with an index below it are skipped, so entries must
    /// be ordered from the highest HP threshold down.
    /// </summary>
    private int mHpEventIdx = 0;

    /// <summary>
    /// Hit effect child created on the first hit and then reused; between hits it is hidden by
    /// turning off its MeshRenderer.
    /// </summary>
    private GameObject mHitEft;
    /// <summary>
    /// 0 when the hit effect is free; 1 while a hide callback is pending or a delayed-hit animation
    /// is playing.
    /// </summary>
    private int mHitEftState;

    [HideInInspector]
    public float mContinueDamage = 0;
    [HideInInspector]
    public float mContinueTime = 0;
    /// <summary>
    /// Last velocity set when taking a waypoint; the wall collision response reads its direction.
    /// </summary>
    private Vector2 mVelocity;
    private static string monsterTag = "monster";
    /// <summary>
    /// Set by resetData in teach mode about half the time when the map has civilians, so this
    /// monster goes for civilians first. It is cleared when no civilian is within 2.7 units or
    /// after a civilian is bitten.
    /// </summary>
    private bool mCivilianFirs = false;
    [HideInInspector]
    public float mDeathAnimaTime;
    /// <summary>
    /// Time spent on the current wander leg; after 3 s the monster turns back to its spawn point.
    /// </summary>
    private float mWanderTime = 0;

    /// <summary>
    /// Cached in Start and lazily in pauseMonster. A static body type marks a fixed monster that
    /// never follows paths.
    /// </summary>
    [HideInInspector]
    public Rigidbody2D mRigidbody;
    //是否固定怪物
    [HideInInspector]
    public bool mIsStatic = false;

    /// <summary>
    /// Set in Awake when the object name contains "oss"; it turns on the boss HP bar updates and
    /// turns off the scale shake on hits.
    /// </summary>
    private bool isBoss = false;

    private MeshRenderer mRender;

    [TooltipAttribute("怪物受伤音效")]
    public AudioClip mHitAudio;
    [TooltipAttribute("怪物死亡音效")]
    public AudioClip mDestoryAudio;
    [TooltipAttribute("怪物激活音效")]
    public AudioClip mWakeUpAudio;
    [TooltipAttribute("怪物攻击音效")]
    public AudioClip mAttackAudio;
    /// <summary>
    /// Falls back to the main camera's AudioSource when the monster has none.
    /// </summary>
    private AudioSource mAudioSource;
    [HideInInspector]
    public bool mCanAttackByRole;
    [HideInInspector]
    public MonsterData.TimeEvent m_curActivedObj;
    /// <summary>
    /// Cached SkeletonAnimation of the hit effect; its Complete handler resets mHitEftState to 0.
    /// </summary>
    private SkeletonAnimation mHitEftAniamtion;

    /// <summary>
    /// Runs before Start, so mSrcAtkName captures the inspector's attack name before any HP event
    /// can replace it. The monster also starts asleep here.
    /// </summary>
    private void Awake() {
        mSrcAtkName = monsterAnimaNameAtk;
        monsterState = MONSTER_STATE.MONSTER_STATE_SLEEP;
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.state;
        // The prefab needs a child named "minmap"; wakeUp recreates it from a resource if the
        // reference has become null.
        minMapObj = transform.Find("minmap").gameObject;
        if(gameObject.name.Contains("oss")) {
            isBoss = true;
        }
    }

    /// <summary>
    /// Runs on every enable, including pool reuse. For a boss while PlayerData.OpenedLevel is at
    /// most 1, it sets Global.mBufferBulletTime to zero.
    /// </summary>
    private void OnEnable() {
        if(isBoss && PlayerData.OpenedLevel <= 1) {
            Global.mBufferBulletTime = 0;
        }
    }

    // Use this for initialization
    void Start () {
        mAudioSource = GetComponent<AudioSource>();
        if(mAudioSource == null) {
            mAudioSource = Camera.main.GetComponent<AudioSource>();
        }
        skeleton = skeletonAnimation.skeleton;
        // Start runs once per object lifetime, so a pooled monster that is reused keeps one
        // subscription of each handler.
        spineAnimationState.Complete += spineComplete;
        spineAnimationState.Event += spineEvent;
        mRigidbody = GetComponent<Rigidbody2D>();
        if(transform.parent.gameObject != null)
        {
            mMapObject = transform.parent.gameObject;
        }
        // The spawn point is recorded first; then z is forced to -2 when it is greater, so z 0
        // becomes -2 and z -3 stays as it is.
        mSrcPos = transform.position;
        if(transform.position.z > -2)
        {
            Vector3 position = Vector3.zero;
            position.x = mSrcPos.x;
            position.y = mSrcPos.y;
            position.z = -2;
            transform.position =position;
        }
        // The battle role is found by name. The player script on it takes monster damage and keeps
        // the role's graph point.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        mPlayer = mRole.GetComponent<playerContral>();
        MapScript mapLogic = mMapObject.GetComponent<MapScript>();
        mGraph = mapLogic.getGraph;
        mMapLogic = mapLogic;
        mMovePath = new List<StEvdanorPoint>();
        mMoveState = 0;
        // In teach mode with a graph, skeleton updates stay off until the renderer becomes visible
        // or the monster wakes.
        if(Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && mGraph != null)
        {
            skeletonAnimation.valid = false;
        }
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS || mGraph == null)
        {
            mSeachPathDelta = 0.5f;
        }
        // Starting the timer at the interval makes the first active frame run a search at once.
        mSeachPathTime = mSeachPathDelta;
        gameObject.tag = monsterTag;
        // Registers only once; monsterDeath removes the entry.
        if(!mMapLogic.mMonsters.Contains(this))
        {
            mMapLogic.mMonsters.Add(this);
        }
        mSkeleRoot = GetComponent<SkeletonUtility>().boneRoot;
        // A summoner sets NONE on the monster it spawns. If Start sees that value, it becomes
        // SLEEP, and the summoner's 10000 activation distance then wakes it on the next sleep
        // check.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE)
        {
            monsterState = MONSTER_STATE.MONSTER_STATE_SLEEP;
        }

        // NONE here means the first move order or wander step sets the animation explicitly.
        mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_NONE;
        mMonsterData = GetComponent<MonsterData>();
        resetData();
        if(mAtkBox != null)
        {
            mBoxScript = mAtkBox.GetComponent<monsterAtkBox>();
        }else
        {
            // Without an attack box, child components receive the scaled attack value through the
            // "setBoxDamage" message.
            BroadcastMessage("setBoxDamage", getDamage());
        }

        mRender = GetComponent<MeshRenderer>();

        if (mRigidbody.bodyType == RigidbodyType2D.Static)
        {
            mIsStatic = true;
        }
        
    }

    /// <summary>
    /// Recomputes scaled HP, defence and speed, and resets the HP event counter. Start calls it,
    /// and so can any caller that re-arms a monster.
    /// </summary>
    public void resetData()
    {
        if(mMonsterData == null)
        {
            mMonsterData = GetComponent<MonsterData>();
        }
        
        // Endless mode scales by monster level plus the global offset only. Other modes also add
        // the current role's level.
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
        {
            mHp = mMonsterData.mHp + mMonsterData.mHp * mMonsterData.mHpCoe * (mMonsterData.mLevel + Global.mMonsterOftLevel);
            mDef = mMonsterData.mDefense + mMonsterData.mDefense*mMonsterData.mDefenseCoe * (mMonsterData.mLevel + Global.mMonsterOftLevel);
        }else
        {
            // Example: base HP 100, coefficient 0.1, monster level 2, role level 3, offset 0 gives
            // 100 + 100 * 0.1 * 5 = 150.
            mHp = mMonsterData.mHp + mMonsterData.mHp * mMonsterData.mHpCoe * (mMonsterData.mLevel + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + Global.mMonsterOftLevel);
            mDef = mMonsterData.mDefense + mMonsterData.mDefense*mMonsterData.mDefenseCoe * (mMonsterData.mLevel + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + Global.mMonsterOftLevel);
        }
        mSrcHp = mHp;
        mHpEventIdx = 0;
        // Move speed is stored as hundredths, so a data value of 150 gives 1.5 units per second
        // before the multiplier.
        mSpeed = mMonsterData.mMoveSpeed/100;
        mCivilianFirs = false;
        // With Global.mIsTeachAtk set, each monster's speed is moved by a random amount between
        // -0.5 and +0.5.
        if(Global.mIsTeachAtk)
        {
            float s = UnityEngine.Random.Range(0.0f, 1.0f);
            s -= 0.5f;
            mSpeed += s;
        }
        
        // The integer Random.Range(1, 3) returns 1 or 2, so the civilian-first flag is set about
        // half the time.
        if(Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && mMapLogic!=null&&mMapLogic.mCivilians.Count > 0 && UnityEngine.Random.Range(1, 3)==1)
        {
            mCivilianFirs = true;
        }
    }

    /// <summary>
    /// Moves the monster from sleep to active and restores its visuals and animation after a
    /// possible pool reuse. It can be called before Start, as the civilian-bite spawn does, so it
    /// fetches the audio source and skeleton lazily.
    /// </summary>
    public void wakeUp()
    {
        monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
        // Without a rush, the multiplier is reset to 1, which also clears any wander slow-down of
        // 0.3.
        if (mWakeUpRush)
        {
            mSpeedMole = 1.5f;
            mSpeedMoleTime = 1f;
        }else
        {
            mSpeedMole = 1;
        }
        // Global.mWujinMonsterNum goes up on each wake and down in monsterDeath.
        Global.mWujinMonsterNum++;
        if(mAudioSource == null)
        {
            mAudioSource = GetComponent<AudioSource>();
            if (mAudioSource == null)
            {
                mAudioSource = Camera.main.GetComponent<AudioSource>();
            }
        }
        if (mWakeUpAudio != null)
        {
            AudioManager.playAudio(mAudioSource, mWakeUpAudio);
        }
        if (skeleton == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            skeleton = skeletonAnimation.skeleton;
            spineAnimationState = skeletonAnimation.state;
        }
        // A pooled monster may still be on its death frame, so the move loop is restarted.
        if (mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH)
        {
            mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
            spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
        }
        // Hides any leftover hit effect and frees it for the next hit.
        if(mHitEft != null) {
            mHitEft.GetComponent<MeshRenderer>().enabled = false;
            mHitEftState = 0;
        }
        // The integer Random.Range(1, 100) returns 1 to 99, so a skeleton that has a "move1"
        // animation uses it a little over half the time, and keeps it for the rest of its life.
        if(skeleton.Data.FindAnimation("move1") != null && UnityEngine.Random.Range(1, 100) >= 50)
        {
            monsterAnimaNameMove = "move1";
            spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
        }
        // A boss fills the boss HP bar to full when it wakes.
        if(isBoss) {
            if(mPlayer == null) {
                mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
                mPlayer = mRole.GetComponent<playerContral>();
            }
            mPlayer.updateBossHp(1);
        }
        if (minMapObj==null)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/minmap")) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            minMapObj = go;
        }
        // Re-enables skeleton updates that sleep, teach mode or a pause may have turned off.
        skeletonAnimation.valid = true;
        MonsterData mData = mMonsterData;
        if(mData == null)
        {
            return;
        }
        // Chain activation: each listed object gets an activation distance of 10000, so it wakes
        // on its next sleep check wherever the role is.
        if(mData.objActivedAfterActive != null && mData.objActivedAfterActive.Length != 0)
        {
            for(int i = 0; i < mData.objActivedAfterActive.Length; i++)
            {
                GameObject go = mData.objActivedAfterActive[i];
                if(go != null)
                {
                    MonsterData mmm = go.GetComponent<MonsterData>();
                    mmm.mActiveDistance = 10000;
                }
            }
        }
    }

    /// <summary>
    /// Spine Complete handler for track 0. Attack, hurt and state-change animations each return to
    /// the move loop; a finished death animation is left on its last frame until Update recycles
    /// the corpse.
    /// </summary>
    private void spineComplete(TrackEntry trackEntry)
    {
        // While attacking, Update holds the monster still; this callback ends the attack and
        // restores the attack name, in case it was changed for this attack only.
        if (mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK)
        {
            if(monsterAnimaNameAtk != mSrcAtkName)
            {
                monsterAnimaNameAtk = mSrcAtkName;
            }
            mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
            spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
        }else if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT)
        {
            // Ends the hurt freeze that Update applies while the hurt animation plays.
            mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
            spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
        }else if(MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH != mAnimaIdx && MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE == mAnimaIdx)
        {
            // A state change from an HP event or a civilian conversion finishes here. Setting
            // ACTIVE ends the freeze that Update applies in CHANGESTATE.
            mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
            spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
            monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
        }
    }

    /// <summary>
    /// Spine Event handler, where animation keyframes turn into game effects. "attacking1" with an
    /// attack box resolves a hit and returns. The other event names spawn minions or projectiles,
    /// forward damage boxes, play sounds, instantiate objects or move the role.
    /// </summary>
    private void spineEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // With an attack box, "attacking1" is fully handled here and never reaches the later
        // branches.
        if(mAtkBox != null && e.Data.Name == "attacking1") {
            // The event's string picks the box: it must be part of mAtkBox's name. Otherwise the
            // death-explosion branch below is tried.
            if(mAtkBox.name.Contains(e.String)) {
                monsterAtkBox atkBox = mBoxScript;
                // Hit priority: the role first, then a door, then a civilian, each read from the
                // box's collision state.
                if(atkBox.CollisionRole) {
                    mPlayer.excuteDamage(getDamage());
                    if(mPlayer.HpPecent() <= 0) {
                        if(gameObject.name.Contains("oss")) {
                            Global.faildType = "killed by boss";
                        } else {
                            Global.faildType = "killed by monster";
                        }
                    }
                }
                else if(atkBox.mAtkedDoor != null) {
                    // A door in the box is damaged through its DoorLogic with the same scaled
                    // attack value.
                    atkBox.mAtkedDoor.GetComponent<DoorLogic>().excuteDamage(getDamage());
                }else if(atkBox.mAtkCivilian != null){
                    // A civilian bite converts the civilian into a new monster, unless the
                    // civilian already has an attacker recorded. It is also converted if it has no
                    // CivilianLogic at all.
                    CivilianLogic civilian = atkBox.mAtkCivilian.GetComponent<CivilianLogic>();
                    if(civilian==null || civilian.mFAttacker == null) {
                        mCivilianFirs = false;
                        // The new monster is instantiated, so its Awake has already run and wakeUp
                        // can use its animation state. The active-monster count on the map grows
                        // by one.
                        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/monster_animation_1")) as GameObject;
                        mMapLogic.mCurActiveMonster += 1;
                        go.transform.parent = mMapObject.transform;
                        Vector3 piosition = atkBox.mAtkCivilian.transform.position;
                        MonsterAi ai = go.GetComponent<MonsterAi>();
                        ai.wakeUp();
                        string tmp = atkBox.mAtkCivilian.name;
                        if (tmp.Contains("npc_animation_1"))
                        {
                            ai.spineAnimationState.SetAnimation(0, "npc1", false); ;
                        }
                        else if (tmp.Contains("npc_animation_2"))
                        {
                            ai.spineAnimationState.SetAnimation(0, "npc2", false); ;
                        }
                        else if (tmp.Contains("npc_animation_3"))
                        {
                            ai.spineAnimationState.SetAnimation(0, "npc3", false); ;
                        }
                        // The new monster plays the npc1, npc2 or npc3 conversion animation that
                        // matches the civilian's name. It stays frozen in CHANGESTATE for 2.233 s
                        // before wakeUpFromCivilian makes it active.
                        ai.CallBackDelay(2.233f, ai.wakeUpFromCivilian);
                        // Setting CHANGESTATE after wakeUp overrides the ACTIVE state that wakeUp
                        // set.
                        ai.mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE;
                        ai.monsterState = MONSTER_STATE.MONSTER_STATE_CHANGESTATE;
                        MonsterData md = go.GetComponent<MonsterData>();
                        md.mLevel = mMonsterData.mLevel;
                        md.mActiveDistance = 10000;
                        piosition.z = -2;
                        go.transform.position = piosition;
                    }
                    // A civilian without CivilianLogic is converted but takes no damage.
                    if(civilian != null)
                        civilian.excuteDamage(getDamage());
                }
            }
            else if (e.String.Contains("atkbox2") && MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH == mAnimaIdx)
            {
                // Death explosion: an "attacking1" event naming "atkbox2" during the death
                // animation hurts the role if it is within 0.8 units.
                Vector2 v1 = transform.position;
                Vector2 v2 = mRole.transform.position;
                float dellaT = Vector2.Distance(v1, v2);
                if (dellaT <= 0.8f)
                {
                    mPlayer.excuteDamage(getDamage());
                    if (mPlayer.HpPecent() <= 0)
                    {
                        Global.faildType = "killed by monster die bomb";
                    }
                }
            }
            return;
        }


        // Summon event. Only the first enabled callMonster time event whose action name is null or
        // equals the playing animation is used.
        if (e.Data.name == "call")
        {
            // A dead monster never summons, even if its death animation carries this event.
            if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
            {
                return;
            }
            for (int i = 0; i < mMonsterData.mTimeEvent.Length; i++)
            {
                if (mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_callMonster && mMonsterData.mTimeEvent[i].mEnable)
                {
                    if (mMonsterData.mTimeEvent[i].mActionName == null || mMonsterData.mTimeEvent[i].mActionName == trackEntry.animation.name)
                    {
                        string mName = mMonsterData.mTimeEvent[i].mStrValue;
                        int callNum = mMonsterData.mTimeEvent[i].mIntValue;
                        // The event's string names a bone; its world position becomes the spawn
                        // point.
                        Bone b = skeleton.FindBone(e.stringValue);
                        // For events that fire several times in one action, the bone name must be
                        // listed in the event's current string list, mStrList[mTmpValue].
                        // Otherwise the whole handler returns.
                        if(mMonsterData.mTimeEvent[i].MultipleShootInOnAction && !mMonsterData.mTimeEvent[i].mStrList[mMonsterData.mTimeEvent[i].mTmpValue].Contains(e.stringValue))
                        {
                            return;
                        }
                        Vector3 callPos = b.GetWorldPosition(transform);
                        callPos.z = -1.9f;
                        // With mUseRolePos set, everything spawns on the role instead of the bone;
                        // z is kept at -1.9 either way.
                        if (mMonsterData.mTimeEvent[i].mUseRolePos)
                        {
                            callPos = mRole.transform.position;
                            callPos.z = -1.9f;
                        }
                        for (int j = 0; j < callNum; j++)
                        {
                            GameObject go = GameObjectPool.getInstance().getObject(transform, mName);
                            go.transform.parent = transform.parent;
                            MonsterData md = go.GetComponent<MonsterData>();
                            // A spawn with MonsterData is a monster: it copies this level, is set
                            // to NONE, and gets activation distance 10000 so it wakes at once.
                            if (md != null)
                            {
                                md.mLevel = mMonsterData.mLevel;
                                go.GetComponent<MonsterAi>().monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
                                md.mActiveDistance = 10000;
                            }
                            else
                            {
                                // A spawn without MonsterData is treated as a plain object: it is
                                // placed at z -0.4 and rotated by the event's integer value in
                                // degrees.
                                callPos.z = -0.4f;
                                Vector3 angle = go.transform.eulerAngles;
                                angle.z += e.intValue;
                                go.transform.rotation = Quaternion.Euler(angle);
                            }
                            go.transform.position = callPos;
                        }
                        // Only one matching call event is handled per keyframe.
                        break;
                    }
                }
            }
        }
        else if (e.Data.name == "shoot")
        {
            // Shoot event: fires a fan of projectiles from the named bone. Only the first enabled
            // shoot time event is used.
            for (int i = 0; i < mMonsterData.mTimeEvent.Length; i++)
            {
                if (mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_shoot && mMonsterData.mTimeEvent[i].mEnable)
                {
                    string mName = mMonsterData.mTimeEvent[i].mStrValue;
                    int callNum = mMonsterData.mTimeEvent[i].mIntValue;
                    Bone b = skeleton.FindBone(e.stringValue);
                    Vector3 callPos = b.GetWorldPosition(transform);
                    callPos.z = -1.5f;

                    // The fan is centred on the monster's own rotation, with projectiles 10
                    // degrees apart.
                    float fSrcAngle = transform.rotation.eulerAngles.z;
                    float fDelaAngle = 10;
                    float fMaxAngle = fDelaAngle * (callNum - 1);
                    // Example: 3 projectiles with rotation 0 give a spread of 20 and a start angle
                    // of -10, so they fly at -10, 0 and +10 degrees.
                    float fStartAngle = fSrcAngle - fMaxAngle/2;
                    for (int j = 0; j < callNum; j++)
                    {
                        GameObject go = GameObjectPool.getInstance().getObject(transform, mName);
                        go.transform.parent = transform.parent;
                        go.transform.position = callPos;
                        BossShootItem bossitem = go.GetComponent<BossShootItem>();
                        Rigidbody2D body2d = go.GetComponent<Rigidbody2D>();
                        Vector3 angle = Vector3.zero;
                        angle.z = fStartAngle + fDelaAngle*j;
                        go.transform.rotation = Quaternion.Euler(angle);
                        // Adding 90 degrees turns rotation 0 into the +y direction, which matches
                        // the angle - 90 used when facing waypoints. The 100-unit vector is only a
                        // direction; it is normalised before use.
                        float siny = Mathf.Sin((angle.z + 90) * Mathf.Deg2Rad);
                        float cosx = Mathf.Cos((angle.z + 90) * Mathf.Deg2Rad);
                        Vector2 end = Vector2.zero;
                        end.x = 100f * cosx;
                        end.y = 100f * siny;
                        Vector2 v1 = Vector2.zero;
                        v1.x = callPos.x;
                        v1.y = callPos.y;
                        Vector2 desVec = end;
                        // The projectile carries either a MonsterShootItem or a BossShootItem.
                        // Each gets this monster's scaled damage and moves at its own Speed.
                        if (bossitem == null)
                        {
                            MonsterShootItem mshootitem = go.GetComponent<MonsterShootItem>();
                            mshootitem.mDamage = getDamage();
                            body2d.velocity = desVec.normalized * mshootitem.Speed;
                        }
                        else
                        {
                            bossitem.mDamage = getDamage();
                            body2d.velocity = desVec.normalized * bossitem.Speed;
                        }

                    }
                    break;
                }
            }
        }else if(mAtkBox == null && (e.Data.Name == "attacking"||e.Data.Name =="attacking1"))
        {
            // Without an attack box, the keyframe's box name is sent to this object and its
            // children, which apply damage themselves.
            BroadcastMessage("excuteDamageBox", e.String);
        }
        else if (e.Data.name == "playsound")
        {
            // The event's string is passed to AudioManager as the clip to play.
            AudioManager.playAudio(mAudioSource, e.stringValue);
        }
        else if (e.Data.name == "instance")
        {
            // Instantiate event: acts on every enabled Instantiate time event that is the
            // currently active one, creating its resource prefab at the named bone.
            for (int i = 0; i < mMonsterData.mTimeEvent.Length; i++)
            {
                if (mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_Instantiate && mMonsterData.mTimeEvent[i].mEnable && m_curActivedObj == mMonsterData.mTimeEvent[i])
                {
                    if (mMonsterData.mTimeEvent[i].mUseRolePos)
                    {
                        LookAt((Vector2)mRole.transform.position);
                    }
                    GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(mMonsterData.mTimeEvent[i].mStrValue)) as GameObject;
                    // The bone name is trimmed first, so stray spaces in the animation data still
                    // find the bone.
                    Vector3 createPos = skeleton.FindBone(e.stringValue.Trim()).GetWorldPosition(transform);
                    createPos.z = -2.1f;
                    go.transform.position = createPos;
                    Vector3 angle =transform.rotation.eulerAngles;
                    // Random spread: the integer Random.Range(0, n) gives 0 to n-1, minus n/2 with
                    // integer division. For n = 30 the offset runs from -15 to +14 degrees.
                    angle.z += UnityEngine.Random.Range(0, mMonsterData.mTimeEvent[i].mIntValue) - mMonsterData.mTimeEvent[i].mIntValue / 2;
                    go.transform.rotation = Quaternion.Euler(angle);
                    Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                    float siny = Mathf.Sin((angle.z + 90) * Mathf.Deg2Rad);
                    float cosx = Mathf.Cos((angle.z + 90) * Mathf.Deg2Rad);
                    Vector2 end = Vector2.zero;
                    end.x = 100f * cosx;
                    end.y = 100f * siny;
                    Vector2 v1 = Vector2.zero;
                    v1.x = createPos.x;
                    v1.y = createPos.y;
                    Vector2 desVec = end;
                    // The velocity has unit length; it is not scaled by any speed value.
                    if (body != null)
                    {
                        body.velocity = desVec.normalized;
                    }
                    // An optional scene object is switched on along with the spawn.
                    if (mMonsterData.mTimeEvent[i].mGameObjectValue != null)
                    {
                        mMonsterData.mTimeEvent[i].mGameObjectValue.SetActive(true);
                    }
                }
            }
        }else if(e.Data.name == "changeRolePos")
        {
            // Teleport event: if the named child attack box touches the role, the role moves to
            // the time event's target object and keeps its own z.
            for (int i = 0; i < mMonsterData.mTimeEvent.Length; i++)
            {
                if (mMonsterData.mTimeEvent[i].mtype == monster_TimeEvent_type.monster_TimeEvent_changeRolePos && mMonsterData.mTimeEvent[i].mEnable)
                {
                    monsterAtkBox[] eft = GetComponentsInChildren<monsterAtkBox>();
                    for(int j = 0; j < eft.Length; j++)
                    {
                        if(eft[j].name.Contains(e.stringValue))
                        {
                            if(eft[j].CollisionRole && mMonsterData.mTimeEvent[i].mGameObjectValue != null)
                            {
                                Vector3 p = mMonsterData.mTimeEvent[i].mGameObjectValue.transform.position;
                                p.z = mRole.transform.position.z;
                                mRole.transform.position = p;
                            }
                            // Returns after the first child box whose name matches, whether or not
                            // the role was moved.
                            return;
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Delayed callback from a civilian conversion; it ends the CHANGESTATE freeze.
    /// </summary>
    private void wakeUpFromCivilian()
    {
        monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
    }

    /// <summary>
    /// Steers an active, moving monster away from walls tagged "map" by reflecting its heading off
    /// the contact direction.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if(monsterState != MONSTER_STATE.MONSTER_STATE_ACTIVE)
        {
            return;
        }
        if (other.gameObject.CompareTag("map") && mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE)
        {
            Vector2 vCrsh = other.contacts[0].point;
            Rigidbody2D body2d = mRigidbody;
            Vector2 ourPos = transform.position;
            // crushV points from the monster to the first contact point.
            Vector2 crushV = vCrsh - ourPos;
            // Together with the next line, the new heading is v̂ - 2ĉ. Moving right, v̂ = (1,0),
            // into a wall on the right, ĉ = (1,0), gives (-1,0), straight back. With a contact
            // above, ĉ = (0,1), it gives (1,-2), sliding along and away.
            Vector2 v2 = (mVelocity.normalized - crushV.normalized);
            v2 = crushV.normalized * -1 + v2;
            // The heading is not normalised, so the resulting speed can exceed mSpeed; (1,-2) is
            // about 2.24 times mSpeed.
            Vector2 desiredSpeed = v2 * mSpeed;
            body2d.velocity = desiredSpeed;
            mSeachPathTime = 0.0f;
        }
    }

    /// <summary>
    /// Freezes the monster for a given time: skeleton updates stop, velocity is zero, and the state
    /// becomes Pause, which Update honours. An ice effect child named "iceeft" is added. It may be
    /// called before Start, so it fetches components lazily.
    /// </summary>
    public void pauseMonster(float time)
    {
        if (spineAnimationState == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            spineAnimationState = skeletonAnimation.state;
            skeleton = skeletonAnimation.skeleton;
        }
        skeletonAnimation.valid = false;
        if(mRigidbody == null)
        {
            mRigidbody = GetComponent<Rigidbody2D>();
        }
        mRigidbody.velocity = Vector2.zero;
        monsterState = MONSTER_STATE.MONSTER_STATE_Pause;
        // resumePause runs after the delay through the timer helper.
        CallBackDelay(time, resumePause);
        // The ice effect sits 0.1 in front of the monster on z and is parented to it, so it
        // follows the monster and is found again by name.
        GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/iceeft")) as GameObject;
        Vector3 eftpos = transform.position;
        eftpos.z -= 0.1f;
        eft.transform.position = eftpos;
        eft.transform.parent = transform;
        eft.name = "iceeft";
    }

    /// <summary>
    /// Ends a pause: restores animation and the active state, then plays the ice effect's "broken"
    /// animation and destroys the effect 0.7 s later.
    /// </summary>
    public void resumePause()
    {
        skeletonAnimation.valid = true;
        monsterState = MONSTER_STATE.MONSTER_STATE_ACTIVE;
        Transform tmp = transform.Find("iceeft");
        SkeletonAnimation skAni = tmp.GetComponent< SkeletonAnimation>();
        skAni.state.SetAnimation(0, "broken", false);
        Destroy(skAni.gameObject, 0.7f);
    }

    /// <summary>
    /// Time since the red hit flash began, or -1 when no flash is running.
    /// </summary>
    private float ColorTime = -1;

    /// <summary>
    /// Per-frame driver. After the flash timer and the global pause checks, it handles each state
    /// in order: pause, state change, sleep or wander, slow-downs, continuous damage, hurt or death
    /// freeze, time events, door attacks, attack range and finally path following.
    /// </summary>
    public void Update()
    {
        // monsterHurt sets this to 0; after 0.1 s the skeleton colour goes back to white.
        if (ColorTime >= 0)
        {
            ColorTime += Time.deltaTime;
            if (ColorTime >= 0.1f)
            {
                ColorTime = -1;
                if(skeleton != null)
                {
                    skeleton.SetColor(Color.white);
                }
            }
        }
        // When the game is not running or the camera is not in its normal state, the monster stops
        // and base.Update is skipped.
        if(Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
        {
            mRigidbody.velocity = Vector2.zero;
            return;
        }
        base.Update();
        // Pause and CHANGESTATE both pin the velocity to zero each frame, so physics pushes cannot
        // move the monster.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_Pause)
        {
            mRigidbody.velocity = Vector2.zero;
            return;
        }
        if (monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE)
        {
            mRigidbody.velocity = Vector2.zero;
            return;
        }
        // Sleep handling. Wandering monsters with a non-static body roam near spawn until the role
        // comes close. Others stay hidden and without a circle collider until the role is within
        // range.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP)
        {
            // A zero or negative activation distance is raised to 1.
            if(mMonsterData.mActiveDistance <= 0)
            {
                mMonsterData.mActiveDistance = 1;
            }
            // Distance is measured from the role to the spawn point, not to where a wandering
            // monster has moved.
            Vector2 rolepos = mRole.transform.position;
            Vector2 srcpos = mSrcPos;
            float dela_t = Vector2.Distance(rolepos, srcpos);
            if(mMonsterData.wanderable&&mRigidbody.bodyType != RigidbodyType2D.Static)
            {
                if(dela_t <= mMonsterData.mActiveDistance)
                {
                    mRigidbody.velocity = Vector2.zero;
                    wakeUp();
                    return;
                }
                // Wander cycle: pick a random heading at 0.3x speed. Turn back when 1 unit from
                // spawn or after 3 s. Once back within 0.1 units, pick a new heading.
                mWanderTime += Time.deltaTime;
                if (!mWanderToSrc)
                {
                    // A zero velocity means no wander leg is running, so a random integer heading
                    // from 0 to 359 degrees is chosen.
                    if(mRigidbody.velocity == Vector2.zero)
                    {
                        MoveTo(UnityEngine.Random.Range(0,360));
                        mSpeedMole = 0.3f;
                        mWanderTime = 0;
                        mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
                        spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
                        return;
                    }else
                    {
                        if (Vector2.Distance(mSrcPos, transform.position)>= 1 || mWanderTime >= 3)
                        {
                            mWanderTime = 0;
                            mWanderToSrc = true;
                            mSpeedMole = 0.3f;
                            MoveTo(mSrcPos);
                            return;
                        }
                    }
                }
                else
                {
                    Vector2 crrsrc = transform.position;
                    float dela = Vector2.Distance(mSrcPos, crrsrc);
                    // Back home: a new random heading starts the next outward leg.
                    if (dela <= 0.1f)
                    {
                        mWanderToSrc = false;
                        mWanderTime = 0;
                        mSpeedMole = 0.3f;
                        MoveTo(UnityEngine.Random.Range(0, 360));
                        return;
                    }
                    else
                    {
                        // While heading home, the move toward spawn is reissued whenever the
                        // monster is still 1 unit away or 3 s have passed.
                        if(dela >= 1 || mWanderTime >= 3)
                        {
                            mWanderToSrc = true;
                            mSpeedMole = 0.3f;
                            mWanderTime = 0;
                            MoveTo(mSrcPos);
                        }
                    }
                }
                
                return;
            }

            MeshRenderer mshRender = mRender;
            // A non-wandering monster wakes here and then runs the active logic below in the same
            // frame.
            if (dela_t <= mMonsterData.mActiveDistance)
            {
                mshRender.enabled = true;
                GetComponent<CircleCollider2D>().enabled = true;
                wakeUp();
            }else
            {
                // Hiding is done once; the renderer's state shows whether it already happened.
                if (mshRender.enabled)
                {
                    mshRender.enabled = false;
                    GetComponent<CircleCollider2D>().enabled = false;
                }
                return;
            }
        }

        // Rush and weapon slow-downs expire here and set the multiplier back to 1.
        if (mSpeedMoleTime > 0)
        {
            mSpeedMoleTime -= Time.deltaTime;
            if (mSpeedMoleTime <= 0)
                mSpeedMole = 1;
        }

        // Continuous damage is not applied during the death animation.
        if (MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH != mAnimaIdx)
        {
            if (mContinueTime > 0)
            {
                excuteDamage(mContinueDamage * Time.deltaTime, false, true);
                mContinueTime -=Time.deltaTime;
            }
        }

        // During death or hurt animations the monster is held still. A corpse counts down and is
        // recycled into the pool under its prefab name.
        if (MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH == mAnimaIdx || MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT == mAnimaIdx)
        {
            Rigidbody2D body2d = mRigidbody;
            if (body2d != null)
            {
                body2d.velocity = Vector2.zero;
            }
            if (MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH == mAnimaIdx)
            {
                mDeathAnimaTime -= Time.deltaTime;
                if(mDeathAnimaTime <= 0)
                {
                    GameObjectPool.getInstance().recycleObject(gameObject, mMonsterData.mPrefableName);
                }
            }
            return;
        }

        // Time events tick only while the monster is not attacking. Each is enabled only while it
        // has a positive interval and the HP ratio lies inside its limits; for example, limits 0.5
        // to 1 enable it at 60% HP and disable it at 40%.
        if(mMonsterData.mTimeEvent!=null&& mMonsterData.mTimeEvent.Length != 0)
        {
            if (mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK)
            {
                for (int i = 0; i < mMonsterData.mTimeEvent.Length; i++)
                {
                    float percent = mHp / mSrcHp;
                    if (mMonsterData.mTimeEvent[i].mEventDelta > 0 && percent <= mMonsterData.mTimeEvent[i].mHpMaxPecentLimit && percent >= mMonsterData.mTimeEvent[i].mHpMinPecentLimit)
                    {
                        mMonsterData.mTimeEvent[i].mEnable = true;
                        mMonsterData.mTimeEvent[i].update(this, Time.deltaTime);
                    }
                    else
                    {
                        mMonsterData.mTimeEvent[i].mEnable = false;
                    }
                }
            }
        }
        // Counts this frame's active monster updates on the map.
        mMapLogic.mCurActiveMonster2 += 1;

        // Static monsters never move or chase; they act only through animation events and time
        // events.
        if(mRigidbody.bodyType == RigidbodyType2D.Static)
        {
            return;
        }

        // A door caught in the attack box takes priority: the monster stands, faces the door and
        // repeats attacks. It lets go when the door's BoxCollider2D is disabled.
        if(mBoxScript != null && mBoxScript.mAtkedDoor != null) {
            mRigidbody.velocity = Vector2.zero;
            if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK) {
                mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                spineAnimationState.SetAnimation(0, monsterAnimaNameAtk, false);
                LookAt((Vector2)mBoxScript.mAtkedDoor.transform.position);
                if(mAttackAudio != null) {
                    AudioManager.playAudio(mAudioSource, mAttackAudio);
                }
            }
            if(mBoxScript.mAtkedDoor.GetComponent<BoxCollider2D>().enabled == false) {
                mBoxScript.mAtkedDoor = null;
            }
            return;
        }
        // In endless mode or without a graph, the target is always the player, since no search
        // picks one.
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS || mGraph == null)
        {
            mTargetEnemy = mPlayer.gameObject;
        }
        // The search timer keeps running while attacking, so a search can run on the first frame
        // after an attack ends.
        mSeachPathTime += Time.deltaTime;
        if (mTargetEnemy != null)
        {
            Vector3 v1 = mTargetEnemy.transform.position;
            Vector3 v2 = this.gameObject.transform.position;
            v1.z = 0;
            v2.z =0;
            float len = Vector3.Distance(v1, v2);
            // Precedence makes this (within attack distance AND path of at most 2 points) OR
            // within 0.3 units. A 2-point path is the direct [target, self] link, so a monster 0.8
            // units from a target beyond intermediate waypoints keeps walking.
            if (len <= mMonsterData.mAtkDis && mMovePath.Count <= 2 || len <= 0.3f)
            {
                mRigidbody.velocity = Vector2.zero;
                if (mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK)
                {
                    mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK;
                    spineAnimationState.SetAnimation(0, monsterAnimaNameAtk, false);
                    LookAt((Vector2)mTargetEnemy.transform.position);
                    if (mAttackAudio != null)
                    {
                        AudioManager.playAudio(mAudioSource, mAttackAudio);
                    }
                }
                return;
            }
        }

        // An attack animation holds the monster still until spineComplete returns it to moving.
        if(mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK)
        {
            mRigidbody.velocity = Vector2.zero;
            return;
        }

        // Endless or no-graph mode walks straight at the player each interval; otherwise the graph
        // search rebuilds mMovePath.
        if(mSeachPathTime >= mSeachPathDelta)
        {
            mSeachPathTime = 0.0f;
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS || mGraph == null)
            {
                MoveTo((Vector2)mPlayer.transform.position);
                return;
            }
            else
            {
                searchPath();
            }
        }
        
        // Takes the next waypoint once the previous one is reached, aiming the velocity and the
        // sprite at it.
        if(mMovePath.Count > 0 && mPathIdx >= 1 && 0 == mMoveState)
        {
            mPathIdx -= 1;
            mMoveState = 1;
            mNextPoint = mMovePath[mPathIdx];
            // Waypoints are in map-local coordinates, so they are compared with localPosition; the
            // debug drawing below adds the map's position for world space.
            Vector2 selfpos = gameObject.transform.localPosition;
            Vector2 delta = mNextPoint.mVec2 - selfpos;
            // Vector2.Angle is unsigned (0 to 180), so it is negated when the target is below,
            // giving a signed angle from -180 to 180.
            float angle = Vector2.Angle(Vector2.right, delta);
            if(delta.y< 0) {
                angle = 0 - angle;
            }
            Vector3 currotation = Vector3.zero;
            // The sprite faces +y at rotation 0: a target straight up (angle 90) gives rotation 0,
            // and one down-right (angle -45) gives -135.
            currotation.z = angle - 90;
            gameObject.transform.rotation = Quaternion.Euler(currotation);
            float fsiny = Mathf.Sin(angle * Mathf.Deg2Rad);
            float fcosx = Mathf.Cos(angle * Mathf.Deg2Rad);
            Vector2 vresult = Vector2.zero;
            // Velocity is mSpeed times mSpeedMole along the signed angle; with speed 2, multiplier
            // 1 and angle 90, it is (0, 2).
            vresult.x = mSpeed * fcosx * mSpeedMole;
            vresult.y = mSpeed * fsiny * mSpeedMole;
            mRigidbody.velocity = vresult;
            mVelocity = vresult;
            if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE)
            {
                mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_MOVE;
                spineAnimationState.SetAnimation(0, monsterAnimaNameMove, true);
            }

        }

        // Within 0.1 units of the waypoint the leg is done; velocity is kept until the next frame
        // takes the next waypoint.
        if(1 == mMoveState)
        {
            Vector2 selfpos = gameObject.transform.localPosition;
            if (Vector2.Distance(mNextPoint.mVec2, selfpos) <= 0.1f)
            {
                mMoveState = 0;
                return;
            }
        }
        // In the Windows editor the current path is drawn in red in the Scene view.
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            Vector2 mapPos = mMapObject.transform.position;
            if (mMovePath.Count > 0)
            {
                for (int i = 1; i < mMovePath.Count; i++)
                {
                    Vector2 v2 = mMovePath[i].mVec2 + mapPos;
                    if(i == mMovePath.Count - 1)
                    {
                        v2 = transform.localPosition;
                    }
                    Debug.DrawLine(mMovePath[i - 1].mVec2 + mapPos, v2, Color.red);
                }
            }
        }
    }

    /// <summary>
    /// Runs after every monster's Update, so the next frame's first search refreshes the role's
    /// graph point again.
    /// </summary>
    private void LateUpdate()
    {
        mflushRolePoint = false;
    }

    /// <summary>
    /// Rebuilds mMovePath. It adds the monster's temporary point to the graph, links it to the
    /// target (the role, or a nearby civilian first) and runs the graph search. The route is read
    /// back through parent links and the temporary point is removed again.
    /// </summary>
    private void searchPath()
    {
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
        {
            return;
        }
        if(mGraph == null)
        {
            return;
        }
        // Cleared here; it becomes true again only when this search finds a direct line to the
        // player.
        mCanAttackByRole = false;
        // Graph points are map-local, so the monster's localPosition is used.
        Vector2 myPos = gameObject.transform.localPosition;
        if(mLastPoint == null)
        {
            mLastPoint = new StEvdanorPoint(myPos.x, myPos.y);
        }
        else
        {
            mLastPoint.reset();
            mLastPoint.mVec2.x = myPos.x;
            mLastPoint.mVec2.y = myPos.y;
        }
        // The temporary node takes the first free id from the point count up and is removed at the
        // end of searchPath. The graph's point count is therefore unchanged between searches.
        mLastPoint.mId = mGraph.nextFreeId();
        mGraph.addPoint(mLastPoint);
        // Civilians count only within 2.7 world units; the nearest one inside that radius is
        // chosen.
        float fRoleDis = 2.7f;
        CivilianLogic Civilian = null;
        if (mCivilianFirs)
        {
            for (int i = 0; i < mMapLogic.mCivilians.Count; i++)
            {
                GameObject go = mMapLogic.mCivilians[i].gameObject;
                float len = Vector2.Distance(transform.position, go.transform.position);
                if (len < fRoleDis)
                {
                    fRoleDis = len;
                    Civilian = mMapLogic.mCivilians[i];
                }
            }
            if (Civilian == null)
            {
                mCivilianFirs = false;
            }
        }
        // The role is the default target; a civilian replaces it only if one was chosen above.
        mTargetEnemy = mRole;
        bool repeatadd = false;
        bool linkedDirect = false;
        // Runs once, or twice when a chosen civilian proves unreachable and the search falls back
        // to the role.
        do {
            // The role's graph point is refreshed only by the first search in a frame (static
            // flag). A point with no outgoing links is first linked into the graph.
            if(!mflushRolePoint && Civilian==null) {
                mTargetEnemy = mRole;
                mflushRolePoint = true;
                mLastTarget = mPlayer.flushPoint(mMapObject, mGraph);
                if(mLastTarget.mLinesOut.Count <= 0) {
                    addPointToGraph(mLastTarget);
                }
            }else if(Civilian != null) {
                // A civilian's point is refreshed on every search that targets it.
                mTargetEnemy = Civilian.gameObject;
                mLastTarget = Civilian.flushPoint();
                if(mLastTarget.mLinesOut.Count <= 0) {
                    addPointToGraph(mLastTarget);
                }
            }
            // True means a direct line to the target, which needs no graph search. False means the
            // temporary point was linked to nearby points and the search runs from its id.
            if(!addPointToGraph(mLastPoint, repeatadd)) {
                lormeRel.Pathfinding.mTarget = mLastTarget;
                Pathfinding.Execute(mGraph, mLastPoint.mId);
                mMovePath.Clear();
                mMovePath.Add(mLastTarget);
                // Walking parent links from the target yields the path in reverse: [target, ...,
                // temporary point]. A target with no parent gives just [target].
                for(StEvdanorPoint start = mLastTarget.mpParent; start != null; start = start.mpParent) {
                    mMovePath.Add(start);
                }
            } else {
                // Direct line: the target's parent becomes the temporary point, and the path holds
                // only the target for now.
                mLastTarget.mpParent = mLastPoint;
                mMovePath.Clear();
                mMovePath.Add(mLastTarget);
            }

            // Any path longer than one point is a real route and ends the loop.
            if(mMovePath.Count != 1) {
                break;
            }
            // An unreachable civilian is dropped, and the loop retries with repeatadd so the
            // temporary point is not linked a second time.
            if(Civilian != null && mLastTarget.mpParent==null) {
                Civilian = null;
                repeatadd = true;
            }else {
                // Otherwise the single point is walked to in a straight line.
                linkedDirect = true;
                break;
            }

        } while(true);

        // A direct line to the player also enables role attacks; appending the temporary point
        // gives the 2-point path that the attack-range check looks for.
        if(linkedDirect) {
            if(mTargetEnemy == mPlayer.gameObject) {
                mCanAttackByRole = true;
            }
            mMovePath.Add(mLastPoint);
        }



        // The last index is the monster's own point, so the first waypoint taken in Update is at
        // Count-2.
        mPathIdx = mMovePath.Count - 1;
        mMoveState = 0;
        // The temporary point is deleted from the graph, but the path list still holds it, which
        // mPathIdx never visits again.
        mGraph.deltPoint(mLastPoint.mId);
        mLastPoint.reset();
    }

    /// <summary>
    /// Returns true when the point (if it is not the target itself) has a direct link to the
    /// current target. Otherwise, unless repeatadd is set, it tries to link the point to its five
    /// nearest graph points and returns false so the caller runs the graph search.
    /// </summary>
    private bool addPointToGraph(StEvdanorPoint point, bool repeatadd = false)
    {
        // A direct line to the player also marks the monster as attackable by the role.
        if (point != mLastTarget)
        {
            if (mGraph.cheackPointCanLink(point, mLastTarget, mMapObject))
            {
                if (mTargetEnemy == mPlayer.gameObject)
                {
                    mCanAttackByRole = true;
                }
                return true;
            }
        }

        // On a retry the point was linked on the first pass, so only the direct check is repeated.
        if(repeatadd)
        {
            return false;
        }

        for (int j = 0; j < 5; j++)
        {
            usedId[j] = -1;
        }
        // Five passes, each a full scan over ids 0 to mMaxPoibtId that picks the nearest point not
        // yet used; the cost is about five times the graph size.
        for (int j = 0; j < 5; j++)
        {
            float lenmin = 100000;
            StEvdanorPoint pMin = null;

            // Ids may have gaps, so missing keys are skipped.
            for (int i = 0; i <= mGraph.mMaxPoibtId; i++)
            {
                if (!mGraph.mPoints.ContainsKey(i))
                {
                    continue;
                }
                StEvdanorPoint tmp = mGraph.mPoints[i];
                if (tmp == point || tmp == mLastTarget)
                {
                    continue;
                }
                // When the target itself is being linked, only points with ids below
                // mGraph.mSrcPointNum are candidates, which leaves out temporary points added
                // later.
                if(point == mLastTarget)
                {
                    if(tmp.mId >= mGraph.mSrcPointNum)
                    {
                        continue;
                    }
                }
                // A point already picked in an earlier pass is skipped, so each pass finds the
                // next nearest.
                if (usedId[0] == tmp.mId || usedId[1] == tmp.mId || usedId[2] == tmp.mId || usedId[3] == tmp.mId || usedId[4] == tmp.mId)
                {
                    continue;
                }
                float len = Vector2.Distance(tmp.mVec2, point.mVec2);
                if (len < lenmin)
                {
                    lenmin = len;
                    pMin = tmp;
                }
            }
            // Fewer than five candidates simply end the passes early.
            if (pMin == null) break;
            usedId[j] = pMin.mId;
            // The link check may refuse a candidate; the pass still counts, so at most five
            // candidates are tried.
            mGraph.cheackPointCanLink(point, pMin, mMapObject);
        }
        // The monster's own point is also linked to the waypoint it is already heading for, so the
        // new route can continue from there.
        if (point != mLastTarget)
        {
            if (mNextPoint != null)
            {
                mGraph.cheackPointCanLink(point, mNextPoint, mMapObject);
            }
        }
        return false;
    }

    /// <summary>
    /// Unity calls this when a renderer becomes visible; skeleton updates resume.
    /// </summary>
    private void OnBecameVisible()
    {
        skeletonAnimation.valid = true;
    }

    /// <summary>
    /// Only sleeping monsters in teach mode with a graph stop skeleton updates when off screen.
    /// </summary>
    private void OnBecameInvisible()
    {
        if (monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP)
        {
            if(Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && mGraph!=null)
            {
                skeletonAnimation.valid = false;
            }
        }
    }

    /// <summary>
    /// Takes the damage from HP at once, but defers the hit sound, effect, hurt or death handling
    /// and HP events by delay seconds. Meanwhile HP may sit at zero or below.
    /// </summary>
    public void excuteDamageWithDelay(float damage, float delay)
    {
        if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE)
        {
            return;
        }
        if(!isInCamera())
        {
            return;
        }
        if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE) {
            return;
        }
        if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH) {
            return;
        }
        // A sleeping monster that cannot wander ignores damage; one that can wander wakes up.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP) {
            if(!mMonsterData.wanderable) {
                return;
            }
            wakeUp();
        }
        // Example: 50 damage against defence 100 keeps 1 - 10/100 = 90%, so 45. The endless attack
        // buffer then adds 10%, giving 49.5.
        damage *= 1.0f - (Mathf.Sqrt(mDef) / 100.0f);
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS && (Global.mBuyBuffer&(int)endlessBuffer.buffer_attckadd)!=0){
            damage += damage * 0.1f;
        }
        mHp -= damage;
        // The callback is scheduled through the timer helper, which monsterDeath's
        // clearTimeCounter also manages.
        CallBackDelay(delay, callDamageDelay);
    }

    /// <summary>
    /// Delayed half of excuteDamageWithDelay. It plays the hit effect chosen by the player's weapon
    /// id, then resolves death or hurt and updates the boss bar and HP events.
    /// </summary>
    void callDamageDelay()
    {
        if (monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
        {
            return;
        }
        if (monsterState == MONSTER_STATE.MONSTER_STATE_NONE)
        {
            return;
        }
        if (monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE)
        {
            return;
        }
        if(mHitAudio != null)
        {
            AudioManager.playAudio(mAudioSource, mHitAudio);
        }
        // The first hit creates and parents the effect. Weapon 41 plays "default4"; weapon 42
        // plays "default5" and slows the monster to half speed for 2 s.
        if (mHitEft == null)
        {
            mHitEft = Instantiate(Resources.Load<GameObject>(hitEft)) as GameObject;
            mHitEftAniamtion = mHitEft.GetComponent<SkeletonAnimation>();
            mHitEftAniamtion.state.Complete += hiteftComplete;

            // The weapon id is read from the player when the callback runs, not when the damage
            // was dealt.
            if (mPlayer.CurWeaponData.mId == 41)
            {
                mHitEftAniamtion.AnimationState.SetAnimation(0, "default4", false);
            }else if(mPlayer.CurWeaponData.mId == 42)
            {
                mHitEftAniamtion.AnimationState.SetAnimation(0, "default5", false);
                mSpeedMole = 0.5f;
                mSpeedMoleTime = 2;
            }
            else
            {
                string[] aniName = { "default", "default2", "default3" };
                if (mHitEftActionName != null && mHitEftActionName.Length > 0)
                {
                    mHitEftAniamtion.AnimationState.SetAnimation(0, mHitEftActionName, false);
                }
                else
                {
                    mHitEftAniamtion.AnimationState.SetAnimation(0, aniName[UnityEngine.Random.Range(0, 2)], false);
                }
            }
            mHitEft.transform.parent = transform;
            Vector3 pos = Vector3.zero;
            if (mIsStatic)
            {
                pos.y = 0.88f;
                pos.z = -2.5f;
            }else
            {
                pos.z = -2.1f;
            }
            mHitEft.transform.localPosition = pos;
        }else if(mHitEftState == 0) {
            mHitEftState = 1;
            if(mHitEftAniamtion == null)
            {
                mHitEftAniamtion = mHitEft.GetComponent<SkeletonAnimation>();
                mHitEftAniamtion.state.Complete += hiteftComplete;
            }
            // On replays, weapons 42 and 43 both get "default5" and the 2-second half-speed slow.
            if (mPlayer.CurWeaponData.mId == 41)
            {
                mHitEftAniamtion.AnimationState.SetAnimation(0, "default4", false);
            }
            else if (mPlayer.CurWeaponData.mId == 42 || mPlayer.CurWeaponData.mId == 43)
            {
                mHitEftAniamtion.AnimationState.SetAnimation(0, "default5", false);
                mSpeedMole = 0.5f;
                mSpeedMoleTime = 2;
            }
            else
            {
                string[] aniName = { "default", "default2", "default3" };
                if (mHitEftActionName != null && mHitEftActionName.Length > 0)
                {
                    mHitEftAniamtion.AnimationState.SetAnimation(0, mHitEftActionName, false);
                }
                else
                {
                    mHitEftAniamtion.AnimationState.SetAnimation(0, aniName[UnityEngine.Random.Range(0, 2)], false);
                }
            }
            
        }
        

        // A kill also counts toward the achievement value that matches the player's current gun
        // type.
        if (mHp <= 0)
        {
            monsterDeath();
            mHp = 0;
            if (mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN)
            {
                PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_1, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_1) + 1);
            }
            else if (mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SUBMACHINE)
            {
                PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_2, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_2) + 1);
            }
            else if (mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_RIFLE)
            {
                PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_3, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_3) + 1);
            }else if (mPlayer.CurWeaponData.mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
            {
                PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_4, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_4) + 1);
            }
        }
        else
        {
            monsterHurt(false);
        }
        // The boss bar receives the HP ratio.
        if (isBoss)
        {
            mPlayer.updateBossHp(mHp / mSrcHp);
        }
        // HP events run after every delayed hit, including the killing one.
        excuteHpEvent();
    }
    /// <summary>
    /// Spine Complete handler of the hit effect; frees it for the next delayed hit.
    /// </summary>
    private void hiteftComplete(TrackEntry entry)
    {
        mHitEftState = 0;
    }

    /// <summary>
    /// Turns the monster into a corpse: scoring, unregistering, counters, death animation, recycle
    /// timer, colliders off, children removed, achievements and drops. Setting DETH makes all
    /// damage entry points and summon events ignore it afterwards.
    /// </summary>
    private void monsterDeath()
    {
        if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS) {
            // Endless score adds the drop score times the score multiplier, truncated to an
            // integer: 15 times 1.5 gives 22.
            Global.WuJinScore += (int)(mMonsterData.mDropScore * Global.mScoreMole);
            Global.mLianShaShu++;
            Global.mLianShaTiming = 0;
            Global.mbattleui.updateWuJinScore();
            Global.mbattleui.updateLiansha();
        }
        // Removed from the map's list so other map logic no longer counts it.
        mMapLogic.mMonsters.Remove(this);
        clearTimeCounter();
        Global.mWujinMonsterNum--;
        if (spineAnimationState == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            spineAnimationState = skeletonAnimation.state;
            skeleton = skeletonAnimation.skeleton;
            spineAnimationState.Complete += spineComplete;
        }
        // A frozen monster's skeleton is re-enabled so the death animation can play.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_Pause)
        {
            skeletonAnimation.valid = true;
        }
        spineAnimationState.SetAnimation(0, monsterAnimaNameDeath, false);
        monsterState = MONSTER_STATE.MONSTER_STATE_DETH;
        mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH;
        mMapLogic.mCurActiveMonster -= 1;
        Global.mKillNum++;
        // The recycle countdown starts from the length of the death animation just set on track 0.
        mDeathAnimaTime = spineAnimationState.GetCurrent(0).Animation.Duration;
        if(Global.mBloodEnable)
        {
            mDeathAnimaTime += 10;
            if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                mDeathAnimaTime -= 5;
            }
        }
        // A burning monster keeps its fire child, which switches to its "monsterdeid" animation at
        // z -0.4.
        Transform tmp = transform.Find("fire");
        if (tmp != null)
        {
            SkeletonAnimation fireSke = tmp.GetComponent<SkeletonAnimation>();
            fireSke.state.SetAnimation(0, "monsterdeid", false);
            Vector3 dd = tmp.position;
            dd.z = -0.4f;
            tmp.position = dd;
        }
        // The corpse moves to z -0.1, away from the z -2 used by live monsters.
        Vector3 v3 = transform.position;
        v3.z = -0.1f;
        transform.position = v3;


        // Both colliders are turned off so the corpse blocks nothing and cannot be hit again.
        mRigidbody.velocity = Vector2.zero;
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
        if (mDestoryAudio != null)
        {
            AudioManager.playAudio(mAudioSource, mDestoryAudio);
        }

        //如果 ai 有子对象
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            // Children are removed from the last index down so removal does not shift the ones
            // still to visit; the skeleton root and fire effect stay.
            if (child != mSkeleRoot && child != tmp)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // Specific monster names bump a kill counter and set one bit in achievement value 18 by
        // OR, so repeat kills leave the bit set.
        if (gameObject.name.Contains("monster_animation_3"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_9, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_9) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 8;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }
        else if (gameObject.name.Contains("monster_spider"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_9, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_9) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 8192;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }else if (gameObject.name.Contains("monster_animation8"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 256;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }
        else if (gameObject.name.Contains("monster_animation_Boss_1"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 1024;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }
        else if (gameObject.name.Contains("monster_animation_2"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_12) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 4;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }
        else if (gameObject.name.Contains("monster_animation_dog_1"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_13, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_13) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 2048;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }else if (gameObject.name.Contains("monster_animation_dog_2"))
        {
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_13, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_13) + 1);
            int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
            tmp1 |= 4096;
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
        }else if(!isBoss)
        {
            // Any other non-boss kill bumps value 14 and sets bit i for each "_i" found in the
            // name. "monster_animation_5(Clone)" sets bit 5 (32); a name containing "_1" and "_5"
            // sets both bits.
            PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_14, PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_14) + 1);
            for (int i = 0; i < 10; i++)
            {
                if (gameObject.name.Contains("_" + i))
                {
                    int tmp1 = lormeRel.PlayerData.getAchiveValues((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18);
                    tmp1 |= 1 << i;
                    PlayerData.setAvhiveValue((int)hangup_playerarhiveValue.hangup_playerarhiveValue_18, tmp1);
                }
            }
        }
        // Drops are rolled last, at the corpse's position.
        DropItem();
    }

    /// <summary>
    /// Reacts to a non-fatal hit. The hurt animation plays only when the monster is not attacking,
    /// not paused, not ignoring hurt and not hit by fire, so attacks are never cut short. Monsters
    /// that cannot play it flash red instead. Non-boss monsters also get a short scale shake.
    /// </summary>
    private void monsterHurt(bool isfireAtk)
    {
        if(MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_ATTACK != mAnimaIdx && !isfireAtk&&!mIgnoreHurt && monsterState != MONSTER_STATE.MONSTER_STATE_Pause)
        {
            mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT;
            spineAnimationState.SetAnimation(0, monsterAnimaNamehurt, false);
        }
        // Paused or hurt-ignoring monsters show a 0.1-second red tint, cleared in Update.
        if(mIgnoreHurt || monsterState == MONSTER_STATE.MONSTER_STATE_Pause)
        {
            if (skeleton != null)
            {
                skeleton.SetColor(Color.red);
                ColorTime = 0;
            }
        }
        // A new shake starts only when no tween is running on the transform, so rapid hits do not
        // stack shakes.
        if (!DOTween.IsTweening(transform) && !isBoss)
        {
            // DOTween shake: 0.1 s, strength 0.2, vibrato 10, randomness 90, snapping on.
            ShortcutExtensions.DOShakeScale(transform, 0.1f, 0.2f, 10, 90, true);
        }
    }

    /// <summary>
    /// Main damage entry. It applies defence and the endless buffer, shows the hit effect, and
    /// resolves death or hurt. Fire damage can set the monster alight, and a later hide of the
    /// effect is scheduled. Fire damage (isfireAtk) plays no hit sound and no hurt animation.
    /// </summary>
    public void excuteDamage(float damage, bool needfire = false, bool isfireAtk = false)
    {
        if(monsterState == MONSTER_STATE.MONSTER_STATE_NONE)
        {
            return;
        }
        if(!isInCamera())
        {
            return;
        }
        if(monsterState == MONSTER_STATE.MONSTER_STATE_CHANGESTATE) {
            return;
        }
        if(monsterState == MONSTER_STATE.MONSTER_STATE_DETH) {
            return;
        }
        // As in the delayed version, damage wakes a sleeping wanderer and is ignored by a sleeping
        // monster that cannot wander.
        if(monsterState == MONSTER_STATE.MONSTER_STATE_SLEEP) {
            if(!mMonsterData.wanderable) {
                return;
            }
            wakeUp();
        }

        // Seconds before the hit effect is hidden: 0.6 by default, 0.5 after a hurt reaction.
        float hteftdelay;
        // The first hit creates the effect with a looping animation; later hits only switch its
        // renderer back on.
        if(mHitEft == null)
        {
            mHitEft = Instantiate(Resources.Load<GameObject>(hitEft)) as GameObject;
            SkeletonAnimation sped = mHitEft.GetComponent<SkeletonAnimation>();
            string[] aniName = { "default", "default2", "default3" };

            if (mHitEftActionName != null && mHitEftActionName.Length > 0)
            {
                sped.AnimationState.SetAnimation(0, mHitEftActionName , true);
            }
            else
            {
                sped.AnimationState.SetAnimation(0, aniName[UnityEngine.Random.Range(0, 2)], true);
            }
            mHitEft.transform.parent = transform;
            Vector3 pos = Vector3.zero;
            if (mIsStatic)
            {
                pos.y = 0.88f;
                pos.z = -2.5f;
            }
            else
            {
                pos.z = -2.1f;
            }
            mHitEft.transform.localPosition = pos;
        }else
        {
            mHitEft.GetComponent<MeshRenderer>().enabled = true;
        }
        // Set again after the creation branch so every hit starts from the 0.6 s default.
        hteftdelay = 0.6f;

        // Defence cuts the damage; the same worked numbers as the delayed version apply.
        damage *= 1.0f - (Mathf.Sqrt(mDef) / 100.0f);
        if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS && (Global.mBuyBuffer & (int)endlessBuffer.buffer_attckadd) != 0)
        {
            damage += damage * 0.1f;
        }
        // HP is clamped at zero only on a kill.
        mHp -= damage;
        if (!isfireAtk)
        {
            if (mHitAudio != null)
            {
                AudioManager.playAudio(mAudioSource, mHitAudio);
            }
        }
        
        if (mHp <= 0)
        {
            mHp = 0;
            hteftdelay = 0.2f;
            monsterDeath();
        }
        else
        {
            // While a hurt animation already plays, another hurt reaction is skipped, and so is
            // setting the monster on fire.
            if(mAnimaIdx != MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_HURT)
            {
                monsterHurt(isfireAtk);
                hteftdelay = 0.5f;
                // Fire is added only if no "fire" child exists; it destroys itself after 5 s.
                if (needfire)
                {
                    if (transform.Find("fire")==null)
                    {
                        GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/fire")) as GameObject;
                        eft.transform.parent = transform;
                        eft.name = "fire";
                        Vector3 ds = Vector3.zero;
                        ds.z = -2.1f;
                        eft.transform.localPosition = ds;
                        Destroy(eft, 5);
                    }
                }
            }
        }
        // The boss bar receives the HP ratio.
        if (isBoss)
        {
            mPlayer.updateBossHp(mHp / mSrcHp);
        }
        excuteHpEvent();
        // A hide is scheduled only for a living monster with no hide already pending;
        // DisAbleHitEft frees the effect again.
        if (mHitEftState == 0 && mHp > 0) {
            CallBackDelay(hteftdelay, DisAbleHitEft);
            mHitEftState = 1;
        }
    }

    /// <summary>
    /// Hides the hit effect and marks it free for the next hide schedule.
    /// </summary>
    private void DisAbleHitEft()
    {
        if(mHitEft != null) {
            mHitEft.GetComponent<MeshRenderer>().enabled = false;
            mHitEftState = 0;
        }
    }

    /// <summary>
    /// Fires HP-threshold events in list order as the HP ratio falls below each threshold. Example:
    /// thresholds [0.7, 0.3] and a hit that drops HP to 25% fire both in one call, and the counter
    /// ends at 2.
    /// </summary>
    private void excuteHpEvent()
    {
        if (mMonsterData.mHpEvent != null && mMonsterData.mHpEvent.Length != 0)
        {
            
            // The ratio uses the scaled starting HP, so 30 of 150 is 0.2.
            float percent = mHp / mSrcHp;
            for(int i = 0; i < mMonsterData.mHpEvent.Length; i++)
            {
                // An event fires when its index is not below the counter and its threshold is at
                // or above the ratio; each handled type then advances the counter.
                if(mHpEventIdx <= i && mMonsterData.mHpEvent[i].mHp >= percent)
                {
                    
                    MonsterData.MONSTER_HP_EVENT type = mMonsterData.mHpEvent[i].mType;
                    // Summon: spawns the listed number of pooled objects at this monster or on the
                    // role. Monsters among them wake at once; other objects are placed at z -0.9.
                    if (type == MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_CALLENEMY)
                    {
                        mHpEventIdx++;
                        for (int j = 0; j < mMonsterData.mHpEvent[i].mMonsterNum; j++)
                        {
                            GameObject go = GameObjectPool.getInstance().getObject(mMapObject.transform, mMonsterData.mHpEvent[i].mActiveMonster);
                            Vector3 pos = transform.position;
                            go.transform.parent = transform.parent;
                            if (mMonsterData.mHpEvent[i].mUseRolePos)
                            {
                                pos = mRole.transform.position;
                                pos.z = -1.9f;
                            }
                            MonsterData md = go.GetComponent<MonsterData>();
                            if (md != null)
                            {
                                md.mLevel = mMonsterData.mLevel;
                                go.GetComponent<MonsterAi>().monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
                                md.mActiveDistance = 10000;
                            }
                            else
                            {
                                pos.z = -0.9f;
                            }
                            go.transform.position = pos;
                        }
                    }
                    else if (type == MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_ShakeScreen)
                    {
                        // Shake: asks the main camera to shake with the far shake type.
                        mHpEventIdx++;
                        Camera.main.SendMessage("shake", ((int)CameraShake.CameraShakeType.CameraShake_FAR));
                    }else if(type == MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_ActiveObj)
                    {
                        
                        mHpEventIdx++;
                        if(mMonsterData.mHpEvent[i].mObjectValue != null)
                        {
                            mMonsterData.mHpEvent[i].mObjectValue.SetActive(true);
                        }
                    }
                    else if (type == MonsterData.MONSTER_HP_EVENT.MONSTER_HP_EVENT_CHANGESTATE)
                    {
                        // State change: plays the event's action once and freezes in CHANGESTATE
                        // until spineComplete. It can also replace the attack, move, death and
                        // hurt animation names and the hurt sound, unless the monster is already
                        // dead.
                        mHpEventIdx++;
                        if (monsterState != MONSTER_STATE.MONSTER_STATE_DETH)
                        {
                            // Without an action name, the names are still replaced but no freeze
                            // happens.
                            if (mMonsterData.mHpEvent[i].mActionName != null && mMonsterData.mHpEvent[i].mActionName.Length > 0)
                            {
                                spineAnimationState.SetAnimation(0, mMonsterData.mHpEvent[i].mActionName, false);
                                mAnimaIdx = MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_CHANGESTATE;
                                monsterState = MONSTER_STATE.MONSTER_STATE_CHANGESTATE;
                            }
                            // The attack name is written to mSrcAtkName too, so the restore in
                            // spineComplete keeps the new attack.
                            if(mMonsterData.mHpEvent[i].replaceAtkName.Length > 0)
                            {
                                monsterAnimaNameAtk = mMonsterData.mHpEvent[i].replaceAtkName;
                                mSrcAtkName = monsterAnimaNameAtk;
                            }
                            if(mMonsterData.mHpEvent[i].replaceMoveName.Length > 0)
                            {
                                monsterAnimaNameMove = mMonsterData.mHpEvent[i].replaceMoveName;
                            }
                            if(mMonsterData.mHpEvent[i].replaceDieName.Length > 0)
                            {
                                monsterAnimaNameDeath = mMonsterData.mHpEvent[i].replaceDieName;
                            }
                            if(mMonsterData.mHpEvent[i].replaceHurtName.Length > 0)
                            {
                                monsterAnimaNamehurt =mMonsterData.mHpEvent[i].replaceHurtName;
                            }
                            if(mMonsterData.mHpEvent[i].replaceHurtAudio != null)
                            {
                                mHitAudio = mMonsterData.mHpEvent[i].replaceHurtAudio;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Rolls one number from 1 to 99 (the integer Random.Range excludes 100) and reuses it in
    /// separate band chains. One roll can therefore give a prop, a buffer bomb and guns together.
    /// </summary>
    private void DropItem()
    {
        if(mMonsterData.mDrop != null)
        {
            // Prop bands are cumulative: with box 10, bullet 20 and money 30, rolls 1-10 give a
            // box, 11-30 bullets and 31-60 money. Beyond the last band nothing drops.
            int rdm = UnityEngine.Random.Range(1, 100);
            int rdm1 = mMonsterData.mDrop.mBoxRdm;
            GameObject dropObj = null;
            // The box entry is looked up in Global.mBox by the drop's box id; its id goes into
            // both mNum and mIdx.
            if (rdm <= rdm1)
            {
                structBox mSB = Global.mBox[mMonsterData.mDrop.mBoxId];
                dropObj = Instantiate(Resources.Load<GameObject>(mSB.mPrefab)) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mNum = mSB.mId;
                mDT.mIdx = mSB.mId;
                mDT.mPropType = PROP_ITEM.PROP_ITEM_BOX;
            }
            else if (rdm <= rdm1 + mMonsterData.mDrop.mBulletRdm)
            {
                // The bullet prop carries 100 rounds.
                dropObj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2")) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mPropType = PROP_ITEM.PROP_ITEM_BULLET;
                mDT.mNum = 100;
            }else if (rdm <= rdm1 + mMonsterData.mDrop.mBulletRdm + mMonsterData.mDrop.mMoneyRdm)
            {
                dropObj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_money")) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mPropType = PROP_ITEM.PROP_ITEM_MONEY;
                mDT.mNum = mMonsterData.mDrop.mMoneyNum;
            }else if(rdm <= rdm1+ mMonsterData.mDrop.mBulletRdm + mMonsterData.mDrop.mMoneyRdm+ mMonsterData.mDrop.mBomb1Rdm)
            {
                dropObj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2")) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mPropType = PROP_ITEM.PROP_ITEM_BOMB1;
            }else if(rdm <= rdm1 + mMonsterData.mDrop.mBulletRdm + mMonsterData.mDrop.mMoneyRdm + mMonsterData.mDrop.mBomb1Rdm + mMonsterData.mDrop.mBomb2Rdm)
            {
                dropObj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2")) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mPropType = PROP_ITEM.PROP_ITEM_BOMB2;
            }
            else if(rdm <= rdm1 + mMonsterData.mDrop.mBulletRdm + mMonsterData.mDrop.mMoneyRdm + mMonsterData.mDrop.mBomb1Rdm + mMonsterData.mDrop.mBomb2Rdm+ mMonsterData.mDrop.mHpRdm)
            {
                dropObj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_bloodbox")) as GameObject;
                DropItem mDT = dropObj.GetComponent<DropItem>();
                mDT.mPropType = PROP_ITEM.PROP_ITEM_HP;
            }


            // A dropped prop is parented beside the monster and pushed in a random direction with
            // a force of 500.
            if(dropObj != null)
            {
                dropObj.transform.parent = transform.parent;
                dropObj.transform.position = transform.position;
                Rigidbody2D rigidbody2 = dropObj.GetComponent<Rigidbody2D>();
                Vector2 v2 = Vector2.zero;
                v2.x = UnityEngine.Random.Range(0, 1000) - 500;
                v2.y = UnityEngine.Random.Range(0, 1000) - 500;
                rigidbody2.AddForce(v2.normalized * 500);
            }



            // Buffer bombs use their own cumulative bands from 1, so a roll of 5 with a nuclear
            // chance of 10 drops one even if a box also dropped.
            if (rdm <= mMonsterData.mDrop.mNuclearRdm)
            {
                GameObject nuobj = Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb1")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                nuobj.transform.position = pos1;

            }
            else if (rdm <= mMonsterData.mDrop.mNuclearRdm+ mMonsterData.mDrop.mIceBombRdm)
            {
                GameObject nuobj = Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb2")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                nuobj.transform.position = pos1;
            }else if (rdm <= mMonsterData.mDrop.mNuclearRdm + mMonsterData.mDrop.mIceBombRdm + mMonsterData.mDrop.mRotateShootRdm)
            {
                GameObject nuobj = Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb3")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                nuobj.transform.position = pos1;
            }else if (rdm <= mMonsterData.mDrop.mNuclearRdm + mMonsterData.mDrop.mIceBombRdm + mMonsterData.mDrop.mRotateShootRdm + mMonsterData.mDrop.mBufferBulletRdm)
            {
                GameObject nuobj = Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb4")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                nuobj.transform.position = pos1;
            }
            else if (rdm <= mMonsterData.mDrop.mNuclearRdm + mMonsterData.mDrop.mIceBombRdm + mMonsterData.mDrop.mRotateShootRdm + mMonsterData.mDrop.mBufferBulletRdm+ mMonsterData.mDrop.mBuffer2BulletRdm)
            {
                GameObject nuobj = Instantiate(Resources.Load<GameObject>("Prefabs/bufferBomb5")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                nuobj.transform.position = pos1;
            }

            // First gun drop: the same roll must be at most the gun chance, and a gun index must
            // be set.
            if (rdm <= mMonsterData.mDrop.mGunRdm && mMonsterData.mDrop.mDropGunIdx >= 0)
            {
                GameObject zobj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_gun")) as GameObject;
                DropItem zdrop = zobj.GetComponent<DropItem>();
                zdrop.mPropType = PROP_ITEM.PROP_ITEM_GUN;
                zdrop.mIdx = mMonsterData.mDrop.mDropGunIdx;
                zdrop.mNum = 200;
                // Ammo is 200 by default, 100 for a light machine gun in teach mode, and 50 for
                // the SANDANG gun type in any mode.
                if(Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && Global.mWeapons[zdrop.mIdx].mGunType == GUN_TYPE.GUN_TYPE_LMG)
                {
                    zdrop.mNum = 100;
                }
                if (Global.mWeapons[zdrop.mIdx].mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                {
                    zdrop.mNum = 50;
                }
                zobj.transform.parent = transform.parent;
                zobj.transform.position = transform.position;
                Rigidbody2D rigidbody2 = zobj.GetComponent<Rigidbody2D>();
                Vector2 v2 = Vector2.zero;
                v2.x = UnityEngine.Random.Range(0, 1000) - 500;
                v2.y = UnityEngine.Random.Range(0, 1000) - 500;
                rigidbody2.AddForce(v2.normalized * 500);
            }
            // Second gun drop picks the first entry whose running weight sum reaches the roll.
            // Weights [10, 20] with roll 25 pick the second entry (sum 30); roll 40 picks nothing.
            if(mMonsterData.mDrop.mGunRdm2!= null && mMonsterData.mDrop.mGunRdm2.Length!=0)
            {
                int allrdm = 0;
                int dropidx = -1;
                for (int i = 0; i < mMonsterData.mDrop.mGunRdm2.Length; i++)
                {
                    allrdm += mMonsterData.mDrop.mGunRdm2[i];
                    if (allrdm >= rdm)
                    {
                        dropidx = mMonsterData.mDrop.mDropGunIdx2[i];
                        break;
                    }
                }

                if (dropidx >= 0)
                {
                    GameObject zobj = Instantiate(Resources.Load<GameObject>("Prefabs/prop_gun")) as GameObject;
                    DropItem zdrop = zobj.GetComponent<DropItem>();
                    zdrop.mPropType = PROP_ITEM.PROP_ITEM_GUN;
                    zdrop.mIdx = dropidx;
                    zdrop.mNum = 200;
                    // The chosen index is also stored in Global.m_FreeUseGunIdx.
                    Global.m_FreeUseGunIdx = dropidx;
                    if (Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && Global.mWeapons[zdrop.mIdx].mGunType == GUN_TYPE.GUN_TYPE_LMG)
                    {
                        zdrop.mNum = 100;
                    }
                    if (Global.mWeapons[zdrop.mIdx].mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                    {
                        zdrop.mNum = 50;
                    }
                    zobj.transform.parent = transform.parent;
                    zobj.transform.position = transform.position;
                    Rigidbody2D rigidbody2 = zobj.GetComponent<Rigidbody2D>();
                    Vector2 v2 = Vector2.zero;
                    v2.x = UnityEngine.Random.Range(0, 1000) - 500;
                    v2.y = UnityEngine.Random.Range(0, 1000) - 500;
                    rigidbody2.AddForce(v2.normalized * 500);
                }
            }
            // Extra candy prop: only in teach mode on a level of type 3, from a separate roll of
            // at most 3 out of 1 to 99.
            if (Global.mLevelData[PlayerData.mCurFightLevel].mType == 3 && Global.mGameMode == GAME_MODE.GAME_MODE_TEACH && UnityEngine.Random.Range(1, 100) <= 3)
            {
                GameObject actCandy = Instantiate(Resources.Load<GameObject>("Prefabs/prop_canndy")) as GameObject;
                Vector3 pos1 = transform.position;
                pos1.z = -0.5f;
                actCandy.transform.position = pos1;
                DropItem ddddd = actCandy.GetComponent<DropItem>();
                ddddd.mNum = 1;
                ddddd.mPropType = PROP_ITEM.PROP_ITEM_ACTIVITYITEM;
                Rigidbody2D rigidbody2 = actCandy.GetComponent<Rigidbody2D>();
                Vector2 v2 = Vector2.zero;
                v2.x = UnityEngine.Random.Range(0, 1000) - 500;
                v2.y = UnityEngine.Random.Range(0, 1000) - 500;
                rigidbody2.AddForce(v2.normalized * 500);
            }
        }
    }

    /// <summary>
    /// Scaled attack value, used for hits on the role, doors, civilians, boxes and projectiles. It
    /// uses the same level scaling as HP.
    /// </summary>
    public float getDamage()
    {
        //归一公式
        if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
        {
            // Example: attack 20, coefficient 0.05, monster level 1, role level 4, offset 0 gives
            // 20 + 20 * 0.05 * 5 = 25 outside endless mode; endless mode leaves the role level
            // out.
            return mMonsterData.mAtk + mMonsterData.mAtk * mMonsterData.mAtkCoe * (mMonsterData.mLevel+Global.mMonsterOftLevel);
        }else
         return mMonsterData.mAtk + mMonsterData.mAtk * mMonsterData.mAtkCoe * (mMonsterData.mLevel +PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + Global.mMonsterOftLevel);
    }

}
