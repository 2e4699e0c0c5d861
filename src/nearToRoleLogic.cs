/*
 * A Unity trigger component watches the 2D distance between the player role and its own position.
 * When the player comes within mDistance, it waits mWaiteTime seconds and then runs one scripted
 * level event chosen by mLogicType. Start must find the role, the battle UI and the camera audio
 * source before Update can do anything. The events read and write shared static state in Global
 * and PlayerData and drive BattleUi. The camera move event completes later, through a DOTween
 * sequence that calls moveCameraEnd.
 */
using UnityEngine;
using ixbeNex;
using lormeRel;
using DG.Tweening;
using Spine.Unity;

/// <summary>
/// Picks the branch of the switch in Update. Unity stores enum fields as their integer value, so
/// inserting or reordering members changes which event existing scene objects run.
/// </summary>
public enum NearToRoleType
{
    NearToRoleType_Destory = 0, //消失
    NearToRoleType_showMsg, //说话
    NearToRoleType_MoveCamera, //移动摄像机
    NearToRoleType_playSound,//播放声音
    NearToRoleType_ActiveObj,//激活物体
    NearToRoleType_PlaySpineAction,//播放spine动作
    NearToRoleType_ActivePhysicsBox,//激活物理组件
    NearToRoleType_DisableObj, //隐藏对象
    NearToRoleType_DisPhysicsBox, // 禁用物理组件
    NearToRoleType_shakeScreen,// 抖动屏幕
    NearToRoleType_addUIObj, //添加ui控件
    NearToRoleType_enableRole, //允许操作角色动作
    NearToRoleType_enableUi, //允许ui动作
    NearToRoleType_addCinema, //增加漫画
    NearToRoleType_enableMonsterTrigger, //允许怪物生成脚本动作
    NearToRoleType_addTeachUI, //增加教学点
    NearToRoleType_playMusic, //播放背景音乐
    NearToRoleType_addGunTeach,// 增加枪支教学点
    NearToRoleType_addAtkTeach,// 增加攻击教学
    NearToRoleType_changeGunTeach, //增加换枪教学
    NearToRoleType_CameraLock,//锁定摄像机
    NearToRoleType_ChangeRolePosition,//改变角色出生点
};
/// <summary>
/// One instance handles one event. Its generic fields (object, int, float, bool, string, vector)
/// are read differently by each event type.
/// </summary>
public class nearToRoleLogic : MonoBehaviour {
    public NearToRoleType mLogicType;//行动选择
    public playerContral mRole;
    /// <summary>
    /// Trigger radius in world units. The player must first move beyond three times this distance
    /// before the trigger can arm again.
    /// </summary>
    public float mDistance;
    /// <summary>
    /// Used as a dialog text, an audio or music name, a Resources prefab path, a Spine animation
    /// name or a UI name, depending on mLogicType.
    /// </summary>
    public string mStrData;
    [Tooltip("对象参数")]
    public GameObject mGameObjectValue;
    [Tooltip("整型参数")]
    public int mIntValue;
    [Tooltip("浮点型参数")]
    public float mFloatValue;
    [Tooltip("事件完毕后是否销毁")]
    public bool mEventEndDestroy;
    [Tooltip("带spine动画的对象")]
    public SkeletonAnimation mSpineAmima;
    [Tooltip("bool值参数-可用在播放动画是否循环上")]
    public bool mBooleabValue;
    [Tooltip("执行延迟时间")]
    public float mWaiteTime;
    [Tooltip("2d向量数据")]
    public Vector2 mVec2;

    BattleUi mBattleUi;
    private bool mInDis=false; // 玩家有没有进出到触发区域
    /// <summary>
    /// Cooldown after a trigger. It counts down only while no event is pending.
    /// </summary>
    private float mDeltaTime=0;
    private AudioSource mAudioSource;

    private bool mActive = false; // 触发激活状态
    private float mWaiteTiming = 0; // 触发等待计时
	// Use this for initialization
	void Start () {

        // Replaces any role assigned in the Inspector. GameObject.Find returns null if no object
        // has that name, and GetComponent on null would throw here.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName).GetComponent<playerContral>();
        mBattleUi = GameObject.Find("Canvas").GetComponent<BattleUi>();
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        mWaiteTiming = mWaiteTime;
    }
	
