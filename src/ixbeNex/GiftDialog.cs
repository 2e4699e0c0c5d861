/*
 * Shows one shop offer, Global.mShopDatas[Shpoidx], in one of three panels with its icon, prices
 * and sale countdown, and lets the player buy it or close the dialog. Start picks the panel
 * (img_shopgift3 for index 11, img_shopgift2 for 8 and 10, img_shopgift1 otherwise), points the
 * mTimes, mPriceWas, mPriceNow and mIcon fields at that panel's set, wires its buy and close
 * buttons and slides it in; the M16 variant instead keeps img_shopgift1, sets only its art and
 * returns. Update ticks the countdown while the sale lasts, switches to regular prices once it
 * ends, and closes the dialog when Global.mupdateBuy is set; LateUpdate then clears that flag.
 * keyBuy either charges an in-game currency or hands a real-money purchase to
 * androidMethd.Pauches.
 */
using UnityEngine;
using lormeRel;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;

namespace ixbeNex
{
    public class GiftDialog : BaseUI
    {
        /// <summary>
        /// Type of mCallBack; keyExit invokes it once per call, at the start of the exit slide or,
        /// when no panel is found, right after requesting destruction.
        /// </summary>
        public delegate void DialogExit();

        /// <summary>
        /// Index into Global.mShopDatas and the id that Start and Update pass to Global.isSaleItem;
        /// keyBuy looks up the sale by shopdata.mId instead.
        /// </summary>
        [Tooltip("商品id")]
        public int Shpoidx = 8;

        /// <summary>
        /// Null until Start runs; keyExit checks for that case and destroys at once.
        /// </summary>
        RectTransform mCanvas;
        public DialogExit mCallBack;

        /// <summary>
        /// True while sale prices are shown; Update clears it when the sale ends so the switch to
        /// regular prices runs once, and Start sets it false for non-sale offers and for the M16
        /// variant.
        /// </summary>
        bool hassale = true;

        /// <summary>
        /// Assigned to img_shopgift1's labels and icon; Start replaces them with the fields ending
        /// in 1 for indices 8 and 10 and those ending in 2 for index 11, so later code reaches the
        /// visible panel through these four.
        /// </summary>
        public Text mTimes;
        public Text mPriceWas;
        public Text mPriceNow;
        public Image mIcon;

        public Text mTimes1;
        public Text mPriceWas1;
        public Text mPriceNow1;
        public Image mIcon1;

        public Text mTimes2;
        public Text mPriceWas2;
        public Text mPriceNow2;
        public Image mIcon2;

        /// <summary>
        /// Shown only for shop indices 21 to 27, where the panel title is hidden.
        /// </summary>
        public GameObject m_weaponEft;

        /// <summary>
        /// Set by the opener to hide the title for any index.
        /// </summary>
        [HideInInspector]
        public bool distitle;

        /// <summary>
        /// When true, Start only animates the panel and sets its art, and Update returns at once,
        /// skipping the countdown and the purchase close.
        /// </summary>
        public bool m_isM16Gun = false;//是否是M16Giftdialog

        void Start()
        {
            shopData shopdata = Global.mShopDatas[Shpoidx];
            // The show event records the offer name and whether it is on sale before any UI is
            // touched.
            if (Global.isSaleItem(Shpoidx))
            {
                lormeRel.androidMethd.onEvent("ShowGiftDilog:" + shopdata.mName, "sale,1");
            }
            else
            {
                lormeRel.androidMethd.onEvent("ShowGiftDilog:" + shopdata.mName, "sale,0");
            }

            mCanvas = transform.Find("Canvas").GetComponent<RectTransform>();
            RectTransform content = (RectTransform)transform.Find("Canvas/img_shopgift1").transform;
            Button mBtnBuy = content.Find("btn_shopgift_1").GetComponent<Button>();
            // This path leaves the buttons unwired by code and the price and countdown labels
            // untouched.
            if (m_isM16Gun)
            {
                Vector3 pos = content.localPosition;
                pos.y += 500;
                content.localPosition = pos;
                content.DOLocalMoveY(pos.y - 500f, 0.5f).SetEase(Ease.OutBack);
                hassale = false;
                // With Global.mBuySth set, a child named Image under the icon is hidden; the
                // regular path below hides Imageads beside the icon instead.
                if (Global.mBuySth)
                { 
                    mIcon.transform.Find("Image").gameObject.SetActive(false);
                }
                mIcon.sprite = Resources.Load<Sprite>(shopdata.mIcon2);
                mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon);
                return;
            }
            
