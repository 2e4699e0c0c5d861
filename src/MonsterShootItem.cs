/*
 * A projectile fired by a monster. It explodes when it has moved mMaxDistance from where Start
 * found it, or when its trigger touches the player or a "map"-tagged collider. Exploding disables
 * the BoxCollider2D, enables an optional PolygonCollider2D, removes the Rigidbody2D, plays the
 * bomb animation and schedules destruction. A direct hit deals mDamage to the player. After that,
 * each "attack" event in the Spine animation deals half of mDamage to the role while it stays
 * inside the trigger.
 */
using UnityEngine;

public class MonsterShootItem : MonoBehaviour
{
        [Tooltip("碰撞后是否会爆炸")]
        public bool canBomb = true;

        private Spine.Unity.SkeletonAnimation Skeleton;

        [HideInInspector]
        public float mDamage = 0;

        [Tooltip("爆炸动画")]
        public string MBombAnima = "bomb";
        private bool mBomb = false;

        /// <summary>
        /// A negative value means no range limit, and Update then returns at once.
        /// </summary>
        [Tooltip("发射的最远距离")]
        public float mMaxDistance = -1;

        [Tooltip("发射的速度")]
        public float Speed = 0;
        [Tooltip("爆炸后的持续动画")]
        public string MBombStayAnima;

        [Tooltip("是否有带减速的粘液")]
        public bool mSlowDownRole = false;
        /// <summary>
        /// Read in Start, which runs after the spawning code's first frame, so a position set right
        /// after instantiation is the one measured from.
        /// </summary>
        private Vector2 mSrcPos;
        private GameObject mRole;
        // Use this for initialization
        void Start()
        {
                Skeleton = GetComponent<Spine.Unity.SkeletonAnimation>();
                mSrcPos = this.transform.position;
        }

        // Update is called once per frame
        void Update()
        {
                if (mMaxDistance < 0 || mBomb)
                {
                        return;
                }
                Vector2 curPos = this.transform.position;
                if (Vector2.Distance(mSrcPos, curPos) >= mMaxDistance)
                {
                        PolygonCollider2D HotComponnet = GetComponent<PolygonCollider2D>();
                        if (HotComponnet != null)
                        {
                                HotComponnet.enabled = true;
                        }
                        mBomb = true;
                        // With a stay animation, the bomb plays once and the stay animation loops
                        // after it. Without one, the bomb animation loops.
                        if (MBombStayAnima != null && MBombStayAnima.Length > 0)
                        {
                                Skeleton.AnimationState.SetAnimation(0, MBombAnima, false);
                                Skeleton.AnimationState.AddAnimation(0, MBombStayAnima, true, 0);
                        }
                        else
                        {
                                Skeleton.AnimationState.SetAnimation(0, MBombAnima, true);
                        }

                        // The handlers are added only once, because mBomb blocks both explode
                        // paths after the first.
                        Skeleton.AnimationState.Complete += AnimaComplete;
                        Skeleton.AnimationState.Event += SpineEvent;


                        GetComponent<BoxCollider2D>().enabled = false;
                        Destroy(GetComponent<Rigidbody2D>());

                        // Track 0's current entry is still the bomb animation, since the queued
                        // stay entry has not started. A 0.8-second bomb therefore removes the
                        // object after 5.8 seconds.
                        float stayTime = Skeleton.AnimationState.GetCurrent(0).animation.Duration;
                        Destroy(gameObject, stayTime + 5);

                        Vector3 pos = transform.position;
                        pos.z = -0.2f;
                        transform.position = pos;
                }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
                // Once exploded, the trigger only tracks whether the role is inside the blast for
                // SpineEvent.
                if (mBomb)
                {
                        if (other.gameObject.name == Global.mcurBattleRoleObjectName)
                        {
                                mRole = other.gameObject;
                        }
                        return;
                }

                // Colliders that are neither "map"-tagged nor the player are ignored. A "map"
                // collider skips the damage block and goes straight to the explode step.
                if (!other.CompareTag("map"))
                {
                        playerContral player = other.GetComponent<playerContral>();
                        if (player != null)
                        {
                                mRole = other.gameObject;
                                player.excuteDamage(mDamage);
                                if (mSlowDownRole)
                                {
                                        player.setSlowDown(0.5f, 1.5f);
                                }
                                // Records the cause of death when the player's hit-point fraction
                                // reaches zero or below.
                                if (player.HpPecent() <= 0)
                                {
                                        Global.faildType = "killed by monster shoot";
                                }
                                // Snaps the projectile onto the player, so the explosion is
                                // centered there.
                                transform.position = other.transform.position;
                        }
                        else
                        {
                                return;
                        }
                }
                // A non-exploding projectile is destroyed on contact, after any damage to the
                // player.
                if (canBomb == false)
                {
                        GameObject.Destroy(gameObject);
                        return;
                }
                if (canBomb)
                {
                        mBomb = true;
                        PolygonCollider2D HotComponnet = GetComponent<PolygonCollider2D>();
                        if (HotComponnet != null)
                        {
                                HotComponnet.enabled = true;
                        }
                        if (MBombStayAnima != null && MBombStayAnima.Length > 0)
                        {
                                Skeleton.AnimationState.SetAnimation(0, MBombAnima, false);
                                Skeleton.AnimationState.AddAnimation(0, MBombStayAnima, true, 0);
                        }
                        else
                        {
                                Skeleton.AnimationState.SetAnimation(0, MBombAnima, true);
                        }

                        float stayTime = Skeleton.AnimationState.GetCurrent(0).animation.Duration;

                        Skeleton.AnimationState.Complete += AnimaComplete;
                        Skeleton.AnimationState.Event += SpineEvent;


                        GetComponent<BoxCollider2D>().enabled = false;
                        Destroy(GetComponent<Rigidbody2D>());
                        Destroy(gameObject, stayTime + 5);

                        Vector3 pos = transform.position;
                        pos.z = -0.2f;
                        transform.position = pos;
                }
        }
        /// <summary>
        /// Clearing mRole stops SpineEvent's splash damage once the role leaves the blast.
        /// </summary>
        public void OnTriggerExit2D(Collider2D other)
        {
                if (other.gameObject.name == Global.mcurBattleRoleObjectName)
                {
                        mRole = null;
                }
        }
        /// <summary>
        /// Each "attack" event deals half the projectile's damage, for example 10 when mDamage is
        /// 20. It only does so while mRole is set, either by a direct hit or by entering the blast
        /// afterwards.
        /// </summary>
        void SpineEvent(Spine.TrackEntry entry, Spine.Event e)
        {

                if (e.Data.name == "attack")
                {
                        if (mRole != null)
                        {
                                playerContral player = mRole.GetComponent<playerContral>();
                                player.excuteDamage(mDamage / 2);
                                if (mSlowDownRole)
                                {
                                        player.setSlowDown(0.5f, 1.5f);
                                }
                                if (player.HpPecent() <= 0)
                                {
                                        Global.faildType = "killed by monster shoot";
                                }
                        }
                }
        }
        void AnimaComplete(Spine.TrackEntry entry)
        {

        }
}
