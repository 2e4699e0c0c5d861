/*
 * Runs a networked pickup item. Start picks the item's look from mPropType and mIdx: either a
 * looping Spine animation or an item icon with a pulsing scale tween. Each frame, Update first
 * lets the owning client expire the item after m_dissTime. After mWaiteTime it checks this
 * client's own role for contact. On contact it broadcasts PunPickup to destroy the item everywhere
 * and ColletItem to grant it to that role. mAnimaIdx, the timers, the type and the count are
 * streamed from the owner through OnPhotonSerializeView, so remote copies stop checking once the
 * owner marks the item taken.
 */
using Evdanor.RoleControllers;
using lormeRel;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 物资箱控制类
/// </summary>
public class NetDropItem : Photon.MonoBehaviour, IPunObservable
{
    private float m_dissTime = 10f;//物品存在时间
    public PROP_ITEM mPropType;//掉落物类型
    public int mNum;//掉落物数量
    /// <summary>
    /// Index into Global.mWeapons, Global.mEquips or Global.mSuiPians, depending on mPropType.
    /// </summary>
    public int mIdx;
    private SkeletonAnimation skeletonAnimation; // Spine动画组件
    private Spine.AnimationState spineAnimationState;//spine动画组件
    /// <summary>
    /// Stays 0 while the item can be collected. It is set to 1 once a pickup or timeout has been
    /// broadcast, which blocks further pickup checks and arms HpAnimaCompelte.
    /// </summary>
    private int mAnimaIdx;
    [HideInInspector]public float mWaiteTime;//掉落物生成后等待0.5s才可以拾取
    private void Awake()
    {
        // On non-owners this value is later overwritten by the owner's stream in
        // OnPhotonSerializeView.
        mWaiteTime = 0.5f;
    }

