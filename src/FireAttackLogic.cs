/*
 * Tracks what a flame weapon's trigger overlaps, sorted by tag into monsters, attackable doors,
 * explosives, turrets and eggs, and damages them when excuteDamage is called. Enter and exit
 * events change the lists only while FireActive is true, and switching it off empties them.
 * Monsters, doors and explosives are hit only within Global.mFireParticLen, the flame reach
 * FireParticleCollider measures. Destroyed doors, explosives, turrets and eggs are dropped from
 * their lists afterwards.
 */
using System;
using System.Collections.Generic;
using lormeRel;
using UnityEngine;

public class FireAttackLogic:MonoBehaviour
{
    List<GameObject> mCollidMonster = new List<GameObject>();
    List<GameObject> mCollidDoor = new List<GameObject>();
    List<GameObject> mCollidExplosive = new List<GameObject>();
    List<GameObject> mCollidTurret = new List<GameObject>();
    List<GameObject> mCollidEggs = new List<GameObject>();
    private bool mFireIsActive;
    /// <summary>
    /// Scratch list reused by each excuteDamage call; destroyed targets are removed only after all
    /// loops, so no list changes while being iterated.
    /// </summary>
    List<GameObject> remoevd = new List<GameObject>();
    public bool FireActive
    {
        get { return mFireIsActive; }
        // Clearing on deactivation matters because exits are ignored while inactive; otherwise
        // stale entries would be damaged when fire resumes.
        set
        {
            mFireIsActive = value;
            if (!mFireIsActive)
            {
                mCollidMonster.Clear();
                mCollidDoor.Clear();
                mCollidExplosive.Clear();
                mCollidTurret.Clear();
                mCollidEggs.Clear();
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only a monster's trigger collider counts, and Contains stops it being listed twice; the
        // other lists take repeat entries.
        if (mFireIsActive && other.CompareTag("monster") && other.isTrigger)
        {
            if (!mCollidMonster.Contains(other.gameObject))
            {
                MonsterAi monsterAi = other.gameObject.GetComponent<MonsterAi>();
                mCollidMonster.Add(other.gameObject);
            }
        }
        else if (mFireIsActive && other.CompareTag("door"))
        {
            DoorLogic doorLogic = other.gameObject.GetComponent<DoorLogic>();
            // Only doors of the two attackable types are tracked.
            if(doorLogic.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL ||
                doorLogic.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYROLE)
                mCollidDoor.Add(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("explosive"))
        {
            mCollidExplosive.Add(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("turret"))
        {
            mCollidTurret.Add(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("egg"))
        {
            mCollidEggs.Add(other.gameObject);
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        // List.Remove takes out one occurrence and does nothing if the object is absent.
        if (mFireIsActive && other.CompareTag("monster") && other.isTrigger)
        {
            mCollidMonster.Remove(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("door"))
        {
            mCollidDoor.Remove(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("explosive"))
        {
            mCollidExplosive.Remove(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("turret"))
        {
            mCollidTurret.Remove(other.gameObject);
        }
        else if (mFireIsActive && other.CompareTag("egg"))
        {
            mCollidEggs.Remove(other.gameObject);
        }
    }

    /// <summary>
    /// Each target in reach takes damage once; monsters also get a 5-second burn with
    /// mContinueDamage set to continueDamage / 5, so 20 becomes 4.
    /// </summary>
    public void excuteDamage(float damage, float continueDamage)
    {
        remoevd.Clear();
        for (int i = 0; i < mCollidMonster.Count; i++)
        {
            // Destroyed objects compare equal to null in Unity, so they are skipped rather than
            // removed here.
            if (mCollidMonster[i] == null)
            {
                continue;
            }
            MonsterAi tmpMonsterAi = mCollidMonster[i].GetComponent<MonsterAi>();
            if (Vector2.Distance(mCollidMonster[i].transform.position, transform.position) > Global.mFireParticLen)
                continue;
            tmpMonsterAi.excuteDamage(damage,true);
            tmpMonsterAi.mContinueTime = 5.0f;
            tmpMonsterAi.mContinueDamage = continueDamage/5.0f;
            if (tmpMonsterAi.monsterState == MONSTER_STATE.MONSTER_STATE_DETH)
            {
                // A monster found dead after this hit adds one to the stored value at index 5,
                // written back as ACHIVETYPE_MAX_BURNED.
                PlayerData.setAvhiveValue(ACHIVETYPE.ACHIVETYPE_MAX_BURNED, PlayerData.getAchiveValues(5) + 1);
            }

        }
        for (int i = 0; i < mCollidDoor.Count; i++)
        {
            if (mCollidDoor[i] == null)
            {
                continue;
            }
            if (Vector2.Distance(mCollidDoor[i].transform.position, transform.position) > Global.mFireParticLen)
                continue;
            DoorLogic tmpDoorLogic = mCollidDoor[i].GetComponent<DoorLogic>();
            tmpDoorLogic.excuteDamage(damage,true);
            if (tmpDoorLogic.doorState == DOOR_STATE.DOOR_STATE_DESTORY)
            {
                remoevd.Add(mCollidDoor[i]);
            }
        }
        for (int i = 0; i < mCollidExplosive.Count; i++)
        {
            if (mCollidExplosive[i] == null)
            {
                continue;
            }
            if (Vector2.Distance(mCollidExplosive[i].transform.position, transform.position) > Global.mFireParticLen)
                continue;
            // The explosive's logic lives on the Spine skeleton's root bone, reached through the
            // colliding object's SkeletonUtility.
            explosivesLogic tmpexplosiveLogic = mCollidExplosive[i].GetComponent<Spine.Unity.SkeletonUtility>().boneRoot.Find("root").GetComponentInChildren<explosivesLogic>();
            tmpexplosiveLogic.excuteDamage(damage,true);
            if (tmpexplosiveLogic.info.mAllHp <= 0)
            {
                remoevd.Add(mCollidExplosive[i]);
            }
        }

        // Turrets and eggs have no range check, so anything listed takes damage.
        for (int i = 0; i < mCollidTurret.Count;i++)
        {
            if (mCollidTurret[i] == null)
            {
                continue;
            }
            Turret turretLogic = mCollidTurret[i].GetComponent<Turret>();
            turretLogic.excuteDamage(damage);
            if (turretLogic.mHp <= 0)
            {
                remoevd.Add(mCollidTurret[i]);
            }
        }
        for (int i = 0; i < mCollidEggs.Count; i++)
        {
            if (mCollidEggs[i] == null)
            {
                continue;
            }
            MonsterEggs eggLogic = mCollidEggs[i].GetComponent<MonsterEggs>();
            eggLogic.excuteDamage(damage);
            if (eggLogic.misDie)
            {
                remoevd.Add(mCollidEggs[i]);
            }
        }
        for (int i = 0; i < remoevd.Count; i++)
        {
            // The && chain stops at the first Remove that succeeds, so each object leaves only the
            // first list holding it; eggs are tried last.
            if (!mCollidMonster.Remove(remoevd[i]) && !mCollidDoor.Remove(remoevd[i]) && !mCollidExplosive.Remove(remoevd[i]) && !mCollidTurret.Remove(remoevd[i]))
            {
                mCollidEggs.Remove(remoevd[i]);
            }
        }
    }

}
