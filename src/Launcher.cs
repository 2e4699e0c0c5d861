/*
 * Drives the multiplayer menu screen: it shows the player's header and currency, lists weapons and
 * equipment that can be rented or put on, and starts either an online Photon session or an offline
 * practice room. On Start it copies the current role's equipped items into the multiplayer
 * selections in PlayerData, adds a fixed set of rental entries, plays the intro tweens and fills
 * the scroll list. resetdata chooses the entries for mWeapons and mEquips, and the list callbacks
 * read them by cell index, weapons first and then equipment. Every frame, Update drops rentals
 * older than a day, resets any selection that pointed at them and rebuilds the list. Button
 * handlers change PlayerData, save it and reload the list, while the PUN callbacks put the panels
 * back when a connection ends or fails.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using lormeRel;
using ixbeNex;
using DG.Tweening;
using Spine.Unity;

/// <summary>
/// Derives from Photon.PunBehaviour so the PUN callback overrides below are called by the
/// networking layer.
/// </summary>
public class Launcher : Photon.PunBehaviour
{
    #region 公开成员

    /// <summary>
    /// The PUN loglevel. 
    /// </summary>
    public PhotonLogLevel m_loglevel = PhotonLogLevel.Informational;

    /// <summary>
    /// The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created.
    /// </summary>
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
    public byte m_MaxPlayerPerRoom = 4;

    /// <summary>
    /// The UI Panel to let the user enter name, connect and play
    /// </summary>
    [Tooltip("The Ui Panel to let the user enter name, connect and play")]
    public GameObject controlPanel;
    /// <summary>
    /// The UI Label to inform the user that the connection is in progress
    /// </summary>
    [Tooltip("The UI Label to inform the user that the connection is in progress")]
    public GameObject progressLabel;

    /// <summary>
    /// Hidden again whenever the connection drops, fails to connect, or a room is left.
    /// </summary>
    public GameObject lobbyPanel;

    /// <summary>
    /// Shown and filled by showRolePanel, then slid out and hidden by DisRolePanel.
    /// </summary>
    public GameObject rolePanel;

    /// <summary>
    /// Shown with a slide-in by keyRule and hidden again by DisRulePanel.
    /// </summary>
    public GameObject rulePanel;

    #endregion

    #region 私有成员

    /// <summary>
    /// This client's version number. Users are separated from each other by gameversion (which allows you to make breaking changes).
    /// </summary>
    private string m_gameVersion = "1";

    /// <summary>
    /// Set to ui_view_mulity after the shop or equip view is opened, and that value is then passed
    /// to UIManager.setNextView.
    /// </summary>
    ui_view mNextView;

    //头像  
    [Tooltip("头像")]
    public Image mHeadIcon;
    /// <summary>
    /// Its sprite comes from the SpriteRenderer on the "junjie/junjie" prefab whose suffix is the
    /// role's getJunjie value.
    /// </summary>
    [Tooltip("军阶")]
    public Image mJunjie;


    /// <summary>
    /// Holds the currency texts and the "btn_ads" button, which are all found by child name, and it
    /// slides in during Start.
    /// </summary>
    [Tooltip("标题")]
    public Transform mTitle;
    /// <summary>
    /// Parent for the overlays created at runtime: the head-icon picker and the purchase animation.
    /// </summary>
    public Canvas mCanvas;

    /// <summary>
    /// Fed by ListCellNum for the cell count and by scrollListItem for each cell; both are
    /// registered in Start.
    /// </summary>
    [Tooltip("装备列表")]
    public ScrollList m_List;

    /// <summary>
    /// Holds at most two guns for the list, chosen by resetdata; a weapon cell at index idx reads
    /// entry idx.
    /// </summary>
    private List<structWeapon> mWeapons = new List<structWeapon>();
    /// <summary>
    /// A SortedList keyed by the integer equip type, so Values come out in ascending type order and
    /// equip cell idx reads Values[idx - 2].
    /// </summary>
    private SortedList<int, structEquip> mEquips = new SortedList<int, structEquip>();// key=mEquipType  value=structEquip

    /// <summary>
    /// PUN settings are applied here, before Start and before any connection. autoJoinLobby is
    /// false, so the lobby is joined explicitly by Connect or OnConnectedToMaster.
    /// </summary>
    void Awake()
    {

        PhotonNetwork.logLevel = m_loglevel;
        PhotonNetwork.autoJoinLobby = false;

        PhotonNetwork.automaticallySyncScene = true;
        mNextView = ui_view.ui_view_none;

        // The application version becomes the Photon game version passed to ConnectUsingSettings;
        // a null value is replaced by an empty string.
        m_gameVersion = Application.version;
        if (m_gameVersion == null)
        {
            m_gameVersion = "";
        }
    }

    /// <summary>
    /// 重新设置每个分类下显示的武器和装备
    /// </summary>
    public void resetdata()
    {
        // Both collections are rebuilt from scratch on every call, so calling this repeatedly
        // after purchases or expiry is harmless.
        mWeapons.Clear();
        mEquips.Clear();

        // An item qualifies if the current role's getJunjie value is at least the item's Junjie,
        // or if the player already owns it. Items with no NetWeaponData or NetEquipData entry are
        // skipped.
        PlayerRole role = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
        for (int i = 0; i < Global.mWeapons.Count; i++)
        {
            structWeapon mGun = Global.mWeapons[i]; ;
            // A qualifying handgun is appended only while mWeapons is empty; otherwise it competes
            // with entry 0.
            if (mGun.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN)
            {//手枪
                NetWeaponData.GunDataInNet mGunInNet = NetWeaponData.s_Instance.getWeaponData(mGun.mId);
                if (mGunInNet != null)
                {
                    if (role.getJunjie() >= mGunInNet.Junjie || PlayerData.isGetWeapon(mGun.mId))
                    {
                        if (mWeapons.Count > 0)
                        {
                            NetWeaponData.GunDataInNet mGun2InNet = NetWeaponData.s_Instance.getWeaponData(mWeapons[0].mId);
                            // Replacement rule: the higher Junjie wins, and on a tie the higher
                            // Price wins. Example: if entry 0 has Junjie 2 and Price 100, a
                            // candidate with Junjie 2 and Price 150 replaces it, while one with
                            // Junjie 1 and Price 999 does not.
                            if (mGunInNet.Junjie > mGun2InNet.Junjie || (mGunInNet.Junjie == mGun2InNet.Junjie && mGun2InNet.Price < mGunInNet.Price))
                            {
                                mWeapons[0] = mGun;
                            }
                        }
                        else
                        {
                            mWeapons.Add(mGun);
                        }
                    }
                }
            }
            else if (mGun.mGunType != GUN_TYPE.GUN_TYPE_HANDGUN)
            {
                NetWeaponData.GunDataInNet mGunInNet = NetWeaponData.s_Instance.getWeaponData(mGun.mId);
                if (mGunInNet != null)
                {
                    if (role.getJunjie() >= mGunInNet.Junjie || PlayerData.isGetWeapon(mGun.mId))
                    {
                        // Any other gun is appended while mWeapons has fewer than two entries;
                        // otherwise it competes with entry 1 under the same rule. Which gun lands
                        // in which slot therefore depends on the order of Global.mWeapons.
                        if (mWeapons.Count > 1)
                        {
                            NetWeaponData.GunDataInNet mGun2InNet = NetWeaponData.s_Instance.getWeaponData(mWeapons[1].mId);
                            if (mGunInNet.Junjie > mGun2InNet.Junjie || (mGunInNet.Junjie == mGun2InNet.Junjie && mGun2InNet.Price < mGunInNet.Price))
                            {
                                mWeapons[1] = mGun;
                            }
                        }
                        else
                        {
                            mWeapons.Add(mGun);
                        }
                    }
                }
            }
        }


        for (int i = 0; i < Global.mEquips.Count; i++)
        {
            structEquip mEquip = Global.mEquips[i];
            NetEquipData.EquipDataInNet mEquipInNet = NetEquipData.s_Instance.getEquipData(mEquip.mId);
            if (mEquipInNet != null)
            {
                if (role.getJunjie() >= mEquipInNet.Junjie || PlayerData.isGetEquip(mEquip.mId))
                {
                    // Equipment is grouped by type. The first qualifying item of a type fills that
                    // slot, and later ones replace it only if they have a higher Junjie, or the
                    // same Junjie and a higher Price.
                    int type = (int)mEquip.mEquipTpe;
                    if (!mEquips.ContainsKey(type))
                    {
                        mEquips.Add(type, mEquip);
                    }
                    else
                    {
                        structEquip eqInDic = mEquips[type];
                        NetEquipData.EquipDataInNet eqDataInNet = NetEquipData.s_Instance.getEquipData(eqInDic.mId);
                        // This is the same rule as for weapons, written from the stored item's
                        // side: the stored item loses when its Junjie is lower, or when Junjie is
                        // equal and its Price is lower.
                        if (eqDataInNet.Junjie < mEquipInNet.Junjie || (eqDataInNet.Junjie == mEquipInNet.Junjie && eqDataInNet.Price < mEquipInNet.Price))
                        {
                            mEquips[type] = mEquip;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region MonoBehaviour CallBacks

    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during initialization phase.
    /// </summary>
    void Start()
    {
        // The flag is cleared before the interstitial request, so the request happens once until
        // something sets the flag again.
        if (Global.mRequestIntisAds)
        {
            Global.mRequestIntisAds = false;
            AdsScript.RequestInterstitial();
        }
        // Reads the control mode stored under "contral", which defaults to "True"; bool.Parse
        // throws on any stored value other than true or false text.
        Global.mAutoContral = bool.Parse(PlayerPrefs.GetString("contral", "True"));
        // Copies the role's equipped slots into the multiplayer selections. Slot 0 gives the
        // handgun, falling back to 0. Slot 2 is preferred over slot 1 for the other gun, falling
        // back to 4. A slot of -1 leaves the selection unchanged.
        if (Global.mFlushMulitiGun)
        {
            PlayerRole role = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
            if (role.mCurUsedWeapon[0] != -1)
            {
                playerWeapon mgetweapon = PlayerData.getWeaponByGetIdx(role.mCurUsedWeapon[0]);
                if (mgetweapon != null && NetWeaponData.s_Instance.getWeaponData(mgetweapon.mWeaponId) != null)
                    PlayerData.m_curMulityUsedHandgun = mgetweapon.mWeaponId;
                else
                    PlayerData.m_curMulityUsedHandgun = 0;
            }

            if (role.mCurUsedWeapon[2] != -1)
            {
                playerWeapon mgetweapon = PlayerData.getWeaponByGetIdx(role.mCurUsedWeapon[2]);
                if (mgetweapon != null && NetWeaponData.s_Instance.getWeaponData(mgetweapon.mWeaponId) != null)
                    PlayerData.m_curMulityUsedOtherGunIdx = mgetweapon.mWeaponId;
                else
                    PlayerData.m_curMulityUsedOtherGunIdx = 4;
            }
            else if (role.mCurUsedWeapon[1] != -1)
            {
                playerWeapon mgetweapon = PlayerData.getWeaponByGetIdx(role.mCurUsedWeapon[1]);
                if (mgetweapon != null && NetWeaponData.s_Instance.getWeaponData(mgetweapon.mWeaponId) != null)
                    PlayerData.m_curMulityUsedOtherGunIdx = mgetweapon.mWeaponId;
                else
                    PlayerData.m_curMulityUsedOtherGunIdx = 4;
            }

            // Each equip index that is 0 or more writes its equip id into a fixed position: 0 cap,
            // 1 vest, 2 gloves, 3 trousers, 4 boots. The result of getEquipByGetIdx is used
            // without a null check.
            if (role.mCurUsedCap >= 0)
            {
                playerEquip mrole1 = PlayerData.getEquipByGetIdx(role.mCurUsedCap);
                PlayerData.m_curMulityUsedEquip[0] = mrole1.mEquipId;
            }
            if (role.mCurUsedVest >= 0)
            {
                playerEquip mrole1 = PlayerData.getEquipByGetIdx(role.mCurUsedVest);
                PlayerData.m_curMulityUsedEquip[1] = mrole1.mEquipId;
            }
            if (role.mCurUsedGloves >= 0)
            {
                playerEquip mrole1 = PlayerData.getEquipByGetIdx(role.mCurUsedGloves);
                PlayerData.m_curMulityUsedEquip[2] = mrole1.mEquipId;
            }
            if (role.mCurUsedTrousers >= 0)
            {
                playerEquip mrole1 = PlayerData.getEquipByGetIdx(role.mCurUsedTrousers);
                PlayerData.m_curMulityUsedEquip[3] = mrole1.mEquipId;
            }
            if (role.mCurUsedBoots >= 0)
            {
                playerEquip mrole1 = PlayerData.getEquipByGetIdx(role.mCurUsedBoots);
                PlayerData.m_curMulityUsedEquip[4] = mrole1.mEquipId;
            }
        }

        // Each of these items is added to the rental list only if it is not already there, so an
        // existing entry and its start time stay as they are.
        if (!PlayerData.isItemRended((int)eGunIDEnuse.EGunIDEnuse_SCARLight, (int)eItemRendType.ItemRentType_Gun))
        {
            PlayerData.addRendItem((int)eGunIDEnuse.EGunIDEnuse_SCARLight, (int)eItemRendType.ItemRentType_Gun);
        }
        if (!PlayerData.isItemRended((int)eGunIDEnuse.EGunIDEnuse_AN94, (int)eItemRendType.ItemRentType_Gun))
        {
            PlayerData.addRendItem((int)eGunIDEnuse.EGunIDEnuse_AN94, (int)eItemRendType.ItemRentType_Gun);
        }
        if (!PlayerData.isItemRended((int)eEquipIDEnuse.EEquipIDEnuse_Cap2, (int)eItemRendType.ItemRentType_Equip))
        {
            PlayerData.addRendItem((int)eEquipIDEnuse.EEquipIDEnuse_Cap2, (int)eItemRendType.ItemRentType_Equip);
        }
        if (!PlayerData.isItemRended((int)eGunIDEnuse.EGunIDEnuse_Axe, (int)eItemRendType.ItemRentType_Equip))
        {
            PlayerData.addRendItem((int)eGunIDEnuse.EGunIDEnuse_Axe, (int)eItemRendType.ItemRentType_Equip);
        }
        if (!PlayerData.isItemRended((int)eEquipIDEnuse.EEquipIDEnuse_Gloves2, (int)eItemRendType.ItemRentType_Equip))
        {
            PlayerData.addRendItem((int)eEquipIDEnuse.EEquipIDEnuse_Gloves2, (int)eItemRendType.ItemRentType_Equip);
        }
        if (!PlayerData.isItemRended((int)eEquipIDEnuse.EEquipIDEnuse_Trousers3, (int)eItemRendType.ItemRentType_Equip))
        {
            PlayerData.addRendItem((int)eEquipIDEnuse.EEquipIDEnuse_Trousers3, (int)eItemRendType.ItemRentType_Equip);
        }
        if (!PlayerData.isItemRended((int)eEquipIDEnuse.EEquipIDEnuse_Shoes1, (int)eItemRendType.ItemRentType_Equip))
        {
            PlayerData.addRendItem((int)eEquipIDEnuse.EEquipIDEnuse_Shoes1, (int)eItemRendType.ItemRentType_Equip);
        }

        // The control panel is visible and the progress label hidden until Connect swaps them.
        progressLabel.SetActive(false);
        controlPanel.SetActive(true);

        //标题部分
        Vector3 p1 = mTitle.localPosition;
        p1.y += 200;
        mTitle.localPosition = p1;
        mTitle.DOLocalMoveY(p1.y - 200, 0.5f);
        Transform tb1 = controlPanel.transform.Find("btnMulity");
        Vector3 p2 = tb1.localPosition;
        p2.x += 800;
        tb1.localPosition = p2;
        tb1.DOLocalMoveX(p2.x - 800, 0.4f).SetEase(Ease.OutBack);

        Transform tb2 = controlPanel.transform.Find("btnai");
        Vector3 p3 = tb2.localPosition;
        p3.x += 500;
        tb2.localPosition = p3;
        tb2.DOLocalMoveX(p3.x - 500, 0.5f).SetEase(Ease.OutBack);

        updateRole();
        updateCash();
        updateGold();

        // An empty stored name opens the head-icon picker over the canvas. The name is passed to
        // Photon either way, including when it is empty.
        string naem = PlayerPrefs.GetString("PlayerName");
        if (string.IsNullOrEmpty(naem))
        {
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SelectedHeadIcon"));
            go.transform.parent = mCanvas.transform;
            go.transform.localPosition = Vector2.zero;
        }
        PhotonNetwork.playerName = naem;

        // The "headicon" preference defaults to 0 and must be 0 to 3, or indexing headpath throws.
        string[] headpath = new string[] {"UITexture/pvp_ready/ready_role_1"
            ,"UITexture/pvp_ready/ready_role_2"
            ,"UITexture/pvp_ready/ready_role_3"
            ,"UITexture/pvp_ready/ready_role_4"};
        int type = PlayerPrefs.GetInt("headicon");
        mHeadIcon.sprite = Resources.Load<Sprite>(headpath[type]);

        Global.mColletcBombInMulity = 0;
        // Both list delegates must be registered before reloadData, because the list calls them to
        // size and build its cells.
        m_List.fCellNumber += ListCellNum;
        m_List.fcellAtIndex += scrollListItem;

        // Example: a role whose getJunjie returns 3 loads the prefab "junjie/junjie3" and takes
        // the sprite from its SpriteRenderer.
        int jun = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getJunjie();
        mJunjie.sprite = Resources.Load<GameObject>("junjie/junjie" + jun).GetComponent<SpriteRenderer>().sprite;
        Button btnads = mTitle.Find("btn_ads").GetComponent<Button>();
        btnads.onClick.AddListener(keyAds);
        // The ads button stays hidden when no rewarded views are left; AdsCallback hides it too
        // once the count reaches zero.
        if (Global.mAdsNum <= 0)
        {
            btnads.gameObject.SetActive(false);
        }
        // The data must be rebuilt before reloadData, because ListCellNum and scrollListItem read
        // mWeapons and mEquips.
        resetdata();
        m_List.reloadData();

        // The tutorial object appears once OpenedLevel reaches 4 while "teachmuliti" is unset, or
        // whenever m_showMulitiTeach1 is set; AiMode sets that flag on first use.
        if ((PlayerData.OpenedLevel >= 4 && !PlayerPrefs.HasKey("teachmuliti")) || Global.m_showMulitiTeach1)
        {
            m_teachObject.SetActive(true);
        }

        // Once m_mulitiNum reaches 2 it is reset and a gift dialog may open. A negative shop index
        // shows nothing, an index of 28 or more uses UI_M16gift, and any other index uses
        // UI_shopgift. packageCallBack refreshes the screen afterwards.
        if (Global.m_mulitiNum >= 2)
        {
            Global.m_mulitiNum = 0;
            int idx = Global.getShopIdxForDialog();
            if (idx >= 0)
            {
                if (idx >= 28)
                {
                    GiftDialog mDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_M16gift")).GetComponent<GiftDialog>();
                    mDialog.mCallBack = packageCallBack;
                    mDialog.Shpoidx = idx;
                }
                else
                {
                    GiftDialog mDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
                    mDialog.mCallBack = packageCallBack;
                    mDialog.Shpoidx = idx;
                }
            }
        }
    }

    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity on every frame.
    /// </summary>
    void Update()
    {
        if (Global.mupdateBuy)
        {
            // For purchase indices of 8 or more, a Spine success animation "buy1" is spawned under
            // the canvas and destroyed after 2.4 seconds. Indices 16, 20, 17 and 11 also open a
            // box dialog with fixed contents.
            if (Global.mcurBuyidx >= 8)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                SkeletonGraphic anim = obj.GetComponent<SkeletonGraphic>();
                obj.transform.parent = mCanvas.transform;
                obj.transform.localPosition = Vector3.zero;
                anim.startingAnimation = "buy1";
                anim.Initialize(true);
                Destroy(obj, 2.4f);
                if (Global.mcurBuyidx == 16 || Global.mcurBuyidx == 20)
                {
                    OpenBoxDialog mDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    mDialog.m_BoxIdx = 1;  //钻石包 箱子
                    mDialog.m_BoxNum = 5;   //5个钻石
                    mDialog.m_LastViewObject = this.gameObject;
                }
                else if (Global.mcurBuyidx == 17)
                {
                    OpenBoxDialog mDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    mDialog.m_BoxIdx = 2;  //钻石包 箱子
                    mDialog.m_BoxNum = 5;   //5个钻石
                    mDialog.m_LastViewObject = this.gameObject;
                }
                else if (Global.mcurBuyidx == 11)
                {
                    OpenBoxDialog mDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    mDialog.m_BoxIdx = 4;  //金币包 箱子
                    mDialog.m_BoxNum = 20;   //20个金币
                    mDialog.m_BoxIdx2 = 5;
                    mDialog.m_BoxNum2 = 20;
                    mDialog.m_LastViewObject = this.gameObject;
                }
            }

        }
        //武器装备过期重置
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        double m_curDataStamp = ts.TotalSeconds;
        // Iterating from the end keeps the indices of entries not yet visited valid after
        // RemoveAt.
        for (int i = PlayerData.mListRendItem.Count - 1; i >= 0; i--)
        {
            if (m_curDataStamp - PlayerData.mListRendItem[i].m_startTime >= 86400)
            {//过期
                bool mremove = true;
                if (PlayerData.mListRendItem[i].m_Type == (int)eItemRendType.ItemRentType_Gun)
                {
                    NetWeaponData.GunDataInNet mea = NetWeaponData.s_Instance.getWeaponData(PlayerData.mListRendItem[i].m_ItemId);
                    // Expired guns whose Price is 0 or less are kept: continue skips the removal
                    // below.
                    if (mea.Price <= 0)
                    {
                        mremove = false;
                        continue;
                    }
                    // An expired gun that is currently selected is swapped for a fallback: 0 for
                    // the handgun, 4 for the other gun.
                    if (PlayerData.m_curMulityUsedHandgun == PlayerData.mListRendItem[i].m_ItemId)
					{
						PlayerData.m_curMulityUsedHandgun = 0;
					}
					else if(PlayerData.m_curMulityUsedOtherGunIdx == PlayerData.mListRendItem[i].m_ItemId)
					{
						PlayerData.m_curMulityUsedOtherGunIdx = 4;
					}
                }
                else
                {
                    NetEquipData.EquipDataInNet mea = NetEquipData.s_Instance.getEquipData(PlayerData.mListRendItem[i].m_ItemId);
                    if (mea.Price <= 0)
                    {
                        mremove = false;
                        continue;
                    }
                    // An expired equip that is selected in any type position is reset to that
                    // type's default id; the cap becomes the None id.
                    for (int j = 0; j < (int)eEquipTpe.EEquipTpe_Max; j++)
                    {
                        if (PlayerData.m_curMulityUsedEquip[j] == PlayerData.mListRendItem[i].m_ItemId)
                        {
                            if (j == (int)eEquipTpe.EEquipTpe_Cap)
                            {
                                PlayerData.m_curMulityUsedEquip[j] = (int)eEquipIDEnuse.EEquipIDEnuse_None;
                            }
                            else if (j == (int)eEquipTpe.EEquipTpe_Vest)
                            {
                                PlayerData.m_curMulityUsedEquip[j] = (int)eEquipIDEnuse.EEquipIDEnuse_Vest2;
                            }
                            else if (j == (int)eEquipTpe.EEquipTpe_Gloves)
                            {
                                PlayerData.m_curMulityUsedEquip[j] = (int)eEquipIDEnuse.EEquipIDEnuse_Gloves1;
                            }
                            else if (j == (int)eEquipTpe.EEquipTpe_Trousers)
                            {
                                PlayerData.m_curMulityUsedEquip[j] = (int)eEquipIDEnuse.EEquipIDEnuse_Trousers1;
                            }
                            else if (j == (int)eEquipTpe.EEquipTpe_Boots)
                            {
                                PlayerData.m_curMulityUsedEquip[j] = (int)eEquipIDEnuse.EEquipIDEnuse_Boots1;
                            }
                            break;
                        }
                    }
                }
                // After a removal, both the chosen items and the list are rebuilt so the cells
                // stop showing the item as rented.
                if (mremove)
                {
                    PlayerData.mListRendItem.RemoveAt(i);
                    resetdata();
                    m_List.reloadData();
                }
            }
        }
    }

    #endregion

    #region ScrollView回调方法

    /// <summary>
    /// Does nothing while a video is already showing. Otherwise it clears earlier delegates,
    /// subscribes AdsCallback and requests a rewarded video.
    /// </summary>
    void keyAds()
    {
        if (AdsScript.hasVideoView)
            return;
        AdsScript.clearDelegate();
        androidMethd.onEvent("click_ads", "view,muilitMode");
        Camera.main.SendMessage("playClickSound");
        AdsScript.mVideoCallback += AdsCallback;
        AdsScript.RequestVideo("");
    }

    /// <summary>
    /// Clears the video flag and the delegates, so a pending video result no longer reaches this
    /// component's AdsCallback.
    /// </summary>
    private void OnDestroy()
    {
        AdsScript.hasVideoView = false;
        AdsScript.clearDelegate();
    }

    /// <summary>
    /// On success the player gains 2 Diamond, and the remaining ad count is decremented and saved,
    /// which hides the button at zero. On failure a message dialog is shown. The handler
    /// unsubscribes itself in both cases.
    /// </summary>
    private void AdsCallback(bool success, string paltom)
    {
        if (success)
        {
            PlayerData.Diamond += 2;
            updateGold();
            Global.mAdsNum--;
            PlayerPrefs.SetInt("AdsNum", Global.mAdsNum);
            PlayerPrefs.Save();
            if (Global.mAdsNum <= 0)
            {
                mTitle.Find("btn_ads").gameObject.SetActive(false);
            }
            androidMethd.onTdReward("ads", 2);
            GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
            androidMethd.onEvent("ads_reward_success", "view,muilitMode");
        }
        else
        {
            GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI_msgDialog"));
            androidMethd.onEvent("ads_reward_faild", "view,muilitMode");
        }
        AdsScript.mVideoCallback -= AdsCallback;
    }
    /// <summary>
    /// Called by the gift dialog from Start; it refreshes both currency texts and the item list
    /// after a possible purchase.
    /// </summary>
    void packageCallBack()
    {
        updateGold();
        updateCash();
        resetdata();
        m_List.reloadData();
    }

    /// <summary>
    /// The cell count is guns plus equip types. Example: 2 guns and 5 equip types give 7 cells,
    /// numbered 0 to 6.
    /// </summary>
    private int ListCellNum()
    {
        return mWeapons.Count + mEquips.Count;
    }

    private GameObject scrollListItem(TabviewView tbv, int idx)
    {
        // Cells are recycled through dequeueCell. A new instance is made only when none is free,
        // so every field below must be reset for each idx.
        GameObject tabCell = m_List.dequeueCell();
        if (tabCell == null)
        {
            tabCell = Instantiate(m_List.mCellItem);
        }

        Image mIcon = tabCell.transform.Find("icon").GetComponent<Image>();
        Text mName = tabCell.transform.Find("TextName").GetComponent<Text>();
        Text mPrice = tabCell.transform.Find("TextPrice").GetComponent<Text>();

        Button btnrent = tabCell.transform.Find("btnrent").GetComponent<Button>();
        Button btnon = tabCell.transform.Find("btnon").GetComponent<Button>();
        Text mTimeLimit = tabCell.transform.Find("TextTime").GetComponent<Text>();
        Transform diamond = tabCell.transform.Find("Image");
        mPrice.gameObject.SetActive(true);
        diamond.gameObject.SetActive(true);

        // The click listeners are added only once per cell, which is detected by whether a
        // ButtonFlag exists yet. mIdx is rewritten on each reuse, so the handlers read the current
        // index. The rent listener passes btnon, whose flag holds the same idx.
        ButtonFlag flag = btnon.GetComponent<ButtonFlag>();
        if (flag == null)
        {
            flag = btnon.gameObject.AddComponent<ButtonFlag>();
            btnon.onClick.AddListener(() =>
            {
                keyPutOn(btnon.gameObject);
            });
        }
        flag.mIdx = idx;

        ButtonFlag flag2 = btnrent.GetComponent<ButtonFlag>();
        if (flag2 == null)
        {
            flag2 = btnrent.gameObject.AddComponent<ButtonFlag>();
            btnrent.onClick.AddListener(() =>
            {
                keyRent(btnon.gameObject);
            });
        }
        flag2.mIdx = idx;

        // Indices at or after the weapon count are equip cells. The equip is the one at position
        // idx - 2 in type order, which assumes there are exactly two weapon cells.
        if (idx >= mWeapons.Count)
        {//装备
            tabCell.transform.Find("img_hit2").gameObject.SetActive(false);
            tabCell.transform.Find("img_number2").gameObject.SetActive(false);
            tabCell.transform.Find("img_speed2").gameObject.SetActive(false);
            tabCell.transform.Find("img_replace2").gameObject.SetActive(false);

            Transform img_defense = tabCell.transform.Find("img_defense");
            Transform img_health = tabCell.transform.Find("img_health");
            Transform img_movement = tabCell.transform.Find("img_movement");
            img_defense.gameObject.SetActive(true);
            img_health.gameObject.SetActive(true);
            img_movement.gameObject.SetActive(true);

            // Equip cells show defense, HP and move speed. The move speed factor is shown as a
            // percentage; for example 0.15 is displayed as "15%".
            NetEquipData.EquipDataInNet eqip = NetEquipData.s_Instance.getEquipData(mEquips.Values[idx - 2].mId);

            mIcon.sprite = Resources.Load<Sprite>(mEquips.Values[idx - 2].mIcon);
            mName.text = mEquips.Values[idx - 2].mName;
            mPrice.text = eqip.Price.ToString();
            mIcon.transform.rotation = Quaternion.identity;

            Text txt_replace2 = img_defense.transform.Find("txt_replace22").GetComponent<Text>();
            Text txt_hit2 = img_health.transform.Find("txt_hit22").GetComponent<Text>();
            Text txt_speed2 = img_movement.transform.Find("txt_speed22").GetComponent<Text>();

            txt_replace2.text = eqip.m_Defense.ToString();
            txt_hit2.text = eqip.m_Hp.ToString();
            txt_speed2.text = (eqip.m_MoveSpdMole * 100.0f) + "%";
            mTimeLimit.gameObject.SetActive(false);
            // Owned items hide the rent button and the price, and show put-on unless the item is
            // already selected. Rented items show the remaining-time text instead of the price.
            // Anything else shows only the rent button.
            if (PlayerData.isGetEquip(mEquips.Values[idx - 2].mId))
            {
                btnrent.gameObject.SetActive(false);
                if (PlayerData.m_curMulityUsedEquip[(int)mEquips.Values[idx - 2].mEquipTpe] == mEquips.Values[idx - 2].mId)
                {
                    btnon.gameObject.SetActive(false);
                }
                else
                {
                    btnon.gameObject.SetActive(true);
                }
                mPrice.gameObject.SetActive(false);
                diamond.gameObject.SetActive(false);
            }
            else
            {
                if (PlayerData.isItemRended(mEquips.Values[idx - 2].mId, (int)eItemRendType.ItemRentType_Equip))
                {//已经租用
                    if (PlayerData.m_curMulityUsedEquip[(int)mEquips.Values[idx - 2].mEquipTpe] == mEquips.Values[idx - 2].mId)
                    {
                        btnon.gameObject.SetActive(false);
                        btnrent.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnon.gameObject.SetActive(true);
                        btnrent.gameObject.SetActive(false);
                    }

                    mTimeLimit.gameObject.SetActive(true);
                    mPrice.gameObject.SetActive(false);
                    diamond.gameObject.SetActive(false);
                    // The TimeLimit component is added once per text and then re-pointed at this
                    // cell's item and type every time the cell is reused.
                    TimeLimit mComponent = mTimeLimit.GetComponent<TimeLimit>();
                    if (mComponent == null)
                    {
                        mComponent = mTimeLimit.gameObject.AddComponent<TimeLimit>();
                    }
                    mComponent.mType = (int)eItemRendType.ItemRentType_Equip;
                    mComponent.mText = mTimeLimit;
                    mComponent.mIdx = mEquips.Values[idx - 2].mId;
                }
                else
                {
                    btnon.gameObject.SetActive(false);
                    btnrent.gameObject.SetActive(true);
                }
            }
        }
        else
        {//武器
            tabCell.transform.Find("img_defense").gameObject.SetActive(false);
            tabCell.transform.Find("img_health").gameObject.SetActive(false);
            tabCell.transform.Find("img_movement").gameObject.SetActive(false);

            Transform img_hit2 = tabCell.transform.Find("img_hit2");
            Transform img_number2 = tabCell.transform.Find("img_number2");
            Transform img_speed2 = tabCell.transform.Find("img_speed2");
            Transform img_replace2 = tabCell.transform.Find("img_replace2");

            img_hit2.gameObject.SetActive(true);
            img_number2.gameObject.SetActive(true);
            img_speed2.gameObject.SetActive(true);
            img_replace2.gameObject.SetActive(true);
            Text txt_hit2 = img_hit2.Find("txt_hit22").GetComponent<Text>();
            Text txt_number2 = img_number2.Find("txt_number22").GetComponent<Text>();
            Text txt_speed2 = img_speed2.Find("txt_speed22").GetComponent<Text>();
            Text txt_replace2 = img_replace2.Find("txt_replace22").GetComponent<Text>();

            // Weapon cells show damage, bullet count, fire rate and reload time. The icon is
            // tilted by -20 degrees, which is why the equip branch resets the rotation on reused
            // cells.
            NetWeaponData.GunDataInNet gun = NetWeaponData.s_Instance.getWeaponData(mWeapons[idx].mId);

            txt_hit2.text = gun.mDamage.ToString();
            txt_number2.text = gun.mBulletNum.ToString();
            txt_speed2.text = gun.mFireRate.ToString();
            txt_replace2.text = gun.mBuletTime.ToString();
            mIcon.sprite = Resources.Load<Sprite>(mWeapons[idx].mIcon);
            mIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -20));
            mName.text = mWeapons[idx].mName;
            mPrice.text = gun.Price.ToString();
            mTimeLimit.gameObject.SetActive(false);
            if (PlayerData.isGetWeapon(mWeapons[idx].mId))
            {
                btnrent.gameObject.SetActive(false);
                // A gun counts as in use if it matches either the handgun selection or the
                // other-gun selection.
                if (PlayerData.m_curMulityUsedHandgun == mWeapons[idx].mId || PlayerData.m_curMulityUsedOtherGunIdx == mWeapons[idx].mId)
                {
                    btnon.gameObject.SetActive(false);
                }
                else
                {
                    btnon.gameObject.SetActive(true);
                }
                mPrice.gameObject.SetActive(false);
                diamond.gameObject.SetActive(false);
            }
            else
            {
                if (PlayerData.isItemRended(mWeapons[idx].mId, (int)eItemRendType.ItemRentType_Gun))
                {//已经租用
                    if (PlayerData.m_curMulityUsedHandgun == mWeapons[idx].mId || PlayerData.m_curMulityUsedOtherGunIdx == mWeapons[idx].mId)
                    {
                        btnon.gameObject.SetActive(false);
                        btnrent.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnon.gameObject.SetActive(true);
                        btnrent.gameObject.SetActive(false);
                    }

                    mTimeLimit.gameObject.SetActive(true);
                    mPrice.gameObject.SetActive(false);
                    diamond.gameObject.SetActive(false);
                    TimeLimit mComponent = mTimeLimit.GetComponent<TimeLimit>();
                    if (mComponent == null)
                    {
                        mComponent = mTimeLimit.gameObject.AddComponent<TimeLimit>();
                    }
                    mComponent.mType = (int)eItemRendType.ItemRentType_Gun;
                    mComponent.mText = mTimeLimit;
                    mComponent.mIdx = mWeapons[idx].mId;
                }
                else
                {
                    btnon.gameObject.SetActive(false);
                    btnrent.gameObject.SetActive(true);
                }
            }
        }
        return tabCell;
    }
    #endregion

    #region 按键回调

    /// <summary>
    /// 点击播放按钮来连接  
    /// </summary>
    public GameObject m_teachObject;
    /// <summary>
    /// Set by Connect so that OnConnectedToMaster joins the lobby only after a connection the user
    /// asked for.
    /// </summary>
    private bool isConnecting;
    /// <summary>
    /// If Photon is already connected, the lobby is joined at once; otherwise it connects with
    /// m_gameVersion and the lobby is joined later in OnConnectedToMaster. Scene sync is turned off
    /// for online play, and the stored AI data is cleared.
    /// </summary>
    public void Connect()
    {
        androidMethd.onEvent("muliti_OnlineMode", "param,1");
        this.isConnecting = true;

        // show the Progress Label to indicate the connection is in progress
        progressLabel.SetActive(true);
        // hide the Control Panel to avoid double login/play calls.
        controlPanel.SetActive(false);

        PhotonNetwork.offlineMode = false;
        PhotonNetwork.automaticallySyncScene = false;
        Global.m_AiDatas.Clear();
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.JoinLobby();
            this.isConnecting = false;
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(this.m_gameVersion);
        }
        Camera.main.SendMessage("playClickSound");
    }

    /// <summary>
    /// AI场
    /// </summary>
    public void AiMode()
    {
        Global.m_AiDatas.Clear();
        if (!PlayerPrefs.HasKey("teachmuliti"))
        {
            PlayerPrefs.SetInt("teachmuliti", 1);
            PlayerPrefs.Save();
            Global.m_showMulitiTeach1 = true;
            androidMethd.onEvent("muliti_teach_practice", "param,1");
        }

        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        androidMethd.onEvent("muliti_practice", "param,1");
        GameManager.s_CurPlayerId = 1;
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.JoinRandomRoom();
    }

    #endregion

    #region PunBehaviour CallBacks

    /// <summary>
    /// The lobby is joined only when isConnecting is set; the flag is cleared first, so a later
    /// reconnect does not join again by itself.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        Debug.Log("DemoAnimator/Launcher: OnConnectedToMaster() was called by PUN");
        if (this.isConnecting)
        {

            this.isConnecting = false;
            PhotonNetwork.JoinLobby();
        }
    }

    public override void OnJoinedLobby()
    {
        LobbyView.s_instance.resetStat();
    }

    /// <summary>
    /// The disconnect, connection-failure and failed-to-connect handlers all restore the same
    /// state: the control panel shown, the progress label and lobby hidden, and LobbyView reset.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        progressLabel.SetActive(false);
        controlPanel.SetActive(true);
        lobbyPanel.SetActive(false);
        LobbyView.s_instance.resetStat();
        Debug.LogWarning("DemoAnimator/Launcher: OnDisconnectedFromPhoton() was called by PUN");
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        progressLabel.SetActive(false);
        controlPanel.SetActive(true);
        lobbyPanel.SetActive(false);
        LobbyView.s_instance.resetStat();
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        progressLabel.SetActive(false);
        controlPanel.SetActive(true);
        lobbyPanel.SetActive(false);
        LobbyView.s_instance.resetStat();
    }

    //离开房间
    public override void OnLeftRoom()
    {
        controlPanel.SetActive(true);
        lobbyPanel.SetActive(false);

        PhotonNetwork.LeaveLobby();
    }


    #endregion

    #region Title BackGroud

    /// <summary>
    /// 商店
    /// </summary>
    public void keyShop()
    {
        Camera.main.SendMessage("playClickSound");
        UIManager mManager = Camera.main.GetComponent<UIManager>();
        mManager.setNextView(ui_view.ui_view_shop);
        mManager.loadView();
        mNextView = ui_view.ui_view_mulity;
        mManager.setNextView(mNextView);
    }

    /// <summary>
    /// Opens the shop dialog; the currency texts refresh when it exits. A non-empty argument is
    /// shown as a toast, which keyRent uses for "need more cash".
    /// </summary>
    public void keyShowShopDialog(string withtoast = "")
    {
        ShopDialog mShopDialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
        mShopDialog.mCallBack += shopDialogExit;

        if (!string.IsNullOrEmpty(withtoast))
        {
            mShopDialog.setInitToast(withtoast);
        }
        Camera.main.SendMessage("playClickSound");
    }

    private void shopDialogExit()
    {
        updateGold();
        updateCash();
    }

    /// <summary>
    /// 规则
    /// </summary>
    public void keyRule()
    {
        Camera.main.SendMessage("playClickSound");
        rulePanel.SetActive(true);
        Transform img = rulePanel.transform.Find("Image");
        Vector3 p = img.localPosition;
        p.y += 500;
        img.localPosition = p;
        img.DOLocalMoveY(p.y - 500, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// 装备
    /// </summary>
    public void keyEquip()
    {
        Camera.main.SendMessage("playClickSound");
        UIManager mManager = Camera.main.GetComponent<UIManager>();
        mManager.setNextView(ui_view.ui_view_mulityequip);
        mManager.loadView();
        mNextView = ui_view.ui_view_mulity;
        mManager.setNextView(mNextView);
    }

    /// <summary>
    /// 控制方式
    /// </summary>
    public void keyContralMode()
    {
        Camera.main.SendMessage("playClickSound");
        GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ContralModeDialog"));
    }
    /// <summary>
    /// 查看玩家详细
    /// </summary>
    public void keyRole()
    {
        Camera.main.SendMessage("playClickSound");
        showRolePanel();
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void keyBack()
    {
        Camera.main.SendMessage("playClickSound");
        UIManager mManager = Camera.main.GetComponent<UIManager>();
        mManager.setNextView(ui_view.ui_view_mian);
        mManager.loadView();
    }
    #endregion

    #region 更新信息回调

    /// <summary>
    /// Shows PlayerData.Diamond. updateCash shows PlayerData.Gold, which is the value that keyRent
    /// spends.
    /// </summary>
    public void updateGold()
    {
        Text txt_gold = mTitle.Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>();
        txt_gold.text = PlayerData.Diamond.ToString();
    }

    public void updateCash()
    {
        Text txt_cash = mTitle.Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>();
        txt_cash.text = PlayerData.Gold.ToString();
    }

    /// <summary>
    /// Fills the header with the stored player name and the current role's level, for example "Lv.
    /// 5".
    /// </summary>
    private void updateRole()
    {
        Image mIcon = controlPanel.transform.Find("headbg").Find("headicon").GetComponent<Image>();
        Text txtName = controlPanel.transform.Find("headbg").Find("txtName").GetComponent<Text>();
        Text txtLv = controlPanel.transform.Find("headbg").Find("txtLv").GetComponent<Text>();
        Image imgjunjie = controlPanel.transform.Find("headbg").Find("imgjunjie").GetComponent<Image>();

        string naem = PlayerPrefs.GetString("PlayerName");

        txtName.text = naem;
        txtLv.text = "Lv. " + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;

    }

    #endregion

    #region 规则界面

    /// <summary>
    /// Slides the image 500 units up. Only after the tween completes is the panel hidden and the
    /// original position restored, so the next keyRule starts from the same place.
    /// </summary>
    public void DisRulePanel()
    {
        Camera.main.SendMessage("playClickSound");
        Transform img = rulePanel.transform.Find("Image");
        Vector3 p = img.localPosition;
        img.DOLocalMoveY(p.y + 500, 0.3f).OnComplete(() =>
        {
            rulePanel.SetActive(false);
            img.localPosition = p;
        });
    }

    #endregion

    #region 玩家详细界面

    /// <summary>
    /// Uses the same slide-in as the rule panel. The experience bar fill is Experience /
    /// nextLevelExp; for example, 30 of 120 gives 0.25.
    /// </summary>
    public void showRolePanel()
    {
        rolePanel.SetActive(true);
        Transform root = rolePanel.transform.Find("rootbg");
        Vector3 p = root.localPosition;
        p.y += 500;
        root.localPosition = p;
        root.DOLocalMoveY(p.y - 500, 0.3f).SetEase(Ease.OutBack);

        Image icon = root.Find("headicon").GetComponent<Image>();
        Image junjie = root.Find("junjie").GetComponent<Image>();
        string[] headpath = new string[] {"UITexture/pvp_ready/ready_role_1"
            ,"UITexture/pvp_ready/ready_role_2"
            ,"UITexture/pvp_ready/ready_role_3"
            ,"UITexture/pvp_ready/ready_role_4"};
        int type = PlayerPrefs.GetInt("headicon");
        icon.sprite = Resources.Load<Sprite>(headpath[type]);
        Text mName = root.Find("NameText").GetComponent<Text>();
        Text mLVLText = root.Find("LVText").GetComponent<Text>();
        Image mBlood = root.Find("role_blood_2").GetComponent<Image>();
        Text killnum = root.Find("killnum").GetComponent<Text>();
        Text ratenum = root.Find("ratenum").GetComponent<Text>();
        Text winnum = root.Find("winnum").GetComponent<Text>();
        Text roundnum = root.Find("roundnum").GetComponent<Text>();
        mBlood.fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();

        string naem = PlayerPrefs.GetString("PlayerName");

        mName.text = naem;
        mLVLText.text = "Lv. " + PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;

        killnum.text = PlayerData.m_MulityKillNum.ToString();
        ratenum.text = PlayerData.m_MulityHighestScore.ToString();
        winnum.text = PlayerData.m_MulityFirstRankNum.ToString();
        roundnum.text = PlayerData.m_MulityPlayNum.ToString();
        int jun = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getJunjie();
        junjie.sprite = Resources.Load<GameObject>("junjie/junjie" + jun).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Slides the panel out, then hides it and restores the saved position when the tween
    /// completes.
    /// </summary>
    public void DisRolePanel()
    {
        Camera.main.SendMessage("playClickSound");
        Transform root = rolePanel.transform.Find("rootbg");
        Vector3 p = root.localPosition;
        root.DOLocalMoveY(p.y + 500, 0.3f).OnComplete(() =>
        {
            rolePanel.SetActive(false);
            root.localPosition = p;
        });
    }

    #endregion

    #region 租用或使用

    /// <summary>
    /// An index of 2 or more is an equip at Values[idx - 2]; smaller indices are guns. If Gold is
    /// below the price, the shop dialog opens and the method returns before anything is deducted.
    /// Otherwise the price is paid, the rental is added and PlayerData is saved.
    /// </summary>
    public void keyRent(GameObject obj)
    {
        int idx = obj.GetComponent<ButtonFlag>().mIdx;
        if (idx >= 2)
        {
            int mEquipId = mEquips.Values[idx - 2].mId;

            int price = NetEquipData.s_Instance.getEquipData(mEquipId).Price;
            if (price > PlayerData.Gold)
            {
                keyShowShopDialog("need more cash");
                return;
            }
            PlayerData.Gold -= price;
            PlayerData.addRendItem(mEquipId, (int)eItemRendType.ItemRentType_Equip);

            androidMethd.onEvent("rent_Equipment", "param," + mEquips.Values[idx - 2].mName);
        }
        else
        {
            int mGunId = mWeapons[idx].mId;
            int price = NetWeaponData.s_Instance.getWeaponData(mGunId).Price;

            if (price > PlayerData.Gold)
            {
                keyShowShopDialog("need more cash");
                return;
            }
            PlayerData.Gold -= price;
            PlayerData.addRendItem(mGunId, (int)eItemRendType.ItemRentType_Gun);

            androidMethd.onEvent("rent_Gun", "param," + mWeapons[idx].mName);
        }
        PlayerData.savtoFile();
        m_List.reloadData();
        Camera.main.SendMessage("playClickSound");
        updateGold();
        updateCash();
    }

    /// <summary>
    /// Puts the chosen item into its selection slot. Equips go by type; guns go to the handgun or
    /// other-gun selection by gun type. PlayerData is saved before the list reload hides this
    /// cell's put-on button.
    /// </summary>
    public void keyPutOn(GameObject obj)
    {
        int idx = obj.GetComponent<ButtonFlag>().mIdx;
        if (idx >= 2)
        {
            int mEquipId = mEquips.Values[idx - 2].mId;
            PlayerData.m_curMulityUsedEquip[(int)mEquips.Values[idx - 2].mEquipTpe] = mEquipId;
        }
        else
        {
            int mGunId = mWeapons[idx].mId;
            if (mWeapons[idx].mGunType == GUN_TYPE.GUN_TYPE_HANDGUN)
            {//手枪
                PlayerData.m_curMulityUsedHandgun = mGunId;
            }
			else
			{
				PlayerData.m_curMulityUsedOtherGunIdx = mGunId;
			}
        }
        PlayerData.savtoFile();
        Camera.main.SendMessage("playClickSound");
        m_List.reloadData();
    }

    #endregion

    //未使用
    private void actionExit()
    {
    }

    private void actionIn()
    {
    }
}
