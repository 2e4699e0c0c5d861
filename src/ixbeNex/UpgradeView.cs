/*
 * Runs an upgrade screen with a rotating circle list that shows weapons, equipment or two grenade
 * types. The player can see the selected entry's stats, spend gold to upgrade it, sell it, or
 * spend diamonds to buy grenades. updateData fills listWeapon and listEquip from PlayerData, and
 * the CircleList callbacks read whichever list mPageidx names. mcurSelectedIdx is set by touching
 * or rotating the list, and updateSelected, keySell, keyUpGrade and keyBuyBomb all index with it,
 * so it must stay in range for the current page. Each purchase changes PlayerData, refreshes the
 * gold and diamond labels and calls PlayerData.savtoFile. keyBack fades the whole canvas out and
 * asks the UIManager to load the next view once the background image's fade completes.
 */
using DG.Tweening;
using lormeRel;
using ixbeNex;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

namespace ixbeNex
{
    public class UpgradeView : BaseUI
    {
        /// <summary>
        /// Which category the circle list shows. Values are only compared, never used as numbers.
        /// </summary>
        public enum upgrade_page
        {
            upgrade_page_weapon,
            upgrade_page_equip,
            upgrade_page_items,
        }
        /// <summary>
        /// Child object named Canvas, found in Start. Every hierarchy lookup in this class starts
        /// from it, so the key and callback methods only work after Start has run.
        /// </summary>
        private GameObject mCanvas;
        /// <summary>
        /// Weapons for the weapon page in display order; a circle list cell index is an index into
        /// this list. Rebuilt by updateData.
        /// </summary>
        private List<playerWeapon> listWeapon = new List<playerWeapon>();
        /// <summary>
        /// Equipment for the equipment page in display order; a circle list cell index is an index
        /// into this list. Rebuilt by updateData.
        /// </summary>
        private List<playerEquip> listEquip = new List<playerEquip>();
        /// <summary>
        /// Rotating list component under Canvas/list_bg. Start wires this class's count, cell,
        /// touch and rotation callbacks into it.
        /// </summary>
        private CircleList mCircleList;
        /// <summary>
        /// -1 means nothing is selected. Otherwise it is an index into the current page's list, or
        /// 0 or 1 for the two grenade entries on the items page.
        /// </summary>
        private int mcurSelectedIdx = -1;
        /// <summary>
        /// Starts at the first enum value (weapons) until keyPages sets it. It decides which list
        /// the callbacks and upgrade buttons read.
        /// </summary>
        private upgrade_page mPageidx;

        /// <summary>
        /// Upgrade success effect, created on the first successful upgrade and then replayed for
        /// later ones instead of spawning again.
        /// </summary>
        private SkeletonGraphic mUpgradeEft;
        /// <summary>
        /// Tutorial overlay. It is non-null only when Start created it because the upgrade tutorial
        /// was unfinished, and it is cleared by Destroy once the tutorial completes.
        /// </summary>
        private RectTransform mTeachPanel;
        /// <summary>
        /// Set when the tutorial finishes in keyUpGrade, so keyBack can report that the player left
        /// the view right after the tutorial.
        /// </summary>
        private bool teachback = false;

        /// <summary>
        /// Shows the power of the role at PlayerData.mCurUsedPlayIdx. Set in Start and after each
        /// keyUpGrade.
        /// </summary>
        [TooltipAttribute("战斗力显示")]
        public Text m_txtPower;


        /// <summary>
        /// Runs before Start, so both lists are already filled when Start's keyPages reloads the
        /// circle list and asks for the cell count.
        /// </summary>
        private void Awake()
        {
            updateData();
        }

        /// <summary>
        /// Rebuilds both lists. Each role's equipped items come first, in role order, then every
        /// unused item from PlayerData. Example: if role 0 has mCurUsedWeapon {4, -1, 7}, weapons 4
        /// and 7 are appended and the empty middle slot is skipped. The weapons in
        /// PlayerData.mListWeapon with mIsUsed false then follow in dictionary order.
        /// </summary>
        public void updateData()
        {
            // Clearing first lets sellCallBack call this again without duplicating entries.
            listEquip.Clear();
            listWeapon.Clear();
            for (int idx = 0; idx < PlayerData.mListRole.Count; idx++)
            {
                //weapon
                int wpidx0 = PlayerData.mListRole[idx].mCurUsedWeapon[0];
                // Each role has three weapon slots, and a negative slot value means the slot is
                // empty.
                int wpidx1 = PlayerData.mListRole[idx].mCurUsedWeapon[1];
                int wpidx2 = PlayerData.mListRole[idx].mCurUsedWeapon[2];
                if (wpidx0 >= 0)
                {
                    listWeapon.Add(PlayerData.getWeaponByGetIdx(wpidx0));
                }
                if (wpidx1 >= 0)
                {
                    listWeapon.Add(PlayerData.getWeaponByGetIdx(wpidx1));
                }
                if (wpidx2 >= 0)
                {
                    listWeapon.Add(PlayerData.getWeaponByGetIdx(wpidx2));
                }

                //equip
                int capidx = PlayerData.mListRole[idx].mCurUsedCap;
                if (capidx >= 0)
                {
                    listEquip.Add(PlayerData.getEquipByGetIdx(capidx));
                }
                int vestidx = PlayerData.mListRole[idx].mCurUsedVest;
                if (vestidx >= 0)
                {
                    listEquip.Add(PlayerData.getEquipByGetIdx(vestidx));
                }

                int glovesidx = PlayerData.mListRole[idx].mCurUsedGloves;
                if (glovesidx >= 0)
                {
                    listEquip.Add(PlayerData.getEquipByGetIdx(glovesidx));
                }
                int trousersidx = PlayerData.mListRole[idx].mCurUsedTrousers;
                if (trousersidx >= 0)
                {
                    listEquip.Add(PlayerData.getEquipByGetIdx(trousersidx));
                }
                int bootidx = PlayerData.mListRole[idx].mCurUsedBoots;
                if (bootidx >= 0)
                {
                    listEquip.Add(PlayerData.getEquipByGetIdx(bootidx));
                }
            }
            // Unequipped weapons follow the equipped ones. Equipped weapons are not added again
            // here as long as their mIsUsed flag is set.
            foreach (KeyValuePair<int, playerWeapon> item in PlayerData.mListWeapon)
            {
                if (!item.Value.mIsUsed)
                {
                    listWeapon.Add(item.Value);
                }
            }
            // Same pass for equipment: only entries with mIsUsed false are appended after the
            // equipped pieces.
            foreach (KeyValuePair<int, playerEquip> item in PlayerData.mListEquip)
            {
                if (!item.Value.mIsUsed)
                {
                    listEquip.Add(item.Value);
                }
            }
        }

