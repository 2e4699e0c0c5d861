/*
 * Runs a level's ordered list of objectives. Each frame it checks only the task at mCurTaskIdx;
 * when that task's condition is met, it advances the index and activates the task's follow-up
 * object. It fails the mission on timeout or on other losses. Each frame it also builds a status
 * line in strbuilder for BattleUi and refreshes the description panel whenever the index moves. It
 * turns and places this object toward the current task's target, next to the role. A final
 * passLevelTime task acts as the level timer rather than an objective: it sets mTimeOver and adds
 * a countdown, and the level counts as cleared when only that task remains. Success or failure
 * goes to BattleUi, and the component then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using ixbeNex;
using System.Text;

public class LevelTarget : MonoBehaviour {
    [Tooltip("关卡任务列表")]
    public List<taskInfo> tasks;

    GameObject mRole;
    /// <summary>
    /// Seconds spent in evaluated frames; paused, non-normal-camera and other states add nothing.
    /// </summary>
    float mGameTime;
    MapScript mpScript;
    /// <summary>
    /// Index of the only task being checked; when it passes the end, every task is done.
    /// </summary>
    int mCurTaskIdx;
    bool mGameFaild = false;
    /// <summary>
    /// Starts true so the first evaluated frame shows the first task's description; each task
    /// completion sets it again.
    /// </summary>
    bool mUpdateMsg = true;
    /// <summary>
    /// Once set by protectProp, it stays set; it decides failure when the time runs out.
    /// </summary>
    bool mtaskFaild = false;
    /// <summary>
    /// Set from the frame mGameTime reaches the limit of a trailing passLevelTime task; most task
    /// branches turn it into a mission failure.
    /// </summary>
    bool mTimeOver = false;
    /// <summary>
    /// Delay in seconds between clearing the objectives and showing success; a boss kill or a plane
    /// departure can change it.
    /// </summary>
    float showMissionSuccessTime = 5;

    StringBuilder strbuilder = new StringBuilder();


    BattleUi mBulletUi;

    /// <summary>
    /// Inspector data for one objective; mIntValue, mFloatValue, mTargetObject and mObjList mean
    /// different things per mType, such as a count, a distance or a time.
    /// </summary>
    [System.Serializable]
    public class taskInfo
    {
        [Tooltip("目标任务类型")]
        public LevelTarget_type mType;
        [Tooltip("任务描述")]
        public string mDescrib;
        public int mIntValue;
        public float mFloatValue;
        public GameObject mTargetObject;
        public List<GameObject> mObjList = new List<GameObject>();
        /// <summary>
        /// MonsterAi of a KillBoss target, cached on first use.
        /// </summary>
        [HideInInspector]
        public MonoBehaviour script;
        /// <summary>
        /// -1 means the task has not been evaluated yet; killNum stores its kill-count baseline
        /// here, and clearObjs and Findvip mark a first pass with 0.
        /// </summary>
        [HideInInspector]
        public int mUserIntValue;
        /// <summary>
        /// mDescrib split on '|'; the first part is used for other languages and a later part for
        /// Chinese resources.
        /// </summary>
        [HideInInspector]
        public string[] mDescribLocat;

        [Tooltip("完成任务后激活的对象")]
        public GameObject activedObject;
        /// <summary>
        /// A value above zero opens a cinema with this id on the frame the task completes.
        /// </summary>
        public int mEndCinemaId = -1;
    }

	/// <summary>
	/// Needs a parent with MapScript and a Canvas holding BattleUi, and every mDescrib must be
	/// non-null because it is split here.
	/// </summary>
	void Start ()
    {
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        mpScript = transform.parent.GetComponent<MapScript>();
        mBulletUi = GameObject.Find("Canvas").GetComponent<BattleUi>();

        for (int i = 0; i < tasks.Count; i++)
        {
            tasks[i].mUserIntValue = -1;
            tasks[i].mDescribLocat = tasks[i].mDescrib.Split('|');
        }
    }

    bool taskClear()
    {
        return (tasks.Count <= mCurTaskIdx);
    }

	/// <summary>
	/// Only the end and running states, with a normal camera, are processed; the end state is kept
	/// so a plane departure can still finish into success.
	/// </summary>
	void Update () {
        if (Global.mGameState == Game_State.Game_State_Pause) return;
        if (Global.mGameState != Game_State.Game_State_end &&
            Global.mGameState != Game_State.Game_State_Runing)
        {
            return;
        }
        if(Global.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }


        if (mUpdateMsg)
        {
            mUpdateMsg = false;
            // A description with no '|' splits into one element, so its first and last parts are
            // the same. The second argument is true only on the very first frame, before mGameTime
            // grows.
            if (tasks.Count > mCurTaskIdx)
            {
                if(Global.resType == res_Location.res_Location_ch ||
                Global.resType == res_Location.res_Location_cht)
                {
                    mBulletUi.showTaskMsgPanel(tasks[mCurTaskIdx].mDescribLocat[tasks[mCurTaskIdx].mDescribLocat.Length - 1],mGameTime == 0);
                }
                else
                {
                    mBulletUi.showTaskMsgPanel(tasks[mCurTaskIdx].mDescribLocat[0], mGameTime == 0);
                }

            }
        }
        mGameTime += Time.deltaTime;
        Global.mGamePassTime = mGameTime;
        bool isHasPassLevelTimeTask = false;
        // A trailing passLevelTime task's mFloatValue is the level time limit: with 120, mTimeOver
        // becomes true on the frame mGameTime reaches 120 seconds.
        if (tasks != null && tasks[tasks.Count - 1].mType == LevelTarget_type.LevelTarget_passLevelTime)
        {
            isHasPassLevelTimeTask = true;
            if (mGameTime >= tasks[tasks.Count - 1].mFloatValue)
            {
                mTimeOver = true;
            }
        }
        // Cleared once the index passes the end, or once only the trailing passLevelTime task is
        // left; with 3 tasks, that is when mCurTaskIdx reaches 2. The success countdown waits
        // while Global.hasBox is set, then removing this component ends all checks.
        if (tasks.Count <= mCurTaskIdx || (isHasPassLevelTimeTask && tasks.Count <= mCurTaskIdx + 1))
        {
            if (Global.hasBox)
            {
                return;
            }

            showMissionSuccessTime -= Time.deltaTime;
            if (showMissionSuccessTime <= 0)
            {
                mBulletUi.showMissionSuccess();
                Destroy(this);
            }

            return;
        }

        // The buffer is shared across frames and rebuilt from empty each time.
        strbuilder.Remove(0, strbuilder.Length);
        taskInfo curTask = tasks[mCurTaskIdx];
        // Target for the pointer; it stays null when the current task has nothing to point at,
        // which hides the pointer below.
        GameObject tmp = null;
        switch (curTask.mType)
        {
            case LevelTarget_type.LevelTarget_KillBoss:
                {
                    MonsterAi s;

                    // The MonsterAi is looked up once, and only for a target tagged monster.
                    if (curTask.script == null && curTask.mTargetObject != null && curTask.mTargetObject.CompareTag("monster")) {
                        MonsterAi smonster = curTask.mTargetObject.GetComponent<MonsterAi>();
                        if (smonster != null)
                        {
                            curTask.script = smonster;
                        }
                    }

                    s = (MonsterAi)curTask.script;
                    // A destroyed target also counts as a kill, because a destroyed Unity object
                    // compares equal to null.
                    if ((s != null && s.mAnimaIdx == MONSTER_ANIMA_STATE.MONSTER_ANIMA_STATE_DEATH) || curTask.mTargetObject == null)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }

                        // When the boss was the last task, the success delay grows by the death
                        // animation time minus 10; a 3-second death animation turns the 5-second
                        // delay into -2, so success shows on the next counting frame.
                        if(tasks.Count <= mCurTaskIdx && s != null)
                        {
                            showMissionSuccessTime += (s.mDeathAnimaTime-10);
                        }
                    }
                    else
                    {
                        tmp = curTask.mTargetObject;
                    }
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_SaveCivilian:
                {
                    // Fails once the civilians left on the map plus those already saved can no
                    // longer reach mIntValue; for example, needing 5 with 2 saved and 2 left.
                    if (mpScript.mCivilians.Count + mpScript.mSaveCivilianNum < curTask.mIntValue)
                    {
                        mGameFaild = true;
                        Global.faildType = "too much Civilian die";
                    }
                    if (mpScript.mSaveCivilianNum >= curTask.mIntValue)
                    {
                        if (curTask.mTargetObject != null)
                        {
                            Destroy(curTask.mTargetObject);
                        }
                        mCurTaskIdx++;
                        mUpdateMsg = true;

                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }
                    else if (DoorLogic.mNearestToRole != null)
                    {
                        // Points toward the door nearest the role, but only if it needs a key or
                        // still has hit points.
                        DoorLogic dlgc = DoorLogic.mNearestToRole.GetComponent<DoorLogic>();
                        if (dlgc.mType == DOOR_TYPE.DOOR_TYPE_NEEDKEY ||
                            dlgc.info.mAllHp > 0)
                        {
                            tmp = DoorLogic.mNearestToRole;
                        }
                    }
                    // mTimeOver is checked inside this block, so this task type fails on timeout
                    // only while Global.mUpdateCivilianMsg is true.
                    if (Global.mUpdateCivilianMsg)
                    {
                        if(Global.resType == res_Location.res_Location_ch ||
                            Global.resType == res_Location.res_Location_cht)
                        {
                            strbuilder.Append("已救:");
                        }else
                        {
                            strbuilder.Append("Rescued:");
                        }
                        strbuilder.Append(mpScript.mSaveCivilianNum);
                        strbuilder.Append("/");
                        strbuilder.Append(curTask.mIntValue);
                        strbuilder.Append(System.Environment.NewLine);
                        if (Global.resType == res_Location.res_Location_cht)
                        {
                            strbuilder.Append("未發現:");
                        }else if(Global.resType == res_Location.res_Location_ch)
                        {
                            strbuilder.Append("未发现:");
                        }
                        else
                        {
                            strbuilder.Append("Left:");
                        }
                        strbuilder.Append(mpScript.mCivilians.Count);
                        if (mTimeOver)
                        {
                            mGameFaild = true;
                            Global.faildType = "time over";
                        }
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_ClearEnemy:
                {
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                    // Completes when MapScript reports no active monsters left.
                    if (mpScript.mCurActiveMonster2 <= 0)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }

                }
                break;
            case LevelTarget_type.LevelTarget_clearObjs:
                {
                    bool _faild = true;
                    // On the first evaluation only, the description (its second part for Chinese
                    // resources) goes into the status line for that one frame.
                    if(curTask.mUserIntValue == -1)
                    {
                        curTask.mUserIntValue = 0;
                        if ((Global.resType == res_Location.res_Location_ch ||
                            Global.resType == res_Location.res_Location_cht) &&
                            curTask.mDescribLocat.Length > 1)
                        {
                            strbuilder.Append(curTask.mDescribLocat[1]);
                        }else
                        {
                            strbuilder.Append(curTask.mDescribLocat[0]);
                        }
                    }
                    // _faild stays true only when every entry is null or destroyed, so an empty
                    // list completes at once.
                    for (int i = 0; i< curTask.mObjList.Count; i++)
                    {
                        if (curTask.mObjList[i] != null)
                        {
                            _faild = false;
                            break;
                        }
                    }
                    if (_faild)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_FindSomeThing:
                {
                    // Completes as soon as the target object has been destroyed.
                    if(curTask.mTargetObject == null)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;

                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }
                    else
                    {

                        tmp = curTask.mTargetObject;

                    }
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_MoveToTarget:
                {
                    if(curTask.mTargetObject == null)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                         
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }else
                    {
                        Vector2 tmp1 = curTask.mTargetObject.transform.position;
                        Vector2 tmp2 = mRole.transform.position;
                        // Completion by reaching within mFloatValue of the target, measured in 2D.
                        if(Vector2.Distance(tmp1,tmp2) <= curTask.mFloatValue)
                        {
                            mCurTaskIdx++;
                            mUpdateMsg = true;

                            if (curTask.activedObject != null)
                            {
                                curTask.activedObject.SetActive(true);
                            }
                            // For a plane target, it plays fly and sets the success delay to that
                            // animation's length. It hides the role, disables its collider and
                            // switches the game to the end state.
                            if (curTask.mTargetObject.CompareTag("plane"))
                            {
                                var skeleton = curTask.mTargetObject.GetComponent<Spine.Unity.SkeletonAnimation>();
                                skeleton.state.SetAnimation(0, "fly", false);
                                showMissionSuccessTime = skeleton.AnimationState.GetCurrent(0).Animation.duration;

                                mRole.GetComponent<MeshRenderer>().enabled = false;
                                mRole.GetComponent<CircleCollider2D>().enabled = false;
                                Global.mGameState = Game_State.Game_State_end;
                                Camera.main.SendMessage("playeSound", "helicopter");
                            }
                        }

                        // The target is kept as the pointer target even in the frame the task
                        // completes.
                        tmp = curTask.mTargetObject;
                    }
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_Findvip:
                {
                    if (curTask.mUserIntValue == -1)
                    {
                        curTask.mUserIntValue = 0;
                    }
                    // mTargetObject must be set here, and the reach radius is a fixed 0.5.
                    Vector2 tmp1 = curTask.mTargetObject.transform.position;
                    Vector2 tmp2 = mRole.transform.position;
                    if (Vector2.Distance(tmp1, tmp2) <= 0.5f)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }else if (DoorLogic.mNearestToRole != null)
                    {
                        DoorLogic dlgc = DoorLogic.mNearestToRole.GetComponent<DoorLogic>();
                        if (dlgc.mType == DOOR_TYPE.DOOR_TYPE_NEEDKEY ||
                            dlgc.info.mAllHp > 0)
                        {
                            tmp = DoorLogic.mNearestToRole;
                        }
                    }
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_searchProp:
                {
                    int hascnt = 0;
                    GameObject iTmp = null;
                    float minDis = float.MaxValue;
                    // Recounted every frame: null entries count as already collected, an entry
                    // within 0.5 of the role is destroyed and counted, and the nearest other one
                    // becomes the pointer target. With 4 props, one gone earlier and one now in
                    // reach, the count is 2.
                    for(int i = 0; i < curTask.mObjList.Count; i++)
                    {
                        if(curTask.mObjList[i] == null)
                        {
                            hascnt++;
                            continue;
                        }
                        Vector2 tmp1 = curTask.mObjList[i].transform.position;
                        Vector2 tmp2 = mRole.transform.position;
                        var dis = Vector2.Distance(tmp1, tmp2);
                        if (dis <= 0.5f)
                        {
                            Destroy(curTask.mObjList[i]);
                            hascnt++;
                        }else if(dis < minDis)
                        {
                            iTmp = curTask.mObjList[i];
                            minDis = dis;
                        }
                    }
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        strbuilder.Append("收集數量:");
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        strbuilder.Append("收集数量:");
                    }
                    else
                    {
                        strbuilder.Append("Collect:");
                    }
                    strbuilder.Append(hascnt);
                    strbuilder.Append("/");
                    strbuilder.Append(curTask.mIntValue);
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                    if (hascnt >= curTask.mIntValue)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;

                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }
                    tmp = iTmp;

                }
                break;
                case LevelTarget_type.LevelTarget_protectProp:
                {
                    // Counts surviving entries; dropping below mIntValue even once marks the task
                    // failed.
                    int hascnt = 0;
                    for (int i = 0; i < curTask.mObjList.Count; i++)
                    {
                        if (curTask.mObjList[i] != null)
                        {
                            hascnt++;
                        }
                    }
                    if(hascnt < curTask.mIntValue)
                    {
                        mtaskFaild = true;
                    }
                    // The outcome is settled only when the time runs out, so this task needs a
                    // trailing passLevelTime task to end: failure if the count ever dropped,
                    // otherwise the index advances.
                    if (mTimeOver && mtaskFaild)
                    {
                        mGameFaild = true;
                        Global.faildType = "target prop destory";
                    }
                    else if (mTimeOver)
                    {
                        mCurTaskIdx++;
                    }
                    strbuilder.Append("Prop:");
                    strbuilder.Append(hascnt);
                    strbuilder.Append("/");
                    strbuilder.Append(curTask.mObjList.Count);

                }
                break;
            case LevelTarget_type.LevelTarget_survivalTime:
                {
                    // Counts down mFloatValue in place, so the task data itself holds the
                    // remaining time.
                    curTask.mFloatValue -= Time.deltaTime;
                    if(curTask.mFloatValue < 0)
                    {
                        curTask.mFloatValue = 0;
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                        mRole.GetComponent<playerContral>().AvoidInjureTime = 100;      //过关后让人物不受伤害，否则会影响逻辑
                    }
                    // Shown as mm:ss; 125.7 seconds truncates to 125 and prints 02:05.
                    int tmp1 = (int)curTask.mFloatValue;
                    int tmp2 = tmp1 / 60;
                    int tmp3 = tmp1 % 60;
                    if (tmp2 < 10)
                    {
                        strbuilder.Append("0");
                    }
                    strbuilder.Append(tmp2);
                    strbuilder.Append(":");
                    if (tmp3 < 10)
                    {
                        strbuilder.Append("0");
                    }
                    strbuilder.Append(tmp3);
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            case LevelTarget_type.LevelTarget_killNum:
                {
                    // The kill count at first evaluation is the baseline, so only kills made
                    // during this task count toward mIntValue.
                    if(curTask.mUserIntValue == -1)
                    {
                        curTask.mUserIntValue = Global.mKillNum;
                    }
                    // While all these conditions hold, keyUseFreeGun is called again every frame.
                    if (Global.mKillNum >= 40 && lormeRel.PlayerData.mCurFightLevel == lormeRel.PlayerData.OpenedLevel && lormeRel.PlayerData.mCurFightLevel == 2 &&
                        !lormeRel.PlayerData.isGetWeapon(10) && !Global.mIsUseFreeGun)
                    {
                        mBulletUi.keyUseFreeGun();
                    }

                    if (Global.mKillNum - curTask.mUserIntValue >= curTask.mIntValue)
                    {
                        mCurTaskIdx++;
                        mUpdateMsg = true;
                        // An inactive target is switched on when the kill goal is met.
                        if (curTask.mTargetObject != null &&
                            !curTask.mTargetObject.activeSelf)
                        {
                            curTask.mTargetObject.SetActive(true);
                        }
                        if (curTask.activedObject != null)
                        {
                            curTask.activedObject.SetActive(true);
                        }
                    }
                    if (res_Location.res_Location_cht == Global.resType)
                    {
                        strbuilder.Append("殺敵數:");
                    }
                    else if(Global.resType == res_Location.res_Location_ch)
                    {
                        strbuilder.Append("杀敌数:");
                    }else
                    {
                        strbuilder.Append("Kill:");
                    }
                        strbuilder.Append(Global.mKillNum - curTask.mUserIntValue);
                    strbuilder.Append("/");
                    strbuilder.Append(curTask.mIntValue);
                    if (mTimeOver)
                    {
                        mGameFaild = true;
                        Global.faildType = "time over";
                    }
                }
                break;
            default:
                break;
        }

        // mUpdateMsg can only be true here if a task completed in this frame. The role is stopped,
        // both joysticks are disabled, and the cinema's end callback goes to BattleUi.
        if (mUpdateMsg && curTask.mEndCinemaId > 0)
        {
            var tmpCinema = Instantiate(Resources.Load<GameObject>("Prefabs/CinemaView")).GetComponent<CinemaView>();
            tmpCinema.setCinemaId(curTask.mEndCinemaId);
            mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            mRole.GetComponent<playerContral>().StandBy();

            mBulletUi.findUiByName(mBulletUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>().DisActive();
            mBulletUi.findUiByName(mBulletUi.gameObject, "img_battlebg_2").GetComponent<JoyStick>().DisActive();

            tmpCinema.mEndCallBack = mBulletUi.cinemaCallback;
        }



        if (tasks != null && tasks[tasks.Count - 1].mType == LevelTarget_type.LevelTarget_passLevelTime)
        {
            // Remaining level time, clamped at zero and added after the task text; with a
            // 120-second limit and 75.4 seconds gone, it prints 00:44.
            float shengyu = tasks[tasks.Count - 1].mFloatValue - mGameTime;
            if(shengyu < 0)
            {
                shengyu = 0;
            }
            int tmp1 = (int)shengyu;
            int tmp2 = tmp1 / 60;
            int tmp3 = tmp1 % 60;
            if (tmp2 < 10)
            {
                strbuilder.Append("0");
            }
            strbuilder.Append(tmp2);
            strbuilder.Append(":");
            if (tmp3 < 10)
            {
                strbuilder.Append("0");
            }
            strbuilder.Append(tmp3);
        }
        // An empty string is sent when there is no text, so the label is cleared.
        if (strbuilder.Length > 0)
        {
            mBulletUi.updateCiviLianMsg(strbuilder.ToString());
        }
        else
        {
            mBulletUi.updateCiviLianMsg("");
        }
        if (tmp != null)
        {
            Vector2 tp = mRole.transform.position;
            Vector2 tmp1 = (Vector2)tmp.transform.position - tp;
            Vector2 tmp2 = Vector2.zero;
            tmp2.x = 1;
            tmp2.y = 0;
            // Vector2.Angle is unsigned, from 0 to 180, so it is negated when the target lies
            // below the role; a target straight below gives -90.
            float a = Vector2.Angle(tmp2, tmp1);
            if (tmp1.y < 0)
            {
                a = -a;
            }
            Vector3 angletmp = Vector3.zero;
            angletmp.z = a;
            transform.rotation = Quaternion.Euler(angletmp);
            // The object sits 0.5 units from the role toward the target, at z -0.1.
            Vector2 tmb = tp + tmp1.normalized * 0.5f;
            Vector3 posx = new Vector3();
            posx.x = tmb.x;
            posx.y = tmb.y;
            posx.z = -0.1f;
            transform.position = posx;
            // The object must have either a SpriteRenderer or a MeshRenderer; the sprite one is
            // preferred.
            var gm = (gameObject.GetComponent<SpriteRenderer>());
            if (gm != null)
            {
                gm.enabled = true;
            }
            else
            {
                gameObject.GetComponent<MeshRenderer>().enabled = true;
            }
        }else
        {
            var gm = (gameObject.GetComponent<SpriteRenderer>());
            if (gm != null)
            {
                gm.enabled = false;
            }
            else
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        // After the last task, the pointer is hidden even if this frame set a target.
        if (tasks.Count <= mCurTaskIdx)
        {
            var gm = (gameObject.GetComponent<SpriteRenderer>());
            if (gm != null)
            {
                gm.enabled = false;
            }
            else
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        // Failure is reported as soon as it is detected, and removing the component stops all
        // later checks.
        if (mGameFaild)
        {
            mBulletUi.showMissionFaild();
            Destroy(this);
        }
    }
}
