/*
 * Drives a map character that wanders at random until the role object comes within 0.4 units. It
 * is then counted as saved, given a route through the parent map's point graph to mdestnation, and
 * steered along that route until it is destroyed near the end. Start wires it to the role, the
 * map's MapScript and its graph. Each frame Update either runs the random walk or follows
 * mMovePath from its last entry down to index 0. flushPoint puts a graph point at the current
 * position at most once per frame, and LateUpdate clears the flag that limits it; findPathToEnd
 * adds and later deletes a destination point. excuteDamage passes hits to a FollowedAttacter when
 * one is attached, otherwise removes the character as killed.
 */
using System.Collections.Generic;
using UnityEngine;
using lormeRel;
using Spine.Unity;
using DG.Tweening;

public class CivilianLogic : MonoBehaviour
{
    [Tooltip("目的地")]
    public Transform mdestnation;

    private GameObject mRole;
    private GameObject mMap;

    /// <summary>
    /// Graph point for this character's position. flushPoint creates it and then reuses it,
    /// deleting its old id from the graph whenever the position has changed.
    /// </summary>
    public StEvdanorPoint mPoint;
    /// <summary>
    /// Waypoint currently being walked toward while in the MOVE state.
    /// </summary>
    public StEvdanorPoint mNextPoint;

    /// <summary>
    /// Seconds gathered toward the next wander decision; mMoveDelta is the threshold, 2 for the
    /// first decision and a random 1.2 to 3.0 after each one.
    /// </summary>
    private float mMoveTime;
    private float mMoveDelta = 2;

    private float mStandTime;

    private StEvdanorGraph mGraph;

    /// <summary>
    /// True once flushPoint has placed mPoint this frame; later calls return mPoint unchanged until
    /// LateUpdate clears it.
    /// </summary>
    private bool mFlushPoint;

    /// <summary>
    /// Flips between 0 and 1 at each wander decision: 0 means the next decision starts walking, 1
    /// means it stops.
    /// </summary>
    private int mBehaviorIdx;

    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Route stored end-first: index 0 is the destination point and the last index is the start, so
    /// walking moves mPathIdx downward.
    /// </summary>
    private List<StEvdanorPoint> mMovePath;
    /// <summary>
    /// 0 means the next waypoint is to be picked, 1 means the character is heading to mNextPoint.
    /// </summary>
    private int mMoveState;
    private int mPathIdx = -1;

    public enum VIVILIAN_STATE{
        VIVILIAN_STATE_SLEEP,
        VIVILIAN_STATE_MOVE,
        VIVILIAN_STATE_WANDER,
    }

    public VIVILIAN_STATE MState = VIVILIAN_STATE.VIVILIAN_STATE_WANDER;

    [Tooltip("被救的音效")]
    public AudioClip mSavedSound;

    [Tooltip("被杀的音效")]
    public AudioClip mKilledSound;

    private AudioSource mAudioSource;

    /// <summary>
    /// While this is set, Update does nothing and excuteDamage forwards hits to it.
    /// </summary>
    [HideInInspector]
    public FollowedAttacter mFAttacker;

    // Start is called before the first frame update
    void Start()
    {
        mMovePath = new List<StEvdanorPoint>();
        skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
        // The role is found once by the name held in Global; Update reads its position every
        // frame.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        // The parent must carry MapScript, which supplies the graph and keeps the list of
        // civilians.
        mMap = transform.parent.gameObject;
        MapScript curMap = mMap.GetComponent<MapScript>();
        mGraph = curMap.getGraph;
        curMap.addCivilian(this);
        mAudioSource = Camera.main.GetComponent<AudioSource>();
        mFAttacker = GetComponent<FollowedAttacter>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Global.mGameState !=Game_State.Game_State_Runing){
            return;
        }
        if(mFAttacker != null){
            return;
        }
        Vector2 mainPos = transform.position;
        Vector2 rolePos = mRole.transform.position;
        // Because && binds tighter than ||, this is two cases: the role within 0.4 units of a
        // character not yet in MOVE, or a character in MOVE whose path is empty.
        if(Vector2.Distance(mainPos,rolePos) <= 0.4f && MState != VIVILIAN_STATE.VIVILIAN_STATE_MOVE || 
            (MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE && mMovePath.Count <= 0)){
            for (int i = transform.childCount - 1; i >= 0; i--) 
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            GetComponent<CircleCollider2D>().enabled = false;
            // flushPoint(true) skips its MOVE check. With an existing mPoint, flushPoint(false)
            // moves it only while the state is not yet MOVE; in the empty-path case it returns at
            // once and the old mPoint is kept.
            if(mPoint == null){
                flushPoint(true);
            }else{
                flushPoint(false);
            }
            // findPathToEnd reads mPoint, so it has to follow the flushPoint call.
            findPathToEnd();
            MState = VIVILIAN_STATE.VIVILIAN_STATE_MOVE;
            var curMapScript = mMap.GetComponent<MapScript>();
            curMapScript.RemoveCivilian(this,false);
            curMapScript.mSaveCivilianNum++;
            Global.mSaveCivilianNum++;
            if(mSavedSound != null)
                AudioManager.playAudio(mAudioSource,mSavedSound);
        }