        // Use this for initialization
        private void Start()
        {
            // All lookups use exact child names from the prefab hierarchy. Renaming a child breaks
            // the matching Find with a null reference.
            mCanvas = transform.Find("Canvas").gameObject;
            mCircleList = mCanvas.transform.Find("list_bg").GetComponent<CircleList>();
            // The count, cell-builder, touch and rotation handlers must be registered before
            // keyPages reloads the list further down.
            mCircleList.mGetCellNumber += numberOfCircleList;
            mCircleList.AddCellAtIndexDelegate(CircleListCellReset);
            mCircleList.fcellTouched += CricleCellTouched;
            mCircleList.fmoveCallback += CircleRotateMove;
            // Both currency icons open the shop dialog.
            mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("img_gold_3").GetComponent<Button>().onClick.AddListener(keyShopDialog);
          
            mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("img_gold_2").GetComponent<Button>().onClick.AddListener(keyShopDialog);

            Button btn_weapon = mCanvas.transform.Find("img_upgradebg_1").Find("btn_upgradeweapon_1").GetComponent<Button>();
            Button btn_equip = mCanvas.transform.Find("img_upgradebg_1").Find("btn_upgradeequip_1").GetComponent<Button>();
            Button btn_items = mCanvas.transform.Find("img_upgradebg_1").Find("btn_upgradeitem_1").GetComponent<Button>();
            // Each tab button switches the page through keyPages, which also resets the selection.
            btn_weapon.onClick.AddListener(() => { keyPages(upgrade_page.upgrade_page_weapon); });
            btn_equip.onClick.AddListener(() => { keyPages(upgrade_page.upgrade_page_equip); });
            btn_items.onClick.AddListener(() => { keyPages(upgrade_page.upgrade_page_items); });


            RectTransform rect_weapon = btn_weapon.GetComponent<RectTransform>();
            RectTransform rect_equip = btn_equip.GetComponent<RectTransform>();
            RectTransform rect_items = btn_items.GetComponent<RectTransform>();
            // Intro animation: each tab is moved 66 units down and then tweened back to its place
            // over 0.5s, with 0.1s and 0.2s delays on the second and third. The last tween's
            // OnComplete calls actionIn, so the tutorial overlay is refreshed after the tabs
            // settle.
            Vector3 v_weapon = rect_weapon.localPosition;
            v_weapon.y -= 66f;
            rect_weapon.localPosition = v_weapon;
            Vector3 v_equip = rect_equip.localPosition;
            v_equip.y -= 66f;
            rect_equip.localPosition = v_equip;
            Vector3 v_items = rect_items.localPosition;
            v_items.y -= 66f;
            rect_items.localPosition = v_items;
            rect_weapon.DOLocalMoveY(v_weapon.y + 66f, 0.5f);
            rect_equip.DOLocalMoveY(v_equip.y + 66f, 0.5f).SetDelay(0.1f);
            rect_items.DOLocalMoveY(v_items.y + 66f, 0.5f).SetDelay(0.2f).OnComplete(actionIn);


            RectTransform gold = mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").GetComponent<RectTransform>();
            RectTransform help = mCanvas.transform.Find("img_upgradebg_1").Find("img_upgradebg_2").GetComponent<RectTransform>();
            // The gold bar and help panel start 100 units above their resting place and slide down
            // over 0.5s.
            Vector3 v_gold = gold.localPosition;
            v_gold.y += 100f;
            gold.localPosition = v_gold;
            Vector3 v_help = help.localPosition;
            v_help.y += 100f;
            help.localPosition = v_help;
            gold.DOLocalMoveY(v_gold.y - 100f, 0.5f);
            help.DOLocalMoveY(v_help.y - 100f, 0.5f);

            // The details panel starts 500 units to the right and slides in over 0.5s.
            RectTransform bg = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").GetComponent<RectTransform>();
            Vector3 o = bg.localPosition;
            o.x += 500f;
            bg.localPosition = o;
            bg.DOLocalMoveX(o.x - 500f, 0.5f);


            // Detail panel buttons. updateSelected later shows or hides upgrade, sell and buy-bomb
            // depending on the page and the level cap.
            Button btn_upgrade = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").GetComponent<Button>();
            Button btn_sell = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagsell_1").GetComponent<Button>();
            btn_upgrade.onClick.AddListener(keyUpGrade);
            btn_sell.onClick.AddListener(keySell);
            mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("btn_buyBomb").GetComponent<Button>().onClick.AddListener(keyBuyBomb);
            mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("btn_gold_1").GetComponent<Button>().onClick.AddListener(keyBack);

            // Opens the weapon page: reloads the list and selects the first cell if one exists.
            keyPages(upgrade_page.upgrade_page_weapon);

            // Fill the gold and diamond labels from PlayerData.
            updateGold();
            updateCrysatl();

            // Unfinished tutorial: spawn the overlay under the canvas, point it at the first list
            // cell and hide its text panel. CricleCellTouched and keyUpGrade then move the
            // tutorial through its later steps.
            if (!PlayerData.mIsTeachUpgrade)
            {
                GameObject teachObj = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = teachObj.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gv = teachObj.GetComponent<GuidView>();
                gv.setTargetObject(mCircleList.getCellAtIdx(0), (RectTransform)mCanvas.transform, true);
                gv.mTxtPanel.SetActive(false);
                // Reports the tutorial step through androidMethd.onEvent, using event name and
                // "key,value" parameter strings as with the other calls in this class.
                androidMethd.onEvent("teach-inupgradeview", "param,1");
             }

            // Appending an empty string turns the numeric power into text.
            m_txtPower.text = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower() + "";
        }

        /// <summary>
        /// Tween completion callback from Start. It is a no-op unless the tutorial overlay exists.
        /// </summary>
        private void actionIn()
        {
            if (mTeachPanel != null)
            {
                mTeachPanel.GetComponent<GuidView>().updateClip();
            }
        }

        /// <summary>
        /// Loads the shop prefab from a path built from Global.mResRoottPath. It subscribes
        /// shopDialogExit so the currency labels refresh when the dialog reports back through
        /// mCallBack.
        /// </summary>
        private void keyShopDialog()
        {
            GameObject ShopAsset = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1");
            GameObject shopobj = GameObject.Instantiate(ShopAsset);
            ShopDialog dialog = shopobj.GetComponent<ShopDialog>();
            dialog.mCallBack += shopDialogExit;

            // SendMessage calls the playClickSound method on components of the main camera's
            // GameObject.
            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Purchases in the shop can change both currencies, so both labels are redrawn.
        /// </summary>
        private void shopDialogExit()
        {
            updateGold();
            updateCrysatl();
        }
        //CircleList func start
        public int numberOfCircleList()
        {
            // Cell count callback for the circle list: the size of the current page's list, or 2
            // on the items page.
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                return listWeapon.Count;
            }
            else if (mPageidx == upgrade_page.upgrade_page_equip)
            {
                return listEquip.Count;
            }

            // The items page always has exactly two entries: index 0 is the grenade and index 1 is
            // the cryo grenade.
            return 2;//for grenade 1 or 2
        }

