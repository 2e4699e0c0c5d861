/*
 * Drives a boss projectile that shrinks to half size over m_disTime and then explodes where it is,
 * or explodes early on its first trigger contact. Either path plays m_endActionName once, removes
 * the physics body and destroys the object when that animation completes. The animation's "bomb"
 * event damages the role if it is within 1.5 units.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using lormeRel;
public class Boss6Shoot : MonoBehaviour {
    //弹头可调的一些参数
    public float m_speed;
    public float m_disTime;
    public string m_endActionName;
    public SkeletonAnimation m_spineAnimation;
    public float mDamage;
    //是否爆炸
    bool mBomb;

    GameObject mRole;
	// Use this for initialization
	void Start () {
        // The end of this tween is the timed explosion. If the projectile explodes first,
        // OnTriggerEnter2D kills the tween.
        transform.DOScale(Vector3.one * 0.5f, m_disTime).OnComplete(completeAction);
        if (m_spineAnimation != null)
        {
            m_spineAnimation.AnimationState.Event += SpineEvent;
        }

        // Scales whatever velocity was set before Start, so the spawner supplies the direction and
        // m_speed supplies the magnitude.
        GetComponent<Rigidbody2D>().velocity *= m_speed;

        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
    }

    void completeAction()
    {
        // Marks the projectile as exploded, so a later trigger contact returns early.
        mBomb = true;
        m_spineAnimation.state.ClearTracks();
        m_spineAnimation.state.SetAnimation(0, m_endActionName, false);
        Destroy(GetComponent<Rigidbody2D>());

        m_spineAnimation.state.Complete += delegate (Spine.TrackEntry trackEntry)
        {
            Destroy(gameObject);
        };
    }

    void SpineEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "bomb")
        {
            Camera.main.SendMessage("playeSound", "explosion");

            //炸弹爆炸产生伤害
            Vector2 roleP = mRole.transform.position;
            Vector2 eggP = transform.position;
            // Damage uses the distance at the moment the event fires, not the point of collision.
            if (Vector2.Distance(roleP, eggP) <= 1.5f)
            {

                //角色受伤
                playerContral rc = mRole.GetComponent<playerContral>();
                rc.excuteDamage(mDamage);
                if (rc.HpPecent() <= 0f)
                {
                    // Recorded only when this hit leaves the role at zero health or less.
                    Global.faildType = "killed by boss6";
                }
            }
        }
    }

    /// <summary>
    /// 炸弹爆炸开启
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter2D(Collider2D other)
    {
        //碰撞后恢复为1倍大小
        if (mBomb == true)
        {
            return;
        }
        mBomb = true;

        transform.DOKill();
        // Restores full size, because the shrink tween may have stopped partway.
        transform.localScale = Vector3.one;
        m_spineAnimation.state.ClearTracks();
        m_spineAnimation.state.SetAnimation(0, m_endActionName, false);
        m_spineAnimation.state.Complete += delegate (Spine.TrackEntry trackEntry)
        {

            Destroy(gameObject);
        };

        // Disabling the collider stops further trigger calls during the explosion.
        GetComponent<BoxCollider2D>().enabled = false;
        Destroy(GetComponent<Rigidbody2D>());
    }
}
