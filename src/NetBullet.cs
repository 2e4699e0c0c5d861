/*
 * Networked bullet whose travel and hit checks run only on the owning client. startShoot records
 * the start position, Update stops the bullet once it has gone maxDis, and OnTriggerEnter2D
 * resolves hits against map, player, explosive and monster colliders. Every end of flight is
 * broadcast through the DestoryBullet RPC, which moves each copy to the owner's reported position,
 * spawns a short-lived hit effect there and destroys the bullet. m_isdestorying keeps the owner
 * from sending that RPC more than once.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using NetGame;
using lormeRel;
using Evdanor.RoleControllers;

public class NetBullet : Photon.MonoBehaviour
{
    [Tooltip("子弹速度")]
    public float bulletSpeed = 6.5f;
    private float mTimeCount;
    public string mPrefab;
    [Tooltip("打击特效")]
    public string hitEftPrefab = "Prefabs/bulet_hiteft2";
    [Tooltip("打击特效停留的时间")]
    public float hitEftDisTime = 0.1f;
    public GameObject mHitEft;
    private ParticleSystem mHitParticle;

    [HideInInspector]
    public float maxDis = 5f;
    Rigidbody2D mrigibody;

    [HideInInspector]
    private Vector2 dir = Vector2.zero;

    /// <summary>
    /// The shooter's ID, compared with a human role's owner ID or an AI role's index so a bullet
    /// does not hit its own shooter.
    /// </summary>
    [HideInInspector]
    public int playerid = -1;

    [HideInInspector]
    public float mDamage;

    Vector2 mStartPos;
    public TrailRenderer mTrender;

    private bool m_isdestorying = false;
    void Awake()
    {
        mrigibody = GetComponent<Rigidbody2D>();
        mTrender = GetComponent<TrailRenderer>();
        if (mTrender != null)
        {
            mTrender.Clear();
        }
    }

    public void startShoot()
    {
        // Must be called when the bullet is fired; otherwise distance is measured from the zero
        // vector.
        mStartPos = transform.position;
    }

    void Update()
    {
        if (!this.photonView.isMine)
        {
            return;
        }
        if (m_isdestorying)
        {
            return;
        }
        if (Vector2.Distance(transform.position, mStartPos) >= maxDis)
        {
            // The velocity check and the flag make this fire only once, even though the bullet
            // keeps existing until the RPC lands.
            if (mrigibody.velocity.magnitude > 0)
            {
                mrigibody.velocity = Vector2.zero;
                m_isdestorying = true;
                photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
            }
        }
    }

    //子弹打击到物体,碰撞检测
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (!this.photonView.isMine)
        {
            return;
        }
        if (m_isdestorying)
        {
            return;
        }
        if (other.gameObject.CompareTag("map"))
        {
            photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
            m_isdestorying = true;
            // Sends the queued RPCs now instead of waiting for the next send cycle.
            PhotonNetwork.SendOutgoingCommands();
        }
        //打到了玩家身上
        else if (other.gameObject.CompareTag("Player"))
        {
            RoleManager rm = other.gameObject.GetComponent<RoleManager>();
            // A hit on the shooter's own role falls through both branches, so the bullet keeps
            // flying.
            if (rm.m_isAI == false && rm.photonView.owner.ID != playerid)
            {
                Vector3 targetRt = rm.transform.rotation.eulerAngles;
                Vector3 selfRt = transform.rotation.eulerAngles;
                // When Global.absF of the z-angle difference is at most 5, damage is multiplied by
                // 1.5, so 100 becomes 150.
                if (Global.absF(targetRt.z - selfRt.z) <= 5f)
                {
                    mDamage *= 1.5f;
                }
                rm.photonView.RPC("setDamageRpc", PhotonTargets.All, mDamage, playerid);
                photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
                m_isdestorying = true;
                PhotonNetwork.SendOutgoingCommands();
            }
            else if (rm.m_isAI && rm.m_aiPlayerIdx != playerid)
            {
                Vector3 targetRt = rm.transform.rotation.eulerAngles;
                Vector3 selfRt = transform.rotation.eulerAngles;
                if (Global.absF(targetRt.z - selfRt.z) <= 5f)
                {
                    mDamage *= 1.5f;
                }
                rm.photonView.RPC("setDamageRpc", PhotonTargets.All, mDamage, playerid);
                photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
                m_isdestorying = true;
                PhotonNetwork.SendOutgoingCommands();
            }
        }
        else if (other.gameObject.CompareTag("explosive"))
        {
            // Explosives take damage through a direct local call, not an RPC, so only the owner's
            // copy is changed here.
            other.GetComponent<MapNetObject>().excuteDamage(mDamage);
            photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
            m_isdestorying = true;
            PhotonNetwork.SendOutgoingCommands();
        }
        else if (other.gameObject.CompareTag("monster"))
        {
            other.GetComponent<NetMonsterAi>().photonView.RPC("setDamageRpc", PhotonTargets.All, mDamage, playerid);
            photonView.RPC("DestoryBullet", PhotonTargets.All, transform.position);
            m_isdestorying = true;
            PhotonNetwork.SendOutgoingCommands();
        }
    }

    void addHitEft()
    {
        mHitEft = Instantiate(Resources.Load<GameObject>(hitEftPrefab));
        Vector3 eularAngles = transform.eulerAngles;
        mHitEft.transform.rotation = Quaternion.Euler(eularAngles);
        mHitParticle = mHitEft.GetComponent<ParticleSystem>();
        Vector3 pos = transform.position;
        // The effect always uses z = -3.5, whatever the bullet's own z is.
        pos.z = -3.5f;
        if (mHitParticle != null)
        {
            mHitParticle.Play();
            mHitParticle.transform.position = pos;
        }
        else
        {
            mHitEft.transform.position = pos;
        }
        // The effect is removed after hitEftDisTime, which is 0.1 seconds by default.
        Destroy(mHitEft, hitEftDisTime);
    }

    [PunRPC]
    void DestoryBullet(Vector3 pos)
    {
        // Snaps to the sender's position so every client shows the impact in the same place.
        transform.position = pos;
        addHitEft();
        Destroy(gameObject);
    }
}
