/*
 * Enemy projectile that multiplies the Rigidbody2D velocity it has at Start by m_speed. It
 * destroys itself with a hit effect when m_disTime runs out or when its trigger touches any
 * collider, damaging a player it hits.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour {
    public float m_speed;
    public float m_disTime;
	public float mDamage;
	private GameObject mRole;
    public  GameObject m_hitEft;
	// Use this for initialization
	void Start () {
		
		GetComponent<Rigidbody2D>().velocity *= m_speed;
		mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
	}
	
	// Update is called once per frame
	void Update () {
		m_disTime -= Time.deltaTime;
		if (m_disTime <= 0.0f)
		{
			Destroy(gameObject);
			Instantiate(m_hitEft,transform.position,transform.rotation);
		}
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.CompareTag ("map")) {
			playerContral player = other.GetComponent<playerContral> ();
			if (player != null) {
				player.excuteDamage (mDamage);
                if (player.HpPecent() <= 0.0f)
                {
                    // A hit that leaves the player at zero health records this failure reason.
                    Global.faildType = "killed by boss6";
                }
				// Moving onto the player makes the hit effect below appear at the player.
				transform.position = other.transform.position;
			}
		}
		Destroy (gameObject);
		Instantiate(m_hitEft,transform.position,transform.rotation);
	}
}
