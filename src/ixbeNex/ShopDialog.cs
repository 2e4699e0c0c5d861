/*
 * Runs a shop popup that slides in from above, wires eight buy buttons to entries 0 to 7 of
 * Global.mShopDatas, and slides out and destroys itself on exit. keyBuy either spends PlayerData
 * diamonds or gold and grants the reward at once, or hands the item to androidMethd.Pauches and
 * returns without granting anything. Purchases flagged elsewhere through Global.mupdateBuy are
 * picked up in Update, which plays a success animation, and LateUpdate then clears the flag. The
 * mCallBack delegate fires on closing, after an in-game purchase and whenever the flag is seen, so
 * the owner can refresh its display.
 */
using DG.Tweening;
using lormeRel;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ixbeNex
{
    public class ShopDialog : BaseUI
    {
        /// <summary>
        /// Assigned only in Start, so showToast and the buy handlers need Start to have run first.
        /// </summary>
        private Transform mCanvas;
        public delegate void BuyCallBack();
        /// <summary>
        /// Invoked from three places: keyBack, Update when Global.mupdateBuy is set, and the end of
        /// a successful keyBuy; null is allowed and is checked before each call.
        /// </summary>
        public BuyCallBack mCallBack;

        private void Start()
        {
            mCanvas = transform.Find("Canvas");
            mCanvas.Find("DialogBg").Find("btnExit").GetComponent<Button>().onClick.AddListener(keyBack);
            androidMethd.onEvent("ShopDialog", "param,1");
            Button btn1 = mCanvas.Find("DialogBg").Find("img_shopbg1").Find("btn_shop1").GetComponent<Button>();
            Button btn2 = mCanvas.Find("DialogBg").Find("img_shopbg3").Find("btn_shop1").GetComponent<Button>();
            Button btn3 = mCanvas.Find("DialogBg").Find("img_shopbg5").Find("btn_shop1").GetComponent<Button>();
            Button btn4 = mCanvas.Find("DialogBg").Find("img_shopbg7").Find("btn_shop1").GetComponent<Button>();
            // When Global.mBuySth is set, the "Image" child of DialogBg is hidden on open.
            if (Global.mBuySth)
            {
                mCanvas.Find("DialogBg").Find("Image").gameObject.SetActive(false);
            }
            // Buttons 1 to 4 pass indices 0 to 3 and buttons 5 to 8 pass 4 to 7, so
            // Global.mShopDatas must hold at least eight entries.
            btn1.onClick.AddListener(() => {
                keyBuy(0);
            });
            btn2.onClick.AddListener(() => {
                keyBuy(1);
            });
            btn3.onClick.AddListener(() => {
                keyBuy(2);
            });
            btn4.onClick.AddListener(() => {
                keyBuy(3);
            });
            Button btn5 = mCanvas.Find("DialogBg").Find("img_shopbg2").Find("btn_shop2").GetComponent<Button>();
            Button btn6 = mCanvas.Find("DialogBg").Find("img_shopbg4").Find("btn_shop2").GetComponent<Button>();
            Button btn7 = mCanvas.Find("DialogBg").Find("img_shopbg6").Find("btn_shop2").GetComponent<Button>();
            Button btn8 = mCanvas.Find("DialogBg").Find("img_shopbg8").Find("btn_shop2").GetComponent<Button>();
            btn5.onClick.AddListener(() => {
                keyBuy(4);
            });
            btn6.onClick.AddListener(() => {
                keyBuy(5);
            });
            btn7.onClick.AddListener(() => {
                keyBuy(6);
            });
            btn8.onClick.AddListener(() => {
                keyBuy(7);
            });
            RectTransform rect_dialogbg = (RectTransform)mCanvas.Find("DialogBg");
            Vector3 pos = rect_dialogbg.localPosition;
            // The dialog is first moved 500 units up and then tweened back down over 0.5 s; a
            // resting y of 0 starts at 500 and settles at 0 with an overshoot from Ease.OutBack.
            pos.y = pos.y + 500;
            rect_dialogbg.localPosition = pos;
            rect_dialogbg.DOLocalMoveY(pos.y - 500, 0.5f).SetEase(Ease.OutBack);
            // initToast is read only here, so setInitToast has to be called after instantiation
            // but before the first frame for its text to appear.
            if (initToast != null && initToast.Length > 0)
            {
                ShowToast((RectTransform)mCanvas.transform, initToast, Color.white, "UITexture/img_toastbg", 20);
            }
            AdsScript.DisBanner();
        }

        private void keyBack()
        {
            Camera.main.SendMessage("playClickSound");
            RectTransform rect_dialogbg = (RectTransform)mCanvas.Find("DialogBg");
            // This mirrors the opening slide by moving 500 units up from wherever the dialog
            // currently sits, easing with InBack.
            Tweener tween = rect_dialogbg.DOLocalMoveY(rect_dialogbg.localPosition.y + 500, 0.5f);
            tween.SetEase(Ease.InBack);
            tween.OnComplete(actionExit);
            // The callback runs at once, before the closing tween ends, so the owner is notified
            // while the dialog is still visible.
            if (mCallBack != null)
            {
                mCallBack();
            }
        }

        void actionExit()
        {
            Destroy(gameObject);
            // Runs after Destroy is requested so that assets no longer referenced by any object
            // can be released.
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// Holds text to toast on opening; an empty string or null shows nothing.
        /// </summary>
        string initToast = "";
        public void setInitToast(string str)
        {
            initToast = str;
        }

        // Update is called once per frame
        void Update()
        {
            // Global.mupdateBuy is set outside this class; Unity runs every Update before any
            // LateUpdate, so this block runs once per set, in the same frame.
            if (Global.mupdateBuy)
            {
                if (mCallBack != null)
                {
                    mCallBack();
                }
                GameObject bullet1 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                SkeletonGraphic spline = bullet1.GetComponent<SkeletonGraphic>();
                // Assigning parent directly keeps world position, so localPosition is zeroed next
                // to centre the animation on the canvas.
                bullet1.transform.parent = this.mCanvas;
                bullet1.transform.localPosition = Vector3.zero;
                // Only indices 8 and 9 use the "buy2" animation; every other value of
                // Global.mcurBuyidx uses "buy1".
                if (Global.mcurBuyidx == 8 || Global.mcurBuyidx == 9)
                    spline.startingAnimation = "buy2";
                else
                    spline.startingAnimation = "buy1";
                spline.Initialize(true);
                // The animation object removes itself after 2.4 seconds.
                GameObject.Destroy(bullet1, 2.4f);
            }
        }

        private void LateUpdate()
        {
            if (Global.mupdateBuy)
            {
                // Clearing the flag here stops the success animation from spawning again on every
                // following frame.
                Global.mupdateBuy = false;
            }
        }

        /// <summary>
        /// Shows a toast with the same style as the dialog's other messages; it needs mCanvas,
        /// which is set in Start.
        /// </summary>
        public void showToast(string str)
        {
            ShowToast((RectTransform)mCanvas.transform, str, Color.white, "UITexture/img_toastbg", 20);
        }


        private void keyBuy(int idx)
        {
            // idx comes from the button wiring, 0 to 7; the item's mId, not idx, decides the
            // reward below.
            shopData sd = Global.mShopDatas[idx];
            if (sd.mPayType == payType.payType_diamond)
            {
                // A shortfall shows a toast in the language chosen by Global.resType, plays an
                // error sound and leaves balances unchanged.
                if (PlayerData.Diamond < sd.Price)
                {
                    if (res_Location.res_Location_cht == Global.resType)
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "金幣不夠", Color.white, "UITexture/img_toastbg", 20);
                    else if (Global.resType == res_Location.res_Location_ch)
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "金币不够", Color.white, "UITexture/img_toastbg", 20);
                    else
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "need more gold", Color.white, "UITexture/img_toastbg", 20);
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                // Deducting only after the check means this path never drives the diamond balance
                // below zero.
                PlayerData.Diamond -= sd.Price;
            }
            else if (sd.mPayType == payType.payType_gold)
            {
                if (PlayerData.Gold < sd.Price)
                {
                    if (res_Location.res_Location_cht == Global.resType)
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "現金不足", Color.white, "UITexture/img_toastbg", 20);
                    else if (Global.resType == res_Location.res_Location_ch)
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "金币不够", Color.white, "UITexture/img_toastbg", 20);
                    else
                        ShowToast(mCanvas.GetComponent<RectTransform>(), "need more cash", Color.white, "UITexture/img_toastbg", 20);
                    Camera.main.SendMessage("playSoundError");
                    return;
                }
                PlayerData.Gold -= sd.Price;
            }
            else
            {
                // Items priced in neither currency go to androidMethd.Pauches; mId 4 to 7 select
                // an amount and goods id, and any other mId leaves dd at 0 and goodsid empty.
                int dd = 0;
                string goodsid = "";
                if (sd.mId == 4)
                {
                    dd = 100;
                    goodsid = "gem_01";
                }
                else if (sd.mId == 5)
                {
                    dd = 250;
                    goodsid = "gem_02";
                }
                else if (sd.mId == 6)
                {
                    dd = 700;
                    goodsid = "gem_03";
                }
                else if (sd.mId == 7)
                {
                    dd = 50;
                    goodsid = "com.zombie.pandemic.apocalypse.50gold";
                }
                androidMethd.onEvent("click_buy", "view,shopDialog;item," + sd.mName);
                // Price is divided by 100 as a float, so a Price of 99 is passed as 0.99.
                androidMethd.Pauches(sd.mId, goodsid, sd.mName, sd.Price / 100f, dd);
                Camera.main.SendMessage("playClickSound");
                // Returns without saving, toasting or invoking the callback; in this class the
                // grant for these items can only come through the Global.mupdateBuy path in
                // Update.
                return;
            }

            Camera.main.SendMessage("playClickSound");
            string str = "";
            // Reached only for items paid in diamonds or gold, after the balance has been
            // deducted.
            switch ((shopItem)sd.mId)
            {
                case shopItem.shopItem_0:
                    PlayerData.Gold += 10000;
                    str = "cash X 10000";
                    if (Global.resType == res_Location.res_Location_cht)
                        str = "現金 X 10000";
                    else if (Global.resType == res_Location.res_Location_ch)
                        str = "现金 X 10000";
                    // Reports the currency name, the granted amount and a price derived from
                    // Price.
                    androidMethd.onPurchase("Cash", 10000, sd.Price / 10000);
                    break;
                case shopItem.shopItem_1:
                    PlayerData.Gold += 60000;
                    str = "cash X 60000";
                    if (Global.resType == res_Location.res_Location_cht)
                        str = "現金 X60000";
                    else if (Global.resType == res_Location.res_Location_ch)
                        str = "现金 X 60000";
                    androidMethd.onPurchase("Cash", 60000, sd.Price / 60000);
                    break;
                case shopItem.shopItem_2:
                    PlayerData.Gold += 270000;
                    str = "cash X 270000";
                    if (Global.resType == res_Location.res_Location_cht)
                        str = "現金 X 270000";
                    else if (Global.resType == res_Location.res_Location_ch)
                        str = "现金 X 270000";
                    androidMethd.onPurchase("Cash", 270000, sd.Price / 270000);
                    break;
                case shopItem.shopItem_3:
                    PlayerData.Gold += 830000;
                    str = "cash X 830000";
                    if (Global.resType == res_Location.res_Location_cht)
                        str = "現金 X 830000";
                    else if (Global.resType == res_Location.res_Location_ch)
                        str = "现金 X 830000";
                    androidMethd.onPurchase("Cash", 830000, sd.Price / 830000);
                    break;
                case shopItem.shopItem_4:
                    PlayerData.Diamond += 200;
                    str = "gold X 200";
                    break;
                case shopItem.shopItem_5:
                    PlayerData.Diamond += 1200;
                    str = "gold X 1200";
                    break;
                case shopItem.shopItem_6:
                    PlayerData.Diamond += 2700;
                    str = "gold X 2700";
                    break;
                case shopItem.shopItem_7:
                    PlayerData.Diamond += 8300;
                    str = "gold X 8300";
                    break;
                // Grants several rewards at once, including weapon 10 through
                // PlayerData.addWeapon.
                case shopItem.shopItem_8:
                    PlayerData.Gold += 20000;
                    PlayerData.Bomb1 += 20;
                    PlayerData.HpNum += 10;
                    PlayerData.addWeapon(10);
                    str = "cash X20000,Grenade X20,Hp X10,Gun AK47";
                    break;
            }
            // An mId with no case leaves str empty, so no toast appears, but the sound, save,
            // callback and animation below still run.
            if (str.Length > 0)
            {
                if (Global.resType == res_Location.res_Location_cht)
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "獲得 " + str, Color.white, "UITexture/img_toastbg", 20);
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "获得 " + str, Color.white, "UITexture/img_toastbg", 20);
                else
                    ShowToast(mCanvas.GetComponent<RectTransform>(), "Get " + str, Color.white, "UITexture/img_toastbg", 20);
            }
            Camera.main.SendMessage("playeSound", "ui_buyNormal");
            // Saved after the deduction and the grant so that both changes persist together.
            PlayerData.savtoFile();
            if (mCallBack != null)
            {
                mCallBack();
            }
            GameObject bullet = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
            SkeletonGraphic sspline = bullet.GetComponent<SkeletonGraphic>();
            bullet.transform.parent = this.mCanvas;
            bullet.transform.localPosition = Vector3.zero;
            // Direct purchases always play "buy2", unlike Update, which picks the animation by
            // Global.mcurBuyidx.
            sspline.startingAnimation = "buy2";
            sspline.Initialize(true);
            GameObject.Destroy(bullet, 2.4f);
        }
    }
    /// <summary>
    /// A component holding two integers that both start at -1 until something assigns them.
    /// </summary>
    public class ShopCellData : MonoBehaviour
    {
        public int mCllItemIdx = -1;
        public int mUserData = -1;
    }
}