            // light is taken from img_shopgift1 before content may be replaced; it is moved below
            // only for indices other than 8, 10 and 11, which keep that panel.
            RectTransform rttra = (RectTransform)content.Find("light");
            // For 11 and for 8 or 10 the other two panels are hidden so one remains; any other
            // index leaves panel visibility as it is in the prefab.
            if (Shpoidx == 11)
            {
                content.gameObject.SetActive(false);
                content = (RectTransform)mCanvas.Find("img_shopgift3");
                content.gameObject.SetActive(true);
                mCanvas.Find("img_shopgift2").gameObject.SetActive(false);
                mTimes = mTimes2;
                mPriceWas = mPriceWas2;
                mPriceNow = mPriceNow2;
                mIcon = mIcon2;

            }
            else if (Shpoidx == 8 || Shpoidx == 10)
            {
                content.gameObject.SetActive(false);
                content = (RectTransform)mCanvas.Find("img_shopgift2");
                content.gameObject.SetActive(true);
                if (Shpoidx == 10)
                {
                    // Index 10 shares img_shopgift2 with 8 and only swaps the panel background.
                    content.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/shop/shop_detail_6");
                }
                mCanvas.Find("img_shopgift3").gameObject.SetActive(false);
                mTimes = mTimes1;
                mPriceWas = mPriceWas1;
                mPriceNow = mPriceNow1;
                mIcon = mIcon1;
            }
            if (Global.mBuySth)
            {
                mIcon.transform.parent.Find("Imageads").gameObject.SetActive(false);
            }
            // The buttons are looked up again because content may now be another panel; the buy
            // button found earlier belongs to img_shopgift1.
            mBtnBuy = content.Find("btn_shopgift_1").GetComponent<Button>();
            Button mBtnClose = content.Find("img_shopclose1").GetComponent<Button>();

            mBtnBuy.onClick.AddListener(keyBuy);
            mBtnClose.onClick.AddListener(keyExit);
            
            mIcon.sprite = Resources.Load<Sprite>(shopdata.mIcon2);
            // SetNativeSize sizes the icon to its loaded sprite, so icons of different shapes keep
            // their proportions.
            mIcon.SetNativeSize();

