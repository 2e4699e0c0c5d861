/*
 * Runs a train animation at stations along a level. When the player comes within a station's
 * distance of its marker, the train moves to the player's x and plays for that station's run time,
 * slowing over the last two seconds. It then stops and activates the station's monsters. Only one
 * station runs at a time, and each runs once per Start; once every station is used, the component
 * disables itself.
 */
using UnityEngine;

public class Train : MonoBehaviour
{
    [System.Serializable]
    public class TrainStationTrigger
    {
        [Tooltip("记录位置的对象")]
        public GameObject mTargetGameObject;

        [Tooltip("站台上的怪物(列车停止后会被激活)")]
        public GameObject[] monsterInStation;

        [Tooltip("激活列车的距离(与主角的距离)")]
        public float mActiveTrainDis = 1;

        [Tooltip("列车运行的时间")]
        public float mRunTime = 5;

        [HideInInspector]
        public bool enable = true;
    };

    [Tooltip("列车运行的触发器")]
    public TrainStationTrigger[] mtrigger;

    /// <summary>
    /// -1 means no station is running; otherwise this is the index into mtrigger.
    /// </summary>
    private int mCurStationIdx = -1;

    private float mTimeCount;


    public Spine.Unity.SkeletonAnimation mSekelton;
    public Spine.Unity.SkeletonAnimation mSkeletonLight;


    private GameObject mRole;
    private bool arriveEnd = false;

    private Vector2 mVecOft;
	// Use this for initialization
	void Start ()
    {
        mTimeCount = 0;
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        mSekelton = this.GetComponent<Spine.Unity.SkeletonAnimation>();
        // A zero time scale holds the train animation still until a station triggers.
        mSekelton.timeScale = 0;
        if(mSkeletonLight != null)
        {
            mSkeletonLight.timeScale = 0;
        }
        arriveEnd = false;
        mVecOft = this.transform.position - mRole.transform.position;

        for(int i = 0;i < mtrigger.Length;i ++)
        {
            if(mtrigger[i] != null)
            {
                mtrigger[i].enable = true;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(arriveEnd)
        {
            this.enabled = false;
            return;
        }
        Vector2 roleVec = mRole.transform.position;
        if(mCurStationIdx >= 0)
        {
            mTimeCount -= Time.deltaTime;
            // Example with mRunTime 5: full speed for 3 s, then the time scale drops by 0.5 per
            // second to 0 over the last 2 s. With a run time under 2 s, the slowdown starts at
            // once.
            if(mTimeCount <= 2)
            {
                mSekelton.timeScale -= Time.deltaTime / 2;
                if(mSekelton.timeScale < 0)
                {
                    mSekelton.timeScale = 0;
                }

                if (mSkeletonLight != null)
                {
                    mSkeletonLight.timeScale = mSekelton.timeScale;
                }
            }

            if(mTimeCount <= 0)
            {
                mSekelton.timeScale = 0;
                if (mSkeletonLight != null)
                {
                    mSkeletonLight.timeScale = 0;
                }
                // Monsters appear only after the train has halted.
                for (int i = 0;i < mtrigger[mCurStationIdx].monsterInStation.Length;i ++)
                {
                    mtrigger[mCurStationIdx].monsterInStation[i].SetActive(true);
                }
                mCurStationIdx = -1;
            }
        }
        else
        {
            if (mtrigger == null || mtrigger.Length == 0)
            {
                return;
            }
            // Assumed finished until an enabled station is found; null entries count as finished,
            // and arriveEnd disables the component on the next frame.
            arriveEnd = true;
            for (int i = 0; i < mtrigger.Length; i++)
            {
                if (mtrigger[i] != null && mtrigger[i].enable)
                {
                    arriveEnd = false;
                    // The first enabled station in array order that is within range wins, and the
                    // return stops the scan.
                    if (Vector2.Distance(mtrigger[i].mTargetGameObject.transform.position, roleVec) <=  mtrigger[i].mActiveTrainDis)
                    {
                        mCurStationIdx = i;
                        Vector3 pos = this.transform.position;
                        pos.x = roleVec.x;
                        // Only x follows the player; y keeps the train's own value, and z is fixed
                        // at 1.
                        pos.z = 1;
                        this.transform.position = pos;
                        mTimeCount = mtrigger[i].mRunTime;
                        mSekelton.timeScale = 1;
                        if (mSkeletonLight != null)
                        {
                            mSkeletonLight.timeScale = 1;
                        }
                        mtrigger[i].enable = false;
                        return;
                    }
                }
            }
        }
	}
}
