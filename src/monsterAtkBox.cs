/*
 * A trigger on a monster's attack area that tracks what is inside it: the battle role, a door
 * whose type accepts monster attacks, or an "npc"-tagged object. excuteDamageBox applies the
 * damage stored by setBoxDamage to the role if present, and otherwise to the tracked door. The
 * civilian reference is only tracked here and never damaged.
 */
using System;
using UnityEngine;

public class monsterAtkBox : MonoBehaviour
{
        private bool mIscollision = false;

        [HideInInspector]
        public GameObject mAtkedDoor = null;

        [HideInInspector]
        public GameObject mAtkCivilian = null;

        private float mDamage = 0;
        public bool CollisionRole
        {
                get
                {
                        return mIscollision;
                }
                set
                {
                        mIscollision = value;
                }
        }
        private GameObject mRole = null;
        public void OnTriggerEnter2D(Collider2D other)
        {
                // The role is recognized by object name, not by tag.
                if (other.name == Global.mcurBattleRoleObjectName)
                {
                        mIscollision = true;
                        mRole = other.gameObject;
                }
                else if (other.CompareTag("door"))
                {
                        DoorLogic doorLogic = other.gameObject.GetComponent<DoorLogic>();
                        // Only doors that monsters may attack become targets. A newer qualifying
                        // door replaces the one already stored.
                        if (doorLogic.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYMONSTER
                        || doorLogic.mType == DOOR_TYPE.DOOR_TYPE_NEEDATTACKBYALL)
                        {
                                mAtkedDoor = other.gameObject;
                        }
                }
                else if (other.CompareTag("npc"))
                {
                        mAtkCivilian = other.gameObject;
                }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
                if (other.name == Global.mcurBattleRoleObjectName)
                {
                        mIscollision = false;
                        mRole = null;
                }
                else if (other.CompareTag("door"))
                {

                        // The reference is cleared only when the object leaving is the one stored,
                        // so another door passing out does not drop the current target.
                        if (mAtkedDoor == other.gameObject)
                        {
                                mAtkedDoor = null;
                        }
                }
                else if (other.CompareTag("npc"))
                {
                        if (mAtkCivilian == other.gameObject)
                        {
                                mAtkCivilian = null;
                        }
                }
        }

        public void setBoxDamage(float atk)
        {
                mDamage = atk;
        }

        /// <summary>
        /// Substring matching lets one name address several boxes; for example "atk" matches boxes
        /// named "atk1" and "atk2". The role takes priority over the door.
        /// </summary>
        public void excuteDamageBox(string atkboxname)
        {
                if (gameObject.name.Contains(atkboxname))
                {

                        // A set flag with a null mRole deals no damage, and the door is not tried
                        // in that case either.
                        if (CollisionRole)
                        {
                                if (mRole != null)
                                {
                                        playerContral player = mRole.GetComponent<playerContral>();
                                        player.excuteDamage(mDamage);
                                        if (player.HpPecent() <= 0)
                                        {
                                                Global.faildType = "killed by monster";
                                        }
                                }

                        }
                        else if (mAtkedDoor != null)
                        {
                                mAtkedDoor.GetComponent<DoorLogic>().excuteDamage(mDamage, false);
                        }
                }
        }


}
