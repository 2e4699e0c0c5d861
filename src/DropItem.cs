/*
 * A collectable battle pickup. Start picks the Spine animation or gun icon for mPropType. Update,
 * while the game is running, waits out mWaiteTime, applies the item's effect once the role is
 * within 0.5 units, shows a message through BattleUi and destroys the item. dropBoxProp turns one
 * Global.mBox entry into several new DropItem objects and flings them outward with physics.
 * mAnimaIdx acts as the collected flag: Update sets it, and OnDestroy and HpAnimaCompelte read it.
 */
using DG.Tweening;
using lormeRel;
using ixbeNex;
using UnityEngine;

public class DropItem : BaseScript
{
    [HideInInspector]
    public GameObject mRole;
    /// <summary>
    /// Selects both the idle visuals chosen in Start and the effect applied on pickup.
    /// </summary>
    public PROP_ITEM mPropType;
    /// <summary>
    /// Amount granted on pickup: bullets, cash, fragments, activity items, or the ammo that comes
    /// with a gun. A gun with zero or less is destroyed instead of collected.
    /// </summary>
    public int mNum;
    /// <summary>
    /// Index into Global.mBox, Global.mWeapons or Global.mSuiPians, depending on mPropType.
    /// </summary>
    public int mIdx;
    private Spine.Unity.SkeletonAnimation skeletonAnimation;
    private Spine.AnimationState spineAnimationState;
    /// <summary>
    /// Zero until the item is collected, then 1; any nonzero value makes Update return before doing
    /// anything.
    /// </summary>
    private int mAnimaIdx;
    [HideInInspector]
    public float mWaiteTime;
    private BattleUi mBattleUi;
    // Use this for initialization
    private void Awake()
    {
    }

