/*
 * Runs an equipment screen for guns, five equipment kinds and bombs. A tab picks which list the
 * scroll view shows, a tapped cell fills the detail and stats panels, and dragging a cell onto its
 * slot equips it. Start builds every list from PlayerData and the NetWeaponData and NetEquipData
 * catalogs, wires the buttons and the ScrollList callbacks, then opens the handgun tab. The shared
 * state is mListType and mcurSelectedIdx; the cell builder, panels, rent and drag handlers all
 * read it, so a tab switch resets the index and reloads before refreshing. Renting spends gold and
 * records a rental that Update counts down and expires after 86400 seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using lormeRel;
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// Screen component built on BaseUI. Its working state is in the fields below and in the static
    /// PlayerData, Global and catalog singletons, which it reads and also writes for equipped ids,
    /// rentals, currency and bomb counts.
    /// </summary>
    public class MulityEquip : BaseUI
    {
        private GameObject mCanvas;
        /// <summary>
        /// ScrollList whose cell-count and cell-build callbacks are swapped in Start for
        /// ScrollCellNum and scrollListItem, so its content always follows mListType and the lists
        /// below.
        /// </summary>
        private ScrollList mscroll;
        /// <summary>
        /// Current tab; every switch in the class branches on it. Range checks depend on its order:
        /// gun types up to List_Cell_gunother1, then the five equipment types, then List_Cell_bomb.
        /// The tests are written as "&lt;= gunother1", "&lt;= xiezi" and "&lt; bomb".
        /// </summary>
        private EquipView2.List_Cell mListType;
        private int mCurState;
        /// <summary>
        /// Index of the selected cell in the list for mListType. Every tab switch sets it back to
        /// 0, which is always in range because each list is built with the equipped item first.
        /// </summary>
        private int mcurSelectedIdx;
        /// <summary>
        /// Filled by updateWeapon: the equipped handgun at index 0, then rented, owned and catalog
        /// handguns, each only once.
        /// </summary>
        private List<structWeapon> mUnUsedHandGun = new List<structWeapon>();
        /// <summary>
        /// Same layout as mUnUsedHandGun for weapons whose mGunType is not 0; both other-gun list
        /// types read from this one list.
        /// </summary>
        private List<structWeapon> mUnUsedOtherGun = new List<structWeapon>();
        /// <summary>
        /// One list per EQUIP_TYPE. Start creates all five keys and updateEquip fills them with the
        /// slot's equipped item first; indexing a key that was never added would throw.
        /// </summary>
        private Dictionary<EQUIP_TYPE, List<structEquip>> mUnUsedEquip = new Dictionary<EQUIP_TYPE, List<structEquip>>();
        /// <summary>
        /// Screen point where a list-cell drag began; ListCellDrag measures its horizontal and
        /// vertical offsets from here.
        /// </summary>
        private Vector2 m_cellStartTouchPoint;
        /// <summary>
        /// Floating icon shown while dragging. Whether it is active is also the flag that a drag
        /// has actually begun, which ListCellDrag, ListCellTouchEnd and the put-off handlers all
        /// test.
        /// </summary>
        private Image mDragedImage;
        /// <summary>
        /// Cell index captured at touch start, so the drop equips the item that was picked up even
        /// if the selection differs.
        /// </summary>
        private int mDragCellIdx;
        private Image m_PutOffDragedImage;
        /// <summary>
        /// Countdown label that Update rewrites each frame for the selected rented item.
        /// </summary>
        private Text mTime;
        /// <summary>
        /// Parent of the countdown. updateSelected shows it only when the item is equipped or
        /// rented but not owned.
        /// </summary>
        private GameObject mTimeParent;
        /// <summary>
        /// View handed to UIManager.setNextView after the exit fade finishes; keyBack resets it to
        /// none before that callback runs.
        /// </summary>
        private ui_view mNextView = ui_view.ui_view_none;
        /// <summary>
        /// Drag gate set by ListCellStartTouch and cleared by ListCellDrag when the drag is refused
        /// or becomes a sideways swipe; while false, drag moves are ignored.
        /// </summary>
        private bool cheackdrag = true;
        /// <summary>
        /// The "selected" highlight child of the current tab button; each tab handler hides the old
        /// one before picking the new one.
        /// </summary>
        private GameObject mCurSelectedSlot;
        /// <summary>
        /// Tween sequence that updateRoleImage kills before it redraws the body, when one has been
        /// assigned.
        /// </summary>
        private DG.Tweening.Sequence selecteEquipAction;
        /// <summary>
        /// Set by putOffStartTouch. When false, putOffDrag ignores the gesture, for example when
        /// the touched slot is empty.
        /// </summary>
        private bool enablePutoff = true;
        /// <summary>
        /// Start of a put-off drag; putOffDrag and putOffTouchEnd measure distance from it.
        /// </summary>
        private Vector2 putOffStartTouchPoint;

        /// <summary>
        /// Builds the screen once. The five equipment lists must exist before updateEquip fills
        /// them. Both list builds must finish before keyWeapon(0) reloads the scroll, because the
        /// reload asks ScrollCellNum and scrollListItem for cells.
        /// </summary>
        private void Start()
        {
            Global.mFlushMulitiGun = false;
            // An empty list is made for each equipment kind; updateEquip clears and refills them
            // and depends on all five keys being present.
            mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH] = new List<structEquip>();
            mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI] = new List<structEquip>();
            mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] = new List<structEquip>();
            mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI] = new List<structEquip>();
            mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI] = new List<structEquip>();

            // Every lookup here is a Find by child name under Canvas, so the prefab's node names
            // must match; Find returns null for a missing name and the following call would throw.
            mCanvas = transform.Find("Canvas").gameObject;
            mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();
            {
                // Slide-in effect: the element is lifted 100 units and tweened back to its start
                // over 0.5 s. For a local y of 200 it jumps to 300 and then returns to 200.
                RectTransform roleimg = mCanvas.transform.Find("img_role").GetComponent<RectTransform>();
                Vector3 posi = roleimg.localPosition;
                posi.y += 100f;
                roleimg.localPosition = posi;
                roleimg.DOLocalMoveY(posi.y - 100f, 0.5f);
            }
            {
                // Same 100-unit slide-in for the inner equipment background.
                RectTransform equipbg2 = mCanvas.transform.Find("img_equipbg_1").Find("img_equipbg_2").GetComponent<RectTransform>();
                Vector3 posi = equipbg2.localPosition;
                posi.y += 100f;
                equipbg2.localPosition = posi;
                equipbg2.DOLocalMoveY(posi.y - 100f, 0.5f);
            }
            {
                // Same slide-in for the gold panel.
                RectTransform img_gold_1 = mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").GetComponent<RectTransform>();
                Vector3 posi = img_gold_1.localPosition;
                posi.y += 100f;
                img_gold_1.localPosition = posi;
                img_gold_1.DOLocalMoveY(posi.y - 100f, 0.5f);
            }

            {
                // The bomb buy button starts hidden; keyBomb shows it on the bomb tab, and the gun
                // and equipment tab handlers hide it again.
                Button buyBombbtn = mCanvas.transform.Find("img_equipgun_1").transform.Find("buyBomb").GetComponent<Button>();
                buyBombbtn.gameObject.SetActive(false);
                buyBombbtn.onClick.AddListener(keyBuyBomb);
            }       
            // Both list builds run before the scroll callbacks are hooked and before any reload,
            // so the first cell count is already correct.
            updateWeapon();
            updateEquip();
            // Both gold-panel buttons open the same shop dialog; gold and crystal labels refresh
            // when the dialog calls back.
            mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("img_gold_3").GetComponent<Button>().onClick.AddListener(keyShopDialog);
            mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("img_gold_2").GetComponent<Button>().onClick.AddListener(keyShopDialog);
            Button equip_btn_1 = mCanvas.transform.Find("equip_btn_1").GetComponent<Button>();
            Button equip_btn_2 = mCanvas.transform.Find("equip_btn_2").GetComponent<Button>();
            Button equip_btn_3 = mCanvas.transform.Find("equip_btn_3").GetComponent<Button>();
            doFadeInAction(equip_btn_1.transform);
            doFadeInAction(equip_btn_2.transform);
            doFadeInAction(equip_btn_3.transform);
            // Tab buttons: the first two open the handgun list (0) and the other-gun list (1), and
            // the third opens the bomb list.
            equip_btn_1.onClick.AddListener(() => { this.keyWeapon(0); });
            equip_btn_2.onClick.AddListener(() => { this.keyWeapon(1); });
            equip_btn_3.onClick.AddListener(() => { this.keyBomb(); });

            // The five equipment tab buttons.
            Button equip_btn_5 = mCanvas.transform.Find("equip_btn_5").GetComponent<Button>();
            Button equip_btn_6 = mCanvas.transform.Find("equip_btn_6").GetComponent<Button>();
            Button equip_btn_7 = mCanvas.transform.Find("equip_btn_7").GetComponent<Button>();
            Button equip_btn_8 = mCanvas.transform.Find("equip_btn_8").GetComponent<Button>();
            Button equip_btn_9 = mCanvas.transform.Find("equip_btn_9").GetComponent<Button>();
            // Buttons pass 0 to 4, which keyEquip casts straight to EQUIP_TYPE, so the button
            // order must follow that enum.
            equip_btn_5.onClick.AddListener(() => { this.keyEquip(0); });
            equip_btn_6.onClick.AddListener(() => { this.keyEquip(1); });
            equip_btn_7.onClick.AddListener(() => { this.keyEquip(2); });
            equip_btn_8.onClick.AddListener(() => { this.keyEquip(3); });
            equip_btn_9.onClick.AddListener(() => { this.keyEquip(4); });
            doFadeInAction(equip_btn_5.transform);
            doFadeInAction(equip_btn_6.transform);
            doFadeInAction(equip_btn_7.transform);
            doFadeInAction(equip_btn_8.transform);
            doFadeInAction(equip_btn_9.transform);
            {
                // The view's ScrollList sits on the ListView child.
                mscroll = mCanvas.transform.Find("ListView").gameObject.GetComponent<ScrollList>();
                // The ScrollList's own default providers are removed before this view's are added,
                // so only scrollListItem and ScrollCellNum answer for cell content and count.
                mscroll.fcellAtIndex -= mscroll.tabCellAtIndex;
                mscroll.fCellNumber -= mscroll.cellNumber;
                mscroll.fcellAtIndex += scrollListItem;
                mscroll.fCellNumber += ScrollCellNum;
                // A tap selects a cell; start, drag and end together drive the drag-to-equip
                // gesture.
                mscroll.fcellTouched += cellTouched;
                mscroll.fCellStartTouch += ListCellStartTouch;
                mscroll.fCellDrag += ListCellDrag;
                mscroll.fCellEndTouch += ListCellTouchEnd;
            }
            // This sell-styled button is the rent button. It calls keyRend, and updateSelected
            // decides on each refresh whether it is shown.
            Button img_equipgun_1_btn_sell_1 = mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").GetComponent<Button>();
            img_equipgun_1_btn_sell_1.onClick.AddListener(() =>
            {
                keyRend();
            });
            // Countdown label and its parent. Update writes the text, and updateSelected toggles
            // the parent.
            mTimeParent = mCanvas.transform.Find("img_equipgun_1").Find("Text").gameObject;
            mTime = mTimeParent.transform.Find("Texttime").GetComponent<Text>();
            doFadeInAction(img_equipgun_1_btn_sell_1.transform);
            // Back button; keyBack fades the screen out and then switches view.
            GameObject back = mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("btn_gold_1").gameObject;
            back.GetComponent<Button>().onClick.AddListener(keyBack);
            // Fill the currency, level and experience labels from PlayerData once at start.
            updateGold();
            updateCrystal();
            updateLevel();
            updateExp();
            // The handgun type is set before updateAttributeData, so its first read finds a valid
            // type with mcurSelectedIdx 0.
            mListType = EquipView2.List_Cell.List_Cell_handgun;
            updateAttributeData();
            // Opens the handgun tab, which reloads the scroll and fills both panels.
            keyWeapon(0);
            updatePageWeaponIcon();
            // Fades in the main panels; doFadeInAction skips inactive objects, so hidden branches
            // stay as they are.
            doFadeInAction(mCanvas.transform.Find("img_equipgun_1"));
            doFadeInAction(mCanvas.transform.Find("img_equipbg_0"));
            doFadeInAction(mCanvas.transform.Find("body"));
            doFadeInAction(mCanvas.transform.Find("txt_equipmentdata"));
            doFadeInAction(mCanvas.transform.Find("txt_equipmentdata1"));
            // Dress the body figure with the five equipped slots.
            updateRoleImage();
        }

        /// <summary>
        /// Scroll tap handler. It gives the previously selected cell its normal look back,
        /// highlights the tapped cell, stores its index, and refreshes the stats and detail panels
        /// for the new selection.
        /// </summary>
        public void cellTouched(GameObject cell, int idx)
        {
            // The previous cell may be absent (null), in which case only the new cell changes.
            // scrollListItem applies the same normal or highlighted look whenever it builds a
            // cell.
            GameObject pre = mscroll.getCellAtIdx(mcurSelectedIdx);
            if (pre != null)
            {
                // Normal cells use equip_bag_0 at scale 1.
                pre.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_0");
                pre.transform.localScale = Vector3.one;
            }

            // The index is stored before updateAttributeData and updateSelected, since both read
            // mcurSelectedIdx.
            mcurSelectedIdx = idx;
            cell.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_1");
            updateAttributeData();
            // Selected cells are drawn at 1.1 scale, matching scrollListItem.
            Vector3 tagscale = Vector3.one;
            tagscale.z = 1.1f;
            tagscale.x = 1.1f;
            tagscale.y = 1.1f;
            cell.transform.localScale = tagscale;
            {
                // The rent button is made tappable and shown, except on the bomb tab.
                // updateSelected runs last and hides it again for items that cannot be rented, so
                // its rules have the final say.
                Image del = mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").GetComponent<Image>();
                del.color = new Color(255f, 255f, 255f);
                del.raycastTarget = true;
                if (mListType != EquipView2.List_Cell.List_Cell_bomb)
                    del.gameObject.SetActive(true);
            }
            // The click sound is sent by name to the main camera, so a component there must handle
            // playClickSound.
            Camera.main.SendMessage("playClickSound");
            updateSelected();
        }
        /// <summary>
        /// Begins leaving the screen. It turns off the EventSystem object so no more input arrives,
        /// then fades the whole canvas tree over 0.5 s. The fade on the node named body ends by
        /// calling actionExitCallback.
        /// </summary>
        public void actionExit()
        {
            GameObject.Find("EventSystem").SetActive(false);
            childrenFadeOut(mCanvas.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Fades a node's Image, or else its Text, to transparent and then recurses into every
        /// child. An active node with neither component would throw, so the canvas tree holds only
        /// Image or Text nodes. Only the tween on the object named body gets the completion
        /// callback, so the view switch is requested once.
        /// </summary>
        private void childrenFadeOut(RectTransform trs)
        {
            Image trsimg = trs.GetComponent<Image>();
            if (trsimg)
            {
                Tweener tweener = trsimg.DOFade(0, 0.5f);
                if (trs.gameObject.name == "body")
                    tweener.OnComplete(actionExitCallback);
            }
            else
                trs.GetComponent<Text>().DOFade(0, 0.5f);

            for (int i = 0; i < trs.childCount; i++)
                childrenFadeOut((RectTransform)trs.GetChild(i));
        }

        /// <summary>
        /// Runs when the body fade completes: loads the view, then passes mNextView to the
        /// UIManager.
        /// </summary>
        private void actionExitCallback()
        {
            UIManager ui = Camera.main.GetComponent<UIManager>();
            ui.loadView();
            ui.setNextView(mNextView);
        }
       

        /// <summary>
        /// Back handler. If the UIManager has no next view queued, the city view is chosen.
        /// mNextView is set to none after actionExit starts, and actionExitCallback reads it only
        /// when the 0.5 s fade ends, so it passes none.
        /// </summary>
        private void keyBack()
        {
            UIManager ui = Camera.main.GetComponent<UIManager>();
            if (ui.NextView == ui_view.ui_view_none)
            {
                ui.setNextView(ui_view.ui_view_city);
            }
            actionExit();
            mNextView = ui_view.ui_view_none;
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Puts the equipped handgun and other gun icons on the two tab buttons. A negative index
        /// means nothing is equipped there, and a default sprite is used for that slot instead.
        /// </summary>
        private void updatePageWeaponIcon()
        {
            Image weapon1 = mCanvas.transform.Find("equip_btn_1").Find("img_gun").GetComponent<Image>();
            Image weapon2 = mCanvas.transform.Find("equip_btn_2").Find("img_gun").GetComponent<Image>();
            int hand = PlayerData.m_curMulityUsedHandgun;
            int other1 = PlayerData.m_curMulityUsedOtherGunIdx;
            if (hand >= 0)
            {
                structWeapon st = Global.mWeapons[hand];
                weapon1.sprite = Resources.Load<Sprite>(st.mIcon);
            }
            else
            {
                weapon1.sprite = Resources.Load<Sprite>("UITexture/gun_1");
            }
            if (other1 >= 0)
            {
                structWeapon st = Global.mWeapons[other1];
                weapon2.sprite = Resources.Load<Sprite>(st.mIcon);
            }
            else
            {
                weapon2.sprite = Resources.Load<Sprite>("UITexture/gun_2");
            }
        }

        /// <summary>
        /// Refreshes the detail panel for mListType and mcurSelectedIdx. It fades the panel image
        /// in, shows the grade badge, and hides the requirement image and countdown. The switch
        /// then sets icon, name, price and the rent button for the selected item.
        /// </summary>
        public void updateSelected()
        {
            Transform imgequipgun1 = mCanvas.transform.Find("img_equipgun_1");
            Image img_equipgun_1 = imgequipgun1.GetComponent<Image>();
            Text txt_equipgun_1 = imgequipgun1.Find("txt_equipgun_1").GetComponent<Text>();
            {
                // Alpha is forced to 0 and tweened back to 1 over 0.5 s on each refresh, so every
                // selection flashes in.
                Color slectedcolor = img_equipgun_1.color;
                slectedcolor.a = 0f;
                img_equipgun_1.color = slectedcolor;
                img_equipgun_1.DOFade(1f, 0.5f);
            }

            // The rent button and the grade badge, pinji, which each item case gives its
            // mfenjiIcon sprite.
            Image del = mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").GetComponent<Image>();
            Image pinji = imgequipgun1.Find("pinji").GetComponent<Image>();
            pinji.gameObject.SetActive(true);
            // 当前角色等级
            PlayerRole role = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
            // The role's junjie value is compared below with each item's Junjie requirement from
            // the catalog.
            int junjie = role.getJunjie();
            Image junjieimg = mCanvas.transform.Find("img_equipgun_1").Find("Image").GetComponent<Image>();
            junjieimg.gameObject.SetActive(false);
            // Price label inside the rent button, filled from the selected item's catalog Price.
            Text Price = del.transform.Find("Price").GetComponent<Text>();
            // Countdown is hidden by default; only the equipped-or-rented case shows it again.
            mTimeParent.SetActive(false);
            switch (mListType)
            {
                // Rent rule, the same for every gun and equipment case. The button is hidden when
                // the item is equipped in its slot, already rented, or owned; then the countdown
                // shows unless the item is owned. Otherwise the button shows only if the role's
                // junjie reaches the item's Junjie requirement, and if not, the requirement badge
                // shows instead.
                case EquipView2.List_Cell.List_Cell_handgun:
                    {
                        structWeapon st = mUnUsedHandGun[mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetWeaponData.s_Instance.getWeaponData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedHandgun == st.mId) || PlayerData.isItemRended(st.mId, 0) || PlayerData.isGetWeapon(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetWeapon(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                // The requirement badge sprite comes from the SpriteRenderer of a
                                // prefab whose path ends in the requirement number; a requirement
                                // of 3 loads "junjie/junjie3".
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_gunother0:
                    {
                        // Other-gun case: same rule as the handgun case, checked against the
                        // equipped other-gun id.
                        structWeapon st = mUnUsedOtherGun[mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetWeaponData.s_Instance.getWeaponData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedOtherGunIdx == st.mId) || PlayerData.isItemRended(st.mId, 0) || PlayerData.isGetWeapon(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetWeapon(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_toukui:
                    {
                        // Equipment cases read their EQUIP_TYPE list at the selection and compare
                        // with the matching slot of m_curMulityUsedEquip, slot 0 here. The second
                        // argument 1 to isItemRended marks an equipment rental, where weapons use
                        // 0, matching addRendItem.
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetEquipData.s_Instance.getEquipData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedEquip[0] == st.mId) || PlayerData.isItemRended(st.mId, 1) || PlayerData.isGetEquip(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetEquip(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetEquipData.s_Instance.getEquipData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetEquipData.s_Instance.getEquipData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_beixing:
                    {
                        // beixing reads the CLOTH list and compares with slot 1.
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetEquipData.s_Instance.getEquipData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedEquip[1] == st.mId || PlayerData.isItemRended(st.mId, 1) || PlayerData.isGetEquip(st.mId)))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetEquip(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetEquipData.s_Instance.getEquipData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetEquipData.s_Instance.getEquipData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_shoutao:
                    {
                        // shoutao reads the SHOUTAO list and compares with slot 2.
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetEquipData.s_Instance.getEquipData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedEquip[2] == st.mId) || PlayerData.isItemRended(st.mId, 1) || PlayerData.isGetEquip(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetEquip(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetEquipData.s_Instance.getEquipData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetEquipData.s_Instance.getEquipData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_kuzi:
                    {
                        // kuzi reads the KUZI list and compares with slot 3.
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetEquipData.s_Instance.getEquipData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedEquip[3] == st.mId) || PlayerData.isItemRended(st.mId, 1) || PlayerData.isGetEquip(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetEquip(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetEquipData.s_Instance.getEquipData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetEquipData.s_Instance.getEquipData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;

                case EquipView2.List_Cell.List_Cell_xiezi:
                    {
                        // xiezi reads the XIEZI list and compares with slot 4.
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][mcurSelectedIdx];
                        img_equipgun_1.sprite = Resources.Load<Sprite>(st.mIcon);
                        txt_equipgun_1.text = st.mName;
                        Price.text = "" + NetEquipData.s_Instance.getEquipData(st.mId).Price;
                        if ((PlayerData.m_curMulityUsedEquip[4] == st.mId) || PlayerData.isItemRended(st.mId, 1) || PlayerData.isGetEquip(st.mId))
                        {
                            del.gameObject.SetActive(false);
                            if (!PlayerData.isGetEquip(st.mId))
                            {
                                mTimeParent.SetActive(true);
                            }
                        }
                        else
                        {
                            if (junjie < NetEquipData.s_Instance.getEquipData(st.mId).Junjie)
                            {
                                del.gameObject.SetActive(false);
                                junjieimg.gameObject.SetActive(true);
                                junjieimg.sprite = Resources.Load<GameObject>("junjie" + "/junjie" + NetEquipData.s_Instance.getEquipData(st.mId).Junjie).GetComponent<SpriteRenderer>().sprite;
                            }
                            else
                            {
                                del.gameObject.SetActive(true);
                            }
                        }
                        pinji.sprite = Resources.Load<Sprite>(st.mfenjiIcon);
                    }
                    break;
                // Bomb tab: no badge or requirement. The label shows the fixed pack size of 3 that
                // keyBuyBomb adds; index 0 is the first bomb type and any other index the second.
                case EquipView2.List_Cell.List_Cell_bomb:
                    img_equipgun_1.color = Color.white;
                    pinji.gameObject.SetActive(false);
                    junjieimg.gameObject.SetActive(false);
                    if (mcurSelectedIdx == 0)
                    {
                        img_equipgun_1.sprite = Resources.Load<Sprite>("UITexture/bom_1");
                        // Label text follows Global.resType, with the English label for any other
                        // value.
                        if (Global.resType == res_Location.res_Location_cht)
                            txt_equipgun_1.text = "手榴彈" + " X" + 3;
                        else if (Global.resType == res_Location.res_Location_ch)
                            txt_equipgun_1.text = "手榴弹" + " X" + 3;
                        else
                            txt_equipgun_1.text = "Grenade" + " X" + 3;
                    }
                    else
                    {
                        img_equipgun_1.sprite = Resources.Load<Sprite>("UITexture/bom_2");
                        if (Global.resType == res_Location.res_Location_cht)
                            txt_equipgun_1.text = "減速彈" + " X" + 3;
                        else if (Global.resType == res_Location.res_Location_ch)
                            txt_equipgun_1.text = "减速弹" + " X" + 3;
                        else
                            txt_equipgun_1.text = "Cryo Grenade" + " X" + 3;
                    }
                    break;
            }
        }
        /// <summary>
        /// Fills the stats panel. Guns show four values from the weapon catalog, equipment shows
        /// three from the equipment catalog, and bombs show fixed text. Each branch also picks
        /// which of the two stat panels is active.
        /// </summary>
        public void updateAttributeData()
        {
            // info
            if (mListType <= EquipView2.List_Cell.List_Cell_gunother1)
            {
                mCanvas.transform.Find("txt_equipmentdata1").gameObject.SetActive(false);
                mCanvas.transform.Find("txt_equipmentdata").gameObject.SetActive(true);
                // Stat labels in panel order: damage, fire rate, bullet time, bullet count.
                Text[] attriText = new Text[4];
                attriText[0] = mCanvas.transform.Find("txt_equipmentdata").Find("img_hit2").Find("txt_hit22").GetComponent<Text>();
                attriText[1] = mCanvas.transform.Find("txt_equipmentdata").Find("img_speed2").Find("txt_speed22").GetComponent<Text>();
                attriText[2] = mCanvas.transform.Find("txt_equipmentdata").Find("img_replace2").Find("txt_replace22").GetComponent<Text>();
                attriText[3] = mCanvas.transform.Find("txt_equipmentdata").Find("img_number2").Find("txt_number22").GetComponent<Text>();
                // Each stat is looked up by the selected weapon's id. mcurSelectedIdx must be
                // inside the list, which the tab handlers ensure by resetting it to 0.
                float dmg = 0;
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    dmg = NetWeaponData.s_Instance.getWeaponData(mUnUsedHandGun[mcurSelectedIdx].mId).mDamage;
                }
                else
                {
                    dmg = NetWeaponData.s_Instance.getWeaponData(mUnUsedOtherGun[mcurSelectedIdx].mId).mDamage;
                }
                attriText[0].text = "" + dmg;
                float freq = 0;
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    freq = NetWeaponData.s_Instance.getWeaponData(mUnUsedHandGun[mcurSelectedIdx].mId).mFireRate;
                }
                else
                {
                    freq = NetWeaponData.s_Instance.getWeaponData(mUnUsedOtherGun[mcurSelectedIdx].mId).mFireRate;
                }
                attriText[1].text = "" + freq;
                float bltime = 0;
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    bltime = NetWeaponData.s_Instance.getWeaponData(mUnUsedHandGun[mcurSelectedIdx].mId).mBuletTime;
                }
                else
                {
                    bltime = NetWeaponData.s_Instance.getWeaponData(mUnUsedOtherGun[mcurSelectedIdx].mId).mBuletTime;
                }
                attriText[2].text = "" + bltime;
                int bulnum = 0;
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    bulnum = NetWeaponData.s_Instance.getWeaponData(mUnUsedHandGun[mcurSelectedIdx].mId).mBulletNum;
                }
                else
                {
                    bulnum = NetWeaponData.s_Instance.getWeaponData(mUnUsedOtherGun[mcurSelectedIdx].mId).mBulletNum;
                }
                attriText[3].text = "" + bulnum;
            }
            else if (mListType < EquipView2.List_Cell.List_Cell_bomb)
            {
                // Equipment types use the second panel.
                mCanvas.transform.Find("txt_equipmentdata1").gameObject.SetActive(true);
                mCanvas.transform.Find("txt_equipmentdata").gameObject.SetActive(false);
                Text[] attriText = new Text[3];
                attriText[0] = mCanvas.transform.Find("txt_equipmentdata1").Find("img_health (1)").Find("txt_hit22").GetComponent<Text>();
                attriText[1] = mCanvas.transform.Find("txt_equipmentdata1").Find("img_movement (1)").Find("txt_speed22").GetComponent<Text>();
                attriText[2] = mCanvas.transform.Find("txt_equipmentdata1").Find("img_defense (1)").Find("txt_replace22").GetComponent<Text>();
                // st starts as the first TOUKUI entry and is replaced by the selected item of the
                // current kind unless mcurSelectedIdx is -1, so a missing selection still shows
                // some stats.
                structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][0];
                if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                {
                    if (mcurSelectedIdx != -1)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][mcurSelectedIdx];
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                {
                    if (mcurSelectedIdx != -1)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][mcurSelectedIdx];
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                {
                    if (mcurSelectedIdx != -1)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mcurSelectedIdx];
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                {
                    if (mcurSelectedIdx != -1)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][mcurSelectedIdx];
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                {
                    if (mcurSelectedIdx != -1)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][mcurSelectedIdx];
                }

                attriText[0].gameObject.SetActive(true);
                attriText[1].gameObject.SetActive(true);
                attriText[2].gameObject.SetActive(true);
                attriText[0].text = "" + NetEquipData.s_Instance.getEquipData(st.mId).m_Hp;
                // The move-speed modifier is shown as a percentage, so 0.5 becomes "50%".
                attriText[1].text = "" + NetEquipData.s_Instance.getEquipData(st.mId).m_MoveSpdMole * 100 + "%";
                attriText[2].text = "" + NetEquipData.s_Instance.getEquipData(st.mId).m_Defense;
            }
            else
            {
                // Bomb tab reuses the gun panel; only the first stat gets a value, chosen by the
                // bomb index, and the rest show a dash.
                mCanvas.transform.Find("txt_equipmentdata1").gameObject.SetActive(false);
                mCanvas.transform.Find("txt_equipmentdata").gameObject.SetActive(true);
                Text[] attriText = new Text[4];
                attriText[0] = mCanvas.transform.Find("txt_equipmentdata").Find("img_hit2").Find("txt_hit22").GetComponent<Text>();
                if (mcurSelectedIdx == 0)
                {
                    attriText[0].text = "1500";
                }
                else
                {
                    attriText[0].text = "400";
                }
                attriText[1] = mCanvas.transform.Find("txt_equipmentdata").Find("img_speed2").Find("txt_speed22").GetComponent<Text>();
                attriText[1].text = " -";
                attriText[2] = mCanvas.transform.Find("txt_equipmentdata").Find("img_replace2").Find("txt_replace22").GetComponent<Text>();
                attriText[2].text = " -";
                attriText[3] = mCanvas.transform.Find("txt_equipmentdata").Find("img_number2").Find("txt_number22").GetComponent<Text>();
                attriText[3].text = " -";
            }
        }
        /// <summary>
        /// Cell provider for the ScrollList. It reuses a dequeued cell or instantiates the
        /// mCellItem template, applies the selected or normal look, then fills name, icon and
        /// status badge from the list for mListType at idx.
        /// </summary>
        public GameObject scrollListItem(TabviewView tbv, int idx)
        {
            // Recycled cells keep whatever they showed last, so every field below is written on
            // each call.
            GameObject pItemCell = tbv.dequeueCell();
            if (pItemCell == null)
            {
                pItemCell = Instantiate<GameObject>(mscroll.mCellItem);
            }
            Image cell_bg = pItemCell.GetComponent<Image>();
            // Both the highlighted and normal looks are set explicitly, because a reused cell may
            // carry either.
            if (mcurSelectedIdx == idx)
            {
                cell_bg.sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_1");
                Vector3 tagscale = Vector3.one;
                tagscale.z = 1.1f;
                tagscale.x = 1.1f;
                tagscale.y = 1.1f;
                pItemCell.transform.localScale = tagscale;
            }
            else
            {
                cell_bg.sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_0");
                pItemCell.transform.localScale = Vector3.one;
            }
            // Children the cell template must contain: a name text, an icon image and a status
            // badge.
            Text text = pItemCell.transform.Find("txt_bagbom_1").GetComponent<Text>();
            Image gunimg = pItemCell.transform.Find("guns").GetComponent<Image>();
            Image used = pItemCell.transform.Find("useflag").GetComponent<Image>();
            // The active role's junjie decides whether an item shows as locked.
            PlayerRole pr = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
            gunimg.color = Color.white;
            int junjie = pr.getJunjie();
            switch (mListType)
            {
                // Badge order for guns and equipment: owned items get no badge; otherwise the
                // equipped item shows equip_1, a requirement above the role's junjie shows
                // equip_lucked, an unrented item shows equip_rend, and a rented one has none. The
                // first match wins, so an equipped item that is also locked still shows equip_1.
                case EquipView2.List_Cell.List_Cell_handgun:
                    {
                        structWeapon st = mUnUsedHandGun[idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        // Gun icons are tilted 20 degrees clockwise. Equipment and bomb icons
                        // reset rotation to zero, since cells are recycled across tabs.
                        gunimg.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                        text.text = st.mName;
                        if (PlayerData.isGetWeapon(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (PlayerData.m_curMulityUsedHandgun == st.mId)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 0))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                // Both other-gun types share mUnUsedOtherGun and the equipped other-gun id.
                case EquipView2.List_Cell.List_Cell_gunother0:
                case EquipView2.List_Cell.List_Cell_gunother1:
                    {
                        // Same badge order as handguns, against m_curMulityUsedOtherGunIdx.
                        structWeapon st = mUnUsedOtherGun[idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                        text.text = st.mName;
                        if (PlayerData.isGetWeapon(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedOtherGunIdx)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetWeaponData.s_Instance.getWeaponData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 0))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                // Equipment cases use the same badge order, with the slot matching the kind: 0
                // here, then 1 to 4 for beixing, shoutao, kuzi and xiezi.
                case EquipView2.List_Cell.List_Cell_toukui:
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        text.text = st.mName;
                        if (PlayerData.isGetEquip(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedEquip[0])
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetEquipData.s_Instance.getEquipData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 1))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_beixing:
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        text.text = st.mName;
                        if (PlayerData.isGetEquip(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedEquip[1])
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetEquipData.s_Instance.getEquipData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 1))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_shoutao:
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        text.text = st.mName;
                        if (PlayerData.isGetEquip(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedEquip[2])
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetEquipData.s_Instance.getEquipData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 1))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_kuzi:
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        text.text = st.mName;
                        if (PlayerData.isGetEquip(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedEquip[3])
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetEquipData.s_Instance.getEquipData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 1))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                case EquipView2.List_Cell.List_Cell_xiezi:
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][idx];
                        gunimg.sprite = Resources.Load<Sprite>(st.mIcon);
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        text.text = st.mName;
                        if (PlayerData.isGetEquip(st.mId))
                        {
                            used.gameObject.SetActive(false);
                        }
                        else if (st.mId == PlayerData.m_curMulityUsedEquip[4])
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_1");
                        }
                        else if (NetEquipData.s_Instance.getEquipData(st.mId).Junjie > junjie)
                        {
                            used.gameObject.SetActive(true);
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_lucked");
                        }
                        else if (!PlayerData.isItemRended(st.mId, 1))
                        {
                            used.sprite = Resources.Load<Sprite>("UITexture/equip_rend");
                            used.gameObject.SetActive(true);
                        }
                        else
                        {
                            used.gameObject.SetActive(false);
                        }
                    }
                    break;
                // Bomb cells show the stock in PlayerData.Bomb1 or Bomb2, unlike the fixed pack
                // size in the detail panel. The English text set first is overwritten by the
                // branch for Global.resType.
                case EquipView2.List_Cell.List_Cell_bomb:
                    {
                        if (idx == 0)
                        {
                            gunimg.sprite = Resources.Load<Sprite>("UITexture/bom_1");
                            text.text = "Grenade X" + PlayerData.Bomb1;
                            if (Global.resType == res_Location.res_Location_cht)
                                text.text = "手榴彈" + " X" + PlayerData.Bomb1;
                            else if (Global.resType == res_Location.res_Location_ch)
                                text.text = "手榴弹" + " X" + PlayerData.Bomb1;
                            else
                                text.text = "Grenade" + " X" + PlayerData.Bomb1;
                        }
                        else
                        {
                            gunimg.sprite = Resources.Load<Sprite>("UITexture/bom_2");
                            if (Global.resType == res_Location.res_Location_cht)
                                text.text = "減速彈" + " X" + PlayerData.Bomb2;
                            else if (Global.resType == res_Location.res_Location_ch)
                                text.text = "减速弹" + " X" + PlayerData.Bomb2;
                            else
                                text.text = "Cryo Grenade" + " X" + PlayerData.Bomb2;
                        }
                        gunimg.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    break;
            }
            return pItemCell;
        }

        /// <summary>
        /// Cell count for the current tab. Both other-gun types count mUnUsedOtherGun, the bomb tab
        /// always has exactly one cell, and an unmatched type gives an empty list.
        /// </summary>
        public int ScrollCellNum()
        {
            switch (mListType)
            {
                case EquipView2.List_Cell.List_Cell_handgun:
                    return mUnUsedHandGun.Count;
                case EquipView2.List_Cell.List_Cell_gunother0:
                case EquipView2.List_Cell.List_Cell_gunother1:
                    return mUnUsedOtherGun.Count;
                case EquipView2.List_Cell.List_Cell_toukui:
                    return mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI].Count;
                case EquipView2.List_Cell.List_Cell_kuzi:
                    return mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI].Count;
                case EquipView2.List_Cell.List_Cell_shoutao:
                    return mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO].Count;
                case EquipView2.List_Cell.List_Cell_xiezi:
                    return mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI].Count;
                case EquipView2.List_Cell.List_Cell_beixing:
                    return mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH].Count;
                case EquipView2.List_Cell.List_Cell_bomb:
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Switches to a gun tab. It hides the bomb buy button, moves the tab highlight, resets the
        /// selection to 0 and reloads the scroll. Only then does it refresh the panels, since
        /// scrollListItem, updateSelected and updateAttributeData read the new mListType and index.
        /// </summary>
        private void keyWeapon(int idx)
        {
            // The buy button belongs only to the bomb tab.
            mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(false);
            Image img_equip_btn_1 = mCanvas.transform.Find("equip_btn_1").GetComponent<Image>();
            Image img_equip_btn_2 = mCanvas.transform.Find("equip_btn_2").GetComponent<Image>();
            Image img_equip_btn_3 = mCanvas.transform.Find("equip_btn_3").GetComponent<Image>();
            Image img_equip_btn_5 = mCanvas.transform.Find("equip_btn_5").GetComponent<Image>();
            Image img_equip_btn_6 = mCanvas.transform.Find("equip_btn_6").GetComponent<Image>();
            Image img_equip_btn_7 = mCanvas.transform.Find("equip_btn_7").GetComponent<Image>();
            Image img_equip_btn_8 = mCanvas.transform.Find("equip_btn_8").GetComponent<Image>();
            Image img_equip_btn_9 = mCanvas.transform.Find("equip_btn_9").GetComponent<Image>();
            // Hide the previous tab highlight before choosing the new one.
            if (mCurSelectedSlot != null) mCurSelectedSlot.SetActive(false);
            // Only 0 and 1 are handled. Any other value keeps the current list type and shows the
            // same highlight object again.
            if (idx == 0)
            {
                mListType = EquipView2.List_Cell.List_Cell_handgun;
                mCurSelectedSlot = img_equip_btn_1.transform.Find("selected").gameObject;
            }
            else if (idx == 1)
            {
                mListType = EquipView2.List_Cell.List_Cell_gunother0;
                mCurSelectedSlot = img_equip_btn_2.transform.Find("selected").gameObject;
            }
            mCurSelectedSlot.SetActive(true);
            // Index 0 always exists because updateWeapon puts the equipped gun first in each gun
            // list.
            mcurSelectedIdx = 0;
            mscroll.reloadData();
            updateSelected();
            updateAttributeData();
            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// 租用
        /// </summary>
        private void keyRend()
        {
            // Rents the selected item for its catalog Price in gold. If gold is short, the shop
            // dialog opens and nothing changes. With 500 gold and a price of 200, gold drops to
            // 300 and a weapon rental of type 0 is recorded.
            if (mListType <= EquipView2.List_Cell.List_Cell_gunother1)
            {
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    structWeapon wpdata = mUnUsedHandGun[mcurSelectedIdx];
                    int gold = NetWeaponData.s_Instance.getWeaponData(wpdata.mId).Price;
                    if (PlayerData.Gold < gold)
                    {
                        showNeedMoreGold();
                        return;
                    }
                    PlayerData.Gold -= gold;
                    updateGold();
                    PlayerData.addRendItem(wpdata.mId, 0);
                    // The rental is reported through androidMethd.onEvent with the item name,
                    // after the gold is taken.
                    androidMethd.onEvent("rent_Gun", "param," + wpdata.mName);
                }
                else
                {
                    // Both other-gun types rent from mUnUsedOtherGun.
                    structWeapon wpdata = mUnUsedOtherGun[mcurSelectedIdx];
                    int gold = NetWeaponData.s_Instance.getWeaponData(wpdata.mId).Price;
                    if (PlayerData.Gold < gold)
                    {
                        showNeedMoreGold();
                        return;
                    }
                    PlayerData.Gold -= gold;
                    updateGold();
                    PlayerData.addRendItem(wpdata.mId, 0);
                    androidMethd.onEvent("rent_Gun", "param," + wpdata.mName);
                }
            }
            else
            {
                // Equipment branch: st defaults to the first TOUKUI entry, is replaced by the
                // selection for the current kind, and is rented as type 1.
                structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][0];
                if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][mcurSelectedIdx];
                else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][mcurSelectedIdx];
                else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mcurSelectedIdx];
                else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][mcurSelectedIdx];
                else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][mcurSelectedIdx];
                // Equipment prices come from NetEquipData; the gold check and deduction work the
                // same as for weapons.
                int price = NetEquipData.s_Instance.getEquipData(st.mId).Price;
                if (PlayerData.Gold < price)
                {
                    showNeedMoreGold();
                    return;
                }
                PlayerData.Gold -= price;
                updateGold();
                PlayerData.addRendItem(st.mId, 1);
                androidMethd.onEvent("rent_Equipment", "param," + st.mName);
            }
            // Saves, rebuilds the cells so the new badge shows, then re-runs cellTouched on the
            // selected cell so the rent button hides and the countdown appears. If that cell is
            // not on screen, the detail panel is not refreshed here.
            PlayerData.savtoFile();
            mscroll.reloadData();
            GameObject pre = mscroll.getCellAtIdx(mcurSelectedIdx);
            if (pre != null)
            {
                cellTouched(pre, mcurSelectedIdx);
            }
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Opens the shop with a toast and plays the error sound; the dialog's callback refreshes
        /// the gold and crystal labels.
        /// </summary>
        private void showNeedMoreGold()
        {
            GameObject shopDialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1");
            ShopDialog dialog = Instantiate<GameObject>(shopDialog).GetComponent<ShopDialog>();
            dialog.mCallBack += shodialogBuyCallback;
            dialog.setInitToast("need more gold");
            Camera.main.SendMessage("playSoundError");
        }

        /// <summary>
        /// Opens the bomb tab. It shows the buy button, hides the rent button, and resets the
        /// selection to 0, the only cell ScrollCellNum gives the bomb tab. The stats panel is
        /// filled before the detail panel here.
        /// </summary>
        private void keyBomb()
        {
            mListType = EquipView2.List_Cell.List_Cell_bomb;
            Image img_equip_btn_1 = mCanvas.transform.Find("equip_btn_1").GetComponent<Image>();
            Image img_equip_btn_2 = mCanvas.transform.Find("equip_btn_2").GetComponent<Image>();
            Image img_equip_btn_3 = mCanvas.transform.Find("equip_btn_3").GetComponent<Image>();
            Image img_equip_btn_5 = mCanvas.transform.Find("equip_btn_5").GetComponent<Image>();
            Image img_equip_btn_6 = mCanvas.transform.Find("equip_btn_6").GetComponent<Image>();
            Image img_equip_btn_7 = mCanvas.transform.Find("equip_btn_7").GetComponent<Image>();
            Image img_equip_btn_8 = mCanvas.transform.Find("equip_btn_8").GetComponent<Image>();
            Image img_equip_btn_9 = mCanvas.transform.Find("equip_btn_9").GetComponent<Image>();
            if (mCurSelectedSlot != null) mCurSelectedSlot.SetActive(false);
            mCurSelectedSlot = img_equip_btn_3.transform.Find("selected").gameObject;
            mCurSelectedSlot.SetActive(true);
            // Bombs are bought with the buy button, never rented, so the rent button is hidden.
            mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(true);
            mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").gameObject.SetActive(false);
            mcurSelectedIdx = 0;
            mscroll.reloadData();
            updateAttributeData();
            updateSelected();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Opens the shop from the gold panel; shopDialogExit refreshes both currency labels when
        /// the dialog calls back.
        /// </summary>
        private void keyShopDialog()
        {
            GameObject shopDialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1");
            ShopDialog dialog = Instantiate<GameObject>(shopDialog).GetComponent<ShopDialog>();
            dialog.mCallBack += shopDialogExit;
            Camera.main.SendMessage("playClickSound");
        }

        private void shopDialogExit()
        {
            updateGold();
            updateCrystal();
        }

        /// <summary>
        /// Switches to an equipment tab. eqpTypes 0 to 4 is cast to EQUIP_TYPE, which picks the
        /// list type and which button from 5 to 9 is highlighted. The selection then resets to 0,
        /// the equipped item, before the reload and the panel refresh.
        /// </summary>
        public void keyEquip(int eqpTypes)
        {
            // Same setup as keyWeapon: hide the bomb buy button and the old tab highlight.
            mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(false);
            Image img_equip_btn_1 = mCanvas.transform.Find("equip_btn_1").GetComponent<Image>();
            Image img_equip_btn_2 = mCanvas.transform.Find("equip_btn_2").GetComponent<Image>();
            Image img_equip_btn_3 = mCanvas.transform.Find("equip_btn_3").GetComponent<Image>();
            Image img_equip_btn_5 = mCanvas.transform.Find("equip_btn_5").GetComponent<Image>();
            Image img_equip_btn_6 = mCanvas.transform.Find("equip_btn_6").GetComponent<Image>();
            Image img_equip_btn_7 = mCanvas.transform.Find("equip_btn_7").GetComponent<Image>();
            Image img_equip_btn_8 = mCanvas.transform.Find("equip_btn_8").GetComponent<Image>();
            Image img_equip_btn_9 = mCanvas.transform.Find("equip_btn_9").GetComponent<Image>();
            if (mCurSelectedSlot != null) mCurSelectedSlot.SetActive(false);
            EQUIP_TYPE eqptype = (EQUIP_TYPE)eqpTypes;
            Image tmpImage = null;
            bool drawUserGud = false;
            if (PlayerData.mIsTeachEquip == false && PlayerData.mListEquip.Count > 0 && PlayerData.mListEquip[1].getEquipData().mEquipTpe == eqptype)
                drawUserGud = true;
            if (eqptype == EQUIP_TYPE.EQUIP_TYPE_TOUKUI)
            {
                mListType = EquipView2.List_Cell.List_Cell_toukui;
                tmpImage = img_equip_btn_5;
                if (drawUserGud)
                {
                    var obj = mCanvas.transform.Find("body").Find ("cap").gameObject;
                }
            }
            else if (eqptype == EQUIP_TYPE.EQUIP_TYPE_CLOTH)
            {
                mListType = EquipView2.List_Cell.List_Cell_beixing;
                tmpImage = img_equip_btn_6;
                if (drawUserGud)
                {
                    var obj =  mCanvas.transform.Find("body").Find("vest").Find("Image").gameObject;
                }
            }
            else if (eqptype == EQUIP_TYPE.EQUIP_TYPE_SHOUTAO)
            {
                mListType = EquipView2.List_Cell.List_Cell_shoutao;
                tmpImage = img_equip_btn_7;
                if (drawUserGud)
                {
                    var obj =  mCanvas.transform.Find("body").Find("gloves").Find("Image").gameObject;
                }
            }
            else if (eqptype == EQUIP_TYPE.EQUIP_TYPE_KUZI)
            {
                mListType = EquipView2.List_Cell.List_Cell_kuzi;
                tmpImage = img_equip_btn_8;
                if (drawUserGud)
                {
                    var obj = mCanvas.transform.Find("body").Find("pants").Find("Image").gameObject;
                }
            }
            else if (eqptype == EQUIP_TYPE.EQUIP_TYPE_XIEZI)
            {
                mListType = EquipView2.List_Cell.List_Cell_xiezi;
                tmpImage = img_equip_btn_9;
                if (drawUserGud)
                {
                    var obj = mCanvas.transform.Find("body").Find("shoes").Find("Image").gameObject;
                }
            }
            // tmpImage is set only for the five handled kinds, so eqpTypes must be 0 to 4;
            // otherwise it stays null here.
            mCurSelectedSlot = tmpImage.transform.Find("selected").gameObject;
            mCurSelectedSlot.SetActive(true);
            mcurSelectedIdx = 0;
            mscroll.reloadData();
            updateSelected();
            updateAttributeData();
            Camera.main.SendMessage("playClickSound");

        }

        /// <summary>
        /// Dresses the body figure from the five equipped slots. Slots 0 to 4 map to the cap, vest,
        /// gloves, pants and shoes images. Each shows the item's mRoleIcon from Global.mEquips, or
        /// is hidden when the slot holds a negative id.
        /// </summary>
        private void updateRoleImage()
        {
            int cap = PlayerData.m_curMulityUsedEquip[0];
            int vest = PlayerData.m_curMulityUsedEquip[1];
            int gloves = PlayerData.m_curMulityUsedEquip[2];
            int trousers = PlayerData.m_curMulityUsedEquip[3];
            int boots = PlayerData.m_curMulityUsedEquip[4];
            Image capImg = mCanvas.transform.Find("body").Find("cap").GetComponent<Image>();
            Image vestImg = mCanvas.transform.Find("body").Find("vest").GetComponent<Image>();
            Image glovesImg = mCanvas.transform.Find("body").Find("gloves").GetComponent<Image>();
            Image trousersImg = mCanvas.transform.Find("body").Find("pants").GetComponent<Image>();
            Image bootsImg = mCanvas.transform.Find("body").Find("shoes").GetComponent<Image>();
            // Any assigned selection sequence is killed before the sprites are replaced.
            if (this.selecteEquipAction != null)
            {
                selecteEquipAction.CompletedLoops();
                selecteEquipAction.Kill();
            }
            // Each slot is handled the same way: a non-negative id shows the part, a negative one
            // hides it.
            if (cap >= 0)
            {
                capImg.gameObject.SetActive(true);
                capImg.sprite = Resources.Load<Sprite>(Global.mEquips[cap].mRoleIcon);
            }
            else
            {
                capImg.gameObject.SetActive(false);
            }
            if (vest >= 0)
            {
                vestImg.gameObject.SetActive(true);
                vestImg.sprite = Resources.Load<Sprite>(Global.mEquips[vest].mRoleIcon);
            }
            else
            {
                vestImg.gameObject.SetActive(false);
            }
            if (gloves >= 0)
            {
                glovesImg.gameObject.SetActive(true);
                glovesImg.sprite = Resources.Load<Sprite>(Global.mEquips[gloves].mRoleIcon);
            }
            else
            {
                glovesImg.gameObject.SetActive(false);
            }
            if (trousers >= 0)
            {
                trousersImg.gameObject.SetActive(true);
                trousersImg.sprite = Resources.Load<Sprite>(Global.mEquips[trousers].mRoleIcon);
            }
            else
            {
                trousersImg.gameObject.SetActive(false);
            }
            if (boots >= 0)
            {
                bootsImg.gameObject.SetActive(true);
                bootsImg.sprite = Resources.Load<Sprite>(Global.mEquips[boots].mRoleIcon);
            }
            else
            {
                bootsImg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Buys a pack of 3 of the selected bomb type for 10 diamonds. With fewer than 10 diamonds,
        /// the shop opens with a toast and nothing is bought.
        /// </summary>
        private void keyBuyBomb()
        {
            if (PlayerData.Diamond < 10)
            {
                GameObject shopDialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1");
                ShopDialog dialog = Instantiate<GameObject>(shopDialog).GetComponent<ShopDialog>();
                dialog.mCallBack += shodialogBuyCallback;
                dialog.setInitToast("need more gold");
                Camera.main.SendMessage("playSoundError");
                return;
            }
            // Index 0 adds to Bomb1 and any other index to Bomb2.
            if (mcurSelectedIdx == 0)
            {
                PlayerData.Bomb1 += 3;
                // The purchase is reported as 3 units at 10/3 each, about 3.33, which totals the
                // 10 diamonds spent.
                androidMethd.onPurchase("bomb1", 3, 10f / 3f);
                androidMethd.onEvent("buyBomb1", "param,1;view,mulity_equipview");
                if (Global.resType == res_Location.res_Location_cht)
                    ShowToast((RectTransform)mCanvas.transform, "手榴彈 +3", Color.white, "UITexture/img_toastbg", 20);
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanvas.transform, "手榴弹 +3", Color.white, "UITexture/img_toastbg", 20);
                else
                    ShowToast((RectTransform)mCanvas.transform, "Grenade +3", Color.white, "UITexture/toast_0", 20);
            }
            else
            {
                PlayerData.Bomb2 += 3;
                androidMethd.onPurchase("bomb2", 3, 10f / 3f);
                androidMethd.onEvent("buyBomb2", "param,1;view,mulity_equipview");
                if (Global.resType == res_Location.res_Location_cht)
                    ShowToast((RectTransform)mCanvas.transform, "減速彈 +3", Color.white, "UITexture/img_toastbg", 20);
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanvas.transform, "减速弹 +3", Color.white, "UITexture/img_toastbg", 20);
                else
                    ShowToast((RectTransform)mCanvas.transform, "Cryo Grenade +3", Color.white, "UITexture/toast_0", 20);

            }
            // Diamonds are taken after the bomb count rises. The list then reloads to show the new
            // count, the crystal label updates and the data is saved.
            PlayerData.Diamond -= 10;
            mscroll.reloadData();
            updateCrystal();
            Camera.main.SendMessage("playeSound", "ui_buyGrenades");
            PlayerData.savtoFile();
            // Success effect is parented to the canvas at its centre and destroyed after 1.7 s.
            GameObject effect = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
            effect.transform.parent = mCanvas.transform;
            effect.transform.localPosition = Vector3.zero;
            Destroy(effect, 1.7f);
        }

        /// <summary>
        /// Shop dialog callback for the purchase flows; refreshes both currency labels.
        /// </summary>
        private void shodialogBuyCallback()
        {
            updateGold();
            updateCrystal();
        }

        /// <summary>
        /// Shows Level plus one, so a stored 4 reads "LV. 5".
        /// </summary>
        public void updateLevel()
        {
            mCanvas.transform.Find("img_role").Find("txt_lv_1").gameObject.GetComponent<Text>().text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
        }

        public void updateGold()
        {
            mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>().text = "" + PlayerData.Gold;
        }
        private void updateCrystal()
        {
            mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("txt_strength_1 (1)").gameObject.GetComponent<Text>().text = "" + PlayerData.Diamond;
        }

        /// <summary>
        /// The bar fill is experience divided by the amount needed for the next level, computed in
        /// floats so it is not truncated; 150 of 600 fills 0.25 of the bar.
        /// </summary>
        public void updateExp()
        {
            Image expImg = mCanvas.transform.Find("img_role").Find("role_blood_2").gameObject.GetComponent<Image>();
            float percent = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
            expImg.fillAmount = percent;
        }

        /// <summary>
        /// Fades an Image, or else a Text, from transparent up to its current colour over 0.3 s,
        /// then recurses. An inactive object returns before its children, so a hidden branch is
        /// skipped entirely. Children are cast to RectTransform, and active nodes without an Image
        /// must have a Text.
        /// </summary>
        private void doFadeInAction(Transform trs)
        {
            if (!trs.gameObject.activeSelf) return;
            Image trsimg = trs.GetComponent<Image>();
            if (trsimg)
            {
                Color trscolor = trsimg.color;
                trscolor.a = 0f;
                trsimg.color = trscolor;
                trsimg.DOFade(1f, 0.3f);
            }
            else
            {
                Text trstext = trs.GetComponent<Text>();
                Color textcolor = trstext.color;
                textcolor.a = 0f;
                trstext.color = textcolor;
                trstext.DOFade(1f, 0.3f);
            }
            for (int i = 0; i < trs.childCount; i++)
                doFadeInAction((RectTransform)trs.GetChild(i));
        }

        /// <summary>
        /// Rebuilds both gun lists in a fixed order: the equipped gun, rented weapons, owned
        /// weapons with catalog data, then every catalog weapon. Contains keeps each weapon once,
        /// so its first position wins. Handguns are those with mGunType 0; every other type goes to
        /// the other-gun list.
        /// </summary>
        private void updateWeapon()
        {
            // Lists are cleared first, so this can run again after an equip change without
            // duplicating entries.
            mUnUsedHandGun.Clear();
            mUnUsedOtherGun.Clear();
            // Equipped guns go first so index 0 is always the equipped item; tab resets and drag
            // defaults rely on that.
            mUnUsedHandGun.Add(Global.mWeapons[PlayerData.m_curMulityUsedHandgun]);
            mUnUsedOtherGun.Add(Global.mWeapons[PlayerData.m_curMulityUsedOtherGunIdx]);
            // Rental entries with m_Type 0 are weapons; the ids index Global.mWeapons.
            for (int i = 0; i < PlayerData.mListRendItem.Count; i++)
            {
                if (PlayerData.mListRendItem[i].m_Type == 0)
                {
                    structWeapon st = Global.mWeapons[PlayerData.mListRendItem[i].m_ItemId];
                    if (st.mGunType == 0)
                    {
                        if (!mUnUsedHandGun.Contains(st))
                            mUnUsedHandGun.Add(st);
                    }
                    else
                    {
                        if (!mUnUsedOtherGun.Contains(st))
                            mUnUsedOtherGun.Add(st);
                    }
                }
            }
            // Owned weapons with no entry in NetWeaponData are left out of both lists.
            foreach (var kv in PlayerData.mListWeapon)
            {
                structWeapon st = kv.Value.getWpData();
                if (st.mGunType == 0 && NetWeaponData.s_Instance.getWeaponData(st.mId) != null)
                {
                    if (!mUnUsedHandGun.Contains(st))
                        mUnUsedHandGun.Add(st);
                }
                else
                {
                    if (NetWeaponData.s_Instance.getWeaponData(st.mId) != null)
                        if (!mUnUsedOtherGun.Contains(st))
                            mUnUsedOtherGun.Add(st);
                }
            }
            // Catalog pass: a weapon not yet listed is added. If its price is 0 or less and it is
            // not rented, it is rented at once for free, so free catalog items become usable
            // without gold. Free items already placed by an earlier pass are not rented here.
            for (int i = 0; i < NetWeaponData.s_Instance.mWeapons.Count; i++)
            {
                int tagId = NetWeaponData.s_Instance.mWeapons[i].m_WeaponId;
                structWeapon st = Global.mWeapons[tagId];
                if (st.mGunType == 0)
                {
                    if (!mUnUsedHandGun.Contains(st))
                    {
                        mUnUsedHandGun.Add(st);
                        if (NetWeaponData.s_Instance.getWeaponData(st.mId).Price <= 0 && !PlayerData.isItemRended(st.mId, 0))
                        {
                            PlayerData.addRendItem(st.mId, 0);
                        }
                    }
                }
                else
                {
                    if (!mUnUsedOtherGun.Contains(st))
                    {
                        mUnUsedOtherGun.Add(st);
                        if (NetWeaponData.s_Instance.getWeaponData(st.mId).Price <= 0 && !PlayerData.isItemRended(st.mId, 0))
                        {
                            PlayerData.addRendItem(st.mId, 0);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same four-pass build as updateWeapon for equipment: the equipped item per slot, rented
        /// equipment (type 1), owned equipment, then the catalog. Each item goes into the list for
        /// its mEquipTpe.
        /// </summary>
        private void updateEquip()
        {
            // Clears the five lists by casting 0 to 4 to EQUIP_TYPE, so those five values must be
            // the keys made in Start.
            for (int i = 0; i < 5; i++)
                mUnUsedEquip[(EQUIP_TYPE)i].Clear();
            for (int i = 0; i < 5; i++)
            {
                // Slot i of m_curMulityUsedEquip goes first into the list for EQUIP_TYPE i, which
                // gives every equipment list a valid index 0.
                mUnUsedEquip[(EQUIP_TYPE)i].Add(Global.mEquips[PlayerData.m_curMulityUsedEquip[i]]);
            }
            for (int i = 0; i < PlayerData.mListRendItem.Count; i++)
            {
                // Rental entries with m_Type 1 are equipment, placed by their own kind rather than
                // by slot.
                if (PlayerData.mListRendItem[i].m_Type == 1)
                {
                    structEquip st = Global.mEquips[PlayerData.mListRendItem[i].m_ItemId];
                    if (!mUnUsedEquip[st.mEquipTpe].Contains(st))
                        mUnUsedEquip[st.mEquipTpe].Add(st);
                }
            }
            // Owned equipment is added without a catalog check, unlike owned weapons.
            foreach (var kv in PlayerData.mListEquip)
            {
                structEquip st = kv.Value.getEquipData();
                if (!mUnUsedEquip[st.mEquipTpe].Contains(st))
                    mUnUsedEquip[st.mEquipTpe].Add(st);
            }
            // Free catalog equipment not yet listed is rented automatically, like free weapons.
            for (int i = 0; i < NetEquipData.s_Instance.m_Equips.Count; i++)
            {
                int tagId = NetEquipData.s_Instance.m_Equips[i].m_EquipId;
                structEquip st = Global.mEquips[tagId];
                if (!mUnUsedEquip[st.mEquipTpe].Contains(st))
                {
                    mUnUsedEquip[st.mEquipTpe].Add(st);
                    if (NetEquipData.s_Instance.getEquipData(st.mId).Price <= 0 && !PlayerData.isItemRended(st.mId, 1))
                    {
                        PlayerData.addRendItem(st.mId, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a touched cell may start a drag. Bomb cells never can, and items neither
        /// rented nor owned are refused, as is the item already equipped in its slot. When allowed,
        /// the touch point and cell index are stored for ListCellDrag and ListCellTouchEnd.
        /// </summary>
        private void ListCellStartTouch(Vector2 worldPoint, Vector2 localPoint, GameObject cell, int idx)
        {
            // The bomb tab and anything after it in the enum have no slot to drop onto.
            if (mListType >= EquipView2.List_Cell.List_Cell_bomb)
            {
                cheackdrag = false;
                return;
            }
            if (mListType <= EquipView2.List_Cell.List_Cell_gunother1)
            {
                // st starts at entry 0 only so it has a value; the branch below replaces it.
                structWeapon st = mUnUsedHandGun[0];
                cheackdrag = true;
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    st = mUnUsedHandGun[idx];
                    if (!PlayerData.isItemRended(st.mId, 0) && !PlayerData.isGetWeapon(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    // The equipped item is already in its slot, so dragging it is refused.
                    if (st.mId == PlayerData.m_curMulityUsedHandgun)
                    {
                        cheackdrag = false;
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_gunother0 || mListType == EquipView2.List_Cell.List_Cell_gunother1)
                {
                    st = mUnUsedOtherGun[idx];
                    if (!PlayerData.isItemRended(st.mId, 0) && !PlayerData.isGetWeapon(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedOtherGunIdx)
                    {
                        cheackdrag = false;
                    }
                }
                // A refused gun keeps the old start point and index; the gate alone blocks the
                // drag.
                if (!cheackdrag)
                {
                    return;
                }
            }
            else if (mListType <= EquipView2.List_Cell.List_Cell_xiezi)
            {
                // Equipment uses the same two checks, against its slot in m_curMulityUsedEquip.
                structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][0];
                cheackdrag = true;
                if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                {
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][idx];
                    if (!PlayerData.isItemRended(st.mId, 1) && !PlayerData.isGetEquip(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedEquip[0])
                    {
                        cheackdrag = false;
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                {
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][idx];
                    if (!PlayerData.isItemRended(st.mId, 1) && !PlayerData.isGetEquip(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedEquip[1])
                    {
                        cheackdrag = false;
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                {
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][idx];
                    if (!PlayerData.isItemRended(st.mId, 1) && !PlayerData.isGetEquip(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedEquip[2])
                    {
                        cheackdrag = false;
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                {
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][idx];
                    if (!PlayerData.isItemRended(st.mId, 1) && !PlayerData.isGetEquip(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedEquip[3])
                    {
                        cheackdrag = false;
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                {
                    st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][idx];
                    if (!PlayerData.isItemRended(st.mId, 1) && !PlayerData.isGetEquip(st.mId))
                    {
                        cheackdrag = false;
                        return;
                    }
                    if (st.mId == PlayerData.m_curMulityUsedEquip[4])
                    {
                        cheackdrag = false;
                    }
                }
                if (!cheackdrag)
                {
                    return;
                }
            }
            // Reached only when the drag is allowed.
            m_cellStartTouchPoint = worldPoint;
            mDragCellIdx = idx;
            cheackdrag = true;
        }
        /// <summary>
        /// Turns a touch into a drag only when the finger moves mostly vertically. Before the icon
        /// appears, a horizontal offset of 200 or more cancels the drag for this touch. Less than
        /// 200 across with 50 or more vertically shows the icon and locks scrolling. An offset of
        /// (30, 60) starts a drag, while (220, 60) cancels it.
        /// </summary>
        private void ListCellDrag(Vector2 worldPoint)
        {
            if (!cheackdrag)
            {
                return;
            }
            float offx = worldPoint.x - m_cellStartTouchPoint.x;
            float offy = worldPoint.y - m_cellStartTouchPoint.y;
            // The sideways cancel applies only before the icon appears; once dragging, any
            // direction is allowed.
            if (!mDragedImage.gameObject.activeSelf)
            {
                if (Global.absF(offx) >= 200f)
                {
                    cheackdrag = false;
                    return;
                }
            }
            // isScrollEnable turns false once scrolling is locked, so the icon is set up only once
            // per drag.
            if (Global.absF(offx) < 200f && Global.absF(offy) >= 50f && mscroll.isScrollEnable())
            {
                mscroll.disAbleScroll();
                mDragedImage.gameObject.SetActive(true);
                // The icon comes from the cell captured at touch start, read from the list for the
                // current tab.
                if (mListType <= EquipView2.List_Cell.List_Cell_gunother1)
                {
                    structWeapon st = mUnUsedHandGun[0];
                    if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                        st = mUnUsedHandGun[mDragCellIdx];
                    else
                        st = mUnUsedOtherGun[mDragCellIdx];
                    mDragedImage.sprite = Resources.Load<Sprite>(st.mIcon);
                }
                else if (mListType <= EquipView2.List_Cell.List_Cell_xiezi)
                {
                    // st defaults to the first TOUKUI entry and is replaced by the entry for the
                    // current kind.
                    structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][0];
                    if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][mDragCellIdx];
                    else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][mDragCellIdx];
                    else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mDragCellIdx];
                    else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][mDragCellIdx];
                    else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                        st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][mDragCellIdx];
                    mDragedImage.sprite = Resources.Load<Sprite>(st.mIcon);
                }
            }
            // The icon is drawn 50 units to the right of the finger.
            Vector2 pos = worldPoint;
            pos.x += 50f;
            if (mDragedImage.gameObject.activeSelf)
            {
                mDragedImage.transform.position = pos;
            }
        }
        /// <summary>
        /// Runs every frame over all rentals. It writes the countdown for the selected rented item
        /// and expires rentals older than 86400 s, one day. The list is walked from the end so
        /// RemoveAt does not shift entries not yet visited.
        /// </summary>
        void Update()
        {
            bool updateFlg = false;
            System.DateTime time = System.DateTime.UtcNow;
            // Current UTC time in seconds since the Unix epoch; m_startTime is compared on this
            // same scale and is reset to it for free items.
            double nowTime = (time - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;  // 相差秒数 
            for (int i = PlayerData.mListRendItem.Count - 1; i >= 0; i--)
            {
                // Seconds elapsed since this rental began.
                double endTime = nowTime - PlayerData.mListRendItem[i].m_startTime;
                // Weapon rentals matter only on gun tabs, and the countdown is written only for
                // the rental matching the selected cell.
                if (mListType <= EquipView2.List_Cell.List_Cell_gunother1 && (PlayerData.mListRendItem[i].m_Type == 0))
                {
                    if ((mListType <= EquipView2.List_Cell.List_Cell_handgun && PlayerData.mListRendItem[i].m_ItemId == mUnUsedHandGun[mcurSelectedIdx].mId) ||
                        (mListType >= EquipView2.List_Cell.List_Cell_gunother0 && mUnUsedOtherGun.Count > 0 && PlayerData.mListRendItem[i].m_ItemId == mUnUsedOtherGun[mcurSelectedIdx].mId))
                    {
                        // Free items show dashes instead of a countdown.
                        if (NetWeaponData.s_Instance.getWeaponData(PlayerData.mListRendItem[i].m_ItemId).Price <= 0)
                        {
                            mTime.text = "-- : -- : --";
                        }
                        else
                        {
                            // Remaining seconds as zero-padded HH:MM:SS. After 3725 s elapsed,
                            // 82675 s remain: 82675 / 3600 = 22 hours, the remaining 3475 s give
                            // 57 minutes and 55 seconds, so "22:57:55".
                            int lastSecond = (int)(86400 - endTime);
                            string ser = "";
                            if (lastSecond / 3600 < 10) ser += "0";
                            ser += lastSecond / 3600;
                            ser += ":";
                            if (((lastSecond) - (lastSecond / 3600) * 3600) / 60 < 10) ser += "0";
                            ser += ((lastSecond) - (lastSecond / 3600) * 3600) / 60;
                            ser += ":";
                            if (((lastSecond) - (lastSecond / 3600) * 3600) % 60 < 10) ser += "0";
                            ser += ((lastSecond) - (lastSecond / 3600) * 3600) % 60;
                            mTime.text = ser;
                        }
                    }
                }
                else if (mListType <= EquipView2.List_Cell.List_Cell_xiezi && mListType > EquipView2.List_Cell.List_Cell_gunother1 && (PlayerData.mListRendItem[i].m_Type == 1) &&
                (mUnUsedEquip[(EQUIP_TYPE)(mListType - 3)][mcurSelectedIdx].mId == PlayerData.mListRendItem[i].m_ItemId))
                {
                    // The condition above casts mListType minus 3 to EQUIP_TYPE, so the five
                    // equipment list types must follow three gun types in the same order as
                    // EQUIP_TYPE. Free equipment shows dashes.
                    if (NetEquipData.s_Instance.getEquipData(PlayerData.mListRendItem[i].m_ItemId).Price <= 0)
                    {
                        mTime.text = "-- : -- : --";
                    }
                    else
                    {
                        int lastSecond = (int)(86400 - endTime);
                        string ser = "";
                        if (lastSecond / 3600 < 10) ser += "0";
                        ser += lastSecond / 3600;
                        ser += ":";
                        if (((lastSecond) - (lastSecond / 3600) * 3600) / 60 < 10) ser += "0";
                        ser += ((lastSecond) - (lastSecond / 3600) * 3600) / 60;
                        ser += ":";
                        if (((lastSecond) - (lastSecond / 3600) * 3600) % 60 < 10) ser += "0";
                        ser += ((lastSecond) - (lastSecond / 3600) * 3600) % 60;
                        mTime.text = ser;
                    }
                }
                // Expiry. A free item gets its start time reset to now and is kept, skipping the
                // rest of this iteration. A paid item is removed, and any slot still using it
                // first moves to a fixed replacement id, so no slot points at the removed rental.
                if (endTime >= 86400)
                {
                    bool CanDel = true;
                    //租用完
                    if (PlayerData.mListRendItem[i].m_Type == 0)
                    {
                        if (NetWeaponData.s_Instance.getWeaponData(PlayerData.mListRendItem[i].m_ItemId).Price <= 0)
                        {
                            // Resetting the start renews a free rental every day instead of
                            // expiring it.
                            PlayerData.mListRendItem[i].m_startTime = nowTime;
                            CanDel = false;
                            continue;
                        }
                        // An expired equipped handgun falls back to id 0, and an expired equipped
                        // other gun to id 4.
                        if (PlayerData.m_curMulityUsedHandgun == PlayerData.mListRendItem[i].m_ItemId)
                        {
                            PlayerData.m_curMulityUsedHandgun = 0;
                        }
                        else if (PlayerData.m_curMulityUsedOtherGunIdx == PlayerData.mListRendItem[i].m_ItemId)
                        {
                            PlayerData.m_curMulityUsedOtherGunIdx = 4;
                        }
                    }
                    else
                    {
                        if (NetEquipData.s_Instance.getEquipData(PlayerData.mListRendItem[i].m_ItemId).Price <= 0)
                        {
                            CanDel = false;
                            PlayerData.mListRendItem[i].m_startTime = nowTime;
                            continue;
                        }
                        // Only the first slot holding the id changes; each slot has its own fixed
                        // replacement id.
                        for (int j = 0; j < 5; j++)
                        {
                            if (PlayerData.m_curMulityUsedEquip[j] == PlayerData.mListRendItem[i].m_ItemId)
                            {
                                if (j == 0)
                                {
                                    PlayerData.m_curMulityUsedEquip[j] = 4;
                                }
                                else if (j == 1)
                                {
                                    PlayerData.m_curMulityUsedEquip[j] = 0;
                                }
                                else if (j == 2)
                                {
                                    PlayerData.m_curMulityUsedEquip[j] = 8;
                                }
                                else if (j == 3)
                                {
                                    PlayerData.m_curMulityUsedEquip[j] = 12;
                                }
                                else if (j == 4)
                                {
                                    PlayerData.m_curMulityUsedEquip[j] = 16;
                                }
                                break;
                            }
                        }
                    }
                    if (CanDel)
                    {
                        // Removing at i is done safely here because the loop runs backward.
                        PlayerData.mListRendItem.RemoveAt(i);
                        updateFlg = true;
                    }
                }
                // After a removal, the scroll and both panels refresh so the badges and countdown
                // drop the expired item.
                if (updateFlg)
                {
                    mscroll.reloadData();
                    updateSelected();
                    updateAttributeData();
                }
            }
        }
        /// <summary>
        /// Finishes a drag only if the floating icon was shown. It hides the icon, unlocks
        /// scrolling, and equips the dragged item when the release point is inside the drop area
        /// for the current tab. The lists are rebuilt only when an item is equipped; the scroll
        /// reloads, stats refresh and data saves either way.
        /// </summary>
        private void ListCellTouchEnd(Vector2 worldPoint, Vector2 localPcont, GameObject cell)
        {
            if 
            (mDragedImage.gameObject.activeSelf)
            {
                mDragedImage.gameObject.SetActive(false);
                mscroll.activeScroll();
                if (mListType == EquipView2.List_Cell.List_Cell_handgun)
                {
                    // Gun drop area: the slot button's rect converted to screen pixels, with its
                    // size doubled about its centre. With canvas scale 1 and a 1280x720 pixel
                    // rect, a 100x100 button at local (-300, 100) gives a 200x200 area. x = -300 -
                    // 100 + 640 = 240 and y = 100 - 100 + 360 = 360, so the area spans 240 to 440
                    // and 360 to 560, centred on (340, 460).
                    RectTransform equip_btn_1 = (RectTransform)mCanvas.transform.Find("equip_btn_1");
                    Vector2 pos1 = equip_btn_1.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_1.sizeDelta;
                    rec1.size = rec1.size * 2 * mCanvas.transform.localScale.x;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x * mCanvas.transform.localScale.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y * mCanvas.transform.localScale.y - rec1.height / 2 + cvs.pixelRect.height / 2;
                    if (rec1.Contains(worldPoint))
                    {
                        // Uses the index captured at touch start, not the current selection.
                        structWeapon st = mUnUsedHandGun[mDragCellIdx];
                        // Only the id is written; updateWeapon then rebuilds the lists so the new
                        // gun sits at index 0.
                        PlayerData.m_curMulityUsedHandgun = st.mId;
                        updateWeapon();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        equip_btn_1.transform.Find("img_gun").GetComponent<Image>().sprite = Resources.Load<Sprite>(st.mIcon);
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_gunother0)
                {
                    // Other-gun drop area uses the second slot button with the same doubled,
                    // scaled rect.
                    RectTransform equip_btn_2 = (RectTransform)mCanvas.transform.Find("equip_btn_2");
                    Vector2 pos1 = equip_btn_2.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_2.sizeDelta;
                    rec1.size = rec1.size * 2 * mCanvas.transform.localScale.x;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x * mCanvas.transform.localScale.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y * mCanvas.transform.localScale.y - rec1.height / 2 + cvs.pixelRect.height / 2;
                    if (rec1.Contains(worldPoint))
                    {
                        structWeapon st = mUnUsedOtherGun[mDragCellIdx];
                        PlayerData.m_curMulityUsedOtherGunIdx = st.mId;
                        updateWeapon();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        equip_btn_2.transform.Find("img_gun").GetComponent<Image>().sprite = Resources.Load<Sprite>(st.mIcon);
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                {
                    // Equipment drop area has two parts. The slot button rect is built from
                    // localPosition and sizeDelta without the canvas scale. The body figure rect
                    // applies the scale. Releasing over either one equips the item.
                    RectTransform equip_btn_5 = (RectTransform)mCanvas.transform.Find("equip_btn_5");
                    Vector2 pos1 = equip_btn_5.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_5.sizeDelta;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y - rec1.height / 2 + cvs.pixelRect.height / 2;

                    RectTransform body = (RectTransform)mCanvas.transform.Find("body");
                    Vector2 pos2 = body.localPosition;
                    Rect rec2 = new Rect();
                    rec2.size = body.sizeDelta;
                    rec2.size *= mCanvas.transform.localScale.x;
                    rec2.x = pos2.x * mCanvas.transform.localScale.x - rec2.width / 2 + cvs.pixelRect.width / 2;
                    rec2.y = pos2.y * mCanvas.transform.localScale.y - rec2.height / 2 + cvs.pixelRect.height / 2;

                    // Either rectangle counts as a hit.
                    if (rec1.Contains(worldPoint) || rec2.Contains(worldPoint))
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI][mDragCellIdx];
                        int tagId = st.mId;
                        // Slot 0 takes the id; updateEquip rebuilds the lists and updateRoleImage
                        // redraws the body.
                        PlayerData.m_curMulityUsedEquip[0] = tagId;
                        updateEquip();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        updateRoleImage();
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                {
                    // Same two-rectangle test for the beixing button and the body, writing slot 1.
                    RectTransform equip_btn_6 = (RectTransform)mCanvas.transform.Find("equip_btn_6");
                    Vector2 pos1 = equip_btn_6.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_6.sizeDelta;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y - rec1.height / 2 + cvs.pixelRect.height / 2;

                    RectTransform body = (RectTransform)mCanvas.transform.Find("body");
                    Vector2 pos2 = body.localPosition;
                    Rect rec2 = new Rect();
                    rec2.size = body.sizeDelta;
                    rec2.size *= mCanvas.transform.localScale.x;
                    rec2.x = pos2.x * mCanvas.transform.localScale.x - rec2.width / 2 + cvs.pixelRect.width / 2;
                    rec2.y = pos2.y * mCanvas.transform.localScale.y - rec2.height / 2 + cvs.pixelRect.height / 2;

                    if (rec1.Contains(worldPoint) || rec2.Contains(worldPoint))
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH][mDragCellIdx];
                        int tagId = st.mId;
                        PlayerData.m_curMulityUsedEquip[1] = tagId;
                        updateEquip();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        updateRoleImage();
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                {
                    // Same test for the shoutao button, writing slot 2.
                    RectTransform equip_btn_7 = (RectTransform)mCanvas.transform.Find("equip_btn_7");
                    Vector2 pos1 = equip_btn_7.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_7.sizeDelta;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y - rec1.height / 2 + cvs.pixelRect.height / 2;

                    RectTransform body = (RectTransform)mCanvas.transform.Find("body");
                    Vector2 pos2 = body.localPosition;
                    Rect rec2 = new Rect();
                    rec2.size = body.sizeDelta;
                    rec2.size *= mCanvas.transform.localScale.x;
                    rec2.x = pos2.x * mCanvas.transform.localScale.x - rec2.width / 2 + cvs.pixelRect.width / 2;
                    rec2.y = pos2.y * mCanvas.transform.localScale.y - rec2.height / 2 + cvs.pixelRect.height / 2;

                    if (rec1.Contains(worldPoint) || rec2.Contains(worldPoint))
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mDragCellIdx];
                        int tagId = st.mId;
                        PlayerData.m_curMulityUsedEquip[2] = tagId;
                        updateEquip();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        updateRoleImage();
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                {
                    // Same test for the kuzi button, writing slot 3.
                    RectTransform equip_btn_8 = (RectTransform)mCanvas.transform.Find("equip_btn_8");
                    Vector2 pos1 = equip_btn_8.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_8.sizeDelta;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y - rec1.height / 2 + cvs.pixelRect.height / 2;

                    RectTransform body = (RectTransform)mCanvas.transform.Find("body");
                    Vector2 pos2 = body.localPosition;
                    Rect rec2 = new Rect();
                    rec2.size = body.sizeDelta;
                    rec2.size *= mCanvas.transform.localScale.x;
                    rec2.x = pos2.x * mCanvas.transform.localScale.x - rec2.width / 2 + cvs.pixelRect.width / 2;
                    rec2.y = pos2.y * mCanvas.transform.localScale.y - rec2.height / 2 + cvs.pixelRect.height / 2;

                    if (rec1.Contains(worldPoint) || rec2.Contains(worldPoint))
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI][mDragCellIdx];
                        int tagId = st.mId;
                        PlayerData.m_curMulityUsedEquip[3] = tagId;
                        updateEquip();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        updateRoleImage();
                    }
                }
                else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                {
                    // Same test for the xiezi button, writing slot 4.
                    RectTransform equip_btn_9 = (RectTransform)mCanvas.transform.Find("equip_btn_9");
                    Vector2 pos1 = equip_btn_9.localPosition;
                    Rect rec1 = new Rect();
                    rec1.size = equip_btn_9.sizeDelta;
                    Canvas cvs = mCanvas.GetComponent<Canvas>();
                    rec1.x = pos1.x - rec1.width / 2 + cvs.pixelRect.width / 2;
                    rec1.y = pos1.y - rec1.height / 2 + cvs.pixelRect.height / 2;

                    RectTransform body = (RectTransform)mCanvas.transform.Find("body");
                    Vector2 pos2 = body.localPosition;
                    Rect rec2 = new Rect();
                    rec2.size = body.sizeDelta;
                    rec2.size *= mCanvas.transform.localScale.x;
                    rec2.x = pos2.x * mCanvas.transform.localScale.x - rec2.width / 2 + cvs.pixelRect.width / 2;
                    rec2.y = pos2.y * mCanvas.transform.localScale.y - rec2.height / 2 + cvs.pixelRect.height / 2;

                    if (rec1.Contains(worldPoint) || rec2.Contains(worldPoint))
                    {
                        structEquip st = mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI][mDragCellIdx];
                        int tagId = st.mId;
                        PlayerData.m_curMulityUsedEquip[4] = tagId;
                        updateEquip();
                        Camera.main.SendMessage("playeSound", "ui_equipArmour");
                        updateRoleImage();
                    }
                }
                // Runs at the end of every shown drag, whether or not the drop hit a slot.
                mscroll.reloadData();
                updateAttributeData();
                PlayerData.savtoFile();
            }
        }

        /// <summary>
        /// Starts a drag from an equipped slot identified by the UIDragTools mUserData tag. Tags 0
        /// to 2 index the role's mCurUsedWeapon, and tags 3 to 7 check the cap, vest, gloves,
        /// trousers and boots fields. A negative tag or an empty slot turns the gesture off.
        /// </summary>
        private void putOffStartTouch(Vector2 worldpoint, Vector2 localpoint, UIDragTools script)
        {
            // The start point is stored only for a non-negative tag.
            if (script.mUserData < 0)
            {
                enablePutoff = false;
                return;
            }
            putOffStartTouchPoint = worldpoint;
            // A weapon slot below 0 is empty.
            if (script.mUserData <= 2)
            {
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[script.mUserData] < 0)
                {
                    enablePutoff = false;
                    return;
                }
            }
            else
            {
                // Equipment fields use -1 for an empty slot; each check applies only to its own
                // tag.
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedCap == -1 && script.mUserData == 3)
                {
                    enablePutoff = false;
                    return;
                }
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedVest == -1 && script.mUserData == 4)
                {
                    enablePutoff = false;
                    return;
                }
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedGloves == -1 && script.mUserData == 5)
                {
                    enablePutoff = false;
                    return;
                }
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedTrousers == -1 && script.mUserData == 6)
                {
                    enablePutoff = false;
                    return;
                }
                if (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedBoots == -1 && script.mUserData == 7)
                {
                    enablePutoff = false;
                    return;
                }
            }
            enablePutoff = true;
        }

        /// <summary>
        /// Once the finger is 20 units from the start, switches the tab to match the slot if it
        /// differs. It then shows the floating icon with the item the role currently wears there
        /// and keeps it under the finger.
        /// </summary>
        private void putOffDrag(Vector2 worldpoint, UIDragTools script)
        {
            if (!enablePutoff)
            {
                return;
            }
            if (Vector2.Distance(worldpoint, putOffStartTouchPoint) >= 20f)
            {
                // The tag is compared with (int)mListType, so a tag equal to the current list type
                // value skips the tab switch.
                if (script.mUserData != (int)mListType)
                {
                    // Tags 3 to 7 map to keyEquip 0 to 4.
                    if (script.mUserData <= 2)
                    {
                        keyWeapon(script.mUserData);
                    }
                    else
                    {
                        if (script.mUserData == 3)
                        {
                            keyEquip(0);
                        }
                        else if (script.mUserData == 4)
                        {
                            keyEquip(1);
                        }
                        else if (script.mUserData == 5)
                        {
                            keyEquip(2);
                        }
                        else if (script.mUserData == 6)
                        {
                            keyEquip(3);
                        }
                        else if (script.mUserData == 7)
                        {
                            keyEquip(4);
                        }
                    }
                }
                // The icon sprite is set once per gesture, when the floating image first appears.
                if (!mDragedImage.gameObject.activeSelf)
                {
                    if (mListType <= EquipView2.List_Cell.List_Cell_gunother1)
                    {
                        // The weapon icon comes from the role's equipped weapon entry, found with
                        // getWeaponByGetIdx.
                        playerWeapon pw = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[script.mUserData]);
                        mDragedImage.sprite = Resources.Load<Sprite>(pw.getWpData().mIcon);
                    }
                    else if (mListType <= EquipView2.List_Cell.List_Cell_xiezi)
                    {
                        // The equipment icon comes from the role's field for the current kind,
                        // found with getEquipByGetIdx.
                        playerEquip pe = null;
                        if (mListType == EquipView2.List_Cell.List_Cell_toukui)
                            pe = PlayerData.getEquipByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedCap);
                        else if (mListType == EquipView2.List_Cell.List_Cell_beixing)
                            pe = PlayerData.getEquipByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedVest);
                        else if (mListType == EquipView2.List_Cell.List_Cell_shoutao)
                            pe = PlayerData.getEquipByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
                        else if (mListType == EquipView2.List_Cell.List_Cell_kuzi)
                            pe = PlayerData.getEquipByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
                        else if (mListType == EquipView2.List_Cell.List_Cell_xiezi)
                            pe = PlayerData.getEquipByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
                        mDragedImage.sprite = Resources.Load<Sprite>(pe.getEquipData().mIcon);
                    }
                    mDragedImage.gameObject.SetActive(true);
                }
            }
            // The icon sits exactly under the finger here, without the 50-unit offset used for
            // list drags.
            if (mDragedImage.gameObject.activeSelf)
            {
                mDragedImage.transform.position = worldpoint;
            }
        }
        /// <summary>
        /// Hides the floating icon when a put-off drag ends.
        /// </summary>
        private void putOffTouchEnd(Vector2 worldpoint, UIDragTools script)
        {
            if (mDragedImage.gameObject.activeSelf)
            {
                mDragedImage.gameObject.SetActive(false);
                float length = Vector2.Distance(worldpoint, putOffStartTouchPoint);
                if (script.mUserData < 3)
                {
                    if (length < 50f)
                    {
                        return;
                    }
                }
                else
                {
                    if (worldpoint.x < 265f)
                    {
                        return;
                    }
                }
            }
        }
    }
}