            // Same slide-in as the M16 path: up 500, then down 500 over 0.5 s with OutBack, ending
            // at the panel's placed position.
            Vector3 pos1 = content.localPosition;
            pos1.y += 500;
            content.localPosition = pos1;
            content.DOLocalMoveY(pos1.y - 500f, 0.5f).SetEase(Ease.OutBack);
            if(Shpoidx == 21 || Shpoidx == 22 || Shpoidx == 23 || Shpoidx == 24 || Shpoidx == 25 || Shpoidx == 26 || Shpoidx == 27)
            {
                content.Find("title").gameObject.SetActive(false);
                m_weaponEft.SetActive(true);
            }
            if(distitle)
            {
                content.Find("title").gameObject.SetActive(false);
            }
            if (Global.isSaleItem(Shpoidx))
            {
                hassale = true;
                mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon2);
                // Pay type 0 is the one keyBuy charges in Diamond, so prices show as plain
                // amounts; any other pay type shows Price and Price2 divided by 100 with a dollar
                // sign, e.g. a Price2 of 499 reads Now $4.99.
                if ((int)shopdata.mPayType == 0)
                {
                    mPriceWas.text = "Was " + shopdata.Price;
                    mPriceNow.text = "Now " + shopdata.Price2;
                }else
                {
                    if (mPriceWas == mPriceWas1 || mPriceWas == mPriceWas2)
                    {
                        mPriceWas.text = "$" + (shopdata.Price / 100f);
                    }else
                        mPriceWas.text = "$" + (shopdata.Price / 100f);
                    mPriceNow.text = "Now $" + (shopdata.Price2 / 100f);
                }
                if (Shpoidx == 10)
                {
                    // Index 10 also swaps the image beside the old price.
                    mPriceWas.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load < Sprite >("UITexture/shop/shop_gift_35");
                }
            }
            else
            {
                // Without a sale the countdown, both price labels and the sale texts are hidden;
                // index 11 still uses the second price icon on its buy button.
                content.Find("salemsg").gameObject.SetActive(false);
                content.Find("Text").gameObject.SetActive(false);
                mTimes.gameObject.SetActive(false);
                mPriceWas.gameObject.SetActive(false);
                mPriceNow.gameObject.SetActive(false);
                hassale = false;
                if (Shpoidx == 11)
                {
                    mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon2);
                }else
                    mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon);

                // Only img_shopgift1 offers move light and the icon to x = 160 here; Update puts
                // them at x = 0 if a sale ends while the dialog is open.
                if (Shpoidx != 11 && Shpoidx != 8 &&  Shpoidx != 10)
                {
                    Vector3 pos = rttra.localPosition;
                    Vector3 imgps = mIcon.transform.localPosition;
                    pos.x = 160;
                    imgps.x = 160;
                    mIcon.transform.localPosition = imgps;
                    rttra.localPosition = pos;
                }
            }
        }

        /// <summary>
        /// The price is Price, or Price2 when the item is on sale; e.g. Price 100 with Price2 60
        /// charges 60. Pay type 0 takes Diamond, payType_gold takes Gold, and any other type builds
        /// a SKU, calls androidMethd.Pauches and returns, so nothing is granted or saved in this
        /// method for that path.
        /// </summary>
        public void keyBuy()
        {
            shopData shopdata = Global.mShopDatas[Shpoidx];
            int needmon = shopdata.Price;
            if (Global.isSaleItem(shopdata.mId))
            {
                needmon = shopdata.Price2;
            }
            if ((int)shopdata.mPayType == 0)
            {
                // With too little currency a toast in the Global.resType language and an error
                // sound play, and the method returns before deducting or saving.
                if (PlayerData.Diamond < needmon)
                {
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "金幣不足", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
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
                PlayerData.Diamond -= needmon;
            }
            else if (shopdata.mPayType == payType.payType_gold)
            {
                if (PlayerData.Gold < needmon)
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
                PlayerData.Gold -= needmon;
            }
            else
            {
                // sendGold is passed through to Pauches; only id 11 sets it, to 800.
                int sendGold = 0;
                string mSku = "";
                // An id not listed here leaves mSku empty, and Pauches then gets an empty SKU or,
                // on sale, only the suffix.
                if (shopdata.mId == 8)
                {
                    mSku = "equip_01";
                }
                else if (shopdata.mId == 10)
                {
                    mSku = "equip_02";
                }
                else if (shopdata.mId == 11)
                {
                    mSku = "package_010";
                    sendGold = 800;
                }else if(shopdata.mId == 16 || shopdata.mId == 20)
                {
                    mSku = "box_01";
                }
                else if(shopdata.mId == 17)
                {
                    mSku = "box_02";
                }else if (shopdata.mId == 21)
                {
                    mSku = "com.zombie.pandemic.apocalypse.ak47pack";
                }else if (shopdata.mId == 22)
                {
                    mSku = "com.zombie.pandemic.apocalypse.srm1214pack";
                }else if (shopdata.mId == 23)
                {
                    mSku = "com.zombie.pandemic.apocalypse.m134pack";
                }
                else if (shopdata.mId == 24)
                {
                    mSku = "com.zombie.pandemic.apocalypse.fnp9pack";
                }
                else if (shopdata.mId == 25)
                {
                    mSku = "com.zombie.pandemic.apocalypse.ak47maxpack";
                }
                else if (shopdata.mId == 26)
                {
                    mSku = "com.zombie.pandemic.apocalypse.mp5pack";
                }
                else if (shopdata.mId == 27)
                {
                    mSku = "com.zombie.pandemic.apocalypse.m16pack";
                }else if (shopdata.mId == 28)
                {
                    mSku = "m16a2c_11.99";
                }
                else if (shopdata.mId == 29)
                {
                    mSku = "ak47a_19.99";
                }
                else if (shopdata.mId == 30)
                {
                    mSku = "zbs.m134.2019";
                }
                // Prices are stored in hundredths, e.g. 1199 becomes 11.99. Items on sale and id
                // 11 use Price2 and append _s to the SKU, so id 11 takes that route whether or not
                // its sale is active.
                float price = (shopdata.Price / 100.0f);
                if (Global.isSaleItem(shopdata.mId))
                {
                    price = (shopdata.Price2 / 100.0f);
                    mSku += "_s";
                }else if( shopdata.mId == 11)
                {
                    price = (shopdata.Price2 / 100.0f);
                    mSku += "_s";
                }
                androidMethd.Pauches(shopdata.mId, mSku, shopdata.mName, price,sendGold);
                Camera.main.SendMessage("playClickSound");
                return;
            }

            string itemname = "";
            shopItem mshopItem = (shopItem)shopdata.mId;
            // Only shopItem_9 grants anything in this switch: 20 each of HpNum, Bomb1 and Bomb2,
            // with one purchase report per item.
            switch (mshopItem)
            {
                case shopItem.shopItem_9:
                    PlayerData.HpNum += 20;
                    PlayerData.Bomb1 += 20;
                    PlayerData.Bomb2 += 20;
                    androidMethd.onPurchase("bomb1", 20, 0);
                    androidMethd.onPurchase("bomb2", 20, 0);
                    androidMethd.onPurchase("HP", 20, 0);
                    lormeRel.androidMethd.onEvent("buygift:" + shopdata.mName, "view,giftDialog");
                    break;
            }
            if (itemname.Length > 0)
            {
                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "獲得 " + itemname, Color.white, "UITexture/img_toastbg", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "获得 " + itemname, Color.white, "UITexture/img_toastbg", 20);
                }
                else
                {
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "Get " + itemname, Color.white, "UITexture/img_toastbg", 20);
                }
            }
            Camera.main.SendMessage("playeSound", "ui_buyNormal");
            // Saving after the switch stores the deduction and the grant together.
            PlayerData.savtoFile();
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
            // localPosition is set after parenting, so the effect sits at the canvas center; it
            // plays its buy2 animation and is destroyed after 2.4 s.
            obj.transform.parent = mCanvas;
            obj.transform.localPosition = Vector3.zero;
            SkeletonGraphic skg = obj.GetComponent<SkeletonGraphic>();
            skg.startingAnimation = "buy2";
            skg.Initialize(true);
            GameObject.Destroy(obj, 2.4f);
        }


        // Update is called once per frame
        void Update()
        {
            if(m_isM16Gun)
            {
                return;
            }
            if (Global.isSaleItem(Shpoidx))
            {
                // mCurSaleItem and mCurSaleItemTime are parallel lists: the item's position in the
                // first finds its sale start, in Unix seconds, in the second. E.g. a start 1000 s
                // ago with a Global.mSaleItemDelta of 7200 leaves 6200, shown as 01 : 43 : 20.
                int itime = Global.mCurSaleItem.IndexOf(Shpoidx);
                double preTime = Global.mCurSaleItemTime[itime];

                System.TimeSpan mtimespan = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                double mtime = mtimespan.TotalSeconds - preTime;
                int mleft = (int)(Global.mSaleItemDelta - mtime);
                //是否是小时
                int b = mleft / 3600;
                //是否是分钟
                int t = (mleft - b * 3600) / 60;
                //余下的秒
                int s = (mleft - b * 3600) % 60;
                string mm = "";
                // Each part is padded to two digits; hours of 100 or more show all their digits.
                if( b < 10)
                {
                    mm += "0";
                }
                mm = mm +b;
                mm += " : ";
                if (t < 10)
                {
                    mm += "0";
                }
                mm = mm + t;
                mm += " : ";
                if (s < 10)
                {
                    mm += "0";
                }
                mm = mm + s;
                mTimes.text = mm;
            }else
            {
                // hassale makes this reset run once when a sale expires while the dialog is open;
                // it uses the panel shown for this item, as Start and keyExit do.
                if (hassale)
                {
                    hassale = false;
                    shopData shopdata = Global.mShopDatas[Shpoidx];
                    RectTransform content = (RectTransform)mCanvas.transform.Find("img_shopgift1").transform;
                    if (Shpoidx == 11)
                    {
                        content = (RectTransform)mCanvas.Find("img_shopgift3");
                    }else if (Shpoidx == 8 || Shpoidx == 10)
                    {
                        content = (RectTransform)mCanvas.Find("img_shopgift2");
                    }
                    Button mBtnBuy = content.Find("btn_shopgift_1").GetComponent<Button>();
                    content.Find("salemsg").gameObject.SetActive(false);
                    content.Find("Text").gameObject.SetActive(false);
                    mTimes.gameObject.SetActive(false);
                    mPriceWas.gameObject.SetActive(false);
                    mPriceNow.gameObject.SetActive(false);
                    hassale = false;
                    if (Shpoidx == 11)
                    {
                        mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon2);
                    }else
                        mBtnBuy.image.sprite = Resources.Load<Sprite>(shopdata.mPriceIcon);
                    if (Shpoidx != 11 && Shpoidx != 8 && Shpoidx != 10)
                    {
                        RectTransform rttra = (RectTransform)content.Find("light");
                        Vector3 pos = rttra.localPosition;
                        Vector3 imgps = mIcon.transform.localPosition;
                        pos.x = 0;
                        imgps.x = 0;
                        mIcon.transform.localPosition = imgps;
                        rttra.localPosition = pos;
                    }
                }
            }
            
            // Nothing in this class sets Global.mupdateBuy; while it is true every open GiftDialog
            // that reaches this point logs the bought item, which may be another offer, and
            // closes.
            if (Global.mupdateBuy)
            {
                shopData shopdata = Global.mShopDatas[Global.mcurBuyidx];
                lormeRel.androidMethd.onEvent("buygift:" + shopdata.mName, "view,giftDialog");
                keyExit();
            }
            
        }

        /// <summary>
        /// Clearing the flag in LateUpdate, after all Update calls of the frame, lets every open
        /// dialog see it first; only the first LateUpdate to run also writes -1 as the bought
        /// item's sale start.
        /// </summary>
        void LateUpdate()
        {
            if (Global.mupdateBuy)
            {
                Global.mupdateBuy = false;
                if (Global.isSaleItem(Global.mcurBuyidx))
                {
                    int itime = Global.mCurSaleItem.IndexOf(Global.mcurBuyidx);
                    Global.mCurSaleItemTime[itime] = -1;
                }
            }
        }

        /// <summary>
        /// Finds the visible panel the same way Start does and slides it up 500 over 0.5 s,
        /// destroying it in actionExit at the end; mCallBack runs right away, not after the slide.
        /// If Start has not run or img_shopgift1 is missing, the object is destroyed at once and
        /// then mCallBack runs. Each call starts another slide and invokes mCallBack again.
        /// </summary>
        public void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            bool noact = true;
            if (mCanvas != null)
            {
                RectTransform content = (RectTransform)mCanvas.transform.Find("img_shopgift1").transform;
                if (content)
                {
                    if (Shpoidx == 11)
                    {
                        content = (RectTransform)mCanvas.Find("img_shopgift3");
                    }else if (Shpoidx == 8 || Shpoidx == 10)
                    {
                        content = (RectTransform)mCanvas.Find("img_shopgift2");
                    }
                    Vector3 pos = content.localPosition;
                    Tweener tween = content.DOLocalMoveY(pos.y + 500f, 0.5f).SetEase(Ease.InBack);
                    tween.OnComplete(actionExit);
                    noact = false;
                    if (mCallBack != null)
                    {
                        mCallBack.Invoke();
                    }
                }
            }

            if (noact)
            {
                actionExit();
                if (mCallBack != null)
                {
                    mCallBack.Invoke();
                }
            }


        }
        /// <summary>
        /// Destroy takes effect at the end of the frame; UnloadUnusedAssets then asks Unity to
        /// release loaded assets that nothing references any more.
        /// </summary>
        void actionExit()
        {
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
}
