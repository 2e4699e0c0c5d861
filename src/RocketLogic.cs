/*
 * Moves a pooled rocket with a Rigidbody2D and turns it into an explosion on its first qualifying
 * contact. On impact it tells its attack box to start collecting targets, plays the one-shot
 * "bomb" animation, stops and removes its physics body, and subscribes to Spine events. The
 * "attacking" event triggers damage through excutedamage, and the animation's completion
 * deactivates the rocket and returns it to the bullet pool. OnEnable rebuilds the Rigidbody2D and
 * resets flags for the next shot, and OnDisable removes the Spine handlers so reuse does not stack
 * them.
 */
using UnityEngine;
using Spine;
using lormeRel;


public class RocketLogic : MonoBehaviour
{
    public float mSpeed = 8;
    /// <summary>
    /// Direction kept while the rigidbody is absent; OnEnable multiplies it by mSpeed, so (1, 0) at
    /// speed 8 gives velocity (8, 0).
    /// </summary>
    Vector2 mVelocity = Vector2.zero;
    Vector3 pos = Vector3.zero;
    bool mBomb = false;
    bool mAttackEnd = false;

    private Spine.Unity.SkeletonAnimation skeletonAnimation;
    void Awake()
    {
        skeletonAnimation = this.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnimation.state.SetAnimation(0,"RPG",true);
    }

    void OnEnable()
    {
        mBomb = false;
        mAttackEnd = false;
        this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        Rigidbody2D rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
        if(rigidbody == null)
        {
            // The body is destroyed on impact, so a recycled rocket gets a new one here, with
            // gravity turned off.
            rigidbody = this.gameObject.AddComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0;
        }
        rigidbody.velocity = mSpeed * mVelocity;
        // A start position exactly at the origin is treated as unset, and the current position is
        // kept.
        if (pos != Vector3.zero)
        {
            this.transform.position = pos;
        }

        skeletonAnimation.state.SetAnimation(0,"RPG",true);
    }

    void OnDisable()
    {
        skeletonAnimation.state.Complete -= new Spine.AnimationState.TrackEntryDelegate(this.bombCompelte) ;
        skeletonAnimation.state.Event -= new Spine.AnimationState.TrackEntryEventDelegate(this.bombEvent);
    }

    public void setStartPos(Vector3 p)
    {
        pos = p;
    }

    public void setVelocity(Vector2 v2)
    {
        // Before impact the body exists and is driven directly; after impact it is gone, so the
        // direction waits for the next enable.
        if (!mBomb)
        {
            this.gameObject.GetComponent<Rigidbody2D>().velocity = mSpeed * v2;
        }
        else
        {
            mVelocity = v2;
        }
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        if(mBomb)
        {
            return;
        }

        if (coll.gameObject.CompareTag("monster") || coll.gameObject.CompareTag("map") || coll.gameObject.CompareTag("explosive") ||
            coll.gameObject.CompareTag("door") || coll.gameObject.CompareTag("turret") || coll.gameObject.CompareTag("egg"))
        {
            // BroadcastMessage reaches the attack box on this object or its children: the trigger
            // is switched on first, then the struck object is recorded.
            this.BroadcastMessage("enableBox");
            this.BroadcastMessage("setBombActiveObject",coll.gameObject);
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "bomb", false);


            // Handlers are added on each impact and removed in OnDisable; without that removal a
            // reused rocket would run them once for every earlier flight.
            skeletonAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(this.bombCompelte);
            skeletonAnimation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(this.bombEvent);
            Rigidbody2D rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
            rigidbody.velocity = Vector2.zero;
            rigidbody.mass = 0;
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            GameObject.Destroy(rigidbody);
            // Once set, mBomb makes every later contact return at the top, so the rocket explodes
            // only once per flight.
            mBomb = true;

            // 发送事件更改相机状态
            Camera.main.SendMessage("playeSound", "explode_rocket1");
            Camera.main.SendMessage("shake", 4);
        }

    }

    public bool Bomb
    {
        get { return mBomb; }
        set { mBomb = value; }
    }

    public bool AttackEnd
    {
        get { return mAttackEnd; }
        set { mAttackEnd = value; }
    }

    void bombCompelte(TrackEntry trackEntry)
    {
        // Completions are ignored unless the rocket has exploded.
        if (!mBomb)
        {
            return;
        }
        this.gameObject.SetActive(false);
        lormeRel.BulletPool.getInstance().RecycleBullet(this.gameObject, "Prefabs/RocketBulet");
    }

    void bombEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == "attacking")
        {
            // Damage is dealt at this named animation event, partway through the explosion, not at
            // impact.
            mAttackEnd = true;
            this.BroadcastMessage("excutedamage");
        }
    }
}
