/*
 * Shows a popup for the weapon at weaponIdx, filled from Global.mWeapons, that drops in from 500
 * units above its resting place. Global.mIsUseFreeGun picks the mode: a paid offer shows a price
 * and starts a purchase through androidMethd.Pauches, while the other mode calls useCallback and
 * closes at once. After a purchase, Update waits for Global.mupdateBuy, then grants the weapon
 * through useCallback, clears the flag and destroys the dialog. dissExit must be called before
 * Start runs for the exit button to be hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    public class WeaponTrialDialog : MonoBehaviour
    {
        public delegate void freeUse(int idx);

        public int weaponIdx;
        [Tooltip("枪名字的控件")]
        public Text txtName;
        [Tooltip("枪的icon")]
        public Image icon;
        [Tooltip("价格文本框")]
        public Text txtPrice;

        [Tooltip("售出信息")]
        public Text txtSellDesAk;
        public Text txtSellDes134;

        Canvas mCanvas;

        /// <summary>
        /// Receives weaponIdx when the weapon is granted, from keyUse in the non-paid mode or from
        /// Update after a purchase; it may be left null.
        /// </summary>
        public freeUse useCallback;

        /// <summary>
        /// Read only in Start, so dissExit has to be called before the first frame for it to take
        /// effect.
        /// </summary>
        bool mDissExit;

        void Start()
        {
            structWeapon tmpInfo = Global.mWeapons[weaponIdx];
            txtName.text = tmpInfo.mName;
            icon.sprite = Resources.Load<Sprite>(tmpInfo.mIcon);

            mCanvas = transform.Find("Canvas").GetComponent<Canvas>();
            RectTransform rt = (RectTransform)mCanvas.transform.Find("bg");

            Vector3 pos = rt.localPosition;
            // Raise bg by 500, then tween it back to its original y over 0.3 seconds; OutBack
            // makes it overshoot a little before settling.
            pos.y = pos.y + 500;
            rt.localPosition = pos;
            rt.DOLocalMoveY(pos.y - 500, 0.3f).SetEase(Ease.OutBack);

            if (Global.mIsUseFreeGun)
            {
                txtPrice.gameObject.SetActive(true);
                // Only indices 25 and 10 set the price text and pick a description; any other
                // index keeps the prefab's price text and description visibility.
                if (weaponIdx == 25)
                {//134
                    txtPrice.text = "$ 12.99";
                    txtSellDes134.gameObject.SetActive(true);
                    txtSellDesAk.gameObject.SetActive(false);
                }
                else if (weaponIdx == 10)
                {//ak47
                    txtPrice.text = "$ 6.99";
                    txtSellDes134.gameObject.SetActive(false);
                    txtSellDesAk.gameObject.SetActive(true);
                }
                rt.Find("btnbuy").GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/battle/battle_free_6");

                androidMethd.onEvent("showTrialView", "param," + weaponIdx);
            }
            else
            {
                txtPrice.gameObject.SetActive(false);
                androidMethd.onEvent("showTrialSellView", "param," + weaponIdx);

                txtSellDesAk.gameObject.SetActive(false);
                    txtSellDes134.gameObject.SetActive(false);
            }

            if (mDissExit)
            {
                rt.Find("exit").gameObject.SetActive(false);
            }
        }

        public void keyUse()
        {
            Camera.main.SendMessage("playClickSound");

            if (Global.mIsUseFreeGun)
            {
                // Shop entry 11 with "package_01" is the default for any weapon other than 25 or
                // 10.
                shopData data = Global.mShopDatas[11];

                string param = "package_01";
                if (weaponIdx == 25)
                {
                    param = "gun_02";
                    data = Global.mShopDatas[12];
                }
                else if (weaponIdx == 10)
                {
                    param = "gun_01";
                    data = Global.mShopDatas[11];
                }
                androidMethd.onEvent("clickbuyTrailweapon", "param," + param);
                // Price is divided by 100.0f, so a stored 699 is passed as 6.99.
                androidMethd.Pauches(data.mId, param, data.mName, data.Price / 100.0f, 0);
            }
            else
            {
                if (useCallback != null)
                {
                    useCallback(weaponIdx);
                }
                // The paid branch leaves the dialog open; Update closes it once Global.mupdateBuy
                // turns true.
                Destroy(gameObject);
            }
        }

        void Update()
        {
            if (Global.mupdateBuy)
            {
                if (useCallback != null)
                {
                    useCallback(weaponIdx);
                }
                // Clearing the flag makes each purchase grant the weapon once.
                Global.mupdateBuy = false;

                Destroy(gameObject);
            }
        }

        public void dissExit()
        {
            mDissExit = true;
        }

        public void keyExit()
        {
            if (Global.mIsUseFreeGun)
            {
                androidMethd.onEvent("exitTrialSell", "param," + weaponIdx);
            }
            else
            {
                androidMethd.onEvent("exitTrial", "param," + weaponIdx);
            }

            // Puts the game back into the running state before the dialog is removed.
            Global.mGameState = Game_State.Game_State_Runing;
            Destroy(gameObject);
            Camera.main.SendMessage("playClickSound");
        }
    }
}
