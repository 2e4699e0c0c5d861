/*
 * Runs the arsenal screen: a two-column scroll list of weapons, equips or suipian taken from
 * Global, a detail panel for the selected entry, and handlers that buy with Gold or Diamond, craft
 * from suipian counts, or buy suipian in a chosen quantity. Awake fills the two filtered lists;
 * Start swaps the ScrollList callbacks for numberOfList and scrollListItem, wires the buttons,
 * slides the panels in and opens the weapon page. The fields mPageidx and mcurSelectedIdx are
 * shared by every handler to pick a list and an entry, so keyPages or IconTouched must set them
 * before updateSelected, keyBuy or keyCraft run. Leaving disables input, fades every child, then
 * hands the next view to UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;


namespace ixbeNex
{
    /// <summary>
    /// Screen component built on BaseUI; the ShowToast calls below have no definition in this
    /// class.
    /// </summary>
    public class ArsenalView : BaseUI
    {
        /// <summary>
        /// Only catalogue entries with BuyType of 0 or more, in Global.mWeapons enumeration order;
        /// list positions, not catalogue keys, are the indexes used by the cells and handlers.
        /// </summary>
        private List<structWeapon> listWeapon = new List<structWeapon>();
        /// <summary>
        /// Same rule as listWeapon, filled from Global.mEquips.
        /// </summary>
        private List<structEquip> listEquip = new List<structEquip>();

        /// <summary>
        /// Which data source the list and detail panel show; the third value draws from
        /// Global.mSuiPians and is not bound to any tab button here.
        /// </summary>
        public enum arseal_page { 
            upgrade_page_weapon,
            upgrade_page_equip,
            upgrade_page_items,
        }

        private GameObject mCanvas;
        private ScrollList mList;
        /// <summary>
        /// Read by numberOfList, scrollListItem, updateSelected, keyBuy and keyCraft to choose
        /// between listWeapon, listEquip and Global.mSuiPians.
        /// </summary>
        private arseal_page mPageidx;
        private GameObject mSelectedItems;
        /// <summary>
        /// Index into the current page's source; starts at -1 but keyPages in Start sets it to 0
        /// before any handler can read it.
        /// </summary>
        private int mcurSelectedIdx = -1;
        /// <summary>
        /// Entry index whose cell gets the upgrade_box_1 highlight when scrollListItem builds
        /// cells; kept equal to mcurSelectedIdx by IconTouched and keyPages.
        /// </summary>
        private int mSelectedCellIdx = 0;
        /// <summary>
        /// View handed to UIManager.setNextView after the exit fade finishes; keyToEquip sets it to
        /// the arsenal view and keyBack to none.
        /// </summary>
        private ui_view mNextView = ui_view.ui_view_none;

        /// <summary>
        /// Tutorial guide created in Start only while PlayerData.mIsTeachAddeuip is false; stays
        /// null otherwise, which is why later handlers also test it against null.
        /// </summary>
        private RectTransform mTeachPanel;
        /// <summary>
        /// Stored suipian purchase count XORed with mBuySuipianKey; the real count is always read
        /// as mBuySuipinNum ^ mBuySuipianKey, so both fields must be rewritten together.
        /// </summary>
        private int mBuySuipinNum = 0;
        private int mBuySuipianKey = 0;
        /// <summary>
        /// Quantity slider for suipian purchases; each handler that changes the count also pushes
        /// the decoded value into it.
        /// </summary>
        public Slider mbuySlider;
        /// <summary>
        /// Builds the filtered lists before Start, so numberOfList already has counts when the list
        /// is first reloaded.
        /// </summary>
        private void Awake()
        {
            updateData();
        }
        /// <summary>
        /// Rebuilds both lists from the Global catalogues; any earlier list index (mcurSelectedIdx)
        /// may point to a different entry after this runs.
        /// </summary>
        public void updateData()
        {
            listEquip.Clear();
            listWeapon.Clear();
            foreach (KeyValuePair<int, structWeapon> kp in Global.mWeapons)
            {
                // A negative BuyType keeps the weapon out of the arsenal; 0 means Gold and any
                // other non-negative value means Diamond in keyBuy.
                if (kp.Value.BuyType >= 0)
                {
                    listWeapon.Add(kp.Value);
                }
            }
            foreach (KeyValuePair<int, structEquip> kp in Global.mEquips)
            {
                if (kp.Value.BuyType >= 0)
                {
                    listEquip.Add(kp.Value);
                }
            }

        }
        /// <summary>
        /// Order matters: the list callbacks are replaced before keyPages calls reloadData, and the
        /// tutorial lookup of cell 1 needs the list already loaded.
        /// </summary>
        private void Start()
        {
            // During the tutorial, the counts of each suipian needed by the weapon keyed 4 are set
            // to exactly the amount it requires, so crafting it succeeds.
            if (!PlayerData.mIsTeachAddeuip)
            {
                structWeapon wpData=Global.mWeapons[4];
                for (int cnt = 0; cnt < wpData.mNeedSuiPianIdx.Length; cnt++)
                {
                    PlayerData.setSuiPianNum(wpData.mNeedSuiPianIdx[cnt], wpData.GetSuiPianeNum(cnt));
                }
            }

            // Every later lookup uses child names under this Canvas; renaming a child in the
            // prefab breaks the matching Find call with a null reference.
            mCanvas = transform.Find("Canvas").gameObject;
            mList = mCanvas.transform.Find("ListView").GetComponent<ScrollList>();
            // Removing a delegate built on the same target and method unsubscribes the list's own
            // defaults, so only this view supplies the row count and cells.
            mList.fCellNumber -= new TabviewView.cellNumberCountForTabview(mList.cellNumber);
            mList.fcellAtIndex -= new TabviewView.objectCellAtIdx(mList.tabCellAtIndex);
            // numberOfList gives rows and scrollListItem fills each row; fcellTouched goes to
            // cellTouched, which does nothing, because selection is handled per item by
            // IconTouched.
            mList.fCellNumber += new TabviewView.cellNumberCountForTabview(numberOfList);
            mList.fcellAtIndex += new TabviewView.objectCellAtIdx(scrollListItem);
            mList.fcellTouched += new TabviewView.onTabCellTouched(cellTouched);
            // Both gold-bar buttons open the shop; its exit callback refreshes the Gold and
            // Diamond labels.
            mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("img_gold_3").GetComponent<Button>().onClick.AddListener(keyShopDialog);
            mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("img_gold_2").GetComponent<Button>().onClick.AddListener(keyShopDialog);
          
            Button weaponBtn = mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalweapon_1").GetComponent<Button>();
            Button equipBtn = mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalequip_1").GetComponent<Button>();
            Button suipianBtn = mCanvas.transform.Find("img_arsenalbg_1").Find("btn_suipian").GetComponent<Button>();

            // The suipian tab's badge image is turned off, while cheackHeCheng manages the badges
            // on the other two tabs.
            suipianBtn.transform.Find("Image").gameObject.SetActive(false);
            weaponBtn.onClick.AddListener(()=> { keyPages(arseal_page.upgrade_page_weapon); });
            equipBtn.onClick.AddListener(() => { keyPages(arseal_page.upgrade_page_equip); });
            RectTransform arsealslider = mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").GetComponent<RectTransform>();
            RectTransform topbg= mCanvas.transform.Find("img_arsenalbg_1").Find("img_arsenalbg_2").GetComponent<RectTransform>();
            // Both top panels are moved up 100 units and tweened back to their original y over 0.5
            // s; for example, a y of 200 jumps to 300 and slides back to 200.
            Vector3 tempv3 = arsealslider.localPosition;
            tempv3.y += 100;
            arsealslider.localPosition = tempv3;
            Vector3 tempv4 = topbg.localPosition;
            tempv4.y += 100;
            topbg.localPosition = tempv4;
            arsealslider.DOLocalMoveY(tempv3.y - 100, 0.5f);
            topbg.DOLocalMoveY(tempv4.y - 100, 0.5f);



            // The detail panel starts 500 units to the right and slides back to its layout x over
            // 0.5 s.
            RectTransform slider = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").GetComponent<RectTransform>();
            Vector3 tempv = slider.localPosition;
            tempv.x += 500;
            slider.localPosition = tempv;
            slider.DOLocalMoveX(tempv.x - 500, 0.5f);

            mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("btn_buyBomb").GetComponent<Button>().onClick.AddListener(keyToEquip);
            mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("bnt_bagbuy_1").GetComponent<Button>().onClick.AddListener(keyBuy);

            mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("btn_gold_1").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(keyBack);



            // Opens the weapon page, which sets the selection to entry 0 and reloads the list;
            // this needs mbuySlider and the detail children to exist already.
            keyPages(arseal_page.upgrade_page_weapon);


            // The three requirement slots open the description dialog for the first, second or
            // third required suipian of the selected entry.
            Button prb1 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian1").GetComponent<Button>();
            Button prb2 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian2").GetComponent<Button>();
            Button prb3 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian3").GetComponent<Button>();
            prb1.onClick.AddListener(()=> { keySelectedSuiPian(0); });
            prb2.onClick.AddListener(() => { keySelectedSuiPian(1); });
            prb3.onClick.AddListener(() => { keySelectedSuiPian(2); });
            updateGold();
            updateCrystal();


            // Reloads again after the tutorial counts and labels are set, so getCellAtIdx(1) below
            // finds a built row.
            mList.reloadData();
            if (!PlayerData.mIsTeachAddeuip)
            {
                // Row 1's item2 is entry 1*2+1 = 3 of listWeapon under the two-per-row layout in
                // scrollListItem; the guide points at that cell.
                GameObject feature= mList.getCellAtIdx(1).transform.Find("item2").gameObject;
                // The guide prefab is parented to the Canvas and reset to its centre at unit
                // scale; its text is chosen by Global.resType, with English as the fallback.
                GameObject trs = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = trs.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition =UnityEngine.Vector2.zero;
                mTeachPanel.localScale = UnityEngine.Vector3.one;
                GuidView showgm = trs.GetComponent<GuidView>();
                showgm.setTargetObject(feature,(RectTransform)mCanvas.transform,false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    showgm.setDescrib("選擇武器", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    showgm.setDescrib("选择武器", 0.3f);
                }
                else
                {
                    showgm.setDescrib("choose the weapon", 0.3f);
                }
             
                showgm.setTextPanelPos(Vector2.zero);

                // Repeats the tutorial count setup after the list is built, leaving each required
                // suipian at exactly its needed amount.
                structWeapon wpData = Global.mWeapons[4];
                for (int cnt = 0; cnt < wpData.mNeedSuiPianIdx.Length; cnt++)
                {
                    PlayerData.setSuiPianNum(wpData.mNeedSuiPianIdx[cnt], wpData.GetSuiPianeNum(cnt));
                }
            }
        }
        /// <summary>
        /// Shows or hides the badge image on the weapon and equip tabs from
        /// Global.cheackWeaponHecheng and Global.cheackEquipHecheng; called after a craft changes
        /// counts.
        /// </summary>
        private void cheackHeCheng()
        {
            Transform btn1 = mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalweapon_1");
            Transform btn2 = mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalequip_1");
            btn1.Find("Image").gameObject.SetActive(Global.cheackWeaponHecheng());
            btn2.Find("Image").gameObject.SetActive(Global.cheackEquipHecheng());
        }
        /// <summary>
        /// idx 0 to 2 selects a slot in mNeedSuiPianIdx of the selected weapon or equip; on any
        /// other page suipianIdx stays 0 and the first suipian entry is shown.
        /// </summary>
        private void keySelectedSuiPian(int idx)
        {
            int suipianIdx=0;
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                suipianIdx = listWeapon[mcurSelectedIdx].mNeedSuiPianIdx[idx];
            }
            else if (mPageidx == arseal_page.upgrade_page_equip)
            {
                suipianIdx = listEquip[mcurSelectedIdx].mNeedSuiPianIdx[idx];
            }
            // Opens the UI_watchad DialogGet filled with the player's current count, the
            // description and the icon of that suipian; nothing is bought or changed.
            suiPianData suipian_data = Global.mSuiPians[suipianIdx];
            DialogGet dlg = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/"+ Global.mResRoottPath+"UI_watchad")).GetComponent<DialogGet>();
              int num = PlayerData.getSuiPianNum(suipianIdx);
              dlg.num = num;
             Text describ = dlg.bg.Find("txt_mission_1").GetComponent<Text>();
             describ.text = suipian_data.mDescrib;
              dlg.mRewardicom= suipian_data.mIcon;
             Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Shop callback that refreshes only the Gold label.
        /// </summary>
        private void packageCallBack()
        {

            updateGold();
        }

        /// <summary>
        /// The shop prefab path is built from Global.mResRoottPath; shopDialogExit is attached to
        /// its callback so both balance labels refresh when it reports back.
        /// </summary>
        private void keyShopDialog()
        {
          GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/"+ Global.mResRoottPath+"UI_shop1")).GetComponent<ShopDialog>().mCallBack +=shopDialogExit;
            Camera.main.SendMessage("playClickSound");
        }
        private void shopDialogExit()
        {
            updateGold();
            updateCrystal();
        }

       


        /// <summary>
        /// Polls Global.mupdateBuy every frame; while it is set and Global.mcurBuyidx is 8 or more,
        /// a buy_inShopSuccess Spine object is created under the Canvas on that frame.
        /// </summary>
        private void Update()
        {
            if (Global.mupdateBuy)
            {
                if (Global.mcurBuyidx >= 8)
                {
                    GameObject roleobj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                    //SkeletonGraphic
                    Spine.Unity.SkeletonGraphic sg = roleobj.GetComponent<Spine.Unity.SkeletonGraphic>();
                    roleobj.transform.parent = mCanvas.transform;
                    roleobj.transform.localPosition = Vector3.zero;
                    // Picks the Spine starting animation by mcurBuyidx, then Initialize(true)
                    // rebuilds the skeleton so the new starting animation plays; the object is
                    // destroyed after 2.4 s.
                    if (Global.mcurBuyidx >= 8)
                    {
                        sg.startingAnimation = "buy2";
                    }
                    else
                    {
                        sg.startingAnimation = "buy1";
                    }
                    sg.Initialize(true);
                    GameObject.Destroy(roleobj, 2.4f);

                }

            }
        }
        private void actionIn()
        { 

        }
        /// <summary>
        /// Row count is the source size divided by two, rounded up, because each cell holds two
        /// entries: 5 weapons give 5/2+1 = 3 rows, 4 give 2.
        /// </summary>
        int numberOfList()
        {
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                if (listWeapon.Count % 2 == 1)
                {
                    return listWeapon.Count / 2 + 1;
                }
                else
                {
                    return listWeapon.Count / 2 ;
                }
            }
            else if (mPageidx == arseal_page.upgrade_page_equip)
            {
                if (listEquip.Count % 2 == 1)
                {
                    return listEquip.Count / 2 + 1;
                }
                else
                {
                    return listEquip.Count / 2;
                }
            }
            else
            {
                // Any page other than weapon or equip counts Global.mSuiPians.
                if (Global.mSuiPians.Count % 2 == 1)
                {
                    return Global.mSuiPians.Count / 2 + 1;
                }
                else
                {
                    return Global.mSuiPians.Count / 2;
                }
            }
          
        }
      
        /// <summary>
        /// Sets UIManager's next view to the equip view, starts the exit fade, then stores the
        /// arsenal view in mNextView; the fade runs 0.5 s, so actionExitCallBack reads this value.
        /// </summary>
        private void keyToEquip()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_equip);
            actionExit();
            mNextView = ui_view.ui_view_arsenal;
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Attached to every shop dialog opened on a shortfall, so both balances refresh when it
        /// reports back.
        /// </summary>
        private void shodialogBuyCallback()
        {
            updateGold();
            updateCrystal();
        }

        /// <summary>
        /// Crafts the selected entry: every requirement is checked before any count is lowered, so
        /// a shortfall leaves all counts unchanged and shows a toast naming the first missing
        /// suipian.
        /// </summary>
        public void keyCraft()
        {

            // Only the weapon page crafts weapons; any other page goes to the equip branch and
            // indexes listEquip.
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                structWeapon wpData = listWeapon[mcurSelectedIdx];
                // Requirement cnt is suipian mNeedSuiPianIdx[cnt] in amount GetSuiPianeNum(cnt);
                // having exactly the amount is enough, since only a strictly smaller count fails.
                for (int cnt = 0; cnt < wpData.mNeedSuiPianIdx.Length; cnt++)
                {
                    if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[cnt]) < wpData.GetSuiPianeNum(cnt))
                    {
                        suiPianData suipian_data = Global.mSuiPians[wpData.mNeedSuiPianIdx[cnt]];
                        ShowToast((RectTransform)mCanvas.transform, "need more " + suipian_data.mName, Color.white, "UITexture/toast_0", 20);
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                }
                // Subtracts each requirement; for example, holding 7 of a suipian that needs 5
                // leaves 2.
                for (int cnt = 0; cnt < wpData.mNeedSuiPianIdx.Length; cnt++)
                {
                    int wnt2 = wpData.mNeedSuiPianIdx[cnt];
                    PlayerData.setSuiPianNum(wnt2, PlayerData.getSuiPianNum(wnt2) - wpData.GetSuiPianeNum(cnt));
                }
                // The new weapon is shown in a SellDialog with DisSell, and the
                // hecheng_ItemSuccess effect is parented to that dialog's Canvas and destroyed
                // after 1.5 s.
                playerWeapon newWeapon = PlayerData.addWeapon(wpData.mId);

                lormeRel.androidMethd.onEvent("arsenal_Craft_Gun", "param," + wpData.mName);
                SellDialog seldlg= GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/"+ Global.mResRoottPath+"UI_equipbox 1")).GetComponent<SellDialog>();
                seldlg.wpData = newWeapon;

                seldlg.DisSell();
                GameObject succObj= GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/hecheng_ItemSuccess"));
                succObj.transform.parent = seldlg.transform.Find("Canvas").gameObject.transform;
                succObj.transform.localPosition = Vector3.zero;
                GameObject.Destroy(succObj,1.5f);
            }
            else
            {
                structEquip equipData = listEquip[mcurSelectedIdx];
                for (int cnt = 0; cnt < equipData.mNeedSuiPianIdx.Length; cnt++)
                {
                    if (PlayerData.getSuiPianNum(equipData.mNeedSuiPianIdx[cnt]) < equipData.GetSuiPianeNum(cnt))
                    {
                        suiPianData suipian_data = Global.mSuiPians[equipData.mNeedSuiPianIdx[cnt]];
                        ShowToast((RectTransform)mCanvas.transform, "need more " + suipian_data.mName, Color.white, "UITexture/toast_0", 20);
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                }
                for (int cnt = 0; cnt < equipData.mNeedSuiPianIdx.Length; cnt++)
                {
                    int wnt2 = equipData.mNeedSuiPianIdx[cnt];
                    PlayerData.setSuiPianNum(wnt2, PlayerData.getSuiPianNum(wnt2) - equipData.GetSuiPianeNum(cnt));
                }
                playerEquip newWeapon = PlayerData.addEquip(equipData.mId);

                lormeRel.androidMethd.onEvent("arsenal_Craft_Equip", "param," + equipData.mName);
                SellDialog seldlg = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/"+ Global.mResRoottPath +"UI_equipbox 1")).GetComponent<SellDialog>();
                seldlg.eqpData = newWeapon;

                seldlg.DisSell();
                   GameObject succObj = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/hecheng_ItemSuccess"));
                succObj.transform.parent = seldlg.transform.Find("Canvas").gameObject.transform;
                succObj.transform.localPosition = Vector3.zero;
                GameObject.Destroy(succObj, 1.5f);
            }
           
            // Shared tail for both branches: the save, requirement labels, list counts and tab
            // badges are refreshed only after a successful craft, since a shortfall returns
            // earlier.
            Camera.main.SendMessage("playClickSound");
            PlayerData.savtoFile();
            updateSuiPiane();
            mList.reloadData();

            // Tutorial step: the guide moves to the back button and its text panel is hidden.
            if (!PlayerData.mIsTeachAddeuip&&mTeachPanel!=null)
            {
                GameObject feature = mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("btn_gold_1").gameObject;
                GuidView gdv= mTeachPanel.GetComponent<GuidView>();
                gdv.setTargetObject(feature, (RectTransform)mCanvas.transform, false);
                gdv.mTxtPanel.gameObject.SetActive(false);
                lormeRel.androidMethd.onEvent("teach-ArsenalView_hecheng", "param,1");
            }
            cheackHeCheng();

            Camera.main.SendMessage("playeSound", "ui_upgrade");
        }
        /// <summary>
        /// Buys the selected weapon or equip outright: BuyType 0 spends Gold, anything else spends
        /// Diamond, and a balance equal to the price is enough.
        /// </summary>
        private void keyBuy()
        {

            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
              
                structWeapon wpData = listWeapon[mcurSelectedIdx];
                // A Gold shortfall opens the shop with a "need more cash" toast and returns before
                // anything is deducted or granted.
                if (wpData.BuyType == 0)
                {
                    if (PlayerData.Gold < wpData.Price)
                    {
                        ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                        item.mCallBack += shodialogBuyCallback;
                        item.setInitToast("need more cash");
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                    // Deducts, refreshes the label and reports the spend; for example, Gold 1200
                    // and Price 800 leave 400.
                    PlayerData.Gold -= wpData.Price;
                    updateGold();
                    lormeRel.androidMethd.onUse("Cash", wpData.Price);
                }
                else
                {
                    // Diamond shortfall opens the same shop with a "need more gold" toast.
                    if (PlayerData.Diamond < wpData.Price)
                    {
                        ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                        item.mCallBack += shodialogBuyCallback;
                        item.setInitToast("need more gold");
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                    PlayerData.Diamond -= wpData.Price;
                    updateCrystal();
                    lormeRel.androidMethd.onPurchase(wpData.mName, 1, wpData.Price);
                }
                // The item is added and saved before the toast and dialog, so the purchase
                // persists even if the display steps fail.
                playerWeapon newWeapon = PlayerData.addWeapon(wpData.mId);
                PlayerData.savtoFile();
                lormeRel.androidMethd.onEvent("arsenalBuy", "param," + wpData.mName);
                // Toast text is picked by Global.resType, with English as the fallback.
                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "成功購買:" + wpData.mName, Color.white, "UITexture/toast_0", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast((RectTransform)mCanvas.transform, "购买成功:" + wpData.mName, Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "you have got:" + wpData.mName, Color.white, "UITexture/toast_0", 20);
                }
                // Shows the new weapon in a SellDialog with DisSell; the buy_ItemSuccess effect
                // sits on its Canvas for 1.7 s.
                SellDialog seldlg = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")).GetComponent<SellDialog>();
                seldlg.wpData = newWeapon;
                seldlg.DisSell();

                GameObject succObj = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
                succObj.transform.parent = seldlg.transform.Find("Canvas").gameObject.transform;
                succObj.transform.localPosition = Vector3.zero;
                GameObject.Destroy(succObj, 1.7f);
            }
            else
            {
                // Same flow as the weapon branch for any page other than weapon, indexing
                // listEquip.
                structEquip equipData = listEquip[mcurSelectedIdx];
                if (equipData.BuyType == 0)
                {
                    if (PlayerData.Gold < equipData.Price)
                    {
                        ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                        item.mCallBack += shodialogBuyCallback;
                        item.setInitToast("need more cash");
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                    PlayerData.Gold -= equipData.Price;
                    updateGold();
                    lormeRel.androidMethd.onUse("Cash", equipData.Price);
                }
                else
                {
                    if (PlayerData.Diamond < equipData.Price)
                    {
                        ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                        item.mCallBack += shodialogBuyCallback;
                        item.setInitToast("need more gold");
                        Camera.main.SendMessage("playSoundError");
                        return;
                    }
                    PlayerData.Diamond -= equipData.Price;
                    updateCrystal();
                    lormeRel.androidMethd.onPurchase(equipData.mName, 1, equipData.Price);
                }
                playerEquip newWeapon = PlayerData.addEquip(equipData.mId);
                PlayerData.savtoFile();
                lormeRel.androidMethd.onEvent("arsenalBuy", "param," + equipData.mName);

                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "成功購買:" + equipData.mName, Color.white, "UITexture/toast_0", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast((RectTransform)mCanvas.transform, "购买成功:" + equipData.mName, Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "you have got:" + equipData.mName, Color.white, "UITexture/toast_0", 20);
                }
                SellDialog seldlg = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")).GetComponent<SellDialog>();
                seldlg.eqpData = newWeapon;
                seldlg.DisSell();
             
                GameObject succObj = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
                succObj.transform.parent = seldlg.transform.Find("Canvas").gameObject.transform;
                succObj.transform.localPosition = Vector3.zero;
                GameObject.Destroy(succObj, 1.7f);
            }

            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Raises the suipian purchase count by one, up to 100, and re-encodes it under a fresh
        /// random key.
        /// </summary>
        public void keyAddBuySuiPian()
        {
            // Decodes the stored pair; with key 300 and stored 297, 297 ^ 300 = 5.
            int idx = mBuySuipinNum ^ mBuySuipianKey;
            // 100 is the upper limit; at 100 only the error sound plays and nothing changes.
            if (idx >= 100)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            idx += 1;
            // A new key from 0 to 65534 is drawn each time and the count is XORed with it; for
            // example, count 6 with key 300 is stored as 298.
            mBuySuipianKey =UnityEngine.Random.Range(0, 65535);
            mBuySuipinNum = mBuySuipianKey ^ idx;
            // Keeps the slider in step with the decoded count before updateSelected redraws the
            // buy count and price.
            mbuySlider.value = idx;
            Camera.main.SendMessage("playClickSound");
            updateSelected();
        }
        /// <summary>
        /// Slider handler: takes the slider value as the new count and re-encodes it only when it
        /// differs from the stored count, so a value already stored causes no rewrite.
        /// </summary>
        public void KeyBuySliderEvent(Slider sd)
        {
            int newIdx = (int)sd.value;
            int curIdx = mBuySuipianKey ^ mBuySuipinNum;
            // No range check here; the count follows whatever value the slider reports.
            if (newIdx != curIdx)
            {
                mBuySuipianKey = UnityEngine.Random.Range(0, 65535);
                mBuySuipinNum = mBuySuipianKey ^ newIdx;
                updateSelected();
            }
        }
        /// <summary>
        /// Lowers the count by one with a floor of 1, using the same re-encoding as
        /// keyAddBuySuiPian.
        /// </summary>
        public void keyReduceBuySuiPian()
        {
            int idx = mBuySuipinNum ^ mBuySuipianKey;
            if (idx <= 1)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            idx -= 1;
            mBuySuipianKey = UnityEngine.Random.Range(0, 65535);
            mBuySuipinNum = mBuySuipianKey ^ idx;
            mbuySlider.value = idx;
            Camera.main.SendMessage("playClickSound");
            updateSelected();
        }
        /// <summary>
        /// Buys the selected suipian in the chosen quantity; the total is the quantity times the
        /// unit price, and mPtype 0 pays with Gold, anything else with Diamond.
        /// </summary>
        public void keyBuySuipian()
        {
            suiPianData wpData = Global.mSuiPians[mcurSelectedIdx];
            // With 3 chosen and a unit Price of 50, price is 150.
            int num=mBuySuipinNum ^ mBuySuipianKey;
            int price = num* wpData.Price;
            if (wpData.mPtype == 0)
            {
                // A price equal to the balance is affordable; only a larger price opens the shop
                // with a toast and returns.
                if (price > PlayerData.Gold)
                {
                    ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                    item.mCallBack += shodialogBuyCallback;
                    item.setInitToast("need more cash");
                    Camera.main.SendMessage("playSoundError");
                    return;
                }

                PlayerData.Gold -= price;
            
            }
            else
            {
                if (price > PlayerData.Diamond)
                {
                    ShopDialog item = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                    item.mCallBack += shodialogBuyCallback;
                    item.setInitToast("need more gold");
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                PlayerData.Diamond -= price;
               
            }
            // Adds the whole quantity to the suipian keyed by mId, saves, and refreshes both
            // balance labels.
            PlayerData.setSuiPianNum(wpData.mId, PlayerData.getSuiPianNum(wpData.mId) + num);
            PlayerData.savtoFile();
            updateGold();
            updateCrystal();
           
            lormeRel.androidMethd.onEvent("arsenalBuy_"+wpData.mName, "param,1");
            if (Global.resType == res_Location.res_Location_cht)
            {
                ShowToast((RectTransform)mCanvas.transform, "成功購買:" + wpData.mName+"+ "+num, Color.white, "UITexture/toast_0", 20);
            }
            else if (Global.resType == res_Location.res_Location_ch)
            {
                ShowToast((RectTransform)mCanvas.transform, "购买成功:" + wpData.mName + "+ " + num, Color.white, "UITexture/toast_0", 20);
            }
            else
            {
                ShowToast((RectTransform)mCanvas.transform, "you have got:" + wpData.mName+ "+ "+num, Color.white, "UITexture/toast_0", 20);
            }
            // The UI_watchad dialog shows the amount bought with the suipian icon and description;
            // the success effect is parented to its Canvas for 1.7 s.
            DialogGet dlg = GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad")).GetComponent<DialogGet>();
            dlg.num = num;
            Text describ = dlg.bg.Find("txt_mission_1").GetComponent<Text>();
            describ.text = wpData.mDescrib;
            dlg.mRewardicom = wpData.mIcon;
            GameObject succObj= GameObject.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
            succObj.transform.parent = dlg.transform.Find("Canvas").gameObject.transform;
            succObj.transform.localPosition = Vector3.zero;
            GameObject.Destroy(succObj, 1.7f);



            Camera.main.SendMessage("playClickSound");
            // Reload so the "x N" counts on the suipian page cells show the new total.
            mList.reloadData();
        }
        /// <summary>
        /// Builds or recycles one row; row idx shows entries idx*2 and idx*2+1, so row 2 shows
        /// entries 4 and 5.
        /// </summary>
        public GameObject scrollListItem(TabviewView tbv, int idx)
        {
            // Reuses a cell from the list's queue when one exists; otherwise a copy of
            // mList.mCellItem is made.
            GameObject obj = tbv.dequeueCell();
            if (obj == null)
            {
                obj = GameObject.Instantiate<GameObject>(mList.mCellItem);
            }



            for (int cnt = 0; cnt < 2; cnt++)
            {
                // Entry index for this half of the row; a last row with an odd count has its
                // second half past the end and is drawn empty.
                int curidx = idx * 2 + cnt;

                Transform item = obj.transform.Find("item" + (cnt + 1));
                ArsealCellData idata = item.GetComponent<ArsealCellData>();
                // ArsealCellData is added only once per item object, and the click listener is
                // attached at that moment, so recycled cells never gain a second listener.
                if (idata == null)
                {
                    idata = item.gameObject.AddComponent<ArsealCellData>();
                    // item is declared inside the loop body, so each lambda captures its own half
                    // of the row.
                    item.GetComponent<Button>().onClick.AddListener(() => { IconTouched(item.gameObject); });
                }
                if (mPageidx == arseal_page.upgrade_page_weapon)
                {
                    idata.mCllItemIdx = idx;
                    idata.mUserData = curidx;
                    // The "hc" mark is always hidden here, on every page.
                    Transform hcmark=item.transform.Find("hc");
                    hcmark.gameObject.SetActive(false);
                    // Past the end of listWeapon: icon, text and all six star objects are hidden,
                    // and IconTouched rejects taps here by the same bound.
                    if (curidx >= listWeapon.Count)
                    {
                        item.Find("icon").gameObject.SetActive(false);
                        item.Find("Text").gameObject.SetActive(false);
                        hcmark.gameObject.SetActive(false);
                        for (int cnt2 = 1; cnt2 <= 6; cnt2++)
                        {
                            item.Find("star" + cnt2).gameObject.SetActive(false);

                        }
                    }
                    else
                    {
                        structWeapon wpData = listWeapon[curidx];
                        Image img = item.Find("icon").GetComponent<Image>();
                        img.gameObject.SetActive(true);
                        img.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mIcon);
                        // Weapon icons are tilted -20 degrees; the equip branch resets the
                        // rotation to zero because the cell may have been recycled from the weapon
                        // page.
                        img.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                        item.Find("Text").gameObject.SetActive(false);
                        // Star objects 1 to 6 are shown up to xingji; for example, xingji 4 shows
                        // stars 1 to 4 and hides 5 and 6.
                        for (int cnt2 = 1; cnt2 <= 6; cnt2++)
                        {
                            if (cnt2 <= wpData.xingji)
                            {
                                item.Find("star" + cnt2).gameObject.SetActive(true);
                            }
                            else
                            {
                                item.Find("star" + cnt2).gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else if (mPageidx == arseal_page.upgrade_page_equip)
                {
                    idata.mCllItemIdx = idx;
                    idata.mUserData = curidx;

                    Image img = item.Find("icon").GetComponent<Image>();
                    Transform hcmark = item.transform.Find("hc");
                    hcmark.gameObject.SetActive(false);
                    // Past the end of listEquip: text, mark, icon and stars are hidden.
                    if (curidx >= listEquip.Count)
                    {
                        item.Find("Text").gameObject.SetActive(false);
                        hcmark.gameObject.SetActive(false);
                        img.gameObject.SetActive(false);
                        for (int cnt2 = 1; cnt2 <= 6; cnt2++)
                        {
                            item.Find("star" + cnt2).gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        structEquip wpData = listEquip[curidx];
                        idata.mCllItemIdx = idx;
                        idata.mUserData = curidx;

                        img.gameObject.SetActive(true);
                        img.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        img.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mIcon);
                        item.Find("Text").gameObject.SetActive(false);
                        for (int cnt2 = 1; cnt2 <= 6; cnt2++)
                        {
                            if (cnt2 <= wpData.xingji)
                            {
                                item.Find("star" + cnt2).gameObject.SetActive(true);
                            }
                            else
                            {
                                item.Find("star" + cnt2).gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    idata.mCllItemIdx = idx;
                    idata.mUserData = curidx;
                    Image img = item.Find("icon").GetComponent<Image>();
                    Transform hcmark = item.transform.Find("hc");
                    Text describ = item.Find("Text").GetComponent<Text>();
                    // On the suipian page an empty slot hides only the icon and count text; stars
                    // and mark are hidden below for every item.
                    if (curidx >= Global.mSuiPians.Count)
                    {
                        img.gameObject.SetActive(false);
                        describ.gameObject.SetActive(false);
                    }
                    else
                    {
                        suiPianData wpData = Global.mSuiPians[curidx];
                        string ic = wpData.mIcon;
                        // The suipian sprite path is the stored icon path with "arsenal_" replaced
                        // by "box_"; the same rewrite is used in updateSelected.
                        ic = ic.Replace("arsenal_", "box_");
                        img.sprite = UnityEngine.Resources.Load<Sprite>(ic);
                        img.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                        describ.gameObject.SetActive(true);
                        // Shows the player's current count of that suipian, for example "x 12".
                        describ.text = "x " + PlayerData.getSuiPianNum(wpData.mId);
                        img.gameObject.SetActive(true);

                    }
                    hcmark.gameObject.SetActive(false);
                    for (int cnt2 = 1; cnt2 <= 6; cnt2++)
                    {
                        item.Find("star" + cnt2).gameObject.SetActive(false);
                    }
                }
                // Highlights the item whose entry index equals mSelectedCellIdx and remembers it
                // in mSelectedItems, so IconTouched can reset it on the next tap.
                Image bg = item.GetComponent<Image>();

                if (curidx ==mSelectedCellIdx )
                {
                    bg.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_1");
                    mSelectedItems = item.gameObject;
                }
                else
                {
                    bg.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_2");
                }

            }

            return obj;
        }

        /// <summary>
        /// Tap handler for one half of a row: rejects empty slots with the error sound, moves the
        /// highlight, makes the tapped entry the selection and resets the buy count to 1.
        /// </summary>
        public void IconTouched(GameObject obj)
        {
            ArsealCellData scIItem = obj.GetComponent<ArsealCellData>();
            // The bound check uses the entry index stored by scrollListItem against the current
            // page's source size.
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                if (scIItem.mUserData >= listWeapon.Count)
                {
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
            }
            else if (mPageidx == arseal_page.upgrade_page_equip)
            {
                if (scIItem.mUserData >= listEquip.Count)
                {
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
            }
            else
            {
                if (scIItem.mUserData >= Global.mSuiPians.Count)
                {
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
            }
            // Only the previously remembered item is un-highlighted; a recycled cell gets its
            // sprite again from scrollListItem on the next reload.
            if (mSelectedItems != null)
            {
                Image bg = mSelectedItems.GetComponent<Image>();
                bg.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_2");
            }
            Image img = obj.GetComponent<Image>();
            mSelectedItems = obj;
            // Both indexes take the tapped entry, so later handlers and the next reload agree on
            // the selection.
            mSelectedCellIdx = scIItem.mUserData;
            mcurSelectedIdx = mSelectedCellIdx;
            img.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/upgrade/upgrade_box_1");

            // Resets the count to 1 using the current key without drawing a new one; 1 ^ key
            // decodes back to 1.
            mBuySuipinNum = mBuySuipianKey ^ 1;
            mbuySlider.value = 1;
            updateSelected();

            Camera.main.SendMessage("playClickSound");
            // Tutorial step: after a weapon is chosen, the guide moves to the btn_hecheng button
            // with localized text and the text panel shifted down 50.
            if (!PlayerData.mIsTeachAddeuip&&mTeachPanel!=null)
            {
                
                GameObject feature = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("btn_hecheng").gameObject;
                GuidView gdv = mTeachPanel.GetComponent<GuidView>();
                gdv.setTargetObject(feature, (RectTransform)mCanvas.transform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gdv.setDescrib("點擊合成武器",0);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gdv.setDescrib("点击合成武器", 0);
                }
                else
                {
                    gdv.setDescrib("Tap to craft new gun", 0);
                }
                gdv.setTextPanelPos(new Vector2(0, -50));

                lormeRel.androidMethd.onEvent("teach-ArsenalView_selectedweapon", "param,1");
            }
        }
        /// <summary>
        /// Receives the list's whole-cell touches; selection comes from the per-item buttons.
        /// </summary>
        public void cellTouched(GameObject cell, int idx)
        {

        }
        /// <summary>
        /// Redraws the detail panel for mcurSelectedIdx on the current page; it needs that index to
        /// be valid for the page's source, which keyPages and IconTouched both guarantee.
        /// </summary>
        public void updateSelected()
        {
            Image icon = mCanvas.transform.Find("img_arsenalbg_1").Find("img_arsenalbg_4").Find("img_arsenalgun_1").GetComponent<Image>();
            Text describe = mCanvas.transform.Find("img_arsenalbg_1").Find("img_arsenalbg_4").Find("txt_equipgun_1").GetComponent<Text>();
            Text txtflydata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("txt_bag_2").GetComponent<Text>();
            Image pinjiimg = mCanvas.transform.Find("img_arsenalbg_1").Find("pinji").GetComponent<Image>();
            icon.gameObject.SetActive(true);
            describe.gameObject.SetActive(true);
            Color col;
            // The active tab is tinted white and the others gray; the weapon and equip pages show
            // txt_equipmentdata and hide the suipian panel, and the third page does the reverse.
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalweapon_1").GetComponent<Image>().color = Color.white;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalequip_1").GetComponent<Image>().color = Color.gray;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_suipian").GetComponent<Image>().color = Color.gray;
                pinjiimg.gameObject.SetActive(true);
                mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").gameObject.SetActive(true);
                mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").gameObject.SetActive(false);

                // Weapon stats are written into the number2, replace2, speed2 and hit2 rows; the
                // defense, movement and health rows used by equips are hidden.
                structWeapon wpData = listWeapon[mcurSelectedIdx];
                icon.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mIcon);
                describe.text = wpData.mName;
                txtflydata.text = wpData.mDescrib;
                pinjiimg.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mfenjiIcon);

                GameObject bomb = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_defense").gameObject;
                GameObject movement = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_movement").gameObject;
                GameObject health = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_health").gameObject;
                bomb.SetActive(false);
                movement.SetActive(false);
                health.SetActive(false);

                GameObject arsealdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_number2").gameObject;
                GameObject lossdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_replace2").gameObject;
                GameObject speeddata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_speed2").gameObject;
                GameObject hitdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_hit2").gameObject;
                arsealdata.SetActive(true);
                lossdata.SetActive(true);
                speeddata.SetActive(true);
                hitdata.SetActive(true);
                Text arseadata = arsealdata.transform.Find("txt_number22").GetComponent<Text>();
                Text lossdatas = lossdata.transform.Find("txt_replace22").GetComponent<Text>();
                Text speeddatas = speeddata.transform.Find("txt_speed22").GetComponent<Text>();
                Text hitdatas = hitdata.transform.Find("txt_hit22").GetComponent<Text>();
             
                // Atk goes into the hit row, FireRate into speed, BulletTime into replace and
                // BulletNUm into number.
                hitdatas.text = wpData.Atk + "";
                speeddatas.text = wpData.FireRate + "";
                lossdatas.text = wpData.BulletTime + "";
                arseadata.text = wpData.BulletNUm + "";

                Image buyIcon= mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("golfIcon").GetComponent<Image>();
                // The currency icon follows keyBuy's rule: BuyType 0 shows the Gold sprite, any
                // other value the Diamond sprite.
                if (wpData.BuyType == 0)
                {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/battle/battle_gold_1");
                }
                else
                {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/battle/battle_gold_2");
                }

                mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("txt_bar_1").GetComponent<Text>().text = wpData.Price + "";

            }
            else if (mPageidx == arseal_page.upgrade_page_equip)
            {
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalweapon_1").GetComponent<Image>().color = Color.gray;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalequip_1").GetComponent<Image>().color = Color.white;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_suipian").GetComponent<Image>().color = Color.gray;
                pinjiimg.gameObject.SetActive(true);
                mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").gameObject.SetActive(true);
                mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").gameObject.SetActive(false);

                // Equips reuse the txt_replace22, txt_speed22 and txt_hit22 labels inside the
                // defense, movement and health rows for Defense, MoveMole and AddHp, and the
                // weapon rows are hidden.
                structEquip wpData = listEquip[mcurSelectedIdx];
                icon.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mIcon);
                describe.text = wpData.mName;
                txtflydata.text = wpData.mDescrib;
                pinjiimg.sprite = UnityEngine.Resources.Load<Sprite>(wpData.mfenjiIcon);
                GameObject arsealdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_number2").gameObject;
                GameObject lossdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_replace2").gameObject;
                GameObject speeddata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_speed2").gameObject;
                GameObject hitdata = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_hit2").gameObject;
                arsealdata.SetActive(false);
                lossdata.SetActive(false);
                speeddata.SetActive(false);
                hitdata.SetActive(false);

                GameObject bomb = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_defense").gameObject;
                GameObject movement = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_movement").gameObject;
                GameObject health = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("img_health").gameObject;

                bomb.SetActive(true);
                movement.SetActive(true);
                health.SetActive(true);
                Text lossdatas = bomb.transform.Find("txt_replace22").GetComponent<Text>();
                Text speeddatas = movement.transform.Find("txt_speed22").GetComponent<Text>();
                Text hitdatas = health.transform.Find("txt_hit22").GetComponent<Text>();
                lossdatas.text = wpData.Defense + "";
                speeddatas.text = wpData.MoveMole + "";
                hitdatas.text = wpData.AddHp + "";
                Image buyIcon = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("golfIcon").GetComponent<Image>();
                if (wpData.BuyType == 0)
                {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/battle/battle_gold_1");
                }
                else
                {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/battle/battle_gold_2");
                }

                mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("txt_bar_1").GetComponent<Text>().text = wpData.Price + "";
            }
            else
            {
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalweapon_1").GetComponent<Image>().color = Color.gray;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_arsenalequip_1").GetComponent<Image>().color = Color.gray;
                mCanvas.transform.Find("img_arsenalbg_1").Find("btn_suipian").GetComponent<Image>().color = Color.white;
                pinjiimg.gameObject.SetActive(false);
                mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").gameObject.SetActive(false);
                mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").gameObject.SetActive(true);

                // On the third page the detail shows the suipian's name, description and the
                // player's current count; the icon path gets the same "arsenal_" to "box_" rewrite
                // as the list cells.
                suiPianData wpData = Global.mSuiPians[mcurSelectedIdx];

                string ic= wpData.mIcon;
                ic= ic.Replace("arsenal_", "box_");
                icon.sprite = UnityEngine.Resources.Load<Sprite>(ic);
                Text arsealdata = mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").Find("describ").GetComponent<Text>();
                Text hitdatas = mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").Find("txtnum").GetComponent<Text>();
                describe.text = wpData.mName;
                arsealdata.text = wpData.mDescrib;
                hitdatas.text = PlayerData.getSuiPianNum(wpData.mId)+"";

                // The buy count on the slider handle and the total price are both decoded from the
                // XOR pair; for example, 4 chosen at a Price of 25 shows 100.
                Text buynums = mbuySlider.handleRect.Find("buynum").GetComponent<Text>();
                Image buyIcon = mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").Find("buyicon").GetComponent<Image>();
                Text price = mCanvas.transform.Find("img_arsenalbg_1").Find("suipian").Find("price").GetComponent<Text>();
                buynums.text = (mBuySuipinNum ^ mBuySuipianKey) +"";
                // mPtype 0 shows the achievevment_gift_1 icon, matching the Gold payment in
                // keyBuySuipian; any other value shows achievevment_gift_2.
                if (wpData.mPtype == 0)
                {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_1");
                }
                else {
                    buyIcon.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_2");
                }
                price.text=((mBuySuipinNum ^ mBuySuipianKey)* wpData.Price) + "";
            }
            // The main icon is made transparent and faded back in over 0.5 s on every redraw.
            col = icon.color;
            col.a = 0;
            icon.color = col;
            icon.DOFade(1, 0.5f);
            // Always redraws the three requirement slots after the detail, on every page.
            updateSuiPiane();
        }
        /// <summary>
        /// Fills the three requirement slots of the selected entry with icon, owned count and
        /// "/needed" text, and swaps the craft button sprite by whether all three are met.
        /// </summary>
        private void updateSuiPiane()
        {
            Image prb1 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian1").GetComponent<Image>();
            Image prb2 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian2").GetComponent<Image>();
            Image prb3 = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("suipian3").GetComponent<Image>();
            Text txtNum1 = prb1.transform.Find("Text0").GetComponent<Text>();
            Text txtmaxnum1 = prb1.transform.Find("Text1").GetComponent<Text>();
            Text txtNum2 = prb2.transform.Find("Text0").GetComponent<Text>();
            Text txtmaxnum2 = prb2.transform.Find("Text1").GetComponent<Text>();
            Text txtNum3 = prb3.transform.Find("Text0").GetComponent<Text>();
            Text txtmaxnum3 = prb3.transform.Find("Text1").GetComponent<Text>();
            Button btnCraft = mCanvas.transform.Find("img_arsenalbg_1").Find("txt_equipmentdata").Find("btn_hecheng").GetComponent<Button>();
            // Set false when any slot is short; for example, owning 2 against a need of 5 turns
            // that count red and gives arsenal_btn_4_1 instead of arsenal_btn_4.
            bool isok = true;
            if (mPageidx == arseal_page.upgrade_page_weapon)
            {
                structWeapon wpData = listWeapon[mcurSelectedIdx];
                // Reads mNeedSuiPianIdx[0] to [2] directly, so each weapon in the list needs at
                // least three required suipian entries or this throws.
                suiPianData pd1 = Global.mSuiPians[wpData.mNeedSuiPianIdx[0]];
                suiPianData pd2 = Global.mSuiPians[wpData.mNeedSuiPianIdx[1]];
                suiPianData pd3 = Global.mSuiPians[wpData.mNeedSuiPianIdx[2]];
                prb1.sprite = UnityEngine.Resources.Load<Sprite>(pd1.mIcon);
                prb2.sprite = UnityEngine.Resources.Load<Sprite>(pd2.mIcon);
                prb3.sprite = UnityEngine.Resources.Load<Sprite>(pd3.mIcon);
                
                txtNum1.text = PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[0]) + "";
                txtNum2.text = PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[1]) + "";
                txtNum3.text = PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[2]) + "";

                // Required amounts come from GetSuiPianeNum with the same slot index, matching the
                // amounts keyCraft checks and subtracts.
                txtmaxnum1.text = "/" + wpData.GetSuiPianeNum(0);
                txtmaxnum2.text = "/" + wpData.GetSuiPianeNum(1);
                txtmaxnum3.text = "/" + wpData.GetSuiPianeNum(2);
                // Red marks a count below the need; meeting it exactly turns it green, the same
                // comparison keyCraft uses.
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[0]) < wpData.GetSuiPianeNum(0))
                {
                    txtNum1.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum1.color = Color.green;
                }
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[1]) < wpData.GetSuiPianeNum(1))
                {
                    txtNum2.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum2.color = Color.green;
                }
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[2]) < wpData.GetSuiPianeNum(2))
                {
                    txtNum3.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum3.color = Color.green;
                }
            }
            else
            {
                // Any page other than weapon indexes listEquip here with mcurSelectedIdx.
                structEquip wpData = listEquip[mcurSelectedIdx];
                suiPianData pd1 = Global.mSuiPians[wpData.mNeedSuiPianIdx[0]];
                suiPianData pd2 = Global.mSuiPians[wpData.mNeedSuiPianIdx[1]];
                suiPianData pd3 = Global.mSuiPians[wpData.mNeedSuiPianIdx[2]];
                prb1.sprite = UnityEngine.Resources.Load<Sprite>(pd1.mIcon);
                prb2.sprite = UnityEngine.Resources.Load<Sprite>(pd2.mIcon);
                prb3.sprite = UnityEngine.Resources.Load<Sprite>(pd3.mIcon);
                txtNum1.text =PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[0])+"";
                txtNum2.text = PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[1]) + "";
                txtNum3.text = PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[2]) + "";

                txtmaxnum1.text ="/"+ wpData.GetSuiPianeNum(0);
                txtmaxnum2.text = "/" + wpData.GetSuiPianeNum(1);
                txtmaxnum3.text = "/" + wpData.GetSuiPianeNum(2);
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[0]) < wpData.GetSuiPianeNum(0))
                {
                    txtNum1.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum1.color = Color.green;
                }
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[1]) < wpData.GetSuiPianeNum(1))
                {
                    txtNum2.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum2.color = Color.green;
                }
                if (PlayerData.getSuiPianNum(wpData.mNeedSuiPianIdx[2]) < wpData.GetSuiPianeNum(2))
                {
                    txtNum3.color = Color.red;
                    isok = false;
                }
                else
                {
                    txtNum3.color = Color.green;
                }
            }
            // The sprite only reflects the counts; keyCraft repeats the checks itself.
            if (isok)
            {
                btnCraft.image.sprite=UnityEngine.Resources.Load<Sprite>("UITexture/arsenal/arsenal_btn_4");
            }
            else
            {
                btnCraft.image.sprite = UnityEngine.Resources.Load<Sprite>("UITexture/arsenal/arsenal_btn_4_1");
            }
        }
        /// <summary>
        /// Switches the page and resets shared state: selection to entry 0, a new key with the
        /// count set to 1, the slider to 1, then the list and detail are rebuilt.
        /// </summary>
        public void keyPages(arseal_page  pageidx)
        {
            mcurSelectedIdx = 0;
            mSelectedCellIdx = 0;
            // The count is stored as 1 XOR the new key, so decoding gives 1.
            mBuySuipianKey =UnityEngine.Random.Range(0, 65535);
            mBuySuipinNum =1^ mBuySuipianKey;
            mbuySlider.value = 1;
            // Must be set before reloadData, because numberOfList and scrollListItem read it while
            // the list rebuilds.
            mPageidx = pageidx;
            // Entry 0 must exist in the new page's source, since updateSelected indexes it
            // straight away.
            mList.reloadData();
            updateSelected();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Copies PlayerData.Gold into the top-bar label; called after any change to Gold.
        /// </summary>
        public void updateGold()
        {
            mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>().text = PlayerData.Gold + "";
        }
        /// <summary>
        /// Copies PlayerData.Diamond into its top-bar label.
        /// </summary>
        public void updateCrystal()
        {
            mCanvas.transform.Find("img_arsenalbg_1").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>().text = PlayerData.Diamond + "";
        }
        /// <summary>
        /// Goes to the city only if UIManager has no next view queued, clears mNextView so nothing
        /// further is queued after the fade, and starts the exit.
        /// </summary>
        public void keyBack()
        {

            if (!PlayerData.mIsTeachAddeuip && mTeachPanel != null)
            {
                lormeRel.androidMethd.onEvent("teach-ArsenalView_back", "param,1");
            }
            UIManager tempView = Camera.main.GetComponent<UIManager>();
            // A view already set with setNextView elsewhere is kept instead of being replaced by
            // the city.
            if (tempView.NextView == ui_view.ui_view_none)
            {
                tempView.setNextView(ui_view.ui_view_city);
            }
            mNextView = ui_view.ui_view_none;
            actionExit();

            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Turns off the scene's EventSystem so no further taps reach any button during the fade,
        /// then fades the whole Canvas tree.
        /// </summary>
        private void actionExit()
        {
            GameObject.Find("EventSystem").SetActive(false);
            childrenFadeOut(mCanvas.GetComponent<RectTransform>());
        }
        /// <summary>
        /// Recursively fades every node over 0.5 s: an Image if the node has one, otherwise its
        /// Text, so each node under the Canvas needs one of the two.
        /// </summary>
        private void childrenFadeOut(RectTransform trs)
        {
            Image t1 = trs.GetComponent<Image>();
            if (t1)
            {
                Tweener tw = t1.DOFade(0, 0.5f);

                // Only the tween on img_arsenalbg_1 carries the completion callback, so the view
                // change fires once, when that panel finishes fading.
                if (trs.gameObject.name == "img_arsenalbg_1")
                {
                    tw.OnComplete(actionExitCallBack);
                }
            }
            else
            {
                // Nodes without an Image are assumed to carry a Text; GetComponent returns null
                // otherwise and the DOFade call fails.
                trs.GetComponent<Text>().DOFade(0, 0.5f);
            }

            // Children are visited depth first; all tweens share the same 0.5 s duration.
            for (int cnt = 0; cnt < trs.childCount; cnt++)
            {
                childrenFadeOut((RectTransform)trs.GetChild(cnt));
            }
        }

        /// <summary>
        /// Runs once when img_arsenalbg_1 finishes fading: UIManager loads a view, then mNextView
        /// is queued as the following one.
        /// </summary>
        private void actionExitCallBack()
        {
      
            UIManager um = Camera.main.GetComponent<UIManager>();
            // loadView runs before setNextView, so the value in mNextView is queued only after the
            // load has been requested.
            um.loadView();
            um.setNextView(mNextView);
        }
    }
}
