/*
 * Projectile that damages each monster it touches and keeps flying through them. It disappears
 * only when it touches the map.
 */
using UnityEngine;
using Spine.Unity;

public class BufferShoot : MonoBehaviour
{
    SkeletonAnimation mSkeleton;

    [Tooltip("发射的速度")]
    public float Speed = 15;

    [HideInInspector]
    public float mDamage;
    // Use this for initialization
    void Start()
    {
        mSkeleton = GetComponent<SkeletonAnimation>();
    }


    public void OnTriggerEnter2D(Collider2D other)
    {
        //炸弹击中怪物
        if (other.gameObject.CompareTag("monster"))
        {
            // Damage applies on every entry, so a monster that enters again is hit again.
            other.gameObject.GetComponent<MonsterAi>().excuteDamage(mDamage, false);
        }
        else if (other.gameObject.CompareTag("map"))
        {
            //碰到墙壁了消失
            Destroy(gameObject);
        }


    }


}
