/*
 * Waits TimeDelta seconds of game time, counted only while the game is running and the camera is
 * in its normal state. It then activates, deactivates or destroys every non-null object in
 * mListObject. Afterwards it restarts the wait when mLoop is set; otherwise it destroys its own
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;



public class TimeEvent : MonoBehaviour
{
    [Tooltip("事件处理类型")]
    public TimeEvent_type mEventType;

    [Tooltip("需要处理的对象")]
    public List<GameObject> mListObject = new List<GameObject>();


    [Tooltip("时间间隔")]
    public float TimeDelta;

    [Tooltip("是否循环计时")]
    public bool mLoop = false;

    private float mTiming ;

	// Use this for initialization
	void Start ()
    {
        mTiming = 0;
    }

    void OnEnable()
    {
        // Restarting on enable makes a re-enabled object wait the full interval again.
        mTiming = 0;
    }

	// Update is called once per frame
	void Update ()
    {
        // Paused frames add no time, so pauses and camera sequences stretch the wait.
        if (Global.mGameState != Game_State.Game_State_Runing || Global.mCameraState != Camera_state.Camera_state_normal)
        {
            return;
        }

        mTiming += Time.deltaTime;
        // Example: with TimeDelta 2 it fires on the first frame that reaches 2 s; with looping the
        // timer returns to 0 and any overshoot is dropped. A TimeDelta of 0 or less fires on the
        // first counted frame.
        if (mTiming >= TimeDelta)
        {
            if(mEventType == TimeEvent_type.TimeEvent_type_activeObject)
            {
                for(int i = 0;i < mListObject.Count;i ++)
                {
                    if(mListObject[i] != null)
                    {
                        mListObject[i].SetActive(true);
                    }
                }
            }
            else if(mEventType == TimeEvent_type.TimeEvent_type_disActiveObject)
            {
                for (int i = 0; i < mListObject.Count; i++)
                {
                    if (mListObject[i] != null)
                    {
                        mListObject[i].SetActive(false);
                    }
                }
            }
            else if(mEventType == TimeEvent_type.TimeEvent_type_destoryObject)
            {
                for (int i = 0; i < mListObject.Count; i++)
                {
                    if (mListObject[i] != null)
                    {
                        GameObject.Destroy(mListObject[i]);
                    }
                }
            }

            if (mLoop)
            {
                mTiming = 0;
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }
	}


}
