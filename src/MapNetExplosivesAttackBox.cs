/*
 * Trigger zone for an explosive map object. It keeps the list of players currently inside, which
 * MapNetObject.AttackPlayer reads and prunes, and it turns each player's mHurtFire effect on or
 * off as they enter or leave.
 */
using System.Collections.Generic;
using Evdanor.RoleControllers;
using UnityEngine;

public class MapNetExplosivesAttackBox : MonoBehaviour
{
    [HideInInspector]
    public MapNetObject mObject;
    [HideInInspector]
    public List<RoleManager> collidPlayer = new List<RoleManager>();

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            RoleManager rm = other.GetComponent<RoleManager>();
            collidPlayer.Remove(rm);
            rm.mHurtFire.SetActive(false);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            RoleManager rm = other.GetComponent<RoleManager>();
            collidPlayer.Add(rm);
            // Relies on mObject having been set by MapNetObject.Start.
            if (mObject.mFire != null && mObject.mFire.activeSelf)
            {
                rm.mHurtFire.SetActive(true);
            }
        }
    }
}
