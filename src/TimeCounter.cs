/*
 * Manually driven one-shot timer: after Start, each updateTime(dt) call adds dt until the total
 * reaches the threshold passed to the constructor. It moves through the none, start, run and end
 * states. It fires the start callback on the first update, then fires the finish callbacks and the
 * end callback in the same call that reaches the threshold.
 */
using UnityEngine;

public class TimeCounter
{
    private float mTime;
    private float mDelta;
    public enum Time_State
    {
        Time_State_none = -1,
        Time_State_start =1,
        Time_State_run =2,
        Time_State_end =3,
        Time_State_max = 4,
    }
    public delegate void OnCounterStart();
    public delegate void OnCounterFinish();
    public delegate void OnCounterFinishWithParam(object param);
    public delegate void OnCounterEnd(TimeCounter counter);

    public System.Object mParam;
    private Time_State mState;
    public OnCounterStart mStartCallback = null;
    public OnCounterFinish mFinishCallBack = null;
    public OnCounterFinishWithParam mFinishWitParam = null;
    public OnCounterEnd mEndCallBack = null;
    public TimeCounter(float delta) {
        mDelta = delta;
        mTime = 0;
        mState = Time_State.Time_State_none;
    }
    /// <summary>
    /// 触发进度0-1
    /// </summary>
    /// <returns></returns>
    public float getPregress() {
        // Not clamped: with delta 2 and updates of 0.5 it reads 0.25, 0.5, 0.75 and 1.0, and an
        // overshoot to 2.3 gives 1.15.
        return mTime / mDelta;
    }
    public void Start() {
        mState = Time_State.Time_State_start;
        mTime = 0;
    }
    //需要人工调用
    public void updateTime(float dt) {
        // Before Start and after reaching the end state, every call returns early, so each
        // callback fires once per Start.
        if (mState == Time_State.Time_State_none) {
            return;
        }
        if (mState == Time_State.Time_State_max) {
            return;
        }
        if (mState == Time_State.Time_State_end) {
            return;
        }
        // The dt of this first call already counts toward the total time.
        if (mState == Time_State.Time_State_start)
        {
            if(mStartCallback!=null)
            mStartCallback();
            mState = Time_State.Time_State_run;
        }
        if (mState == Time_State.Time_State_run)
        {
            mTime += dt;
            if (mTime >= mDelta)
            {
                mState = Time_State.Time_State_end;
                if (mFinishCallBack != null)
                {
                    mFinishCallBack();
                }
                if (mFinishWitParam != null) {
                    mFinishWitParam(mParam);
                }
            }
        }
        if (mState == Time_State.Time_State_end) {
            if (mEndCallBack != null) {
                mEndCallBack(this);
            }
        }
    }
}
