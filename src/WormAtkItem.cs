/*
 * A Spine-animated attack object. It chains its start, normal and end animations, each played
 * once, and then destroys itself. Trigger enter and exit keep track of whether the battle role is
 * inside its collider. Spine events then drive its effects: "attacking1" damages the role only
 * while it is inside, "call" places a pooled object at a bone, and "playsound" forwards a sound
 * name to the main camera.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using lormeRel;

public class WormAtkItem : MonoBehaviour {
    private bool collisionRole;
    private playerContral mRole;
    [Tooltip("伤害")]
    public float mDamage;

    [Tooltip("出场动画")]
    public string mStartAnima;
    [Tooltip("持续动画")]
    public string mNormalAnima;
    [Tooltip("退出动画")]
    public string mEndAnima;

    [Tooltip("召唤的怪物名称")]
    public string CallMonsterName;

    private SkeletonAnimation skele;

    // Use this for initialization
    private void Start() {
        // The role is looked up by the name held in Global, and its playerContral receives the
        // damage.
        GameObject mRoleSprit = GameObject.Find(Global.mcurBattleRoleObjectName);
        mRole = mRoleSprit.GetComponent<playerContral>();
        skele = GetComponent<SkeletonAnimation>();
        skele.AnimationState.Complete += AnimaComplete;
        skele.AnimationState.Event += AnimaEvent;
    }

    /// <summary>
    /// If both the normal and end names are null, the object is destroyed on the first completion.
    /// Otherwise, finishing the start animation plays the normal one, finishing the normal one
    /// plays the end one, and finishing anything else destroys the object.
    /// </summary>
    private void AnimaComplete(TrackEntry entry) {
        if (mEndAnima == null && mNormalAnima == null) {
            Destroy(gameObject);
            return;
        }
        if (entry.animation.name == mStartAnima) {
            skele.AnimationState.SetAnimation(0, mNormalAnima, false);
        } else if (entry.animation.name == mNormalAnima) {
            skele.AnimationState.SetAnimation(0, mEndAnima, false);
        } else {
            Destroy(gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D other) {
        // The role is matched by object name, not by tag or component.
        if (other.name == Global.mcurBattleRoleObjectName) {
            collisionRole = true;
        }
    }

    public void OnTriggerExit2D(Collider2D other) {
        if (other.name == Global.mcurBattleRoleObjectName) {
            collisionRole = false;
        }
    }

    private void AnimaEvent(TrackEntry trackEntry, Spine.Event e) {
        if (e.Data.name == "attacking1") {
            //触发伤害 给人物造成伤害
            if (collisionRole) {
                mRole.excuteDamage(mDamage);
            }
        } else if (e.Data.name == "call") {
            // The event's string names the bone whose world position the spawned object takes.
            var pos = skele.skeleton.FindBone(e.stringValue).GetWorldPosition(transform);
            pos.z = -1.9f;

            var go1 = GameObjectPool.getInstance().getObject(transform, CallMonsterName);
            go1.transform.parent = transform.parent;
            var data = go1.GetComponent<MonsterData>();
            // An object with MonsterData is treated as a monster: its state is reset and its
            // active distance is raised to 10000. Any other object is placed at z -0.4 and rotated
            // about z by the event's integer value in degrees.
            if (data != null) {
                go1.GetComponent<MonsterAi>().monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
                data.mActiveDistance = 10000f;
            } else {
                pos.z = -.4f;
                var rotation = Vector3.zero;
                rotation.z = e.intValue;
                go1.transform.rotation = Quaternion.Euler(rotation);
            }
            go1.transform.position = pos;

        } else if (e.data.name == "playsound") {
            // The main camera receives a "playeSound" message carrying the event's string value.
            Camera.main.SendMessage("playeSound", e.stringValue);
        }
    }
}
