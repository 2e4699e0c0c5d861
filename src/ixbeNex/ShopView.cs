/*
 * Runs a four-tab in-game shop screen. Start sorts Global.mShopDatas into four page lists, hands
 * them to a ScrollList as its cell source and slides the header widgets into place. A row's buy
 * button, or a touch on some rows, leads to keyBuy(int). For diamond, gold and activity-item
 * prices, the first call opens a confirmation panel and only a later call made with a stored
 * selection, such as from keyBuy2, charges and grants. Other pay types go to androidMethd.Pauches,
 * and Update finishes those purchases when Global.mupdateBuy is set. The back button fades the
 * canvas and asks UIManager to load the next view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using scene;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// ShowToast is called unqualified and comes from BaseUI. Every widget is found by its
    /// hierarchy name under the child named Canvas, so renaming objects in the prefab breaks these
    /// lookups.
    /// </summary>
    public class ShopView : BaseUI
    {
        /// <summary>
        /// Root for every Find lookup and the parent of the success animations. It is assigned in
        /// Start before any other method here uses it.
        /// </summary>
        Transform mCanvas;
        List<Button> mBtns = new List<Button>();

        /// <summary>
        /// Holds -1 until the first keyPage call, so the keyPage(0) in Start is not skipped by the
        /// same-page check. After that, a value from 0 to 3 picks which list drives the cell count,
        /// the cells, touches and purchases.
        /// </summary>
        int mPageidx = -1;
        /// <summary>
        /// One list per tab, filled once by loadShopData from each entry's mPageIdx. A row index
        /// from the scroll list is a position in the list of the current page.
        /// </summary>
        List<shopData> mlistShopdata1 = new List<shopData>();
        List<shopData> mlistShopdata2 = new List<shopData>();
        List<shopData> mlistShopdata3 = new List<shopData>();
        List<shopData> mlistShopdata4 = new List<shopData>();

        /// <summary>
        /// Seconds since the Unix epoch, taken in Start.
        /// </summary>
        double mShopStartTime;

        /// <summary>
        /// The shop id that keyBuy(int) and cellTouched store for the confirmation panel. -1 means
        /// no selection.
        /// </summary>
        int mcurSelectedIdx = -1;

        /// <summary>
        /// ScrollList whose cell-count and cell-factory delegates Start replaces with ScrollCellNum
        /// and ListItemAtIndex.
        /// </summary>
        ScrollList mListView;

        /// <summary>
        /// Confirmation panel shown by ShowPanel; its child img_equipbox_1 is the part that slides
        /// in and out.
        /// </summary>
        public GameObject mPanel;
        /// <summary>
        /// Gift panels opened by showGiftPanel1 and showGiftPanel2, tied to shop items 8 and 11.
        /// </summary>
        public GameObject mGiftPanel1;
        public GameObject mGiftPanel2;
        [Tooltip("头像")]
        public Image mHeadIcon;

        /// <summary>
        /// Hidden in Start when Global.mBuySth is set.
        /// </summary>
        public Image m_noad;

        // Start is called before the first frame update
        void Start()
        {
            // Fills the four page lists before any page is shown.
            loadShopData();
            mCanvas = transform.Find("Canvas");

            // Analytics event reporting that the shop was opened.
            androidMethd.onEvent("inshop","param,1");

            TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            mShopStartTime = t.TotalSeconds;

            Button button_back= mCanvas.Find("img_shopbg_1").Find("img_gold_1").Find("btn_gold_1").GetComponent<Button>();
            button_back.onClick.AddListener (keyBack);

            // Each header widget is moved 100 units up and then tweened back down over 0.5 s, so
            // it drops into the position it has in the prefab.
            RectTransform role = mCanvas.Find("img_role").GetComponent<RectTransform>();
            Vector3 tempPos = role.localPosition;
            tempPos.y += 100;
            role.localPosition = tempPos;
            role.DOLocalMoveY(tempPos.y - 100, 0.5f);

             RectTransform gold = mCanvas.Find("img_shopbg_1").Find("img_gold_1").GetComponent<RectTransform>();
            Vector3 gold1 = gold.localPosition;
            gold1.y += 100;
            gold.localPosition = gold1;
            gold.DOLocalMoveY(gold1.y - 100, 0.5f);

             RectTransform shop = mCanvas.Find("img_shopbg_1").Find("img_shop").GetComponent<RectTransform>();
            Vector3 shop1 = shop.localPosition;
            shop1.y += 100;
            shop.localPosition = shop1;
            shop.DOLocalMoveY(shop1.y - 100, 0.5f);

            // The tabs map to pages 0 to 3. keyPage ignores a tap on the page already shown.
            Button btn_Package = mCanvas.Find("btn_package").GetComponent<Button>();
            Button btn_Gold = mCanvas.Find("btn_gold").GetComponent<Button>();
            Button btn_Cash = mCanvas.Find("btn_cash").GetComponent<Button>();
            Button btn_Box = mCanvas.Find("btn_box").GetComponent<Button>();
            btn_Package.onClick.AddListener(() =>
            {
                keyPage(0);
            });
            btn_Gold.onClick.AddListener(() =>
            {
                keyPage(1);
            });
            btn_Cash.onClick.AddListener(() =>
            {
                keyPage(2);
            });
            btn_Box.onClick.AddListener(() =>
            {
                keyPage(3);
            });

            mListView = mCanvas.Find("ListView").GetComponent<ScrollList>();

            // The ScrollList's own default delegates are removed before this view's are added, so
            // the cell count and the cells come from ScrollCellNum and ListItemAtIndex. Removing a
            // delegate that is not attached leaves the event unchanged.
            mListView.fcellAtIndex -= new TabviewView.objectCellAtIdx(mListView.tabCellAtIndex);
            mListView.fCellNumber -= new TabviewView.cellNumberCountForTabview(mListView.cellNumber);

            mListView.fcellAtIndex += new TabviewView.objectCellAtIdx(ListItemAtIndex);
            mListView.fCellNumber += new TabviewView.cellNumberCountForTabview(ScrollCellNum);
            // cellTouched is added without removing anything, so it joins any touch handler
            // already attached.
            mListView.fcellTouched += new TabviewView.onTabCellTouched(cellTouched);

            // Shows the first tab. mPageidx is still -1 here, so the call is not skipped.
            keyPage(0);
            if (Global.mBuySth)
            {
                m_noad.gameObject.SetActive(false);
            }


            // Fills the role level bar, the two currency labels and the avatar from saved player
            // data.
            UpdateRole();
            UpdateGold();
            updateCrystal();
            updateHeadIcon();
        }
        void updateHeadIcon()
        {
            // The headicon preference indexes this four-entry array, so its value must be 0 to 3.
            // PlayerPrefs.GetInt returns 0 when the key was never saved, which shows the first
            // avatar.
            string[] ticon = { "UITexture/pvp_ready/ready_role_1", "UITexture/pvp_ready/ready_role_2", "UITexture/pvp_ready/ready_role_3", "UITexture/pvp_ready/ready_role_4" };
            int type = PlayerPrefs.GetInt("headicon");
            mHeadIcon.sprite = Resources.Load<Sprite>(ticon[type]); ;
        }

        /// <summary>
        /// Puts every shop entry into the page list named by its mPageIdx, keeping the dictionary's
        /// enumeration order within each page. Entries whose mPageIdx is outside 0 to 3 appear on
        /// no page.
        /// </summary>
        void loadShopData()
        {
            foreach (KeyValuePair<int, shopData> ent in Global.mShopDatas)
            {

                // Shop items 27, 28, 29 and 30 are left out once the player owns weapon 30, 42, 43
                // or 25 respectively.
                if (ent.Key == (int)shopItem.shopItem_27 && PlayerData.isGetWeapon(30))
                {
                    continue;
                }

                if (ent.Key == (int)shopItem.shopItem_28 && PlayerData.isGetWeapon(42))
                {
                    continue;
                }

                if (ent.Key == (int)shopItem.shopItem_29 && PlayerData.isGetWeapon(43))
                {
                    continue;
                }

                if (ent.Key == (int)shopItem.shopItem_30 && PlayerData.isGetWeapon(25))
                {
                    continue;
                }

                // Checked after the ownership skips, so an owned weapon pack is removed from
                // whichever page it belongs to.
                if (ent.Value.mPageIdx == 0)
                {
                    mlistShopdata1.Add(ent.Value);
                }
                else if (ent.Value.mPageIdx == 1)
                {
                    mlistShopdata2.Add(ent.Value);
                }
                else if (ent.Value.mPageIdx == 2)
                {
                    mlistShopdata3.Add(ent.Value);
                }
                else if (ent.Value.mPageIdx == 3)
                {
                    mlistShopdata4.Add(ent.Value);
                }
            }

        }


        /// <summary>
        /// Switches the visible tab. The chosen tab button shows its pressedSprite and the other
        /// three show their disabledSprite, then the list is reloaded for the new page and a click
        /// sound plays.
        /// </summary>
        void keyPage(int idx)
        {
            // A repeated tap on the current tab returns here with no reload, no sound and no
            // analytics event.
            if(idx == mPageidx)
            {
                return;
            }
            mPageidx = idx;
            // The click effect is turned off and then switched back on only for pages 0 and 3, the
            // two pages where cellTouched responds to a touch.
            mListView.mShowClickEft = false;
            Button btn_Package = mCanvas.Find("btn_package").GetComponent<Button>();
            Button btn_Gold = mCanvas.Find("btn_gold").GetComponent<Button>();
            Button btn_Cash = mCanvas.Find("btn_cash").GetComponent<Button>();
            Button btn_Box = mCanvas.Find("btn_box").GetComponent<Button>();
            if (mPageidx == 0)
            {
                btn_Package.image.sprite = btn_Package.spriteState.pressedSprite;
                btn_Gold.image.sprite = btn_Gold.spriteState.disabledSprite;
                btn_Cash.image.sprite = btn_Cash.spriteState.disabledSprite;
                btn_Box.image.sprite = btn_Box.spriteState.disabledSprite;
                mListView.mShowClickEft = true;
            }
            else if (mPageidx == 1)
            {
                btn_Package.image.sprite = btn_Package.spriteState.disabledSprite;
                btn_Gold.image.sprite = btn_Gold.spriteState.pressedSprite;
                btn_Cash.image.sprite = btn_Cash.spriteState.disabledSprite;
                btn_Box.image.sprite = btn_Box.spriteState.disabledSprite;
            }
            else if (mPageidx == 2)
            {
                btn_Package.image.sprite = btn_Package.spriteState.disabledSprite;
                btn_Gold.image.sprite = btn_Gold.spriteState.disabledSprite;
                btn_Cash.image.sprite = btn_Cash.spriteState.pressedSprite;
                btn_Box.image.sprite = btn_Box.spriteState.disabledSprite;
            }
            else if (mPageidx == 3)
            {
                btn_Package.image.sprite = btn_Package.spriteState.disabledSprite;
                btn_Gold.image.sprite = btn_Gold.spriteState.disabledSprite;
                btn_Cash.image.sprite = btn_Cash.spriteState.disabledSprite;
                btn_Box.image.sprite = btn_Box.spriteState.pressedSprite;
                mListView.mShowClickEft = true;
            }
            // Reloads after mPageidx is updated, so ScrollCellNum and ListItemAtIndex read the new
            // page's list.
            mListView.reloadData();
            Camera.main.SendMessage("playClickSound");

            // Page views are reported for pages 1 to 3; page 0 sends no event.
            if (mPageidx == 0)
            {
            }
            else if (mPageidx == 1)
            {
                androidMethd.onEvent("shopPage", "pageid,pageGold");
            }
            else if (mPageidx == 2)
            {
                androidMethd.onEvent("shopPage", "pageid,pageCash");
            }
            else if (mPageidx == 3)
            {
                androidMethd.onEvent("shopPage", "pageid,pageBox");
            }
        }

        /// <summary>
        /// idx is a row of the current page list. On page 0, ids of 28 or more open the M16 gift
        /// dialog, id 27 does nothing, and other ids open the shop gift dialog. On page 3, the
        /// first three rows open the shop gift dialog and later rows go to the confirmation panel.
        /// Touches on pages 1 and 2 do nothing; those rows buy only through their button.
        /// </summary>
        public void cellTouched(GameObject cell, int idx)
        {
            if (mPageidx == 0)
            {
                shopData shopD = mlistShopdata1[idx];
                if (shopD.mId >= 28)
                {
                    // This dialog gets no mCallBack, and Global.m_showM16Tips is cleared as it
                    // opens.
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_M16gift");
                    GameObject obj = GameObject.Instantiate(prefab);
                    GiftDialog dia = obj.GetComponent<GiftDialog>();
                    dia.Shpoidx = shopD.mId;
                    Global.m_showM16Tips = false;
                }
                else if (shopD.mId == 27)
                {

                }
                else
                {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift");
                    GameObject obj = GameObject.Instantiate(prefab);
                    GiftDialog dia = obj.GetComponent<GiftDialog>();
                    // packageCallBack redraws the gold and diamond labels when the dialog calls
                    // back.
                    dia.mCallBack = packageCallBack;
                    dia.Shpoidx = shopD.mId;
                    Camera.main.SendMessage("playClickSound");
                    // distitle is set only when the item is not currently on sale.
                    if (!Global.isSaleItem(shopD.mId))
                    {
                        dia.distitle = true;
                    }
                }
            }
            else if (mPageidx == 3)
            {
                shopData shopD = mlistShopdata4[idx];
                // These are the same three rows that ListItemAtIndex highlights on page 3.
                if (idx <= 2)
                {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift");
                    GameObject obj = GameObject.Instantiate(prefab);
                    GiftDialog dia = obj.GetComponent<GiftDialog>();
                    dia.mCallBack = packageCallBack;
                    dia.Shpoidx = shopD.mId;
                }
                else
                {
                    // Storing the id makes mcurSelectedIdx differ from -1, so confirming through
                    // keyBuy2 charges the player instead of reopening the panel.
                    mcurSelectedIdx = shopD.mId;
                    Camera.main.SendMessage("playClickSound");
                    ShowPanel();
                }
            }
        }

        /// <summary>
        /// Shows the gift panel for shop item 8 with its sale or regular price sprite. The bg child
        /// starts 500 units above center and drops to y 0 over 0.5 s with an InOutBack ease.
        /// </summary>
        public void showGiftPanel1()
        {
            mGiftPanel1.SetActive(true);
            Transform bg = mGiftPanel1.transform.Find("bg");
            shopData shopD = Global.mShopDatas[(int)shopItem.shopItem_8];
            Image btnbuy = bg.Find("btnbuy").GetComponent<Image>();
            if (Global.isSaleItem(shopD.mId))
            {
                btnbuy.sprite = Resources.Load<Sprite>(shopD.mPriceIcon2);
            }
            else
            {
                btnbuy.sprite = Resources.Load<Sprite>(shopD.mPriceIcon);
            }

            Vector3 tempPos = new Vector3(0, 0, 0);
            tempPos.y += 500;
            bg.localPosition = tempPos;
            bg.DOLocalMoveY(tempPos.y - 500, 0.5f).SetEase(Ease.InOutBack);
        }

        /// <summary>
        /// Goes through keyBuy(int), so shop id 8 follows the same pay-type and confirmation rules
        /// as a cell purchase.
        /// </summary>
        public void keyBuyGift1()
        {
            Camera.main.SendMessage("playClickSound");
            keyBuy(8);
        }

        public void keyDisGiftPanel1()
        {
            Camera.main.SendMessage("playClickSound");
            disGiftPanel();
        }

        /// <summary>
        /// Does nothing when the panel is already hidden. Otherwise bg rises 500 units over 0.5 s
        /// and the panel is deactivated when the tween completes. Update also calls this after a
        /// completed purchase of item 8.
        /// </summary>
        void disGiftPanel()
        {
            if (!mGiftPanel1.activeSelf) return;

            Transform bg = mGiftPanel1.transform.Find("bg");
            bg.DOLocalMoveY(bg.localPosition.y + 500, 0.5f).OnComplete(() =>
            {
                mGiftPanel1.SetActive(false);
            });
        }

        /// <summary>
        /// Same as showGiftPanel1, but for mGiftPanel2 and shop item 11.
        /// </summary>
        public void showGiftPanel2()
        {
            mGiftPanel2.SetActive(true);
            Transform bg = mGiftPanel2.transform.Find("bg");
            shopData shopD = Global.mShopDatas[(int)shopItem.shopItem_11];
            Image btnbuy = bg.Find("btnbuy").GetComponent<Image>();
            if (Global.isSaleItem(shopD.mId))
            {
                btnbuy.sprite = Resources.Load<Sprite>(shopD.mPriceIcon2);
            }
            else
            {
                btnbuy.sprite = Resources.Load<Sprite>(shopD.mPriceIcon);
            }

            Vector3 tempPos = new Vector3(0, 0, 0);
            tempPos.y += 500;
            bg.localPosition = tempPos;
            bg.DOLocalMoveY(tempPos.y - 500, 0.5f).SetEase(Ease.InOutBack);
        }

        /// <summary>
        /// If item 11 takes the store-purchase branch, keyBuy prices it at Price2 and adds the _s
        /// suffix even when it is not on sale.
        /// </summary>
        public void keyBuyGift2()
        {
            Camera.main.SendMessage("playClickSound");
            keyBuy(11);
        }

        public void keyDisGiftPanel2()
        {
            Camera.main.SendMessage("playClickSound");
            disGiftPanel2();
        }

        /// <summary>
        /// Mirror of disGiftPanel for mGiftPanel2.
        /// </summary>
        void disGiftPanel2()
        {
            if (!mGiftPanel2.activeSelf) return;

            Transform bg = mGiftPanel2.transform.Find("bg");
            bg.DOLocalMoveY(bg.localPosition.y + 500, 0.5f).OnComplete(() =>
            {
                mGiftPanel2.SetActive(false);
            });
        }


        /// <summary>
        /// Handed to GiftDialog as mCallBack so both currency labels are redrawn from PlayerData.
        /// </summary>
        public void packageCallBack()
        {
            UpdateGold();
            updateCrystal();
        }


        /// <summary>
        /// Buy-button handler for a list cell. The row comes from the cell's ShopCellData, which
        /// ListItemAtIndex rewrites each time a cell is reused, and the current page list maps that
        /// row to a shop id. Clearing mcurSelectedIdx first makes a diamond, gold or activity-item
        /// purchase open the confirmation panel instead of charging at once. Any page other than 0
        /// to 2 uses the fourth list.
        /// </summary>
        void keyBuy(UnityEngine.GameObject obj)
        {
            int cellidx = obj.GetComponent<ShopCellData>().mCllItemIdx;
            mcurSelectedIdx = -1;
            if (mPageidx == 0)
            {
                keyBuy(mlistShopdata1[cellidx].mId);
            }
            else if (mPageidx == 1)
            {
                keyBuy(mlistShopdata2[cellidx].mId);
            }
            else if (mPageidx == 2)
            {
                keyBuy(mlistShopdata3[cellidx].mId);
            }
            else
            {
                keyBuy(mlistShopdata4[cellidx].mId);
            }
        }


        /// <summary>
        /// Confirm button of the panel. mcurSelectedIdx holds the id chosen earlier and is not -1,
        /// so keyBuy charges and grants. DisPanel then clears the selection and hides the panel,
        /// even when keyBuy returned early for lack of funds.
        /// </summary>
        public void keyBuy2()
        {
             keyBuy(mcurSelectedIdx);
             DisPanel();
        }

        public void keyDisPanel()
        {
            DisPanel();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Resets the selection to -1 before animating, so a later keyBuy call starts again with
        /// the confirmation step. img_equipbox_1 rises 500 units and the panel is deactivated when
        /// the tween ends.
        /// </summary>
        void DisPanel()
        {
            mcurSelectedIdx = -1;
            Transform im_ic = mPanel.transform.Find("img_equipbox_1");
            im_ic.DOLocalMoveY(im_ic.localPosition.y + 500, 0.5f).OnComplete(() =>
            {
                mPanel.SetActive(false);
            });
        }

        /// <summary>
        /// Requires mcurSelectedIdx to be a key of Global.mShopDatas. Shows that item's icon and
        /// its sale or regular price sprite, and for shop id 19 reveals the activity-item counter
        /// with the player's current count. The box starts at y 529 and settles at y 29 over 0.5 s.
        /// </summary>
        public void ShowPanel()
        {
            mPanel.SetActive(true);
            Transform im_ic = mPanel.transform.Find("img_equipbox_1");
            Image icon = im_ic.Find("img_mission_bg").GetComponent<Image>();
            Image pricebg = im_ic.Find("btn_sell2").GetComponent<Image>();

            shopData shopD = Global.mShopDatas[mcurSelectedIdx];
            icon.sprite = Resources.Load<Sprite>(shopD.mIcon);
            if (Global.isSaleItem(mcurSelectedIdx))
            {
                pricebg.sprite = Resources.Load<Sprite>(shopD.mPriceIcon2);
            }
            else
            {
                pricebg.sprite = Resources.Load<Sprite>(shopD.mPriceIcon);
            }

            if (shopD.mId == 19)
            {
                im_ic.Find("activityicon").gameObject.SetActive(true);
                im_ic.Find("activityicon").Find("Text").GetComponent<Text>().text = "You have " + PlayerData.ActivityItem;
            }

            Vector3 tempPos = new Vector3(0, 29, 0);
            tempPos.y += 500;
            im_ic.localPosition = tempPos;
            im_ic.DOLocalMoveY(tempPos.y - 500,0.5f).SetEase(Ease.InOutBack);
        }

        /// <summary>
        /// idx is a shop id and a key of Global.mShopDatas. The price is Price, or Price2 while the
        /// item is on sale. For diamond, gold and activity-item prices, too little currency gives a
        /// localized toast and an error sound. With enough currency and no selection, the id is
        /// stored and the confirmation panel opens. Only a call made while a selection is stored
        /// deducts the price and goes on to the grant below. Every other pay type is handed to the
        /// store.
        /// </summary>
        void keyBuy(int idx)
        {
            shopData shopD = Global.mShopDatas[idx];
            int price= shopD.Price;
            if (Global.isSaleItem(idx))
            {
                price = shopD.Price2;
            }
            if (shopD.mPayType == payType.payType_diamond)
            {
                if (PlayerData.Diamond < price)
                {
                    // Not enough diamonds: the toast text is picked by Global.resType, and nothing
                    // is changed.
                    if(Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "金幣不足", Color.white, "UITexture/img_toastbg", 20);
                    }
                     else if(Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "现金不足", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "need more gold", Color.white, "UITexture/img_toastbg", 20);
                    }
                    
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                else
                {
                    // First call with enough diamonds: the id is selected and the panel opens, but
                    // nothing is deducted yet.
                    if (mcurSelectedIdx == -1)
                    {
                        mcurSelectedIdx = idx;
                        Camera.main.SendMessage("playClickSound");
                        ShowPanel();
                        return;
                    }
                    // Reached only when a selection was already stored, as when keyBuy2 calls back
                    // with it.
                    PlayerData.Diamond -= price;
                    updateCrystal();
                }
            }
            else if (shopD.mPayType == payType.payType_gold)
            {
                if (PlayerData.Gold < price)
                {
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "現金不足", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "现金不足", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "need more cash", Color.white, "UITexture/img_toastbg", 20);
                    }
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                else
                {
                    // Gold prices follow the same two steps, deducting PlayerData.Gold and
                    // redrawing its label.
                    if (mcurSelectedIdx == -1)
                    {
                        mcurSelectedIdx = idx;
                        Camera.main.SendMessage("playClickSound");
                        ShowPanel();
                        return;
                    }
                    PlayerData.Gold -= price;
                    UpdateGold();
                }
            }
            else if (shopD.mPayType == payType.payType_activityitem)
            {
                // Activity-item prices follow the same two steps, with a single English toast.
                if (PlayerData.ActivityItem < price)
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "need more candies", Color.white, "UITexture/img_toastbg", 20);
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                else
                {
                    if (mcurSelectedIdx == -1)
                    {
                        mcurSelectedIdx = idx;
                        Camera.main.SendMessage("playClickSound");
                        ShowPanel();
                        return;
                    }
                    PlayerData.ActivityItem -= price;
                }
            }
            else
            {
                // Store-purchase path. The shop id picks the store product id and, for a few
                // items, a diamond amount passed to Pauches.
                androidMethd.onEvent("click_buy", "view,shop;item," + shopD.mName);
                int diamn = 0;
                string pro = "";
                if (shopD.mId == (int)shopItem.shopItem_4)
                {
                    diamn = 100;
                    pro = "gem_01";
                }
                else if (shopD.mId == (int)shopItem.shopItem_5)
                {
                    diamn = 250;
                    pro = "gem_02";
                }
                else if (shopD.mId == (int)shopItem.shopItem_6)
                {
                    diamn = 700;
                    pro = "gem_03";
                }
                else if (shopD.mId == (int)shopItem.shopItem_7)
                {
                    diamn = 50;
                    pro = "com.zombie.pandemic.apocalypse.50gold";
                }
                else if (shopD.mId == (int)shopItem.shopItem_8)
                {
                    pro = "equip_01";
                }
                else if (shopD.mId == (int)shopItem.shopItem_10)
                {
                    pro = "equip_02";
                }
                else if (shopD.mId == (int)shopItem.shopItem_11)
                {
                    pro = "package_010";
                    diamn = 800;
                }
                else if (shopD.mId == (int)shopItem.shopItem_16
                    || shopD.mId == (int)shopItem.shopItem_20)
                {
                    pro = "box_01";
                }
                else if (shopD.mId == (int)shopItem.shopItem_17)
                {
                    pro = "box_02";
                }
                else if (shopD.mId == (int)shopItem.shopItem_18)
                {
                    pro = "halloween_sale";
                }
                else if (shopD.mId == (int)shopItem.shopItem_21)
                {
                    pro = "com.zombie.pandemic.apocalypse.ak47pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_22)
                {
                    pro = "com.zombie.pandemic.apocalypse.srm1214pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_23)
                {
                    pro = "com.zombie.pandemic.apocalypse.m134pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_24)
                {
                    pro = "com.zombie.pandemic.apocalypse.fnp9pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_25)
                {
                    pro = "com.zombie.pandemic.apocalypse.ak47maxpack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_26)
                {
                    pro = "com.zombie.pandemic.apocalypse.mp5pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_27)
                {
                    pro = "com.zombie.pandemic.apocalypse.m16pack";
                }
                else if (shopD.mId == (int)shopItem.shopItem_28)
                {
                    pro = "m16a2c_11.99";
                }
                else if (shopD.mId == (int)shopItem.shopItem_29)
                {
                    pro = "ak47a_19.99";
                }
                else if(shopD.mId == (int)shopItem.shopItem_30)
                {
                    pro = "zbs.m134.2019";
                }

                // Prices are stored in hundredths, so a Price of 499 becomes 4.99. For a sale
                // item, and always for item 11, Price2 is used and _s is appended to the product
                // id, so gem_01 becomes gem_01_s.
                float douprice = shopD.Price / (float)100;
                if (Global.isSaleItem(shopD.mId))
                {
                    douprice = shopD.Price2 / (float)100;
                    pro += "_s";
                }
                else if (shopD.mId == (int)shopItem.shopItem_11)
                {
                    douprice = shopD.Price2 / (float)100;
                    pro += "_s";
                }

                // Nothing is granted or saved on this path. Update does the follow-up when
                // Global.mupdateBuy is set, with Global.mcurBuyidx naming the item.
                androidMethd.Pauches(shopD.mId, pro, shopD.mName, douprice,diamn);

                Camera.main.SendMessage("playClickSound");

                return;
            }

            // Grants the item just paid for. Items 0 to 3 add cash and set str, so only they
            // produce the Get toast. Item 9 adds 20 each to HpNum, Bomb1 and Bomb2. Items 12 to 15
            // and 19 open a box dialog with the box index and count shown, which returns to this
            // view.
            string str = "";
            switch ((shopItem)(shopD.mId))
            {
                case shopItem.shopItem_0:
                    {
                        PlayerData.Gold += 10000;
                        str = "cash X 10000";
                        if(res_Location.res_Location_cht == Global.resType)
                        {
                            str = "現金 X 10000";
                        }
                        else if (Global.resType == res_Location.res_Location_ch)
                        {
                            str = "现金 X 10000";
                        }
                        androidMethd.onPurchase ("Cash",10000,shopD.Price/10000);
                    }
                    break;
                case shopItem.shopItem_1:
                    {
                        PlayerData.Gold += 60000;
                        str = "cash X 60000";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            str = "現金 X 60000";
                        }
                        else if (Global.resType == res_Location.res_Location_ch)
                        {
                            str = "现金 X 60000";
                        }
                        androidMethd.onPurchase ("Cash",60000,shopD.Price/60000);
                    }
                    break;
                case shopItem.shopItem_2:
                    {
                        PlayerData.Gold += 270000;
                        str = "cash X 270000";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            str = "現金 X 270000";
                        }
                        else if (Global.resType == res_Location.res_Location_ch)
                        {
                            str = "现金 X 270000";
                        }
                        androidMethd.onPurchase ("Cash",270000,shopD.Price/270000);
                    }
                    break;
                case shopItem.shopItem_3:
                    {
                        PlayerData.Gold += 830000;
                        str = "cash X 830000";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            str = "現金 X 830000";
                        }
                        else if (Global.resType == res_Location.res_Location_ch)
                        {
                            str = "现金 X 830000";
                        }
                        androidMethd.onPurchase ("Cash",830000,shopD.Price/830000);
                    }
                    break;

                case shopItem.shopItem_9:
                    {
                        PlayerData.HpNum += 20;
                        PlayerData.Bomb1 += 20;
                        PlayerData.Bomb2 += 20;
                        androidMethd.onPurchase ("bomb1",20,0);
                        androidMethd.onPurchase ("bomb2",20,0);
                        androidMethd.onPurchase ("HP",20,0);

                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");

                    }
                    break;
                case shopItem.shopItem_12:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                        GameObject obj = GameObject.Instantiate(prefab);
                        OpenBoxDialog dia = obj.GetComponent<OpenBoxDialog>();
                        dia.m_BoxIdx = 0;
                        dia.m_BoxNum = 1;
                        dia.m_LastViewObject = this.gameObject;
                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");
                    }
                    break;
                case shopItem.shopItem_13:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                        GameObject obj = GameObject.Instantiate(prefab);
                        OpenBoxDialog dia = obj.GetComponent<OpenBoxDialog>();
                        dia.m_BoxIdx = 1;
                        dia.m_BoxNum = 1;
                        dia.m_LastViewObject = this.gameObject;

                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");
                    }
                    break;
                case shopItem.shopItem_14:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                        GameObject obj = GameObject.Instantiate(prefab);
                        OpenBoxDialog dia = obj.GetComponent<OpenBoxDialog>();
                        dia.m_BoxIdx = 2;
                        dia.m_BoxNum = 1;
                        dia.m_LastViewObject = this.gameObject;

                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");
                    }
                    break;
                case shopItem.shopItem_15:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                        GameObject obj = GameObject.Instantiate(prefab);
                        OpenBoxDialog dia = obj.GetComponent<OpenBoxDialog>();
                        dia.m_BoxIdx = 0;
                        dia.m_BoxNum = 5;
                        dia.m_LastViewObject = this.gameObject;

                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");
                    }
                    break;
                case shopItem.shopItem_19:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                        GameObject obj = GameObject.Instantiate(prefab);
                        OpenBoxDialog dia = obj.GetComponent<OpenBoxDialog>();
                        dia.m_BoxIdx = 3;
                        dia.m_BoxNum = 1;
                        dia.m_LastViewObject = this.gameObject;

                        androidMethd.onEvent ("buygift:" + shopD.mName,"view,shopview");
                    }
                    break;
            }
            // Every charged purchase ends by redrawing the labels and saving PlayerData, whatever
            // the item.
            UpdateGold();
            updateCrystal();
            if (str.Length > 0)
            {
                if(res_Location.res_Location_cht == Global.resType)
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "獲得 " + str, Color.white, "UITexture/img_toastbg", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "获得 " + str, Color.white, "UITexture/img_toastbg", 20);
                }
                else
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "Get " + str, Color.white, "UITexture/img_toastbg", 20);
                }
            }
            
            Camera.main.SendMessage("playeSound","ui_buyNormal");
            PlayerData.savtoFile();

            // The buy2 success animation is spawned centered on the canvas and destroyed after 2.4
            // s.
            GameObject bufObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
            bufObj.transform.parent = mCanvas;
            bufObj.transform.localPosition = Vector3.zero;
            Spine.Unity.SkeletonGraphic ske1 = bufObj.GetComponent<Spine.Unity.SkeletonGraphic>();
            ske1.startingAnimation = "buy2";
            ske1.Initialize(true);
            GameObject.Destroy(bufObj, 2.4f);
        }


        // Update is called once per frame
        void Update()
        {
            // This class only ever clears Global.mupdateBuy. While it is true, Global.mcurBuyidx
            // names the bought shop id and must be a key of Global.mShopDatas.
            if(Global.mupdateBuy)
            {
                UpdateGold();
                updateCrystal();
                // The buy1 animation marks store purchases, where keyBuy(int) uses buy2.
                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                Spine.Unity.SkeletonGraphic ske1 = obj.GetComponent<Spine.Unity.SkeletonGraphic>();
                obj.transform.parent = mCanvas;
                obj.transform.localPosition = Vector3.zero;
                ske1.startingAnimation = "buy1"; 
                // cursp is only used for the analytics name below.
                shopData cursp = Global.mShopDatas[Global.mcurBuyidx];

                // Items 16 and 20 open five of box 1, item 17 opens five of box 2, item 11 opens
                // twenty each of boxes 4 and 5, and item 8 closes its gift panel.
                if (Global.mcurBuyidx == (int)shopItem.shopItem_16 ||
                Global.mcurBuyidx == (int)shopItem.shopItem_20)
                {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                    GameObject obj1 = GameObject.Instantiate(prefab);
                    OpenBoxDialog dia = obj1.GetComponent<OpenBoxDialog>();
                    dia.m_BoxIdx = 1;
                    dia.m_BoxNum = 5;
                    dia.m_LastViewObject = this.gameObject;
                   
                     androidMethd.onEvent ("buygift:" + cursp.mName,"view,shopview");
                }
                else if (Global.mcurBuyidx == (int)shopItem.shopItem_17)
                {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                    GameObject obj1 = GameObject.Instantiate(prefab);
                    OpenBoxDialog dia = obj1.GetComponent<OpenBoxDialog>();
                    dia.m_BoxIdx = 2;
                    dia.m_BoxNum = 5;
                    dia.m_LastViewObject = this.gameObject;

                     androidMethd.onEvent ("buygift:" + cursp.mName,"view,shopview");
                }
                else if (Global.mcurBuyidx == (int)shopItem.shopItem_11)
                {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/ui_openBoxDialog");
                    GameObject obj1 = GameObject.Instantiate(prefab);
                    OpenBoxDialog dia = obj1.GetComponent<OpenBoxDialog>();
                    dia.m_BoxIdx = 4;
                    dia.m_BoxNum = 20;

                    dia.m_BoxIdx2 = 5;
                    dia.m_BoxNum2 = 20;
                    dia.m_LastViewObject = this.gameObject;

                    androidMethd.onEvent ("buygift:" + cursp.mName,"view,shopview");
                }
                else if (Global.mcurBuyidx == (int)shopItem.shopItem_8)
                {
                    disGiftPanel();
                }
                // startingAnimation is set before Initialize(true) so the spawned skeleton plays
                // buy1.
                ske1.Initialize(true);
                GameObject.Destroy(obj, 2.4f);
               
                // The sale entry is found by the bought id's position in Global.mCurSaleItem, and
                // the same index is written in Global.mCurSaleItemTime.
                if (Global.isSaleItem(Global.mcurBuyidx))
                {
                    int idx = Global.mCurSaleItem.IndexOf(Global.mcurBuyidx);
                    Global.mCurSaleItemTime[idx] = -1;//-1表示已经买了
                }
               

            }

        }


        /// <summary>
        /// The flag is cleared in LateUpdate, after every Update of the frame. The handling in
        /// Update therefore runs once, and other components' Update calls in that frame still see
        /// the flag.
        /// </summary>
        void LateUpdate()
        {
            if(Global.mupdateBuy)
            {
                Global.mupdateBuy = false;           
            }
        }


        /// <summary>
        /// The diamond count goes to the label directly under img_gold_1.
        /// </summary>
        void updateCrystal()
        {
            mCanvas.Find("img_shopbg_1").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>().text = "" + PlayerData.Diamond;
        }



        /// <summary>
        /// The gold count goes to the label nested in img_gold_1 (1).
        /// </summary>
        void UpdateGold()
        {
            mCanvas.Find("img_shopbg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>().text = "" + PlayerData.Gold;
        }

        void UpdateRole()
        {
            // The level is shown plus one, so a stored Level of 0 reads LV. 1. The bar fills by
            // Experience over nextLevelExp, so 30 of 120 gives 0.25.
            mCanvas.Find("img_role").Find("txt_lv_1").GetComponent<Text>().text = "LV. "+(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level+1);
            mCanvas.Find("img_role").Find("role_blood_2").GetComponent<Image>().fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience/(float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
        }

        /// <summary>
        /// Sets the city as the next view only when UIManager has none queued, then starts the
        /// fade. The view change itself happens in actionExitCallBack.
        /// </summary>
        void keyBack()
        {
             TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            double stime = t.TotalSeconds;
            UIManager uimg = Camera.main.GetComponent<UIManager>();
            if(uimg.NextView == ui_view.ui_view_none)
            {
                uimg.setNextView(ui_view.ui_view_city) ;
            }
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }

        void actionExit()
        {
            childrenFadeOut(mCanvas.GetComponent<RectTransform>());
        }


        /// <summary>
        /// Recursively fades each node's Image, or its Text when it has no Image, to zero alpha
        /// over 0.5 s. Every node under the canvas must be a RectTransform carrying one of the two.
        /// Only the tween on img_shopbg_1 gets actionExitCallBack, so the next view loads once,
        /// when that fade ends.
        /// </summary>
        void childrenFadeOut(RectTransform trs)
        {
            Image im = trs.GetComponent<Image>();
            if (im)
            {
                var bufTween = im.DOFade(0, 0.5f);
                if (trs.gameObject.name == "img_shopbg_1")
                {
                    bufTween.OnComplete(actionExitCallBack);
                }
            }
            else
            {
                trs.GetComponent<Text>().DOFade(0, 0.5f);
            }
            for (int i = 0; i < trs.childCount; i++)
            {
                childrenFadeOut((RectTransform)trs.GetChild(i));
            }
        }

        /// <summary>
        /// Lets UIManager load the view chosen in keyBack.
        /// </summary>
        void actionExitCallBack()
        {
            Camera.main.GetComponent<UIManager>().loadView();
        }

        /// <summary>
        /// Row count of the current page list, or 0 while mPageidx is -1.
        /// </summary>
        int ScrollCellNum()
        {
            if (mPageidx == 0)
            {
                return mlistShopdata1.Count;
            }
            else if (mPageidx == 1)
            {
                return mlistShopdata2.Count;
            }
            else if (mPageidx == 2)
            {
                return mlistShopdata3.Count;
            }
            else if (mPageidx == 3)
            {
                return mlistShopdata4.Count;
            }
            return 0;

        }

        /// <summary>
        /// Cell factory for the scroll list. It reuses a dequeued cell or instantiates mCellItem,
        /// then fills it from the current page list at idx.
        /// </summary>
        GameObject ListItemAtIndex(TabviewView tbv, int idx)
        {

            GameObject cell = tbv.dequeueCell();
            if (cell == null)
            {
                cell = GameObject.Instantiate(mListView.mCellItem);
            }
            cell.transform.Find("PriceWase").gameObject.SetActive(false);

            // This is read before the page check, so the first page list must be non-empty even
            // when another page is shown.
            shopData shopD = mlistShopdata1[0];
            if (mPageidx == 0)
            {
                shopD = mlistShopdata1[idx];
                // Highlighted rows: on page 0, the first two plus items 28 and 29; on pages 1 and
                // 2, every row from index 2; on page 3, the first three.
                if (idx <= 1 || shopD.mId == (int)shopItem.shopItem_28
                    || shopD.mId == (int)shopItem.shopItem_29)
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(true);
                    cell.transform.Find("imglight2").gameObject.SetActive(true);
                }
                else
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(false);
                    cell.transform.Find("imglight2").gameObject.SetActive(false);
                }
            }
            else if (mPageidx == 1)
            {
                shopD = mlistShopdata2[idx];
                if (idx >= 2)
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(true);
                    cell.transform.Find("imglight2").gameObject.SetActive(true);
                }
                else
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(false);
                    cell.transform.Find("imglight2").gameObject.SetActive(false);
                }
            }
            else if (mPageidx == 2)
            {
                shopD = mlistShopdata3[idx];
                if (idx >= 2)
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(true);
                    cell.transform.Find("imglight2").gameObject.SetActive(true);
                }
                else
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(false);
                    cell.transform.Find("imglight2").gameObject.SetActive(false);
                }
            }
            else if (mPageidx == 3)
            {
                shopD = mlistShopdata4[idx];
                if (idx <= 2)
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(true);
                    cell.transform.Find("imglight2").gameObject.SetActive(true);
                }
                else
                {
                    cell.transform.Find("imglight1").gameObject.SetActive(false);
                    cell.transform.Find("imglight2").gameObject.SetActive(false);
                }
            }

            Image icon = cell.transform.Find("shopicon").GetComponent<Image>();
            Button btn = cell.transform.Find("Button").GetComponent<Button>();
            ShopCellData data = cell.GetComponent<ShopCellData>();
            // A cell gets ShopCellData and its button listener only on first use, and reused cells
            // keep both. The listener reads the row from mCllItemIdx when pressed, so overwriting
            // that value below keeps recycled cells buying the item they now show.
            if (data == null)
            {
                data = cell.AddComponent<ShopCellData>();

                btn.onClick.AddListener(() =>
                {
                    keyBuy(cell);
                    return;
                });

            }
            data.mCllItemIdx = idx;
            icon.sprite = Resources.Load<Sprite>(shopD.mIcon);
            // Item 11 always shows the sale badge and the second price icon, matching keyBuy,
            // which also prices it at Price2.
            if (Global.isSaleItem(shopD.mId) || shopD.mId == (int)shopItem.shopItem_11)
            {
                btn.image.sprite = Resources.Load<Sprite>(shopD.mPriceIcon2);
                cell.transform.Find("sale").gameObject.SetActive(true);
            }
            else
            {
                btn.image.sprite = Resources.Load<Sprite>(shopD.mPriceIcon);
                cell.transform.Find("sale").gameObject.SetActive(false);
            }

            return cell;
        }
    }
}
