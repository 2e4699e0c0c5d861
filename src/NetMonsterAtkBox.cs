/*
 * Collects the player roles owned by this client that are inside the monster's attack trigger.
 * When excuteDamage is called from a Spine hit event, it sends a damage RPC for each listed role
 * still within 1.5 units.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdanor.RoleControllers;
public class NetMonsterAtkBox : MonoBehaviour
{
    List<RoleManager> m_CollisionRoles = new List<RoleManager>();
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            RoleManager ro=other.GetComponent<RoleManager>();
			
            // Only locally owned roles are tracked, so each client applies hits to its own roles.
            if (ro.photonView.isMine) 
			{
            	if (!m_CollisionRoles.Contains(ro))
            	{
                    m_CollisionRoles.Add(ro);
            	}
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            RoleManager ro = other.GetComponent<RoleManager>();
			if (ro.photonView.isMine)
			{
                m_CollisionRoles.Remove(ro);
			}
        }
    }

    public void excuteDamage(float damage)
    {
    	//计算碰撞列表里面的角色是否全部是该怪物的目标，如果不是着移除当前列表中对应的角色
		Vector2 curPos = transform.position;
    	// Iterates backward so RemoveAt skips no entries; roles at 1.5 units or more are dropped
    	// from the list.
    	for (int i =m_CollisionRoles.Count-1;i>=0;i--)
    	{
			Vector2 tagTPos = m_CollisionRoles[i].transform.position;
            float curDistance = Vector2.Distance(curPos, tagTPos);
            if (curDistance<1.5f)
            {
            	//每个角色都受到伤害 -1 表示为怪物对于的玩家Id =-1为非法玩家
				m_CollisionRoles[i].photonView.RPC("setDamageRpc",PhotonTargets.All,damage,-1);
            }
			else
            {
                m_CollisionRoles.RemoveAt(i);
            }
        }
    }

}