        /// <summary>
        /// Rotation callback, called with a cell, its index and its angle. Cells within 15 of zero
        /// angle grow linearly: scale = 1 + (15 - |angle|) * 0.02, so angle 0 gives 1.3, angle 5
        /// gives about 1.2 and angle 10 gives 1.1.
        /// </summary>
        public void CircleRotateMove(GameObject cell, int idx, float angle)
        {
            float perfectzone = 15;
            //move gun all bigger
            float scale = 1;
            if (Mathf.Abs(angle) < perfectzone)
            {
                scale = 1 + (perfectzone - Mathf.Abs(angle)) * (0.3f / perfectzone);
            }
            // Reaching about 1.2, which means |angle| of roughly 5 or less, makes this cell the
            // selection. Each call in that zone redoes the full detail refresh, including
            // restarting the icon fade.
            if (scale >= 1.2f)
            {
                // The previously selected cell goes back to normal scale and the unselected
                // background sprite before the new one is marked.
                if (mcurSelectedIdx != -1)
                {
                    GameObject fonmcell = mCircleList.getCellAtIdx(mcurSelectedIdx);
                    if (fonmcell != null)
                    {
                        fonmcell.transform.localScale = Vector3.one;
                        fonmcell.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_0");
                    }
                }
                cell.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_1");
                mcurSelectedIdx = idx;
                updateSelected();
            }
            // Applied last, so if the previous and new selection are the same cell, its computed
            // scale wins over the reset above.
            cell.transform.localScale = Vector3.one * scale;


        }