	// Update is called once per frame
	void Update () {
        if (mRole != null)
        {
            // Skips all checks until the 2 second cooldown set on the last trigger has run out.
            if (mDeltaTime > 0 && !mActive)
            {
                mDeltaTime -= Time.deltaTime;
                return;
            }
            bool bTrigger = false;
            Vector2 _pos = (Vector2)mRole.gameObject.transform.position;
            Vector2 _objPos = (Vector2)(transform.position);
            float _det = Vector2.Distance(_pos, _objPos);
            // Positions are cast to Vector2, so z is ignored. The trigger fires once per entry:
            // mInDis blocks refiring while the player stays inside.
            if (_det <= mDistance && !mInDis && !mActive)// 玩家在范围内触发事件
            {
                mInDis = true;
                mActive = true;
                mDeltaTime = 2;

            }
            else if (mInDis && _det > 3 * mDistance && !mActive)
            {
                mInDis = false;
            }

            // Once armed, the wait keeps counting even if the player walks back out of range.
            if (mActive)
            {
                mWaiteTiming -= Time.deltaTime;
                if (mWaiteTiming <= 0)
                {
                    bTrigger = true;

                }
            }

        
        // Destroy(gameObject) in the branches is deferred to the end of the frame, so the reset
        // after the switch still runs.
        if (bTrigger) { 
		switch(mLogicType){
		case NearToRoleType.NearToRoleType_Destory: // 销毁
			 Destroy(gameObject);  
			break;

			case NearToRoleType.NearToRoleType_showMsg: // 谈话
                mBattleUi.showMsg2(mStrData);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
				break;
		case NearToRoleType.NearToRoleType_MoveCamera: // 移动摄像机
				if(mGameObjectValue!=null){
                    // Disabling the UI event system blocks touch input during the camera move.
                    // moveCameraEnd turns it back on.
                    mBattleUi.mEventSystem.SetActive(false);
                    Vector3 Campos = Camera.main.transform.position;
                    Vector3 pos = mGameObjectValue.transform.position;
                    pos.z = Campos.z;
					
					// Keeps the camera's own z so only x and y move. Both tweens last mFloatValue
					// seconds.
					Tweener tweener1  = Camera.main.transform.DOMove(pos,mFloatValue,false);
					Tweener tweener2  = Camera.main.transform.DOMove(Campos,mFloatValue,false);
					// The return tween waits mIntValue seconds. For example, 1 and 2 give 1 s out,
					// a 2 s hold, 1 s back, and then moveCameraEnd.
					tweener2.SetDelay(mIntValue);
					Sequence sequence = DOTween.Sequence();
					sequence.Append(tweener1);
					sequence.Append(tweener2);
					// mEventEndDestroy is checked in moveCameraEnd instead of here, so the object
					// lives until the sequence ends.
					sequence.AppendCallback(() => moveCameraEnd());
					
					Global.mCameraState = Camera_state.Camera_state_moveAction;
                    mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
                else{
					// Without a target the event cannot run, so the trigger is simply removed.
					Destroy(gameObject);
				}
				break;

            case NearToRoleType.NearToRoleType_playSound:
                AudioManager.playAudio(mAudioSource, mStrData);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_ActiveObj:
                if(mGameObjectValue!=null){
                    mGameObjectValue.SetActive(true);
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_PlaySpineAction:
                if (mSpineAmima != null)
                {
                    mSpineAmima.state.SetAnimation(0, mStrData, mBooleabValue);
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_ActivePhysicsBox:
                if (mGameObjectValue != null)
                {
                    mGameObjectValue.GetComponent<BoxCollider2D>().enabled = true;
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_DisableObj:
                if (mGameObjectValue != null)
                {
                    mGameObjectValue.SetActive(false);
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_DisPhysicsBox:
                if (mGameObjectValue != null)
                {
                    mGameObjectValue.GetComponent<BoxCollider2D>().enabled = false;
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_shakeScreen:
                // A zero or negative mFloatValue falls back to a shake value of 5. Every component
                // on the main camera with a shake method receives it.
                if (mFloatValue > 0f)
                {
                    Camera.main.SendMessage("shake", mFloatValue);
                }else{
                    Camera.main.SendMessage("shake", 5);
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_addUIObj:
                    // This branch does not read mEventEndDestroy. The trigger stays and can fire
                    // again after the player leaves and returns.
                    GameObject _objui = Instantiate(Resources.Load<GameObject>(mStrData));
                    RectTransform _rectTrans = _objui.GetComponent<RectTransform>();
                    _rectTrans.parent = mBattleUi.gameObject.transform;
                break;
             case NearToRoleType.NearToRoleType_enableRole://是否允许操作角色动作
                // Hides the role's mesh and toggles UI input together. Both joysticks are
                // deactivated whether the flag is true or false.
                mRole.GetComponent<MeshRenderer>().enabled = mBooleabValue;
                mBattleUi.mEventSystem.SetActive(mBooleabValue);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>().DisActive();
                mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_2").GetComponent<JoyStick>().DisActive();
                break;
            case NearToRoleType.NearToRoleType_enableUi:
                mBattleUi.setUIEnable(mStrData, mBooleabValue);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_addCinema:
                // On a replay of an already passed level (current level below OpenedLevel), the
                // cinema is skipped. The early return also skips the reset after the switch.
                if (PlayerData.mCurFightLevel < PlayerData.OpenedLevel){
                    if (mEventEndDestroy)
                    {
                        Destroy(gameObject);
                    }
                    return;
                }
                // The cinema id comes from mIntValue. The optional object is handed to the view to
                // activate when the cinema ends, and BattleUi's callback runs on its end.
                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/CinemaView"));
                CinemaView mView = obj.GetComponent<CinemaView>();
                mView.setCinemaId(mIntValue);
                if (mGameObjectValue != null){
                    mView.mActiveObjAfterEnd = mGameObjectValue;
                }
                mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                mRole.StandBy();
                mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>().DisActive();
                mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_2").GetComponent<JoyStick>().DisActive();
                mView.mEndCallBack = mBattleUi.cinemaCallback;
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_enableMonsterTrigger:
                Global.mEnableMonsterTrigger = mBooleabValue;
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_playMusic:
                AudioManager.playMusic(mAudioSource, mStrData);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_addTeachUI:
                if (!Global.mIsTeachMove)
                {
                    mBattleUi.showInsertName();
                }
                // Removes only this component, not the game object, so the teaching point can run
                // at most once.
                Destroy(this);
                break;
            case NearToRoleType.NearToRoleType_addGunTeach:
                    Global.mIsGetGun = true;
                    mRole.StandBy();
                    mBattleUi.setUIEnable("img_gunbg_1", true);
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_addAtkTeach:
                    // The guide appears only while the Global.mIsTeachAddBullet flag is false. It
                    // is placed over the second joystick background, and the first joystick is
                    // zeroed and disabled.
                    if (!Global.mIsTeachAddBullet)
                    {
                      GameObject _uiObj =  mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_2");
                      _uiObj.SetActive(true);
                      GameObject obj1 = Instantiate(Resources.Load<GameObject>("Prefabs/guid_7"));
                      RectTransform _recttran = obj1.GetComponent<RectTransform>();
                      _recttran.parent = mBattleUi.gameObject.transform;
                      _recttran.localPosition = _uiObj.GetComponent<RectTransform>().localPosition;
                      mBattleUi.mTeachObj = obj1;
                      mBattleUi.mAtkTips.rectTransform.DOScaleY(1f, 0.5f);
                      mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                      mRole.StandBy();
                      JoyStick _joy=mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>();
                      _joy.m_dir = Vector2.zero;
                      _joy.enabled=false;
                    }
                    Destroy(this); 
                break;
            case NearToRoleType.NearToRoleType_changeGunTeach:
                    int _count = 0;
                    // Counts used weapon slots among the first three, where a value of 0 or more
                    // counts. For example, slots {2, -1, 0} give 2.
                    for (int i = 0; i < 3; i++ )
                    {
                        if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[i] >= 0){
                            _count++;
                        }
                    }
                    // Runs only with more than one weapon, on OpenedLevel 1, and not while another
                    // change-gun guide is active. The flag set next prevents a second guide.
                    if (!Global.misdoingChangeGun && _count>1 && PlayerData.OpenedLevel==1)
                    {
                        Global.misdoingChangeGun = true;
                        GameObject _uiObj = Instantiate(Resources.Load<GameObject>(mStrData));
                        RectTransform _recttran = _uiObj.GetComponent<RectTransform>();
                        _recttran.parent = mBattleUi.gameObject.transform;
                        _recttran.localPosition = Vector3.zero;
                        // World position of the second gun button. The Vector2 conversion drops z,
                        // and the guide tweens there over 0.5 s.
                        mVec2 = mBattleUi.transform.Find("img_gunbg_1").Find("btn_gunbg_2").position;
                        _recttran.DOMove(mVec2, 0.5f);
                        // Starts at 2.5 times its size and shrinks to normal over the same 0.5 s
                        // as the move.
                        _recttran.localScale = Vector3.one * 2.5f;
                        _recttran.DOScale(Vector3.one, 0.5f);
                        mBattleUi.mTeachObj = _uiObj;
                        mRole.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                        mRole.StandBy();
                        mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_1").GetComponent<JoyStick>().enabled = false;
                        mBattleUi.findUiByName(mBattleUi.gameObject, "img_battlebg_2").GetComponent<JoyStick>().enabled = false;
                    }
                    // Removes the trigger whether or not the guide was shown, regardless of
                    // mEventEndDestroy.
                    Destroy(gameObject);
                    break;
            case NearToRoleType.NearToRoleType_CameraLock:
                Global.mLockGameCamer = mBooleabValue;
                if (Global.mLockGameCamer)
                {
                    Vector3 pos = mGameObjectValue.transform.position;
                    // The camera is moved to a fixed z of -10 over 1 s, not to the target's own z.
                    pos.z = -10;
                    Camera.main.transform.DOMove(pos, 1f);
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                break;
            case NearToRoleType.NearToRoleType_ChangeRolePosition:
                if (mGameObjectValue != null)
                {
                    Vector3 pos = mGameObjectValue.transform.position;
                    // Keeps the role's current z so only its x and y come from the target.
                    pos.z = mRole.transform.position.z;
                    mRole.transform.position = pos;
                }
                if (mEventEndDestroy)
                {
                    Destroy(gameObject);
                }
                // On levels 4 and 9, the value for id 15 is updated only on the first position
                // change, because mIsInMishi is set to true right after. On level 4 it becomes 1
                // or 2 depending on OpenedLevel; on level 9 it is incremented.
                if (PlayerData.mCurFightLevel == 4 && !Global.mIsInMishi)
                {
                    if (PlayerData.OpenedLevel < 9)
                    {
                        PlayerData.setAvhiveValue(15, 1);
                    }
                    else
                    {
                        PlayerData.setAvhiveValue(15, 2);
                    }
                }
                if (PlayerData.mCurFightLevel == 9 && !Global.mIsInMishi)
                {
                    PlayerData.setAvhiveValue(15, PlayerData.getAchiveValues(15) + 1);
                }
                Global.mIsInMishi = true;
                break;
            }
            // Clears the pending event and restores the full delay for the next entry.
            mActive = false;
            mWaiteTiming = mWaiteTime;
            }
        }
	}

    /// <summary>
    /// Called by the camera move sequence after the return tween finishes. It restores the normal
    /// camera state and UI input.
    /// </summary>
    public void moveCameraEnd(){
        Global.mCameraState = Camera_state.Camera_state_normal;
        mBattleUi.mEventSystem.SetActive(true);
        if (mEventEndDestroy)
        {
            Destroy(gameObject);
        }
    }
}
