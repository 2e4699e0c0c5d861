/*
 * Base component that gives 2D objects facing and movement helpers plus per-object delayed
 * callbacks. CallBackDelay registers a started TimeCounter. Update advances each registered
 * counter by the frame time, and counters that report their end through timeEnd are queued and
 * removed after the loop. The movement helpers rotate about z and set the Rigidbody2D velocity
 * from mSpeed scaled by mSpeedMole.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseScript : MonoBehaviour
{
    /// <summary>
    /// 速度
    /// </summary>
	protected float mSpeed= 1.0f;


    public float mSpeedMole = 1.0f; //速度系数

    protected List<TimeCounter> mTimeCounter;

    private Queue<TimeCounter> mUnsedTimeCunter;

    public void Update()
    {
        if (mTimeCounter != null)
        {
            for (int i = 0; i < mTimeCounter.Count; i++)
            {
                mTimeCounter[i].updateTime(Time.deltaTime);
            }

            if (mUnsedTimeCunter != null)
            {
                // Removal waits until after the loop so the list is not shrunk while the loop
                // above indexes it, which would skip the next counter.
                while (mUnsedTimeCunter.Count > 0)
                {
                    TimeCounter timeCounter = mUnsedTimeCunter.Dequeue();
                    mTimeCounter.Remove(timeCounter);
                }
            }
        }
    }


    /// <summary>
    /// 瞄准位置  
    /// </summary>
    /// <param name="posTarget"></param>
    public void LookAt(Vector2 posTarget)
    {
        Vector2 localPosition = transform.position;
        Vector2 targetposition =  posTarget;
        Vector2 direction = targetposition - localPosition;
        // Vector2.Angle is unsigned, from 0 to 180; negating it when the target is below gives a
        // signed angle, so a target straight down gives -90.
        float angle = Vector2.Angle(Vector2.right, direction);

        if (direction.y < 0)
            angle = -angle;

        // 随后创建一个同样三维的零矢量，将之前获得的Angle变量赋到其Z值上，这里减去90度是为了让箭头朝上。
        Vector3 euler = Vector3.zero;
        // A target directly above gives angle 90 and z 0, leaving the object unrotated.
        euler.z = angle - 90;
        gameObject.transform.rotation = Quaternion.Euler(euler);
    }

    public void MoveTo(float angle)
    {
        // Needs a Rigidbody2D on the same object.
        Rigidbody2D bullet = GetComponent<Rigidbody2D>();
        Vector3 euler = Vector3.zero;
        euler.z = angle;

        gameObject.transform.rotation = Quaternion.Euler(euler);


        // Velocity follows the object's local up axis: angle 0 gives (cos 90, sin 90) = (0, 1),
        // straight up at mSpeed * mSpeedMole.
        float y = Mathf.Sin((euler.z + 90) * Mathf.Deg2Rad);
        float x = Mathf.Cos((euler.z + 90) * Mathf.Deg2Rad);

        Vector2 velocity = Vector2.zero;
        velocity.x = mSpeed * x * mSpeedMole;
        velocity.y = mSpeed * y * mSpeedMole;
        bullet.velocity = velocity;
    }

    public void MoveTo(Vector2 pos)
    {
        Vector2 localPosition = transform.position;

        Vector2 targetposition = pos;
        Vector2 direction = targetposition - localPosition;
        float angle = Vector2.Angle(Vector2.right, direction);

        if (direction.y < 0)
            angle  =  -angle;    
        // 随后创建一个同样三维的零矢量，将之前获得的Angle变量赋到其Z值上，这里减去90度是为了让箭头朝上。
        Vector3 euler = Vector3.zero;
        euler.z = angle - 90;
        gameObject.transform.rotation = Quaternion.Euler(euler);


        // Velocity uses the unshifted angle, so it points straight at the target while the
        // rotation points local up at it. A target up-right at 45 degrees gives rotation -45 and
        // velocity about (0.707, 0.707) times the speed.
        float y = Mathf.Sin(angle * Mathf.Deg2Rad);
        float x = Mathf.Cos(angle * Mathf.Deg2Rad);

        Vector2 velocity = Vector2.zero;
        velocity.x = mSpeed * x * mSpeedMole;
        velocity.y = mSpeed * y * mSpeedMole;

        Rigidbody2D bullet = GetComponent<Rigidbody2D>();
        bullet.velocity = velocity;
    }

    public void CallBackDelay(float dt, TimeCounter.OnCounterFinish callback)
    {
        TimeCounter counter = new TimeCounter(dt);
        // timeEnd queues the counter for removal by Update, and callback is the caller's own
        // finish handler.
        counter.mEndCallBack = timeEnd;
        counter.mFinishCallBack = callback;
        counter.Start();

        // The list and the queue are both created lazily on the first delayed call.
        if (mTimeCounter == null)
        {
            mTimeCounter = new List<TimeCounter>();
        }
        if (mUnsedTimeCunter == null)
        {
            mUnsedTimeCunter = new Queue<TimeCounter>();
        }
        mTimeCounter.Add(counter);
    }

    private void timeEnd(TimeCounter counter)
    {
        mUnsedTimeCunter.Enqueue(counter);
    }

    public void clearTimeCounter()
    {
        if (mTimeCounter != null)
        {
            // The queue is not cleared; counters still in it are removed later by Update, where
            // Remove on an absent item just returns false.
            mTimeCounter.Clear();
        }
    }

    protected bool isInCamera()
    {
        Vector2 cameraPos = Camera.main.transform.position;
        Vector2 Pos = transform.position;

        Rect rect = new Rect();
        // The box is a fixed 11.6 by 7.4 world units centred on the main camera. With the camera
        // at (0, 0), x runs from -5.8 to 5.8 and y from -3.7 to 3.7. Rect.Contains includes the
        // min edges and excludes the max edges.
        rect.size = new Vector2(11.6f, 7.4f);
        cameraPos.x -= 11.6f / 2;
        cameraPos.y -= 7.4f / 2;
        rect.position = cameraPos;

        return rect.Contains(Pos);

    }

    public void DeltaTimeCounter(TimeCounter counter)
    {
        // mTimeCounter is created only by CallBackDelay, so this needs an earlier delayed call.
        this.mTimeCounter.Remove(counter);
    }
}
