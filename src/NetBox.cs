/*
 * Networked loot box. The owning client checks each frame whether any role is within
 * m_openedDistance. If one is, it rolls drops for that role and calls the Collected RPC on all
 * clients, which plays the open animation and shows a countdown. While the box is open, the owner
 * counts m_flushTime up and, once it reaches m_FlushDelta, calls reClose on all clients to return
 * to the standby animation. The timer and the opened state are streamed through
 * OnPhotonSerializeView, and other clients advance the timer locally between updates so the
 * countdown text keeps moving.
 */
using Evdanor.RoleControllers;
using NetGame;
using lormeRel;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Photon;

public class NetBox : Photon.MonoBehaviour, IPunObservable
{
    [Tooltip("刷出的时间间隔")]
    public float m_FlushDelta = 20;
    [Tooltip("触发距离")]
    public float m_openedDistance = 1;
    [Tooltip("spine动画")]
    public Spine.Unity.SkeletonAnimation m_spineAnimation;
    private float m_flushTime;
    [Tooltip("掉落")]
    public NetMonsterAi.DropData mDropData;

    private bool m_isopened = false;
    private TextMesh m_txtMesh;
    void Awake()
    {
        // Expects a child named TextTime that carries a TextMesh; the text stays hidden until the
        // box opens.
        m_txtMesh = transform.Find("TextTime").GetComponent<TextMesh>();
        m_txtMesh.gameObject.SetActive(false);
    }

    [PunRPC]
    void reClose()
    {
        m_isopened = false;
        m_spineAnimation.state.SetAnimation(0, "standby", true);
        m_txtMesh.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.photonView.isMine)
        {
            if (m_isopened)
            {
                m_flushTime += Time.deltaTime;
                // Shows whole seconds left, truncated: with m_FlushDelta 20 and m_flushTime 5.7,
                // (int)14.3 gives 14.
                int s = (int)(m_FlushDelta - m_flushTime); 
                m_txtMesh.text = "" + s; 
            }
            return;
        }
        if (m_isopened)
        {
            m_flushTime += Time.deltaTime;
            if (m_flushTime >= m_FlushDelta)
            {
                photonView.RPC("reClose", PhotonTargets.All);
            }
            int s = (int)(m_FlushDelta - m_flushTime);
            m_txtMesh.text = "" + s;
            return;
        }

        for (int i = 0; i < GameManager.Instance.mRoles.Count; i++)
        {
            RoleManager r = GameManager.Instance.mRoles[i];
            if (r != null)
            {
                Vector2 p = r.transform.position;
                Vector2 boxPos = transform.position;
                if (Vector2.Distance(p, boxPos) <= m_openedDistance)
                {
                    // Drops are rolled only once, for the first role found in range, and the loop
                    // stops there.
                    this.DropItem(r);
                    photonView.RPC("Collected", PhotonTargets.All);
                    return;
                }
            }
        }
    }

    void DropItem(RoleManager rm)
    {
        bool  tag = true;
        // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99, and a
        // rate of 30 passes on 30 of those 99 values.
        if (UnityEngine.Random.Range(1, 100) <= mDropData.mBomb1Rdm)
        {
            Vector2 dir = Vector2.zero;
            // Each drop gets its own scatter direction, with each axis drawn from -500 to 499 and
            // then normalized.
            dir.x = UnityEngine.Random.Range(0, 1000) - 500;
            dir.y = UnityEngine.Random.Range(0, 1000) - 500;
            // The drop is sent to every client through the collecting role's photonView. The byte
            // after the direction selects the item kind, and the last byte carries a gun or
            // equipment index where one is used.
            rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)3,(byte)0);
			tag = false;
        }
        if (UnityEngine.Random.Range(1, 100) <= mDropData.mBulletRdm)
        {
			Vector2 dir = Vector2.zero;
			dir.x = UnityEngine.Random.Range(0, 1000) - 500;
			dir.y = UnityEngine.Random.Range(0, 1000) - 500;
            rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)1,(byte)0);
			tag = false;
        }
        if (UnityEngine.Random.Range(1, 100) <= mDropData.mHpRdm)
        {
			Vector2 dir = Vector2.zero;
			dir.x = UnityEngine.Random.Range(0, 1000) - 500;
			dir.y = UnityEngine.Random.Range(0, 1000) - 500;
			rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)5,(byte)0);
            tag = false;
        }
        // The index list must be non-empty, and a random entry from it is sent as the item index.
        if (UnityEngine.Random.Range(1, 100) <= mDropData.mGunRdm && mDropData.mDropGunIdx.Length > 0)
        {
            int i = UnityEngine.Random.Range(0, mDropData.mDropGunIdx.Length);
			Vector2 dir = Vector2.zero;
			dir.x = UnityEngine.Random.Range(0, 1000) - 500;
			dir.y = UnityEngine.Random.Range(0, 1000) - 500;
			rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)6,(byte)mDropData.mDropGunIdx[i]);
            tag = false;
        }
        if (UnityEngine.Random.Range(1, 100) <= mDropData.mEquipRdm && mDropData.mDropEquipIdx.Length > 0)
        {
			int i = UnityEngine.Random.Range(0, mDropData.mDropEquipIdx.Length);
			Vector2 dir = Vector2.zero;
			dir.x = UnityEngine.Random.Range(0, 1000) - 500;
			dir.y = UnityEngine.Random.Range(0, 1000) - 500;
			rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)7,(byte)mDropData.mDropEquipIdx[i]);
            tag = false;
        }
        // When no roll succeeded, a type 1 drop is made, so opening the box always yields
        // something.
        if (tag == true)
        {
			Vector2 dir = Vector2.zero;
			dir.x = UnityEngine.Random.Range(0, 1000) - 500;
			dir.y = UnityEngine.Random.Range(0, 1000) - 500;
			rm.photonView.RPC("DropItem", PhotonTargets.All, transform.position, dir.normalized,(byte)1,(byte)0);
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The two values are written and read in the same order.
        if (stream.isWriting)
        {
            stream.SendNext(m_flushTime);
            stream.SendNext(m_isopened);
        }
        else
        {
            m_flushTime = (float)stream.ReceiveNext();
            m_isopened = (bool)stream.ReceiveNext(); 
        }
    }

    [PunRPC]
    void Collected()
    {
        m_spineAnimation.state.SetAnimation(0, "open", false);
        m_flushTime = 0f;
        m_isopened = true;
        m_txtMesh.gameObject.SetActive(true);
    }
}