    void Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation>();
	    if (skeletonAnimation != null)
	    {
	        spineAnimationState = skeletonAnimation.state;
	    }
        mAnimaIdx = 0;
	    // The Spine branches below dereference skeletonAnimation directly, so those item types
	    // need a SkeletonAnimation on the object; GUN and EQUIP use a SpriteRenderer instead.
	    if (mPropType == PROP_ITEM.PROP_ITEM_NONE)
	    {
	        skeletonAnimation.state.SetAnimation(0, "standby", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_BULLET)//子弹箱
	    {
	        skeletonAnimation.state.SetAnimation(0, "box2", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_MONEY)//金币
	    {
	        skeletonAnimation.state.SetAnimation(0, "standby", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_BOMB1)//物资箱
	    {
	        skeletonAnimation.state.SetAnimation(0, "box3", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_BOMB2)//爆炸包
	    {
	        skeletonAnimation.state.SetAnimation(0, "box4", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_HP)//恢复包（嗑药用的）
	    {
	        skeletonAnimation.state.SetAnimation(0, "standby", true);
	    }
	    else if (mPropType == PROP_ITEM.PROP_ITEM_GUN)//武器箱
	    {
	        // The icon path is read from Global.mWeapons at mIdx, so mIdx must already hold a
	        // weapon index when Start runs; setEquipAndWeaponIdx reloads the icon if the index
	        // arrives later.
	        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Global.mWeapons[mIdx].mIcon);
	        // Pulse: grow to 0.25 scale over 0.7 s, then shrink to 0.20 over 0.7 s, so one cycle
	        // takes 1.4 s; SetLoops(-1) repeats the sequence forever.
	        Tweener t1 = transform.DOScale(Vector3.one * 0.25f, 0.7f);
	        t1.SetEase(Ease.Linear);
	        Tweener t2 = transform.DOScale(Vector3.one * 0.20f, 0.7f);
	        t2.SetEase(Ease.Linear);
	        Sequence seq = DOTween.Sequence();
	        seq.Append(t1);
	        seq.Append(t2);
	        seq.SetLoops(-1);
	    }
        else if (mPropType == PROP_ITEM.PROP_ITEM_EQUIP)//装备箱
        {
            // Same icon load and 1.4 s pulse as the weapon branch, but indexed into
            // Global.mEquips.
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Global.mEquips[mIdx].mIcon);
            Tweener t1 = transform.DOScale(Vector3.one * 0.25f, 0.7f);
            t1.SetEase(Ease.Linear);
            Tweener t2 = transform.DOScale(Vector3.one * 0.20f, 0.7f);
            t2.SetEase(Ease.Linear);
            Sequence seq = DOTween.Sequence();
            seq.Append(t1);
            seq.Append(t2);
            seq.SetLoops(-1);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_SUIPIAN)//碎片
        {
            // Fragments keep Spine and take their drop animation name from the fragment table
            // entry at mIdx.
            suiPianData suiType = Global.mSuiPians[mIdx];
            skeletonAnimation.state.SetAnimation(0, suiType.mDropAction, true);
        }

        // Only depth changes; x and y stay where the item was spawned.
        Vector3 v = transform.position;
        v.z = -0.3f;
        transform.position = v;
    }

    void Update(){
	    //物资箱10s不拾取就自动消失
        if(m_dissTime > 0f && photonView.isMine){
            m_dissTime -= Time.deltaTime;
            if (m_dissTime < 0f)
            {
                // PunPickup destroys the object on every client; setting mAnimaIdx to 1 and
                // returning keeps this frame from also running a pickup.
                photonView.RPC("PunPickup", PhotonTargets.All);
                mAnimaIdx = 1;
                return;
            }
        }

        // This check sits after the countdown, so the owner's timeout still runs for an item
        // already marked as taken.
        if(mAnimaIdx > 0)//正在播放消失动画，暂时无法拾取
        {
            return;
        }
	    if (mWaiteTime > 0f)//等待0.5s才可以拾取
	    {
	        mWaiteTime -= Time.deltaTime;
	        return;
	    }

        // Only the role owned by this client is tested, so each client detects pickups for its own
        // player alone.
        for (int i = 0; i < GameManager.Instance.mRoles.Count; i++)
        {
            if (GameManager.Instance.mRoles[i] == null)
            {
                continue;
            }
            if (GameManager.Instance.mRoles[i].photonView.isMine)
            {
                // Converting to Vector2 drops z, so the -0.3 depth from Start does not affect
                // range; e.g. an item at (0,0) and a role at (0.4,0.5) are about 0.64 apart and
                // trigger a pickup.
                Vector2 v1 = gameObject.transform.position;
                Vector2 v2 = GameManager.Instance.mRoles[i].transform.position;
                if (Vector2.Distance(v1, v2) <= 0.65f)
                {
                    RoleManager r = GameManager.Instance.mRoles[i];
                    // ColletItem receives the type plus an index byte: mIdx for GUN, EQUIP and
                    // SUIPIAN, 0 for the rest; the byte cast keeps only the low 8 bits, so indexes
                    // above 255 wrap.
                    switch (mPropType)
                    {
                        case PROP_ITEM.PROP_ITEM_NONE:
                            break;
                        case PROP_ITEM.PROP_ITEM_MONEY:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) 0);
                            break;
                        case PROP_ITEM.PROP_ITEM_BOMB1:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) 0);
                            break;
                        case PROP_ITEM.PROP_ITEM_HP:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) 0);
                            break;
                        case PROP_ITEM.PROP_ITEM_GUN:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) mIdx);
                            break;
                        case PROP_ITEM.PROP_ITEM_EQUIP:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) mIdx);
                            break;
                        case PROP_ITEM.PROP_ITEM_BULLET:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) 0);
                            break;
                        case PROP_ITEM.PROP_ITEM_SUIPIAN:
                            photonView.RPC("PunPickup", PhotonTargets.All);
                            r.photonView.RPC("ColletItem", PhotonTargets.All, (byte)mPropType, (byte) mIdx);
                            break;
                    }
                    // Also reached for PROP_ITEM_NONE, which sends nothing, so such an item stops
                    // being collectable here and is removed only by the owner's timeout.
                    mAnimaIdx = 1;

                }
            }
        }
    }
    //设置物资箱装备或武器Id
    [PunRPC]
    public void setEquipAndWeaponIdx(byte idx)
    {
        // Other item types only store the index; Start reads mIdx, so a call before Start still
        // takes effect, and a call after Start swaps the icon here.
        mIdx = idx;
        if (mPropType == PROP_ITEM.PROP_ITEM_EQUIP)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Global.mEquips[mIdx].mIcon);
        }else if (mPropType == PROP_ITEM.PROP_ITEM_GUN)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Global.mWeapons[mIdx].mIcon);
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read orders must match exactly: mAnimaIdx, type as a byte, mNum, mWaiteTime,
        // m_dissTime; changing one side alone misreads every later field.
        if (stream.isWriting)
        {
            stream.SendNext(mAnimaIdx);
            stream.SendNext((byte)mPropType);
            stream.SendNext(mNum);
            stream.SendNext(mWaiteTime);
            stream.SendNext(m_dissTime);
        }
        else
        {
            mAnimaIdx = (int)stream.ReceiveNext();
            byte pt = (byte) stream.ReceiveNext();
            mPropType = (PROP_ITEM) pt;
            mNum = (int) stream.ReceiveNext();
            mWaiteTime = (float) stream.ReceiveNext();
            m_dissTime = (float) stream.ReceiveNext();
        }
    }
    //销毁
    [PunRPC]
    public void PunPickup()
    {
        // Runs on each client that receives the RPC; Unity defers the actual destruction to the
        // end of the frame.
        Destroy(gameObject);
    }
    //监听动画播放完成
    void HpAnimaCompelte(Spine.TrackEntry entry)
    {
        // Looping animations also complete each cycle, so this check makes the callback do nothing
        // until a pickup or timeout has set mAnimaIdx to 1.
        if (mAnimaIdx == 1)//拾取，播放消失动画
        {
            Destroy(gameObject);
        }
    }
}