        if(MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE){
            if(mMovePath.Count > 0){
                //方向计算
                if(mPathIdx >= 1 && mMoveState == 0){
                    mPathIdx--;
                    mMoveState = 1;
                    mNextPoint = mMovePath[mPathIdx];
                    Vector2 curPos = gameObject.transform.localPosition;
                    Vector2 direct = mNextPoint.mVec2 - curPos;
                    // Vector2.Angle returns 0 to 180 degrees, so the sign is taken from direct.y
                    // to get a signed heading; direct (0,-1) gives 90, flipped to -90.
                    float angle = Vector2.Angle(Vector2.right,direct);
                    if(direct.y < 0){
                        angle = -angle;
                    }
                    Vector3 eulerAngle = Vector3.zero;
                    // The z rotation is the heading minus 90, the same offset the wander code
                    // uses, so heading 90 (straight up) gives rotation 0.
                    eulerAngle.z = angle - 90;
                    gameObject.transform.rotation = Quaternion.Euler(eulerAngle);
                    float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
                    float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
                    Vector2 maxVec = Vector2.zero;
                    // Velocity is set once per waypoint, 3.5 units per second along the heading,
                    // and is not re-aimed until that waypoint is reached.
                    maxVec.x = 3.5f * cos;
                    maxVec.y = 3.5f * sin;
                    GetComponent<Rigidbody2D>().velocity = maxVec;
                    skeletonAnimation.timeScale = 2;
                    skeletonAnimation.state.SetAnimation(0,"move",true);
                }
                if(mMoveState == 1){
                    //到达目的地
                    Vector2 curPos = gameObject.transform.localPosition;
                    float dis =Vector2.Distance(mNextPoint.mVec2,curPos);
                    
                    // The destination test runs before the waypoint test, so any point within 0.3
                    // of mdestnation destroys the character, even partway along the route.
                    if(Vector2.Distance(curPos,mdestnation.transform.localPosition) <= 0.3f){
                        Destroy(gameObject);
                        return;
                    }else if(dis <= 0.2f){
                        mMoveState = 0;
                        gameObject.transform.localPosition = mNextPoint.mVec2;
                        return;
                    }
                }
                //DEBUG
                if(Application.platform == RuntimePlatform.WindowsEditor){
                    Vector2 curPos = mMap.transform.position;
                    for(int i = 1;i < mMovePath.Count;i++){
                        Debug.DrawLine(mMovePath[i - 1].mVec2 + curPos , mMovePath[i].mVec2 + curPos,Color.red);
                    }
                }
            }
        }else{
            mMoveTime += Time.deltaTime;
            if(mMoveTime >= mMoveDelta){
                mMoveTime = 0;
                mMoveDelta = Random.Range(1.2f,3.0f);
                if(mBehaviorIdx == 0){
                    mBehaviorIdx = 1;
                    Rigidbody2D body = GetComponent<Rigidbody2D>();
                    Vector3 eulerAngle = Vector3.zero;
                    // Integer Random.Range gives 0 to 359. The velocity uses z + 90, so the
                    // character walks along its local up at 1 unit per second; z 0 gives velocity
                    // (0,1).
                    eulerAngle.z = Random.Range(0, 360);
                    gameObject.transform.rotation = Quaternion.Euler(eulerAngle);
                    float sin = Mathf.Sin((eulerAngle.z + 90) * Mathf.Deg2Rad);
                    float cos = Mathf.Cos((eulerAngle.z + 90) * Mathf.Deg2Rad);
                    Vector2 maxVec = Vector2.zero;
                    maxVec.x = 1 * cos;
                    maxVec.y = 1 * sin;
                    body.velocity = maxVec;
                    skeletonAnimation.state.SetAnimation(0,"move",true);
                }else{
                    // Stop and stand until the next decision.
                    mBehaviorIdx = 0;
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    skeletonAnimation.state.SetAnimation(0,"standby",true);
                }
            }
        }

    }
    /// <summary>
    /// Adds a point at mdestnation to the graph and links it and mPoint to nearby original points.
    /// It then runs Pathfinding.Execute from mPoint's id and builds the route by following mpParent
    /// links back from the target. Both points are then deleted from the graph. mPoint must be set
    /// before this is called.
    /// </summary>
    private void findPathToEnd(){
        Vector2 end = mdestnation.transform.localPosition;
        StEvdanorPoint p1 = new StEvdanorPoint();
        p1.mVec2.x = end.x;
        p1.mVec2.y = end.y;
        // The id starts at the current point count and moves up past any id already in use.
        p1.mId = mGraph.nextFreeId();
        mGraph.addPoint(p1);
        addLine(mPoint);
        addLine(p1);
        Pathfinding.mTarget = p1;
        Pathfinding.Execute(mGraph, mPoint.mId);
        mMovePath.Clear();
        mMovePath.Add(p1);
        StEvdanorPoint element = p1.mpParent;
        while(element != null){
            mMovePath.Add(element);
            element = element.mpParent;
        }
        // A list holding only the target means the search set no parent on it, so a direct segment
        // from mPoint is used.
        if(mMovePath.Count == 1){
            mMovePath.Add(mPoint);
        }
        // Walking starts at the last index, mPoint itself; Update decrements mPathIdx before
        // reading, so the first waypoint is the one after the start.
        mPathIdx = mMovePath.Count - 1;
        mMoveState = 0;

        mGraph.deltPoint(mPoint.mId);
        mGraph.deltPoint(p1.mId);
    }
    /// <summary>
    /// Links p to up to five of its nearest original points, those with a key below mSrcPointNum,
    /// so added points never link to each other. Each pass takes the closest point not yet chosen;
    /// cheackPointCanLink decides with the map whether the link is made.
    /// </summary>
    private void addLine(StEvdanorPoint p){
        // -1 marks a slot not yet filled, so no point key is excluded by it.
        int[] idxs = new int[5]{-1,-1,-1,-1,-1};
        for(int i = 0;i < 5;i++){
            //一次获取5份，可以五次连线
            //计算到p最近的点
            float minDli = 100000;
            StEvdanorPoint minPoint = null;
            foreach(KeyValuePair<int,StEvdanorPoint> element in mGraph.mPoints){
                if(element.Value != p){
		            if(element.Key < mGraph.mSrcPointNum){
                        if(idxs[0] != element.Key && idxs[1] != element.Key && idxs[2] != element.Key && 
                            idxs[3] != element.Key && idxs[4] != element.Key){
                            float dis = Vector2.Distance(element.Value.mVec2, p.mVec2);
                            if(dis < minDli){
                                minDli = dis;
                                minPoint = element.Value;
                            }
                        }
                    }
                }
            }
            // minPoint is null when fewer than five original points are left to pick.
            if(minPoint == null) break;
            idxs[i] = minPoint.mId;
            mGraph.cheackPointCanLink(p,minPoint,mMap);
        }
    }
    public bool IsFlushPoint{
        get{return mFlushPoint;}
    }
    /// <summary>
    /// Places mPoint on the graph at the current local position and returns it; in MOVE it returns
    /// null unless ingoremove is true. A changed position deletes the old id, resets the point and
    /// adds it again with an id from nextFreeId.
    /// </summary>
    public StEvdanorPoint flushPoint(bool ingoremove = false){
        if(MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE && ingoremove == false){
            return null;
        }
        if(mFlushPoint){
            return mPoint;
        }
        mFlushPoint = true;
        Vector2 curPos = this.transform.localPosition;
        if(mPoint == null){
            mPoint = new StEvdanorPoint();
        }else{
            // Exact float comparison, so any movement at all leads to a new insert.
            if(mPoint.mVec2.x == curPos.x && mPoint.mVec2.y == curPos.y){
                return mPoint;
            }
            mGraph.deltPoint(mPoint.mId);
            mPoint.reset();
        }
        mPoint.mVec2.x = curPos.x;
        mPoint.mVec2.y = curPos.y;
        mPoint.mId = mGraph.nextFreeId();
        mGraph.addPoint(mPoint);
        return mPoint;
    }
    /// <summary>
    /// Clears the per-frame flag at frame end so the next frame's first flushPoint call places the
    /// point again; in MOVE, or before any point exists, the flag is left set.
    /// </summary>
    private void LateUpdate() {
        if(MState == VIVILIAN_STATE.VIVILIAN_STATE_MOVE){
            return;
        }
        if(mPoint == null){
            return;
        }
        mFlushPoint = false;
    }
    /// <summary>
    /// Deletes mPoint from the graph if it was placed this frame. With an attacker the hit is
    /// forwarded and the character counts as killed only once mHp reaches 0 or below. Without one
    /// it is removed at once with RemoveCivilian(this, true), whatever the damage.
    /// </summary>
    public void excuteDamage(float damage = 0.0f){
        if(mFlushPoint){
            mGraph.deltPoint(mPoint.mId);
        }
        if(mFAttacker != null){
            //跟随者的受击
            mFAttacker.excuteDamage(damage);
            if(mFAttacker.mHp <= 0){
                //death
                var curMapScript = mMap.GetComponent<MapScript>();
                curMapScript.RemoveCivilian(this,false);
                curMapScript.curKilledCivilian += 1;
                if(mKilledSound != null)
                    AudioManager.playAudio(mAudioSource,mKilledSound);
                // Destroy(this) removes only this component; the GameObject stays.
                Destroy(this);
            }
        }else{
            //移除平民
            var curMapScript = mMap.GetComponent<MapScript>();
            curMapScript.RemoveCivilian(this,true);
            curMapScript.curKilledCivilian += 1;
            if(mKilledSound != null)
                AudioManager.playAudio(mAudioSource,mKilledSound);
        }
    }
}
