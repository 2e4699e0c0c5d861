/*
 * Measures the flame's reach: while the particle system plays, it finds the largest distance from
 * the battle role to any particle, with z flattened to the role's, and stores it in
 * Global.mFireParticLen for FireAttackLogic. When not playing, the last value is kept.
 */
using UnityEngine;

public class FireParticleCollider : MonoBehaviour
{
    ParticleSystem ps;
	GameObject mRole;
	// Use this for initialization
	void Start () {
	
        ps = GetComponent<ParticleSystem>();
		mRole = GameObject.Find (Global.mcurBattleRoleObjectName);
	}
	
	// Update is called once per frame
	void Update () {
	    if (ps.isPlaying)
        {            
            var particles = new ParticleSystem.Particle[ps.particleCount];
            int particleNum = ps.GetParticles(particles);
            float maxLen = 0.0f;
            for (int i = 0; i < particleNum;i++)
            {
                Vector3 partPos = particles[i].position;
                Vector3 rolePos = mRole.transform.position;
                partPos.z = rolePos.z;
                float partLen = Vector3.Distance(partPos, rolePos);
                if (partLen > maxLen)
                    maxLen = partLen;
            }
            Global.mFireParticLen = maxLen;
        }
	}
}
