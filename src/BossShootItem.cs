/*
 * Handles a monster projectile's contacts. It damages the player, and when canBomb is set it
 * explodes on hitting the player or the map. Without canBomb it vanishes on the map and keeps
 * flying after hitting the player.
 */
using UnityEngine;

using Spine.Unity;
public class BossShootItem : MonoBehaviour
{

    SkeletonAnimation Skeleton;
    [HideInInspector]
    public float mDamage;
    bool mBomb;

    [Tooltip("发射的速度")]
    public float Speed;

    [Tooltip("碰撞后是否会爆炸")]
    public bool canBomb = true;

    // Use this for initialization
    void Start()
    {
        Skeleton = GetComponent<SkeletonAnimation>();
    }

    public void OnTriggerEnter2D(Collider2D other)
    {

        // Once the projectile is exploding, further contacts are ignored.
        if (mBomb == true)
        {
            return;
        }


        if (!other.CompareTag("map"))
        {
            //伤害玩家
            playerContral pc = other.GetComponent<playerContral>();
            if (pc == null)
            {
                // A non-map collider without playerContral is ignored entirely: the projectile
                // neither explodes nor disappears.
                return;
            }
            pc.excuteDamage(mDamage);


            if (pc.HpPecent() <= 0f)
            {
                Global.faildType = "killed by monster shoot";
            }
            
        }
        else
        {
            if (canBomb == false)
            {
                Destroy(gameObject);
                // Returns so the explosion block below does not run on a destroyed object.
                return;
            }

        }

        if(canBomb == true)
        {
            // Set before the animation starts, so AnimaComplete destroys the object and new
            // contacts return early.
            mBomb = true;
            Skeleton.AnimationState.SetAnimation(0, "bomb", false);
            Skeleton.AnimationState.Complete += AnimaComplete;
            //销毁碰撞盒
            GetComponent<BoxCollider2D>().enabled = false;
            //销毁刚体
            Destroy(GetComponent<Rigidbody2D>());
        }
    }


    void AnimaComplete(Spine.TrackEntry entry)
    {
        if (mBomb)
        {
            Destroy(gameObject);
        }
    }

}
