/*
 * Collects the targets caught in a rocket's blast area and applies the player's damage to them
 * when the explosion animation signals. On impact the rocket's RocketLogic broadcasts enableBox
 * and then setBombActiveObject, which turn on the polygon trigger and record the object struck.
 * Trigger enter and exit then keep attackedObject current while the explosion plays. The Spine
 * "attacking" event makes RocketLogic broadcast excutedamage, which walks the list once and calls
 * the damage method that matches each tag. OnEnable empties the list and turns the trigger off, so
 * a pooled rocket starts each flight with no targets.
 */
using UnityEngine;
using System.Collections.Generic;
using lormeRel;
public class RocketAtkBox : MonoBehaviour
{
    public GameObject mRocket;
    private RocketLogic mRocketLogic;//火箭战斗对象
    private GameObject mRole;
    /// <summary>
    /// Filled by setBombActiveObject and OnTriggerEnter2D, pruned by OnTriggerExit2D and emptied on
    /// enable, so it holds only what is inside the blast when damage runs.
    /// </summary>
    List<GameObject> attackedObject = new List<GameObject>();//爆炸范围影响到的目标
    // Use this for initialization
    void Start()
    {
        mRocketLogic = mRocket.GetComponent<RocketLogic>();
        // The player object is found by name, and its playerContral supplies the damage for every
        // hit below.
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
    }

    private void OnEnable()
    {
        attackedObject.Clear();
        // The trigger stays off during flight, so only objects overlapping after impact are
        // collected.
        GetComponent<PolygonCollider2D>().enabled = false;
    }
    //当角色移动时，不会检测到内部的门
    //检测方式修改为给火箭发送消息

    public void enableBox()
    {
        GetComponent<PolygonCollider2D>().enabled = true;
    }
    public void setBombActiveObject(GameObject obj)//在火箭对象上/通过SEND
    {
        // Records the object the rocket itself struck; map and other tags are ignored, so a rocket
        // that hits a wall explodes without adding that wall as a target.
        if (obj.CompareTag("door") || obj.CompareTag("turret") || obj.CompareTag("explosive")
            || obj.CompareTag("egg") || obj.CompareTag("monster"))
        {
            attackedObject.Add(obj);
        }
    }

    public void excutedamage()            //动画片段在爆炸完后会通知这里执行伤害
    {

        for (int i = 0; i < attackedObject.Count; i++)
        {
            // A destroyed GameObject compares equal to null in Unity, so targets destroyed after
            // entering the blast are skipped.
            if (attackedObject[i] == null)
            {
                continue;
            }
            if (attackedObject[i].CompareTag("monster"))
            {
                MonsterAi m = attackedObject[i].GetComponent<MonsterAi>();
                playerContral roleContral = mRole.GetComponent<playerContral>();
                m.excuteDamage(roleContral.getDamage(), false, false);
                // A monster killed by this blast adds one to the achievement value stored at index
                // 4.
                if (m.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
                {
                    PlayerData.setAvhiveValue(4,
                        PlayerData.getAchiveValues(4) + 1);
                }
            }
            else if (attackedObject[i].CompareTag("door"))
            {
                DoorLogic door = attackedObject[i].GetComponent<DoorLogic>();
                // Only doors of the two attackable types take damage; other doors in the list are
                // left untouched.
                if (door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE ||
                    door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                {
                    playerContral roleContral = mRole.GetComponent<playerContral>();
                    door.excuteDamage(roleContral.getDamage(), false);
                }

            }
            else if (attackedObject[i].CompareTag("explosive"))
            {
                playerContral roleContral = mRole.GetComponent<playerContral>();
                // The explosive's logic component is not on the tagged object itself but under the
                // Spine skeleton utility's bone root, inside its "root" child.
                explosivesLogic m = attackedObject[i].GetComponent<Spine.Unity.SkeletonUtility>().boneRoot.Find("root").GetComponentInChildren<explosivesLogic>();
                m.excuteDamage(roleContral.getDamage(), false);

            }
            else if (attackedObject[i].CompareTag("turret"))
            {
                Turret t = attackedObject[i].GetComponent<Turret>();
                playerContral roleContral = mRole.GetComponent<playerContral>();
                t.excuteDamage(roleContral.getDamage());
            }
            else if (attackedObject[i].CompareTag("egg"))
            {
                MonsterEggs t = attackedObject[i].GetComponent<MonsterEggs>();
                playerContral roleContral = mRole.GetComponent<playerContral>();
                t.excuteDamage(roleContral.getDamage());
            }
        }
    }
    public void OnTriggerExit2D(Collider2D other)//没触发爆炸,物体离开时从爆炸影响列表中移除
    {
        // An object that leaves the area before damage runs is dropped, so it takes no damage.
        if (attackedObject.Contains(other.gameObject))
        {
            attackedObject.Remove(other.gameObject);
        }

    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("monster"))
        {
            // Only a monster's trigger collider counts; its solid collider entering is ignored, so
            // each monster is added through its trigger.
            if(other.isTrigger == false)
            {
                return;
            }
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("door"))
        {
            DoorLogic door = other.gameObject.GetComponent<DoorLogic>();
            // Doors of other types are never added, which matches the type check in excutedamage.
            if ((door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE ||
                door.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL) && !attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("explosive"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("turret"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("egg"))
        {
            if (!attackedObject.Contains(other.gameObject))
            {
                attackedObject.Add(other.gameObject);
            }
        }

    }
}
