/*
 * Thrown bomb with a fuse of mDelta seconds. With the default fuse of 1, it shrinks from scale 1.5
 * to 1 during the first 0.4 seconds with its polygon collider enabled, and then waits. When the
 * fuse runs out, it plays the Spine "bomb" animation once, removes the bomb's rigidbody and box
 * collider, and plays an explosion sound. That animation's "attacking" event deals 1200 damage to
 * roles and monsters within 1 unit, and its completion destroys the bomb object. playerid
 * identifies the thrower so the thrower's own role is skipped.
 */
using Evdanor.RoleControllers;
using NetGame;
using UnityEngine;

public class netBombLogic : BaseScript
{
    public GameObject mBomb;
    Spine.Unity.SkeletonAnimation skeletonAnimation;
    private bool mIsbomb;
    public float mDelta = 1f;
    public BOMB_TYPE mBombType;
    [HideInInspector]
    public int playerid;
    void Awake()
    {
        skeletonAnimation = mBomb.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnimation.state.SetAnimation(0, "standby", true);
    }

    public enum BOMB_TYPE
    {
        BOMB_TYPE_NORMAL = 1,
        BOMB_TYPE_ICEBOMB = 2,
    }

    public void setPlayerId(int pid)
    {
        playerid = pid;
    }

    void Start()
    {
        // Start shows the bomb at scale 2 with the collider off; with the default fuse, the first
        // Update replaces both.
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        mBomb.transform.localScale = new Vector3(2f, 2f, 2f);
    }

    // Update is called once per frame
    public void Update()
    {
        mDelta -= Time.deltaTime;
        if (mDelta > 0.6f)
        {
            Vector3 s = mBomb.transform.localScale;
            // Scale runs linearly from 1.5 at mDelta 1 down to 1 at mDelta 0.6; at 0.8 it is 1.25.
            s.x = (1f + 0.5f * (mDelta - 0.6f) / 0.4f);
            s.y = (1f + 0.5f * (mDelta - 0.6f) / 0.4f);
            s.z = (1f + 0.5f * (mDelta - 0.6f) / 0.4f);
            mBomb.transform.localScale = s;
            gameObject.GetComponent<PolygonCollider2D>().enabled = true;
        }
        else if (!mIsbomb && mDelta <= 0)
        {
            // The flag makes the explosion branch run only once; while mDelta is between 0.6 and
            // 0, nothing happens.
            mIsbomb = true;
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "bomb", false);
            // The handlers are attached only at this point, so the standby animation raises no
            // bomb events.
            skeletonAnimation.state.Complete += bombCompelte;
            skeletonAnimation.state.Event += bombEvent;
            Rigidbody2D rb = mBomb.GetComponent<Rigidbody2D>();
            BoxCollider2D bc = mBomb.GetComponent<BoxCollider2D>();
            Destroy(rb);
            Destroy(bc);
            Camera.main.SendMessage("playeSound", "explode_grenade1");
        }
    }

    void bombCompelte(Spine.TrackEntry entry)
    {
        if (!mBomb)
        {
            return;
        }
        Destroy(mBomb);
    }

    void bombEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.data.name == "attacking")
        {
            Camera.main.SendMessage("shake", 6f);
            for (int i = 0; i < GameManager.Instance.mRoles.Count; i++)
            {
                RoleManager r = GameManager.Instance.mRoles[i];
                if (r != null)
                {
                    Vector2 p = transform.position;
                    Vector2 p2 = r.transform.position;
                    if (Vector2.Distance(p, p2) <= 1f)
                    {
                        if (r.photonView.owner != null)
                        {
                            // Networked players are damaged only by the client that owns them, and
                            // never when the thrower owns them.
                            if (r.photonView.owner.ID != playerid && r.photonView.isMine)
                            {
                                r.setDamage(1200f, playerid);
                            }
                        }
                        else
                        {
                            // ai敌人
                            if(r.m_isAI && r.m_aiPlayerIdx != playerid)
                            {
                                r.setDamage(1200f, playerid);
                            }
                        }
                    }
                }
            }

            for (int j = 0; j < GameManager.Instance.mMonsters.Count; j++)
            {
                NetMonsterAi m = GameManager.Instance.mMonsters[j];
                Vector2 p = transform.position;
                Vector2 p2 = m.transform.position;
                if (Vector2.Distance(p, p2) <= 1f)
                {
                    // Monsters in range are damaged with no thrower ID and no ownership check.
                    m.setDamage(1200f, -1);
                }
            }
        }
    }
}