    void Start()
    {
        mRole = GameObject.Find(Global.mcurBattleRoleObjectName);
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            spineAnimationState = skeletonAnimation.state;
        }
        // Each prop type loops its own Spine animation on track 0. Gun items use a SpriteRenderer
        // icon instead, and fragments take their animation name from their Global.mSuiPians entry.
        if (mPropType == PROP_ITEM.PROP_ITEM_BOX)
        {
            skeletonAnimation.state.SetAnimation(0, "standby", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_BULLET)
        {
            skeletonAnimation.state.SetAnimation(0, "box2", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_MONEY)
        {
            skeletonAnimation.state.SetAnimation(0, "standby", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_BOMB1)
        {
            skeletonAnimation.state.SetAnimation(0, "box3", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_BOMB2)
        {
            skeletonAnimation.state.SetAnimation(0, "box4", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_HP)
        {
            skeletonAnimation.state.SetAnimation(0, "standby", true);
        }
        else if (mPropType == PROP_ITEM.PROP_ITEM_GUN)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Global.mWeapons[mIdx].mIcon);
            Tweener t1 = transform.DOScale(Vector3.one * 0.25f, 0.7f);
            t1.SetEase(Ease.Linear);
            Tweener t2 = transform.DOScale(Vector3.one * 0.2f, 0.7f);
            t2.SetEase(Ease.Linear);
            DG.Tweening.Sequence mySequence = DOTween.Sequence();
            mySequence.Append(t1);
            mySequence.Append(t2);
            // The two linear scale tweens run back to back and -1 repeats them forever, so the gun
            // icon pulses between 0.25 and 0.2 scale every 1.4 seconds.
            mySequence.SetLoops(-1);
        } else if (mPropType==PROP_ITEM.PROP_ITEM_SUIPIAN)
        {
            suiPianData suipiandata = Global.mSuiPians[mIdx];
            skeletonAnimation.state.SetAnimation(0, suipiandata.mDropAction, true);
        }
        mBattleUi = GameObject.Find("Canvas").GetComponent<BattleUi>();
        if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
        {
            // In endless mode an uncollected item disappears 13 seconds after Start.
            Destroy(this.gameObject, 13);
        }
        Vector3 pos = this.transform.position;
        pos.z = -0.3f;
        this.transform.position = pos;
    }

    /// <summary>
    /// For each drop type of box mIdx, rolls d from 1 to 99 (Unity's integer Random.Range excludes
    /// the upper bound) and drops that type when its chance is at least d. A chance of 30 succeeds
    /// for 30 of the 99 outcomes, and 99 or more always succeeds. Several types can drop from one
    /// box.
    /// </summary>
    void dropBoxProp()
    {
        structBox sb = Global.mBox[mIdx];
        Vector3 pos = this.transform.position;
        pos.z = -1;
        for (int i = 0; i < sb.mDropTypeRdm.Length; i++)
        {
            int d = UnityEngine.Random.Range(1, 100);
            if (sb.mDropTypeRdm[i] >= d)
            {
                PROP_ITEM type = (PROP_ITEM)sb.mDropType[i];
                GameObject go = null;
                DropItem dp = null;
                switch (type)
                {
                    case PROP_ITEM.PROP_ITEM_BULLET:
                        go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
                        dp = go.GetComponent<DropItem>();
                        dp.mPropType = PROP_ITEM.PROP_ITEM_BULLET;
                        dp.mNum = UnityEngine.Random.Range(sb.minBulletNum, sb.maxBulletNum);
                        break;
                    case PROP_ITEM.PROP_ITEM_MONEY:
                        go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_money"));
                        dp = go.GetComponent<DropItem>();
                        dp.mPropType = PROP_ITEM.PROP_ITEM_MONEY;
                        dp.mNum = UnityEngine.Random.Range(sb.minGoldNum, sb.maxGoldNum);
                        break;
                    case PROP_ITEM.PROP_ITEM_BOMB1:
                        go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
                        dp = go.GetComponent<DropItem>();
                        dp.mPropType = PROP_ITEM.PROP_ITEM_BOMB1;
                        break;
                    case PROP_ITEM.PROP_ITEM_BOMB2:
                        go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_box2"));
                        dp = go.GetComponent<DropItem>();
                        dp.mPropType = PROP_ITEM.PROP_ITEM_BOMB2;
                        break;
                    case PROP_ITEM.PROP_ITEM_HP:
                        go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_bloodbox"));
                        dp = go.GetComponent<DropItem>();
                        dp.mPropType = PROP_ITEM.PROP_ITEM_HP;
                        break;
                    case PROP_ITEM.PROP_ITEM_GUN:
                        {
                            // Weighted pick over mWpsRdm: weights are added up until the running
                            // total reaches d1. For example, weights {20, 50, 30} with d1 = 60
                            // give totals 20 then 70, which selects index 1.
                            int tmpd = 0;
                            int d1 = UnityEngine.Random.Range(1, 100);
                            int selIdx = -1;
                            for (int i1 = 0; i1 < sb.mWpsRdm.Length; i1++)
                            {
                                tmpd += sb.mWpsRdm[i1];
                                if (tmpd >= d1)
                                {
                                    selIdx = i1;
                                    break;
                                }
                            }
                            go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_gun"));
                            dp = go.GetComponent<DropItem>();
                            dp.mPropType = PROP_ITEM.PROP_ITEM_GUN;
                            dp.mIdx = sb.mDropWps[selIdx];
                            // Ammo with a dropped gun defaults to 200; bazooka-type weapons get 10
                            // and GUN_TYPE_SANDANG weapons get 50.
                            dp.mNum = 200;
                            if (Global.mWeapons[sb.mDropWps[selIdx]].mGunType == GUN_TYPE.GUN_TYPE_BAZOOKA)
                            {
                                dp.mNum = 10;
                            }
                            else if (Global.mWeapons[sb.mDropWps[selIdx]].mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                            {
                                dp.mNum = 50;
                            }
                        }
                        break;
                    case PROP_ITEM.PROP_ITEM_SUIPIAN:
                        {
                            // Same cumulative pick as for guns, here over mSuipianRdm. The
                            // fragment count is drawn from that entry's two-element range in
                            // mSuipianNum.
                            int tmpd = 0;
                            int d1 = UnityEngine.Random.Range(1, 100);
                            int selIdx = -1;
                            for (int i1 = 0; i1 < sb.mSuipianIdx.Length; i1++)
                            {
                                tmpd += sb.mSuipianRdm[i1];
                                if (tmpd >= d1)
                                {
                                    selIdx = i1;
                                    break;
                                }
                            }
                            go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/prop_suipian"));
                            dp = go.GetComponent<DropItem>();
                            dp.mPropType = PROP_ITEM.PROP_ITEM_SUIPIAN;
                            dp.mIdx = sb.mSuipianIdx[selIdx];
                            dp.mNum = UnityEngine.Random.Range(sb.mSuipianNum[selIdx][0], sb.mSuipianNum[selIdx][1]);
                        }
                        break;
                }
                if (go != null)
                {
                    // The new item cannot be collected during its first second of running game
                    // time, while it is still being pushed outward.
                    dp.mWaiteTime = 1;
                    go.transform.parent = this.transform.parent;
                    go.transform.position = pos;
                    Rigidbody2D rig = go.GetComponent<Rigidbody2D>();
                    Vector2 drXY = Vector2.zero;
                    // Each component is drawn from -350 to 349 and the vector is normalized, so
                    // only the direction is random and every item gets a push of magnitude 300. A
                    // draw of (0, 0) normalizes to zero and gives no push.
                    drXY.x = UnityEngine.Random.Range(0, 700) - 350;
                    drXY.y = UnityEngine.Random.Range(0, 700) - 350;
                    rig.AddForce(drXY.normalized * 300);
                    // Items other than guns pop from half size to full size over 0.3 seconds; guns
                    // keep the scale pulse set in their Start.
                    if (dp.mPropType != PROP_ITEM.PROP_ITEM_GUN)
                    {
                        go.transform.localScale = Vector3.one * 0.5f;
                        go.transform.DOScale(Vector3.one, 0.3f);
                    }
                }

            }
        }
        // The box itself moves to z -0.8, which is 0.2 further along z than the dropped items at
        // -1.
        pos.z += 0.2f;
        this.transform.position = pos;
    }
    /// <summary>
    /// A box that was collected (mAnimaIdx 1) clears Global.hasBox when destroyed. An uncollected
    /// box, such as one timed out in endless mode, leaves the flag unchanged.
    /// </summary>
    private void OnDestroy()
    {
        if (mPropType == PROP_ITEM.PROP_ITEM_BOX)
        {
            if (mAnimaIdx == 1)
            {
                Global.hasBox = false;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        base.Update();
        // Checks run in this order: game not running, item already collected, item still in its
        // spawn delay, then a gun with no ammo left, which is destroyed rather than offered.
        if (Global.mGameState != Game_State.Game_State_Runing)
        {
            return;
        }

        if (mAnimaIdx > 0)
        {
            return;
        }
        if (mWaiteTime > 0)
        {
            mWaiteTime -= Time.deltaTime;
            return;
        }
        if (mPropType == PROP_ITEM.PROP_ITEM_GUN)
        {
            if (mNum <= 0)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }
        }
        // Pickup distance is measured in x and y only, so a difference in depth does not matter;
        // 0.5 units is the collect radius.
        Vector2 pos = (Vector2)gameObject.transform.position;
        Vector2 mainPos = (Vector2)mRole.transform.position;
        if (Vector2.Distance(pos, mainPos) <= 0.5f)
        {
            // msg and snd stay empty for boxes, health, guns and fragments, and are passed to
            // ShowGetProp that way.
            string msg = "";
            string snd = "";
            playerContral pc = mRole.GetComponent<playerContral>();
            switch (mPropType)
            {
                case PROP_ITEM.PROP_ITEM_BOX:
                    {
                        structBox sbox = Global.mBox[mIdx];
                        if (!Global.mCollectedBoxNum.ContainsKey(sbox.mId))
                        {
                            Global.mCollectedBoxNum.Add(sbox.mId, 1);
                        }
                        else
                        {
                            Global.mCollectedBoxNum[sbox.mId]++;
                        }
                        GameObject.Find("Canvas").SendMessage("showGetBox", sbox);
                        Camera.main.SendMessage("playeSound", "player_pickupStrongbox");
                        GameObject.Destroy(this.gameObject);
                    }
                    break;
                case PROP_ITEM.PROP_ITEM_BULLET:
                    // Each message has a traditional Chinese, a simplified Chinese and an English
                    // form, chosen by Global.resType, with English as the fallback.
                    if (Global.resType == res_Location.res_Location_cht)
                        msg = "子彈 +" + mNum;
                    else if (Global.resType == res_Location.res_Location_ch)
                        msg = "子弹 +" + mNum;
                    else
                        msg = "Bullet +" + mNum;
                    // The bullets go to the weapon in slot pc.UsedGunIdx of the active player
                    // entry; the HUD count is refreshed afterwards.
                    playerWeapon youram = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[pc.UsedGunIdx]);
                    structWeapon youweapon = Global.mWeapons[youram.mWeaponId];
                    youram.BulletNum += mNum;
                    // GameObject.Destroy is deferred to the end of the frame, so the calls after
                    // it here and in the other cases still run on a live object.
                    GameObject.Destroy(this.gameObject);
                    pc.UpdateBulletNum();
                    Camera.main.SendMessage("playeSound", "player_pickupGrenade");
                    snd = "ammo";
                    break;
                case PROP_ITEM.PROP_ITEM_MONEY:
                    if (Global.resType == res_Location.res_Location_cht)
                        msg = "現金 +" + mNum;
                    else if (Global.resType == res_Location.res_Location_ch)
                        msg = "现金 +" + mNum;
                    else
                        msg = "Cash+" + mNum;
                    PlayerData.Gold += mNum;
                    // The achievement value at index 8 is raised by the same cash amount.
                    PlayerData.setAvhiveValue(8, PlayerData.getAchiveValues(8) + mNum);
                    GameObject.Destroy(this.gameObject);
                    GameObject.Find("Canvas").SendMessage("updateGold");
                    Camera.main.SendMessage("playeSound", "player_pickupCash");
                    snd = "money";
                    break;
                case PROP_ITEM.PROP_ITEM_BOMB1:
                    if (Global.resType == res_Location.res_Location_cht)
                        msg = "手榴彈 +1"; 
                    else if (Global.resType == res_Location.res_Location_ch)
                        msg = "手榴弹 +1";
                    else
                        msg = "Grenade+1";
                    PlayerData.Bomb1 += 1;
                    GameObject.Destroy(this.gameObject);
                    GameObject.Find("Canvas").SendMessage("updateBomb1Num");
                    Camera.main.SendMessage("playeSound", "player_pickupGrenade");
                    snd = "bomb1";
                    break;
                case PROP_ITEM.PROP_ITEM_BOMB2:
                    if (Global.resType == res_Location.res_Location_cht)
                        msg = "減速彈 +1"; 
                    else if (Global.resType == res_Location.res_Location_ch)
                        msg = "减速弹 +1";
                    else
                        msg = "Cryo Grenade +1";
                    PlayerData.Bomb2 += 1;
                    GameObject.Destroy(this.gameObject);
                    GameObject.Find("Canvas").SendMessage("updateBomb2Num");
                    Camera.main.SendMessage("playeSound", "player_pickupGrenade");
                    snd = "bomb2";
                    break;
                case PROP_ITEM.PROP_ITEM_HP:
                    // pc.addHp receives 0.4, and the achievement value at index 19 is raised by
                    // one for each health item collected.
                    pc.addHp(0.4f);
                    skeletonAnimation.state.SetAnimation(0, "effect", false);
                    Camera.main.SendMessage("playeSound", "player_pickupGrenade");
                    mPropType = PROP_ITEM.PROP_ITEM_NONE;
                    PlayerData.setAvhiveValue(19, PlayerData.getAchiveValues(19) + 1);
                    GameObject.Destroy(this.gameObject);
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
                case PROP_ITEM.PROP_ITEM_GUN:
                    {
                        if (mNum <= 0)
                        {
                            return;
                        }
                        pc.PickUpGun(mIdx, mNum);
                        GameObject.Destroy(this.gameObject);
                    }
                    break;
                case PROP_ITEM.PROP_ITEM_SUIPIAN:
                    {
                        // The fragment count for mIdx is raised in PlayerData, and BattleUi shows
                        // the gain directly rather than through ShowGetProp's message.
                        PlayerData.setSuiPianNum(mIdx, PlayerData.getSuiPianNum(mIdx) + mNum);
                        GameObject.Destroy(this.gameObject);
                        GameObject.Find("Canvas").GetComponent<BattleUi>().showGetSuiPian(mIdx, mNum);
                    }
                    break;
                case PROP_ITEM.PROP_ITEM_ACTIVITYITEM:
                        // Activity items add mNum both to the saved PlayerData.ActivityItem total
                        // and to Global.mGetActivityItem. They reuse the cash sound and the
                        // updateGold message.
                        PlayerData.ActivityItem += mNum;
                    if (Global.resType == res_Location.res_Location_cht)
                        msg = "糖果 +" + mNum;
                    else if (Global.resType == res_Location.res_Location_ch)
                        msg = "糖果 +" + mNum;
                    else
                        msg = "Candy+" + mNum;
                    GameObject.Destroy(this.gameObject);
                    GameObject.Find("Canvas").SendMessage("updateGold");
                    Camera.main.SendMessage("playeSound", "player_pickupCash");
                    snd = "money";
                    Global.mGetActivityItem += mNum;
                    mBattleUi.updateActivityItemNum();
                    break;
            }
            mBattleUi.ShowGetProp(msg,snd);
            // Marks the item as collected; OnDestroy relies on this value to tell a picked-up box
            // from one destroyed any other way.
            mAnimaIdx = 1;
        }
    }

    /// <summary>
    /// Takes a Spine TrackEntry and destroys the object only when mAnimaIdx shows the item was
    /// collected.
    /// </summary>
    void HpAnimaCompelte(Spine.TrackEntry entry)
    {
        if (mAnimaIdx == 1)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