        /// <summary>
        /// Cell builder callback. It reuses a cell from the list's pool when dequeueCell returns
        /// one, otherwise it instantiates mObjectItem, then fills the name, icon and equipped
        /// marker for idx on the current page. idx must be valid for listWeapon or listEquip on
        /// those pages.
        /// </summary>
        public GameObject CircleListCellReset(CircleList list, int idx)
        {
            GameObject cell = list.dequeueCell();
            if (cell == null)
            {
                cell = Instantiate(list.mObjectItem);
            }
            Image img = cell.GetComponent<Image>();
            // Pooled cells can keep the enlarged scale from rotation or touch, so the scale is
            // reset to one.
            Vector3 scale = Vector3.one;
            cell.transform.localScale = scale;
            cell.transform.localScale = scale;
            Image gun = cell.transform.Find("img_baggun_1").GetComponent<Image>();
            Text cell_gunname = cell.transform.Find("txt_baggun_1").GetComponent<Text>();
            // The "used" child marks items currently equipped by a role.
            GameObject used = cell.transform.Find("used").gameObject;
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                playerWeapon playerWeapon = listWeapon[idx];
                cell_gunname.text = playerWeapon.getWpData().mName;
                gun.sprite = Resources.Load<Sprite>(playerWeapon.getWpData().mIcon);
                used.SetActive(playerWeapon.mIsUsed);
            }
            else if (mPageidx == upgrade_page.upgrade_page_equip)
            {
                playerEquip playereqipment = listEquip[idx];
                cell_gunname.text = playereqipment.getEquipData().mName;
                gun.sprite = Resources.Load<Sprite>(playereqipment.getEquipData().mIcon);
                used.SetActive(playereqipment.mIsUsed);
            }
            else
            {
                // Items page: index 0 shows PlayerData.Bomb1's count and index 1 shows Bomb2's.
                // The label language is chosen from three variants by Global.resType, with English
                // as the fallback.
                if (idx == 0)
                {
                    if(Global.resType == res_Location.res_Location_cht)
                    {
                        cell_gunname.text = "手榴彈 X" + PlayerData.Bomb1;
                    }
                    else if(Global.resType == res_Location.res_Location_ch)
                    {
                        cell_gunname.text = "手榴弹 X" + PlayerData.Bomb1;
                    }
                    else
                    {
                        cell_gunname.text = "Grenade X" + PlayerData.Bomb1;
                    }
                   
                    gun.sprite = Resources.Load<Sprite>("UITexture/bom_1");
                }
                else
                {

                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        cell_gunname.text = "減速彈 X" + PlayerData.Bomb2;
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        cell_gunname.text = "减速弹 X" + PlayerData.Bomb2;
                    }
                    else
                    {
                        cell_gunname.text = "Cryo Grenade X" + PlayerData.Bomb2;
                    }
                  
                    gun.sprite = Resources.Load<Sprite>("UITexture/bom_2");
                }
                // Grenades are consumables, so the equipped marker is always hidden.
                used.SetActive(false);

            }
            return cell;
        }

        /// <summary>
        /// Touch handler, also called directly by keyPages, sellCallBack and keyBuyBomb. It unmarks
        /// the old selection, enlarges this cell to 1.1 with the selected sprite, stores idx and
        /// refreshes the detail panel.
        /// </summary>
        public void CricleCellTouched(GameObject cell, int idx)
        {
            if (mcurSelectedIdx != -1)
            {
                GameObject fonmcell = mCircleList.getCellAtIdx(mcurSelectedIdx);
                if (fonmcell != null)
                {
                    fonmcell.transform.localScale = Vector3.one;
                    fonmcell.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_0");
                }
            }
            Vector3 scale = Vector3.one;
            scale.z = 1.1f;
            scale.x = 1.1f;
            scale.y = 1.1f;
            // A fixed 1.1 scale. Later rotation callbacks can overwrite it with the angle-based
            // scale.
            cell.transform.localScale = scale;
            cell.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/equip/equip_bag_1");
            mcurSelectedIdx = idx;
            updateSelected();
            Camera.main.SendMessage("playClickSound");

            // Tutorial step two: once a cell is picked, the overlay moves to highlight the upgrade
            // button.
            if (!PlayerData.mIsTeachUpgrade)
            {
                if (mTeachPanel != null)
                {
                    GuidView gv = mTeachPanel.gameObject.GetComponent<GuidView>();
                    GameObject target = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject;
                    gv.setTargetObject(target, (RectTransform)mCanvas.transform);
                }
                
            }
        }

        /// <summary>
        /// Redraws the detail panel for mcurSelectedIdx on the current page. With pectenAction
        /// true, the level bar animates to its new fill over 0.2s instead of jumping; keyUpGrade
        /// uses this after a level-up.
        /// </summary>
        public void updateSelected(bool pectenAction = false)
        {
            mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").gameObject.SetActive(true);
            Image icon = mCanvas.transform.Find("img_upgradebg_1").Find("img_upgradebg_4").Find("img_upgradegun_1").GetComponent<Image>();
            Text name = mCanvas.transform.Find("img_upgradebg_1").Find("img_upgradebg_4").Find("txt_equipgun_1").GetComponent<Text>();
            Text des = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("txt_bag_2").GetComponent<Text>();
            Image percent = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_upgradebar_4").Find("pecent").GetComponent<Image>();
            Image fenjiIcon = mCanvas.transform.Find("img_upgradebg_1").Find("img_upgradebg_4").Find("pinji").GetComponent<Image>();

            // No selection (for example, an empty page): hide the details, icon, name and grade
            // icon, and stop.
            if (mcurSelectedIdx == -1)
            {
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
                name.gameObject.SetActive(false);
                fenjiIcon.gameObject.SetActive(false);
                return;
            }
            icon.gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_upgradebar_4").gameObject.SetActive(true);
            mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").gameObject.SetActive(true);
            // Weapon page: hide the three equipment rows and show the four weapon rows plus the
            // upgrade and sell buttons.
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                playerWeapon playerWeapon = listWeapon[mcurSelectedIdx];
                icon.sprite = Resources.Load<Sprite>(playerWeapon.getWpData().mIcon);
                name.text = playerWeapon.getWpData().mName;
                des.text = playerWeapon.getWpData().mDescrib;
                fenjiIcon.gameObject.SetActive(true);
                fenjiIcon.sprite = Resources.Load<Sprite>(playerWeapon.getWpData().mfenjiIcon);

                GameObject img_defense = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_defense").gameObject;
                GameObject img_movement = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_movement").gameObject;
                GameObject img_health = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_health").gameObject;
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("btn_buyBomb").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagsell_1").gameObject.SetActive(true);
                img_defense.SetActive(false);
                img_movement.SetActive(false);
                img_health.SetActive(false);

                GameObject img_hit = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_number").gameObject;
                GameObject img_replace = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_replace").gameObject;
                GameObject img_speed = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_speed2").gameObject;
                GameObject img_attack = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_hit2").gameObject;
                img_hit.SetActive(true);
                img_replace.SetActive(true);
                img_speed.SetActive(true);
                img_attack.SetActive(true);

                // Each row has a current-value text (txt_hit22) and a next-level preview
                // (txt_hit2). img_hit2 shows attack, img_speed2 fire rate, img_replace bullet time
                // and img_number the maximum bullets per charge.
                Text txt_hit = img_hit.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_replace = img_replace.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_speed = img_speed.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_attack = img_attack.transform.Find("txt_hit22").GetComponent<Text>();
                txt_attack.text = "" + playerWeapon.getAtk();
                txt_speed.text = "" + playerWeapon.getFireRate();
                txt_replace.text = "" + playerWeapon.getBulletTime();
                txt_hit.text = "" + playerWeapon.getMaxBulletNumInCharge();

                Text txt_hit22 = img_hit.transform.Find("txt_hit2").GetComponent<Text>();
                Text txt_replace2 = img_replace.transform.Find("txt_hit2").GetComponent<Text>();
                Text txt_speed2 = img_speed.transform.Find("txt_hit2").GetComponent<Text>();
                Text txt_attack2 = img_attack.transform.Find("txt_hit2").GetComponent<Text>();
                // The bar shows level slot 0 out of 10. For example, level 3 fills 0.3 and level
                // 10 fills completely.
                if (pectenAction)
                {
                    percent.DOFillAmount((float)playerWeapon.getLevel(0) / 10f, 0.2f);
                }
                else
                {
                    percent.fillAmount = (float)playerWeapon.getLevel(0) / 10f;
                }

                // At level 10 or above in slot 0, the previews, the up-arrow images and the
                // upgrade button are hidden, so keyUpGrade can't be reached from this panel.
                if (playerWeapon.getLevel(0) >= 10)
                {
                    //授次设置满了
                    img_hit.transform.Find("txt_hit2").gameObject.SetActive(false);
                    img_replace.transform.Find("txt_hit2").gameObject.SetActive(false);
                    img_speed.transform.Find("txt_hit2").gameObject.SetActive(false);
                    img_attack.transform.Find("txt_hit2").gameObject.SetActive(false);

                    img_hit.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                    img_replace.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                    img_speed.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                    img_attack.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);

                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(false);
                }
                else
                {
                    img_hit.transform.Find("txt_hit2").gameObject.SetActive(true);
                    img_replace.transform.Find("txt_hit2").gameObject.SetActive(true);
                    img_speed.transform.Find("txt_hit2").gameObject.SetActive(true);
                    img_attack.transform.Find("txt_hit2").gameObject.SetActive(true);

                    img_hit.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);
                    img_replace.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);
                    img_speed.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);
                    img_attack.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);

                    // Each preview uses its own slot's level plus one: attack slot 0, max bullets
                    // slot 3, bullet time slot 1, fire rate slot 2. The button shows only the
                    // attack-slot price because keyUpGrade charges that price and raises all four
                    // slots together.
                    txt_attack2.text = "" + playerWeapon.getAtkByLevel(playerWeapon.getLevel(0) + 1);
                    txt_hit22.text = "" + playerWeapon.getMaxBulletNumInChargeByLevel(playerWeapon.getLevel(3) + 1);
                    txt_replace2.text = "" + playerWeapon.getBulletTimeByLevel(playerWeapon.getLevel(1) + 1);
                    txt_speed2.text = "" + playerWeapon.getFireRateByLecel(playerWeapon.getLevel(2) + 1);

                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(true);
                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").Find("txt_bar_1").GetComponent<Text>().text = "" + playerWeapon.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_atk);
                }
            }
            else if (mPageidx == upgrade_page.upgrade_page_equip)
            {
                // Equipment page: hide the four weapon rows and show defense, movement and health.
                playerEquip item = listEquip[mcurSelectedIdx];
                icon.sprite = Resources.Load<Sprite>(item.getEquipData().mIcon);
                name.text = item.getEquipData().mName;
                des.text = item.getEquipData().mDescrib;
                fenjiIcon.gameObject.SetActive(true);
                fenjiIcon.sprite = Resources.Load<Sprite>(item.getEquipData().mfenjiIcon);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("btn_buyBomb").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagsell_1").gameObject.SetActive(true);

                GameObject img_hit = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_number").gameObject;
                GameObject img_replace = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_replace").gameObject;
                GameObject img_speed = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_speed2").gameObject;
                GameObject img_attack = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_hit2").gameObject;
                img_hit.SetActive(false);
                img_replace.SetActive(false);
                img_speed.SetActive(false);
                img_attack.SetActive(false);

                GameObject img_defense = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_defense").gameObject;
                GameObject img_movement = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_movement").gameObject;
                GameObject img_health = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_health").gameObject;
                img_defense.SetActive(true);
                img_movement.SetActive(true);
                img_health.SetActive(true);
                Text txt_hit = img_defense.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_replace = img_movement.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_attack = img_health.transform.Find("txt_hit22").GetComponent<Text>();
                txt_hit.text = "" + item.getDef();
                // The movement value comes straight from the equipment data, with no level, so it
                // has no preview.
                txt_replace.text = "" + item.getEquipData().MoveMole;
                txt_attack.text = "" + item.getHp();
                Text txt_hit22 = img_defense.transform.Find("txt_hit2").GetComponent<Text>();
                Text txt_replace2 = img_movement.transform.Find("txt_hit2").GetComponent<Text>();
                Text txt_attack2 = img_health.transform.Find("txt_hit2").GetComponent<Text>();
                // The bar and the cap both use Level(1), the same slot whose price keyUpGrade
                // charges.
                if (pectenAction)
                {
                    percent.DOFillAmount((float)item.Level(1) / 10f, 0.2f);
                }
                else
                {
                    percent.fillAmount = (float)item.Level(1) / 10f;
                }
                // At level 10, the health and defense previews and the upgrade button are hidden.
                if (item.Level(1) >= 10)
                {
                    txt_hit22.gameObject.SetActive(false);
                    txt_attack2.gameObject.SetActive(false);
                    img_health.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                    img_defense.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(false);
                }
                else
                {
                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(true);
                    // Health previews Level(1)+1 and defense previews Level(0)+1, matching the two
                    // slots keyUpGrade raises.
                    txt_attack2.text = "" + item.getHpByLevel(item.Level(1) + 1);
                    txt_hit22.text = "" + item.getDefByLevel(item.Level(0) + 1);

                    img_health.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);
                    img_defense.transform.Find("img_upgradebecome_1").gameObject.SetActive(true);
                    txt_hit22.gameObject.SetActive(true);
                    txt_attack2.gameObject.SetActive(true);
                    mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").Find("txt_bar_1").GetComponent<Text>().text = "" + item.getUpgradePrice(equip_attr_idx.equip_attr_idx_hp);
                }
            }
            else
            {
                // Items page: no grade icon, level bar, upgrade or sell button; the buy-bomb
                // button is shown instead. The four weapon rows are reused with "-" values, except
                // the attack row, which shows damage.
                fenjiIcon.gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_defense").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_movement").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_health").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_upgradebar_4").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("btn_buyBomb").gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagupgrade_1").gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("bnt_bagsell_1").gameObject.SetActive(false);

                GameObject hit = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_number").gameObject;
                GameObject replace = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_replace").gameObject;
                GameObject speed = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_speed2").gameObject;
                GameObject attack = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("img_hit2").gameObject;
                hit.SetActive(true);
                replace.SetActive(true);
                speed.SetActive(true);
                attack.SetActive(true);
                Text txt_hit = hit.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_replace = replace.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_speed = speed.transform.Find("txt_hit22").GetComponent<Text>();
                Text txt_attack = attack.transform.Find("txt_hit22").GetComponent<Text>();

                txt_speed.text = " -";
                txt_replace.text = " -";
                txt_hit.text = " -";

                hit.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                replace.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                speed.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);
                attack.transform.Find("img_upgradebecome_1").gameObject.SetActive(false);

                hit.transform.Find("txt_hit2").gameObject.SetActive(false);
                replace.transform.Find("txt_hit2").gameObject.SetActive(false);
                speed.transform.Find("txt_hit2").gameObject.SetActive(false);
                attack.transform.Find("txt_hit2").gameObject.SetActive(false);
                Text txt_price = mCanvas.transform.Find("img_upgradebg_1").Find("txt_equipmentdata").Find("btn_buyBomb").Find("price").GetComponent<Text>();

                // Index 0 is the grenade at 1500 damage; any other index is the cryo grenade at
                // 400. Both show a price of 10, the same number of diamonds keyBuyBomb checks and
                // deducts.
                if (mcurSelectedIdx == 0)
                {
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        name.text = "手榴彈 X3";
                        des.text = "對範圍內敵人最大造成1500點傷害";
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        name.text = "手榴弹 X3";
                        des.text = "对范围内敌人最大造成1500点伤害";

                    }
                    else
                    {
                        name.text = "Grenade X3";
                        des.text = "high explosive weapon max Damaged 1500";
                    }
                    
                    icon.sprite = Resources.Load<Sprite>("UITexture/bom_1");
                    txt_attack.text = "1500";
                    txt_price.text = "10";
                }
                else
                {
                    icon.sprite = Resources.Load<Sprite>("UITexture/bom_2");
                    txt_attack.text = "400";
                    txt_price.text = "10";
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        name.text = "減速彈 X3";
                        des.text = "對範圍內敵人造成400點傷害,並減速";
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        name.text = "减速弹 X3";
                        des.text = "對範圍內敵人造成400點傷害,并减速";
                    }
                    else
                    {
                        name.text = "Cryo Grenade X3";
                        des.text = "high explosive weapon Damaged 400 and slowing enemies";
                    }
                }
            }
            // Every refresh sets the large icon transparent and fades it in over 0.5s.
            Color o = icon.color;
            o.a = 0f;
            icon.color = o;
            icon.DOFade(1f, 0.5f);
        }
        //CircleList func end
        //---------------------------
        public void keyPages(upgrade_page pageidx)
        {
            // The selection is cleared before mPageidx changes and the list reloads, so no
            // callback indexes the new page's list with an index from the old page.
            mcurSelectedIdx = -1;
            mPageidx = pageidx;
            mCircleList.reoadData(true);
            // A page with at least one cell selects its first cell; an empty page takes the -1
            // branch of updateSelected and hides the details.
            if (mCircleList.getCellAtIdx(0) != null)
            {
                CricleCellTouched(mCircleList.getCellAtIdx(0), 0);
            }
            else
                updateSelected();
            Camera.main.SendMessage("playClickSound");
        }
        //-----sell
        public void updateGold()
        {
            // Writes PlayerData.Gold into the gold label. Called after every spend and after shop
            // dialogs.
            mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>().text = "" + PlayerData.Gold;
        }
        private void updateCrysatl()
        {
            // Writes PlayerData.Diamond into the diamond label.
            mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>().text = "" + PlayerData.Diamond;
        }

        public void keySell()
        {
            // Equipped items can't be sold. A localized toast asks the player to unequip first,
            // and the method returns.
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                if (listWeapon[mcurSelectedIdx].mIsUsed)
                {
                    if(Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "先取下當前武器", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "先脱下当前武器", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast(mCanvas.transform as RectTransform, "put it off first", Color.white, "UITexture/img_toastbg", 20);
                    }
                    
                    return;
                }
            }
            else if (listEquip[mcurSelectedIdx].mIsUsed)
            {
                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast(mCanvas.transform as RectTransform, "先取下當前裝備", Color.white, "UITexture/img_toastbg", 20);

                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.transform as RectTransform, "先脱下当前装备", Color.white, "UITexture/img_toastbg", 20);
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "put it off first", Color.white, "UITexture/img_toastbg", 20);
                }
                
                return;
            }
            // Opens the sell dialog with the selected weapon or equipment. Its result arrives in
            // sellCallBack.
            GameObject SellAsset = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1");
            GameObject obj = GameObject.Instantiate(SellAsset);
            SellDialog dialog = obj.GetComponent<SellDialog>();
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                dialog.wpData = listWeapon[mcurSelectedIdx];
            }
            else
            {
                dialog.eqpData = listEquip[mcurSelectedIdx];
            }
            dialog.mExitCallback += sellCallBack;
            Camera.main.SendMessage("playClickSound");

        }

        /// <summary>
        /// Only a completed sale changes anything: rebuild both lists, since the sold item is gone,
        /// clear the selection, reload the list, and reselect the first cell or hide the details if
        /// none is left.
        /// </summary>
        public void sellCallBack(bool selled)
        {
            if (selled)
            {
                updateData();
                mcurSelectedIdx = -1;
                mCircleList.reoadData(false);
                if (mCircleList.getCellAtIdx(0) != null)
                {
                    CricleCellTouched(mCircleList.getCellAtIdx(0), 0);
                }
                else
                    updateSelected();
                updateGold();
            }
        }
        //-----sell end
        //-----upgrade start
        private void shodialogBuyCallback()
        {
            // Shop dialogs opened for missing funds can change both currencies, so both labels
            // refresh when they report back.
            updateGold();
            updateCrysatl();
        }
        public void keyUpGrade()
        {
            // One upgrade press raises every level slot of the item but charges only one slot's
            // price: the attack price for weapons or the hp price for equipment.
            if (mPageidx == upgrade_page.upgrade_page_weapon)
            {
                playerWeapon wpdata = listWeapon[mcurSelectedIdx];
                // Level 10 in slot 0 is the cap; pressing at the cap does nothing.
                if (wpdata.getLevel(0) >= 10)
                    return;
                // Not enough gold opens the shop with a toast, plays the error sound and returns
                // without changing levels.
                if (PlayerData.Gold < wpdata.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_atk))
                {
                    ShopDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                    dialog.setInitToast("need more cash");
                    dialog.mCallBack += shodialogBuyCallback;
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                // The price is read before setLevel runs, so both the reported and the deducted
                // amount are the current level's price. Example: gold 500 and price 300 leave 200
                // gold and raise slots 0 to 3 by one each.
                androidMethd.onUse("Cash", wpdata.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_atk));
                PlayerData.Gold -= wpdata.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_atk);
                wpdata.setLevel(0, wpdata.getLevel(0) + 1);
                wpdata.setLevel(3, wpdata.getLevel(3) + 1);
                wpdata.setLevel(1, wpdata.getLevel(1) + 1);
                wpdata.setLevel(2, wpdata.getLevel(2) + 1);
                // Redraw after the levels change so the bar animates to the new fill, for example
                // 0.2 to 0.3.
                updateSelected(true);

                updateGold();

                androidMethd.onEvent("upgradeGun", "name," + wpdata.getWpData().mName + "-" + wpdata.getLevel(0));
                //升级成功特效
                if (mUpgradeEft == null)
                {
                    GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_upgradeSuccess"));
                    mUpgradeEft = eft.GetComponent<SkeletonGraphic>();
                    mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform>();
                    mUpgradeEft.rectTransform.localPosition = Vector2.zero;
                    eft.transform.localScale = Vector3.one;
                }
                mUpgradeEft.Initialize(true);
                Camera.main.SendMessage("playeSound", "ui_upgrade");
                // Saves the new gold and levels right away.
                PlayerData.savtoFile();

            }
            else
            {
                // Equipment follows the same steps, but the cap and price use slot 1 and both
                // slots 1 and 0 rise by one.
                playerEquip data = listEquip[mcurSelectedIdx];
                if (data.Level(1) >= 10)
                    return;
                if (PlayerData.Gold < data.getUpgradePrice(equip_attr_idx.equip_attr_idx_hp))
                {
                    ShopDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                    dialog.mCallBack += shodialogBuyCallback;
                    dialog.setInitToast("need more cash");
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                PlayerData.Gold -= data.getUpgradePrice(equip_attr_idx.equip_attr_idx_hp);
                androidMethd.onUse("Cash", data.getUpgradePrice(equip_attr_idx.equip_attr_idx_hp));
                data.SetLevel(1, data.Level(1) + 1);
                data.SetLevel(0, data.Level(0) + 1);
                androidMethd.onEvent("upgradeEquip", "name," + data.getEquipData().mName + "-" + data.Level(1));
                updateGold();
                updateSelected(true);

                //升级成功特效
                if (mUpgradeEft == null)
                {
                    GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_upgradeSuccess"));
                    mUpgradeEft = eft.GetComponent<SkeletonGraphic>();
                    mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform>();
                    mUpgradeEft.rectTransform.localPosition = Vector2.zero;
                    eft.transform.localScale = Vector3.one;
                }
                mUpgradeEft.Initialize(true);
                Camera.main.SendMessage("playeSound", "ui_upgrade");
                PlayerData.savtoFile();

            }
            // Reached only after a successful upgrade, because the cap and gold checks return
            // early.
            Camera.main.SendMessage("playClickSound");
            // Tutorial completion: only when the overlay exists. It marks the tutorial done,
            // removes the overlay, saves, places an arrow on the back button and sets teachback
            // for keyBack.
            if (!PlayerData.mIsTeachUpgrade)
            {
                if (mTeachPanel != null)
                {
                    PlayerData.mIsTeachUpgrade = true;
                    Destroy(mTeachPanel.gameObject);
                    androidMethd.onEvent("teach", "tid,5");
                    PlayerData.savtoFile();
                    androidMethd.onEvent("teach-1", "tid,5");


                    Transform target = mCanvas.transform.Find("img_upgradebg_1").Find("img_gold_1").Find("btn_gold_1");
                    RectTransform arrow = Instantiate(Resources.Load<GameObject>("Prefabs/teachArrow")).GetComponent<RectTransform>();
                    arrow.parent = mCanvas.transform;
                    arrow.position = target.position;
                    androidMethd.onEvent("teach-keyupgradeview", "param,1");
                    teachback = true;
                }

            }

            // Recomputes the role's power after the upgrade and pulses the label: it scales to 1.1
            // over 0.3s, then back to 1 after a 0.3s delay.
            m_txtPower.text = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower() + "";
            m_txtPower.transform.DOScale(1.1f, 0.3f);
            m_txtPower.transform.DOScale(1f, 0.3f).SetDelay(0.3f);

        }

        /// <summary>
        /// Per-attribute weapon layout with four bars under img_upgradebar_1 to 4. Bar 1 is attack
        /// (slot 0), bar 2 bullet time (slot 1), bar 3 max bullets (slot 3) and bar 4 fire rate
        /// (slot 2). keyUpGradeWeapon refreshes it after a single-slot level-up.
        /// </summary>
        private void updateWeaponLevelUpAttr()
        {
            Text txt_hit = mCanvas.transform.Find("img_upgradebar_1").Find("img_hit2").Find("txt_hit22").GetComponent<Text>();
            Text txt_hit22 = mCanvas.transform.Find("img_upgradebar_1").Find("img_hit2").Find("txt_hit2").GetComponent<Text>();
            Text txt_replace = mCanvas.transform.Find("img_upgradebar_2").Find("img_replace").Find("txt_hit22").GetComponent<Text>();
            Text txt_replace2 = mCanvas.transform.Find("img_upgradebar_2").Find("img_replace").Find("txt_hit2").GetComponent<Text>();
            Text txt_speed = mCanvas.transform.Find("img_upgradebar_3").Find("img_number").Find("txt_hit22").GetComponent<Text>();
            Text txt_speed2 = mCanvas.transform.Find("img_upgradebar_3").Find("img_number").Find("txt_hit2").GetComponent<Text>();
            Text txt_attack = mCanvas.transform.Find("img_upgradebar_4").Find("img_replace").Find("txt_hit22").GetComponent<Text>();
            Text txt_attack2 = mCanvas.transform.Find("img_upgradebar_4").Find("img_replace").Find("txt_hit2").GetComponent<Text>();
            playerWeapon playerWeapon = listWeapon[mcurSelectedIdx];
            txt_hit.text = "" + playerWeapon.getAtk();
            txt_hit22.text = "" + playerWeapon.getAtkByLevel(playerWeapon.getLevel(0) + 1);
            txt_speed.text = "" + playerWeapon.getMaxBulletNumInCharge();
            txt_speed2.text = "" + playerWeapon.getMaxBulletNumInChargeByLevel(playerWeapon.getLevel(3) + 1);
            txt_replace.text = "" + playerWeapon.getBulletTime();
            txt_replace2.text = "" + playerWeapon.getBulletTimeByLevel(playerWeapon.getLevel(1) + 1);
            txt_attack.text = "" + playerWeapon.getFireRate();
            txt_attack2.text = "" + playerWeapon.getFireRateByLecel(playerWeapon.getLevel(2) + 1);

            Image percent1 = mCanvas.transform.Find("img_upgradebar_1").Find("pecent").GetComponent<Image>();
            Image percent2 = mCanvas.transform.Find("img_upgradebar_2").Find("pecent").GetComponent<Image>();
            Image percent3 = mCanvas.transform.Find("img_upgradebar_3").Find("pecent").GetComponent<Image>();
            Image percent4 = mCanvas.transform.Find("img_upgradebar_4").Find("pecent").GetComponent<Image>();
            // Each bar fills to its own slot's level out of 10, animated over 0.2s.
            percent1.DOFillAmount((float)playerWeapon.getLevel(0) / 10f, 0.2f);
            percent2.DOFillAmount((float)playerWeapon.getLevel(1) / 10f, 0.2f);
            percent3.DOFillAmount((float)playerWeapon.getLevel(3) / 10f, 0.2f);
            percent4.DOFillAmount((float)playerWeapon.getLevel(2) / 10f, 0.2f);
            Text tipTxt1 = mCanvas.transform.Find("img_upgradebar_1").Find("txt_bar_1").GetComponent<Text>();
            Text tipTxt2 = mCanvas.transform.Find("img_upgradebar_2").Find("txt_bar_1").GetComponent<Text>();
            Text tipTxt3 = mCanvas.transform.Find("img_upgradebar_3").Find("txt_bar_1").GetComponent<Text>();
            Text tipTxt4 = mCanvas.transform.Find("img_upgradebar_4").Find("txt_bar_1").GetComponent<Text>();
            tipTxt1.text = "" + playerWeapon.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_atk);
            tipTxt2.text = "" + playerWeapon.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_bulletTime);
            tipTxt3.text = "" + playerWeapon.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_bulletNum);
            tipTxt4.text = "" + playerWeapon.getUpGradePrice(weapon_attr_idx.weapon_attr_idx_rps);

            // A slot at level 10 hides its price and upgrade button, and its preview shows "-".
            // Slots below the cap show them again, so the bars can mix both states.
            if (playerWeapon.getLevel(0) >= 10)
            {
                tipTxt1.gameObject.SetActive(false);
                txt_hit22.text = " -";
                mCanvas.transform.Find("img_upgradebar_1").Find("btn_upgrade_1").gameObject.SetActive(false);
            }
            else
            {
                tipTxt1.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_1").Find("btn_upgrade_1").gameObject.SetActive(true);

            }
            if (playerWeapon.getLevel(1) >= 10)
            {
                tipTxt2.gameObject.SetActive(false);
                txt_replace2.text = " -";
                mCanvas.transform.Find("img_upgradebar_2").Find("btn_upgrade_1").gameObject.SetActive(false);
            }
            else
            {
                tipTxt2.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_2").Find("btn_upgrade_1").gameObject.SetActive(true);
            }
            if (playerWeapon.getLevel(3) >= 10)
            {
                tipTxt3.gameObject.SetActive(false);
                txt_speed2.text = " -";
                mCanvas.transform.Find("img_upgradebar_3").Find("btn_upgrade_1").gameObject.SetActive(false);
            }
            else
            {
                tipTxt3.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_3").Find("btn_upgrade_1").gameObject.SetActive(true);
            }
            if (playerWeapon.getLevel(2) >= 10)
            {
                tipTxt4.gameObject.SetActive(false);
                txt_attack2.text = " -";
                mCanvas.transform.Find("img_upgradebar_4").Find("btn_upgrade_1").gameObject.SetActive(false);
            }
            else
            {
                tipTxt4.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_4").Find("btn_upgrade_1").gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Per-attribute equipment layout: bar 5 is health (Level 1) and bar 6 is defense (Level
        /// 0). Prices get an "&amp;  " prefix, and each bar is capped at 10 like the weapon bars.
        /// </summary>
        private void updateEquipLevelUpAttr()
        {
            Text txt_hit = mCanvas.transform.Find("img_upgradebar_5").Find("img_health").Find("txt_hit22").GetComponent<Text>();
            Text txt_hit22 = mCanvas.transform.Find("img_upgradebar_5").Find("img_health").Find("txt_hit2").GetComponent<Text>();
            Text txt_replace = mCanvas.transform.Find("img_upgradebar_6").Find("img_defense").Find("txt_hit22").GetComponent<Text>();
            Text txt_replace2 = mCanvas.transform.Find("img_upgradebar_6").Find("img_defense").Find("txt_hit2").GetComponent<Text>();
            playerEquip item = listEquip[mcurSelectedIdx];
            txt_hit.text = "" + item.getHp();
            txt_hit22.text = "" + item.getHpByLevel(item.Level(1) + 1);
            txt_replace.text = "" + item.getDef();
            txt_replace2.text = "" + item.getDefByLevel(item.Level(0) + 1);
            Text tipTxt1 = mCanvas.transform.Find("img_upgradebar_5").Find("txt_bar_1").GetComponent<Text>();
            Text tipTxt2 = mCanvas.transform.Find("img_upgradebar_6").Find("txt_bar_1").GetComponent<Text>();
            tipTxt1.text = "&  " + item.getUpgradePrice(equip_attr_idx.equip_attr_idx_hp);
            tipTxt2.text = "&  " + item.getUpgradePrice(equip_attr_idx.equip_attr_idx_def);
            // Health at the cap hides its price and button and shows "-" as its next value.
            if (item.Level(1) >= 10)
            {
                tipTxt1.gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebar_5").Find("btn_upgrade_1").gameObject.SetActive(false);
                txt_hit22.text = " -";
            }
            else
            {
                tipTxt1.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_5").Find("btn_upgrade_1").gameObject.SetActive(true);
            }
            // Defense at the cap gets the same treatment.
            if (item.Level(0) >= 10)
            {
                tipTxt2.gameObject.SetActive(false);
                mCanvas.transform.Find("img_upgradebar_6").Find("btn_upgrade_1").gameObject.SetActive(false);
                txt_replace2.text = " -";
            }
            else
            {
                tipTxt2.gameObject.SetActive(true);
                mCanvas.transform.Find("img_upgradebar_6").Find("btn_upgrade_1").gameObject.SetActive(true);
            }
            // Fill amounts are levels divided by 10, animated over 0.2s.
            Image percent4 = mCanvas.transform.Find("img_upgradebar_5").Find("pecent").GetComponent<Image>();
            Image percent3 = mCanvas.transform.Find("img_upgradebar_6").Find("pecent").GetComponent<Image>();
            percent4.DOFillAmount((float)item.Level(1) / 10f, 0.2f);
            percent3.DOFillAmount((float)item.Level(0) / 10f, 0.2f);

        }

        /// <summary>
        /// Buying grenades costs 10 diamonds per purchase and adds 3 of the selected type. With
        /// fewer than 10 diamonds, the shop opens with a toast and nothing is bought.
        /// </summary>
        public void keyBuyBomb()
        {
            if (PlayerData.Diamond < 10)
            {
                ShopDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                dialog.setInitToast("need more gold");
                dialog.mCallBack += shodialogBuyCallback;
                Camera.main.SendMessage("playSoundError");
                return;
            }
            // Index 0 adds to PlayerData.Bomb1; any other index adds to Bomb2.
            if (mcurSelectedIdx == 0)
            {
                PlayerData.Bomb1 += 3;
                PlayerData.Diamond -= 10;
                androidMethd.onPurchase("bomb1", 3, 3f / 0.9f);
                androidMethd.onEvent("buyBomb1", "param,1;view,upgradeview");
                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast(mCanvas.transform as RectTransform, "手榴彈 +3", Color.white, "UITexture/toast_0", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.transform as RectTransform, "手榴弹 +3", Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Grenade +3", Color.white, "UITexture/toast_0", 20);
                }
            }
            else
            {
                PlayerData.Bomb2 += 3;
                PlayerData.Diamond -= 10;
                androidMethd.onPurchase("bomb2", 3, 3f / 0.9f);
                androidMethd.onEvent("buyBomb2", "param,1;view,upgradeview");
                if (Global.resType == res_Location.res_Location_cht)
                {
                  
                    ShowToast(mCanvas.transform as RectTransform, "減速彈 +3", Color.white, "UITexture/toast_0", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.transform as RectTransform, "减速弹 +3", Color.white, "UITexture/toast_0", 20);
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Cryo Grenade +3", Color.white, "UITexture/toast_0", 20);
                }
            }
            // The list reloads so the cells show the new counts. The same index is then touched
            // again to restore the highlight and the details after the reload.
            updateCrysatl();
            mCircleList.reoadData(false);
            CricleCellTouched(mCircleList.getCellAtIdx(mcurSelectedIdx), mcurSelectedIdx);
            Camera.main.SendMessage("playeSound", "ui_buyGrenades");
            lormeRel.PlayerData.savtoFile();

            //购买成功特效
            GameObject boughtSucess = Instantiate(Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
            boughtSucess.transform.parent = mCanvas.transform;
            boughtSucess.transform.localPosition = Vector3.zero;
            Destroy(boughtSucess, 1.7f);

        }
        //----upgradebtn start
        public void keyUpGradeWeapon(weapon_attr_idx attridx)
        {
            // Upgrades a single attribute: attridx is cast to int and used as the level slot. The
            // tutorial is marked complete before the gold check, so that happens even when the
            // upgrade is refused.
            if (!PlayerData.mIsTeachUpgrade)
            {
                if (mTeachPanel != null)
                {
                    PlayerData.mIsTeachUpgrade = true;
                    Destroy(mTeachPanel.gameObject);
                    androidMethd.onEvent("teach", "tid,5");
                    androidMethd.onEvent("teach-1", "tid,5");
                }

            }
             playerWeapon wpdata = listWeapon[mcurSelectedIdx];
            // This method has no level cap check. updateWeaponLevelUpAttr hides a bar's upgrade
            // button once that slot reaches 10.
            if (PlayerData.Gold < wpdata.getUpGradePrice(attridx))
            {
                ShopDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                dialog.setInitToast("need more cash");
                dialog.mCallBack += shodialogBuyCallback;
                Camera.main.SendMessage("playSoundError");
                return;
            }
            // Only attridx's slot is charged and raised. Afterwards the four-bar layout and the
            // gold label are redrawn.
            androidMethd.onUse("Cash", wpdata.getUpGradePrice(attridx));
            PlayerData.Gold -= wpdata.getUpGradePrice(attridx);
            wpdata.setLevel((int)attridx, wpdata.getLevel((int)attridx) + 1);
            updateWeaponLevelUpAttr();
            updateGold();
            androidMethd.onEvent("upgradeGun", "name," + wpdata.getWpData().mName + ";levelidx," + attridx + ";level," + wpdata.getLevel((int)attridx));

            // Same lazily created, reused success effect as keyUpGrade, but with a different
            // sound.
            if (mUpgradeEft == null)
            {
                GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_upgradeSuccess"));
                mUpgradeEft = eft.GetComponent<SkeletonGraphic>();
                mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform>();
                mUpgradeEft.rectTransform.localPosition = Vector2.zero;
                eft.transform.localScale = Vector3.one;
            }
            mUpgradeEft.Initialize(true);
            Camera.main.SendMessage("playeSound", "ui_addSkill");
            PlayerData.savtoFile();


        }

        /// <summary>
        /// Equipment version of the single-attribute upgrade. attridx is cast to int as the level
        /// slot, and the gold check and the shop fallback match the weapon version.
        /// </summary>
        public void keyUpgradeEquip(equip_attr_idx attridx)
        {
            playerEquip data = listEquip[mcurSelectedIdx];
            if (PlayerData.Gold < data.getUpgradePrice(attridx))
            {
                ShopDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                dialog.setInitToast("need more cash");
                dialog.mCallBack += shodialogBuyCallback;
                Camera.main.SendMessage("playSoundError");
                return;
            }
            PlayerData.Gold -= data.getUpgradePrice(attridx);
            androidMethd.onUse("Cash", data.getUpgradePrice(attridx));

            // Deduct, raise the one slot, report, then redraw the two-bar layout and the gold
            // label.
            data.SetLevel((int)attridx, data.Level((int)attridx) + 1);
            androidMethd.onEvent("upgradeEquip", "name," + data.getEquipData().mName + ";levelidx," + attridx + ";level," + data.Level((int)attridx));
            updateEquipLevelUpAttr();
            updateGold();


            if (mUpgradeEft == null)
            {
                GameObject eft = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_upgradeSuccess"));
                mUpgradeEft = eft.GetComponent<SkeletonGraphic>();
                mUpgradeEft.rectTransform.parent = mCanvas.GetComponent<RectTransform>();
                mUpgradeEft.rectTransform.localPosition = Vector2.zero;
                eft.transform.localScale = Vector3.one;
            }
            // Replays the success effect and saves progress.
            mUpgradeEft.Initialize(true);
            Camera.main.SendMessage("playeSound", "ui_addSkill");
            PlayerData.savtoFile();

        }
        //----upgradebtn end
        //-----upgrade end
        public void keyBack()
        {
            // Reports leaving the view only when the tutorial finished during this visit.
            if (teachback)
            {
                androidMethd.onEvent("teach-upgradeviewkeyback", "param,1");
            }
            UIManager manager = Camera.main.GetComponent<UIManager>();
            // Queues the city view only when no other view has been set, so a view another caller
            // already chose takes priority.
            if (manager.NextView == ui_view.ui_view_none)
            {
                manager.setNextView(ui_view.ui_view_city);

            }
            // Starts the fade-out; the view switch happens in actionExitCallBack once the fade
            // finishes.
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }

        private void actionExit()
        {
            // Disabling the active EventSystem blocks further input during the fade, so buttons
            // can't fire mid-exit.
            GameObject.Find("EventSystem").SetActive(false);
            childrenFadeOut(mCanvas.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Recursively fades every node under the canvas to zero alpha over 0.5s. A node without an
        /// Image is assumed to have a Text.
        /// </summary>
        private void childrenFadeOut(RectTransform trs)
        {
            Image img = trs.GetComponent<Image>();
            if (img)
            {
                Tweener tween = img.DOFade(0f, 0.5f);
                // Only the background image's fade triggers the view change, so the switch waits
                // until its 0.5s fade ends.
                if (trs.gameObject.name == "img_upgradebg_1")
                {
                    tween.OnComplete(actionExitCallBack);
                }
            }
            else
            {
                trs.GetComponent<Text>().DOFade(0f, 0.5f);
            }
            for (int i = 0; i < trs.childCount; i++)
            {
                childrenFadeOut(trs.GetChild(i) as RectTransform);
            }
        }

        /// <summary>
        /// Asks the UIManager on the main camera to load the queued view.
        /// </summary>
        private void actionExitCallBack()
        {
            Camera.main.GetComponent<UIManager>().loadView();
        }


    }
}
