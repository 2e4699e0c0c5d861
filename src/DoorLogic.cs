/*
 * Runs a Spine-animated door whose behaviour depends on mType. Auto and key doors open when the
 * role comes within mOpenDoorDistance or a monster touches them; key doors open only once every
 * key object is dead or inactive. These doors close after a short hold once the role is out of
 * range. The animation complete callback steps "move" to "open" and sets mState and the collider.
 * Attackable doors lose hp in excuteDamage, change animation at hp thresholds and break at zero. A
 * shared static tracks the door nearest the role each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using lormeRel;

public class DoorLogic : MonoBehaviour
{
    private SkeletonAnimation skeletonAnimation;
    private Spine.AnimationState spineAnimationState;
    private Spine.Skeleton skeleton;

    /// <summary>
    /// Animation phase codes kept in mAniamState, apart from mState, which for these doors changes
    /// only when an animation completes.
    /// </summary>
    private static byte DoorAnimaState_open = 0;
    private static byte DoorAnimaState_move = 1;
    private static byte DoorAnimaState_close = 2;

    private AudioSource mAduioSource;

    [Tooltip("门的类型")]
    public DOOR_TYPE mType;
    private DOOR_STATE mState;
    private GameObject mRole;
    [Tooltip("自动门和钥匙门触发的距离")]
    public float mOpenDoorDistance;

    [Tooltip("钥匙门需要的钥匙对象")]
    public GameObject[] mKeyObject;

    [Tooltip("可攻击门的属性")]
    public AtkedDoorInfo info;

    [Tooltip("黑块")]
    public GameObject objetBlackLayer;

    [Tooltip("是否是隐藏房间的门")]
    public bool mIsHideDoor;

    [Tooltip("开门声")]
    public AudioClip mOpenAudio;

    [Tooltip("门被打开的声音")]
    public AudioClip mDestroyAudio;

    [Tooltip("门被子弹打的声音")]
    public AudioClip mHitAudio;

    [System.Serializable]
    public class AtkedDoorStateInfo{
        [Tooltip("当前状态下的血量值")]
        public float curHp;
        [Tooltip("当前状态下的动画名称")]
        public string curAnimaName;
    }
    
    [System.Serializable]
    public class AtkedDoorInfo{
        [Tooltip("门的总血量")]
        public float mAllHp;
        [Tooltip("门的状态")]
        public AtkedDoorStateInfo[] states;
        [HideInInspector]
        public int mCurStateIdx = -1;
    }

    /// <summary>
    /// Shared by all doors: each Update takes over mNearestToRole if it is closer than
    /// mNearestDisToRole, and LateUpdate resets the distance so the comparison restarts each frame.
    /// </summary>
    [HideInInspector]
    public static GameObject mNearestToRole = null;
    private static float mNearestDisToRole = 100000;
    public DOOR_STATE doorState{
        get{
            return mState;
        }
    }
    private byte mAniamState;

    /// <summary>
    /// Public; applied every frame while mContinueTime is above zero, and only for doors attackable
    /// by the role or by all.
    /// </summary>
    [HideInInspector]
    public float mContinueDamage;
    [HideInInspector]
    public float mContinueTime;
    /// <summary>
    /// Seconds left before an opened door may start closing; set to 1 when the open animation
    /// starts.
    /// </summary>
    private float mOpenTime;

    /// <summary>
    /// A monster touching the door opens it whatever the role's distance, because
    /// ChangeDoorStateByDistance(false) uses distance 0; key doors check their keys first, the same
    /// way Update does.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) {
        if(other.gameObject.CompareTag("monster")){
            if(mType == DOOR_TYPE.DOOR_TYPE_AUTO){
                ChangeDoorStateByDistance(false);
            }else if(mType == DOOR_TYPE.DOOR_TYPE_NEEDKEY){
                if(mKeyObject != null){
                    for(int i = 0;i < mKeyObject.Length;i++){
                        if(mKeyObject[i] != null && mKeyObject[i].CompareTag("monster")){
                            if(mKeyObject[i].GetComponent<MonsterAi>().monsterState != MONSTER_STATE.MONSTER_STATE_DETH){
                                return;
                            }
                        }else if(mKeyObject[i] != null){
                            if(mKeyObject[i].activeSelf)
                                return;
                        }
                    }
                }
                ChangeDoorStateByDistance(false);
            }
        }
    }

    void Start()
    {
        mAduioSource = Camera.main.GetComponent<AudioSource>();
        mNearestDisToRole = 10000;
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.state;
        skeleton = skeletonAnimation.skeleton;
        spineAnimationState.Complete += spineAmiantionCompelte;
        mState = DOOR_STATE.DOOR_STATE_CLOSE;
        mAniamState = DoorAnimaState_close;
        mOpenTime = 0;
        // Attackable doors start in NORMAL rather than CLOSE.
        if((mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER) || 
            (mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE) ||
            (mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)){
            mState = DOOR_STATE.DOOR_STATE_NORMAL;
        }
        Global.mcurActivedMap.mDoors.Add(this);
    }
    void LateUpdate()
    {
        mNearestDisToRole = 10000;
    }
    // Update is called once per frame
    void Update()
    {
        if(mOpenTime > 0){
            mOpenTime -= Time.deltaTime;
        }
        if(mType == DOOR_TYPE.DOOR_TYPE_AUTO){
            ChangeDoorStateByDistance();
        }else if(mType == DOOR_TYPE.DOOR_TYPE_NEEDKEY){
            // A monster key blocks opening until its MonsterAi state is MONSTER_STATE_DETH; any
            // other key blocks while active; null entries are skipped.
            if(mKeyObject != null){
                for(int i = 0;i < mKeyObject.Length;i++){
                    if(mKeyObject[i] != null && mKeyObject[i].CompareTag("monster")){
                        if(mKeyObject[i].GetComponent<MonsterAi>().monsterState != MONSTER_STATE.MONSTER_STATE_DETH){
                            return;
                        }
                    }else if(mKeyObject[i] != null){
                        if(mKeyObject[i].activeSelf)
                            return;
                    }
                }
            }
            ChangeDoorStateByDistance();
        }else if((mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE) || (mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)){
            if(mContinueTime > 0){
                mContinueTime -= Time.deltaTime;
                excuteDamage(mContinueDamage);
            }
        }

        //计算哪个离玩家最近
        if(((mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE) || (mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)) && 
            mState != DOOR_STATE.DOOR_STATE_DESTORY ||
            (mType == DOOR_TYPE.DOOR_TYPE_AUTO)){
            Vector2 rolePos = mRole.transform.position;
            Vector2 myPos = transform.position;
            float dis = Vector2.Distance(rolePos,myPos);
            if(dis < mNearestDisToRole){
                mNearestToRole = this.gameObject;
                mNearestDisToRole = dis;
            }
        } 
    }

    /// <summary>
    /// Subtracts damage and keeps the last state whose curHp is at or above the remaining hp. With
    /// thresholds 300 then 100, hp 200 gives index 0 and hp 80 gives index 1.
    /// </summary>
    public void excuteDamage(float damage,bool needfire = false){
        if(mState == DOOR_STATE.DOOR_STATE_DESTORY || info.mAllHp <= 0){
            return;
        }

        info.mAllHp -= damage;
        int curStateIdx = -1;
        for(int i = 0;i <info.states.Length;i++){
            if(info.mAllHp <= info.states[i].curHp){
                curStateIdx = i;
            }
        }
        // A new animation plays only when the stage changes; while hp is above every threshold the
        // index stays -1.
        if(info.mCurStateIdx != curStateIdx){
            info.mCurStateIdx = curStateIdx;
            spineAnimationState.SetAnimation(0,info.states[curStateIdx].curAnimaName,false);
        }

        // The door leaves the map's list and its collider goes off at once, but mState becomes
        // DESTORY only when the current animation completes.
        if(info.mAllHp <= 0){//破碎啦
            if(mIsHideDoor)
                Global.mOpenHideDoor = true;
            Global.mcurActivedMap.mDoors.Remove(this);
            GetComponent<BoxCollider2D>().enabled = false;
            if(objetBlackLayer != null){
                objetBlackLayer.GetComponent<SpriteRenderer>().DOFade(0,1).OnComplete(DestoryBlack);
                for(int i = 0;i < objetBlackLayer.transform.childCount;i++){
                    var element = objetBlackLayer.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    if(element != null){
                        element.DOFade(0,1);
                    }
                }
            }
            //删除掉火
            Transform fireGo = transform.Find("fire");
            if(fireGo != null){
                Destroy(fireGo.gameObject);
            }
            //开门声
            if(mDestroyAudio != null){
                AudioManager.playAudio(mAduioSource,mDestroyAudio);
            }
        }
        //着火效果
        else if(needfire && transform.Find("fire") == null){
            GameObject fireGo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/fire")) as GameObject;
            fireGo.name = "fire";
            fireGo.transform.parent = transform;
            Vector3 curLocalPos = Vector3.zero;
            curLocalPos.z = -2.1f;
            fireGo.transform.localPosition = curLocalPos;
            Destroy(fireGo,5);
        }
    }
    /// <summary>
    /// Without the role check the distance stays 0, which opens the door whenever mOpenDoorDistance
    /// is above 0. Opening starts only from a closed door not already moving or open; closing plays
    /// standby only from the open phase once mOpenTime has run out.
    /// </summary>
    private void ChangeDoorStateByDistance(bool cmpRole = true){
        float mDistance = 0;
        if(cmpRole){
            Vector2 rolePos = mRole.transform.position;
            Vector2 myPos = gameObject.transform.position;
            mDistance = Vector2.Distance(rolePos,myPos);
        }     
        if(mDistance < mOpenDoorDistance){
            if(mState == DOOR_STATE.DOOR_STATE_CLOSE && 
                mAniamState != DoorAnimaState_move && mAniamState != DoorAnimaState_open){
                spineAnimationState.SetAnimation(0,"move",false);
                mAniamState = DoorAnimaState_move;
                //开门声
                if(mOpenAudio != null){
                    AudioManager.playAudio(mAduioSource,mOpenAudio);
                }
            }
        }else if(mState != DOOR_STATE.DOOR_STATE_CLOSE && mAniamState == DoorAnimaState_open && mOpenTime <= 0){
            spineAnimationState.SetAnimation(0,"standby",false);
            mAniamState = DoorAnimaState_close;
        }
    }
    /// <summary>
    /// Attackable doors become DESTORY at zero hp, or BROKEN once a stage is reached. Other doors
    /// go from move to open, holding 1 second; the end of open sets OPEN and drops the collider and
    /// black layer, and the end of standby sets CLOSE and enables the collider.
    /// </summary>
    private void spineAmiantionCompelte(Spine.TrackEntry entry){
        if(mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER ||
            mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE||
            mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL){
            if(info.mAllHp <= 0){
                mState = DOOR_STATE.DOOR_STATE_DESTORY;
            }else if(info.mCurStateIdx >= 0){
                mState = DOOR_STATE.DOOR_STATE_BROKEN;
            }
        }else{
            if(mAniamState == DoorAnimaState_move){
                spineAnimationState.SetAnimation(0, "open", false);
                mAniamState = DoorAnimaState_open;
                mOpenTime = 1;
            }else if(mAniamState == DoorAnimaState_close){
                mState = DOOR_STATE.DOOR_STATE_CLOSE;
                GetComponent<BoxCollider2D>().enabled = true;
            }else if(mAniamState == DoorAnimaState_open){
                mState = DOOR_STATE.DOOR_STATE_OPEN;
                GetComponent<BoxCollider2D>().enabled = false;
                if(objetBlackLayer != null){
                    objetBlackLayer.GetComponent<SpriteRenderer>().DOFade(0,1).OnComplete(DestoryBlack);
                    for(int i = 0;i < objetBlackLayer.transform.childCount;i++){
                        var element = objetBlackLayer.transform.GetChild(i).GetComponent<SpriteRenderer>();
                        if(element != null){
                            element.DOFade(0,1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when the layer's fade ends; clearing the field makes later null checks skip it.
    /// </summary>
    private void DestoryBlack(){
        Destroy(objetBlackLayer);
        objetBlackLayer = null;
    }

}
