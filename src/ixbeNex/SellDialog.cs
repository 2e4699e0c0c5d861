/*
 * Shows a pop-up that offers to sell one owned weapon or piece of equipment, supplied through
 * wpData or eqpData, for gold. Start wires the three buttons, hides the sell button when disSell
 * is set, and plays a scale-in of the content box. When that animation completes, actionStart
 * reveals the buttons and name. Update fills the icon, price, name and second icon once, on the
 * first frame after data is assigned. keySell credits gold, clears the item from any role slot
 * using it, removes it from the player's list and saves. Each close button plays a scale-out that
 * ends in Exit, which reports mselled to mExitCallback and destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;
using ixbeNex;

namespace ixbeNex
{
    public class SellDialog : MonoBehaviour
    {
        /// <summary>
        /// Found in Start, and lazily in DisSell and the set* methods, so those methods also work
        /// when they are called before Start has run.
        /// </summary>
        GameObject mCanvas;

        /// <summary>
        /// Update and keySell test each of these two fields separately, so if both are set, both
        /// are shown and both are sold.
        /// </summary>
        playerWeapon mPwp;
        playerEquip mPequip;

        /// <summary>
        /// Set once Update has filled the UI, so later frames return early. It stays false until a
        /// weapon or equipment is assigned, which lets the data arrive after Start.
        /// </summary>
        bool mflushdata = false;
        /// <summary>
        /// Becomes true only in keySell. It is passed to mExitCallback so the caller can tell a
        /// sale from a plain close.
        /// </summary>
        bool mselled = false;

        /// <summary>
        /// When this is true before Start runs, Start hides the sell button. actionStart also reads
        /// it, so the sell button is not shown again after the intro.
        /// </summary>
        [HideInInspector]
        public bool disSell = false;
        /// <summary>
        /// These are write-only inputs that Update picks up on its next frame.
        /// </summary>
        public playerWeapon wpData
        {
            set { mPwp = value; }
        }
        public playerEquip eqpData
        {
            set { mPequip = value; }
        }

        /// <summary>
        /// Receives true when the dialog closed after a sale, and false when it closed through exit
        /// or keep.
        /// </summary>
        public delegate void dialogExit(bool selled);
        public dialogExit mExitCallback;

        // Use this for initialization
        void Start()
        {
            // The banner stays up while the dialog is open; Exit hides it again with DisBanner.
            AdsScript.showBanner();
            mCanvas = transform.Find("Canvas").gameObject;

            Button btn_keyexit = mCanvas.transform.Find("img_equipbox_1").Find("btn_equipboxback_1").GetComponent<Button>();
            btn_keyexit.onClick.AddListener(keyExit);
            Button btn_Keep = mCanvas.transform.Find("btn_keep").GetComponent<Button>();
            btn_Keep.onClick.AddListener(keyKeep);
            Button btn_Sell = mCanvas.transform.Find("btn_sell2").GetComponent<Button>();
            btn_Sell.onClick.AddListener(keySell);
            RectTransform rtf_Canvas = mCanvas.GetComponent<RectTransform>();
            RectTransform rtf_content = rtf_Canvas.Find("img_equipbox_1").GetComponent<RectTransform>();
            if(disSell)
            {
                btn_Sell.gameObject.SetActive(false);
                // Sets the keep button's x to 0 so the lone remaining button is centred, keeping
                // its y.
                Vector2 vect = btn_Keep.transform.localPosition;
                vect.x = 0;
                btn_Keep.transform.localPosition = vect;
            }

            // The content starts as a thin sliver with scale x 0.05 and y 0. Its height grows to 1
            // over 0.5 s. Its width grows to 1 in 0.3 s after a 0.3 s delay, so the width tween
            // finishes at 0.6 s.
            Vector3 scale = Vector3.zero;
            scale.x = 0.05f;
            rtf_content.localScale = scale;
            rtf_content.DOScaleY(1, 0.5f);
            var txSequeue = rtf_content.DOScaleX(1, 0.3f);
            txSequeue.SetEase(Ease.InOutQuint);
            txSequeue.SetDelay(0.3f);

            RectTransform rtf_btn_Keep = rtf_Canvas.Find("btn_keep").GetComponent<RectTransform>();
            RectTransform rtf_btn_Sell = rtf_Canvas.Find("btn_sell2").GetComponent<RectTransform>();
            RectTransform rtf_gunName = rtf_Canvas.Find("txt_equipgun_1").GetComponent<RectTransform>();

            // The buttons and name stay hidden during the opening animation so they can't be
            // clicked mid-tween; actionStart turns them back on.
            rtf_btn_Keep.gameObject.SetActive(false);
            rtf_btn_Sell.gameObject.SetActive(false);
            rtf_gunName.gameObject.SetActive(false);

            txSequeue.OnComplete(actionStart);
        }

        // Update is called once per frame
        void Update()
        {
            if (mflushdata == true)
                return;

            if(mPwp != null)
            {
                mflushdata = true;
                // The static weapon record is looked up by mWeaponId, while keySell matches role
                // slots and removes the weapon by mId.
                structWeapon mSwData = Global.mWeapons[mPwp.mWeaponId];
                setIcon(Resources.Load<Sprite>(mSwData.mIcon));
                // The price shown here comes from the same getSellPrice call whose value keySell
                // later adds to gold.
                setPrice(mPwp.getSellPrice());
                setName(mSwData.mName);
                // The 'pj' image is switched on only here, once the item's data is known.
                Image pj = mCanvas.transform.Find("img_equipbox_1").Find("pj").GetComponent<Image>();
                pj.sprite = Resources.Load<Sprite>(mSwData.mfenjiIcon);
                pj.gameObject.SetActive(true);
            }
            if(mPequip != null)
            {
                mflushdata = true;
                // Equipment supplies its own static record through getEquipData, rather than
                // through a Global table lookup.
                structEquip mSeData = mPequip.getEquipData();
                setIcon(Resources.Load<Sprite>(mSeData.mIcon));
                setPrice(mPequip.getSellPrice());
                setName(mSeData.mName);
                Image pj = mCanvas.transform.Find("img_equipbox_1").Find("pj").GetComponent<Image>();
                pj.sprite = Resources.Load<Sprite>(mSeData.mfenjiIcon);
                pj.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Can be called at any time, including before Start. It hides sell, centres keep and sets
        /// disSell, so Start and actionStart keep the sell button hidden.
        /// </summary>
        public void DisSell()
        {
            if(mCanvas == null)
            {
                mCanvas = transform.Find("Canvas").gameObject;
            }
            Button btn_Sell = mCanvas.transform.Find("btn_sell2").GetComponent<Button>();
            btn_Sell.gameObject.SetActive(false);
            Button btn_Keep = mCanvas.transform.Find("btn_keep").GetComponent<Button>();
            Vector2 vect = btn_Keep.transform.localPosition;
            vect.x = 0;
            btn_Keep.transform.localPosition = vect;

            disSell = true;
        }
        /// <summary>
        /// Runs when the opening width tween completes. It re-enables the controls Start hid,
        /// leaving sell hidden when disSell is set.
        /// </summary>
        public void actionStart()
        {
            RectTransform rtf_Canvas = mCanvas.GetComponent<RectTransform>();

            RectTransform rtf_btn_Keep = rtf_Canvas.Find("btn_keep").GetComponent<RectTransform>();
            RectTransform rtf_btn_Sell = rtf_Canvas.Find("btn_sell2").GetComponent<RectTransform>();
            RectTransform rtf_gunName = rtf_Canvas.Find("txt_equipgun_1").GetComponent<RectTransform>();

            rtf_btn_Keep.gameObject.SetActive(true);
            if (!disSell)
            {
                rtf_btn_Sell.gameObject.SetActive(true);
            }
            rtf_gunName.gameObject.SetActive(true);
        }
        /// <summary>
        /// The width shrinks to 0.02 over 0.3 s, while the height collapses to 0 after a 0.2 s
        /// delay, ending at 0.5 s. Exit runs only when the height tween finishes. The controls are
        /// deactivated at once, so they can't be clicked again during the close.
        /// </summary>
        public void keyExit()
        {
            RectTransform rtf_Canvas = mCanvas.GetComponent<RectTransform>();
            RectTransform rtf_content = rtf_Canvas.Find("img_equipbox_1").GetComponent<RectTransform>();
            var sty = rtf_content.DOScaleY(0, 0.3f);
            var stXSeq = rtf_content.DOScaleX(0.02f, 0.3f);
            stXSeq.SetEase(Ease.InOutQuint);
            sty.SetDelay(0.2f);

            RectTransform rtf_btn_Keep = rtf_Canvas.Find("btn_keep").GetComponent<RectTransform>();
            RectTransform rtf_btn_Sell = rtf_Canvas.Find("btn_sell2").GetComponent<RectTransform>();
            RectTransform rtf_gunName = rtf_Canvas.Find("txt_equipgun_1").GetComponent<RectTransform>();

            rtf_btn_Keep.gameObject.SetActive(false);
            rtf_btn_Sell.gameObject.SetActive(false);
            rtf_gunName.gameObject.SetActive(false);

            sty.OnComplete(Exit);

            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Uses the same closing sequence as keyExit. mselled is left untouched, so after keep the
        /// callback reports no sale.
        /// </summary>
        public void keyKeep()
        {
            RectTransform rtf_Canvas = mCanvas.GetComponent<RectTransform>();
            RectTransform rtf_content = rtf_Canvas.Find("img_equipbox_1").GetComponent<RectTransform>();
            var sty = rtf_content.DOScaleY(0, 0.3f);
            var stXSeq = rtf_content.DOScaleX(0.02f, 0.3f);
            stXSeq.SetEase(Ease.InOutQuint);
            sty.SetDelay(0.2f);

            RectTransform rtf_btn_Keep = rtf_Canvas.Find("btn_keep").GetComponent<RectTransform>();
            RectTransform rtf_btn_Sell = rtf_Canvas.Find("btn_sell2").GetComponent<RectTransform>();
            RectTransform rtf_gunName = rtf_Canvas.Find("txt_equipgun_1").GetComponent<RectTransform>();

            rtf_btn_Keep.gameObject.SetActive(false);
            rtf_btn_Sell.gameObject.SetActive(false);
            rtf_gunName.gameObject.SetActive(false);

            sty.OnComplete(Exit);

            Camera.main.SendMessage("playClickSound");
        }
        /// <summary>
        /// Sells whichever item is set. It adds the sell price to PlayerData.Gold, reports the sale
        /// through androidMethd, unequips the item from a role, removes it from the owned list,
        /// then closes and saves.
        /// </summary>
        public void keySell()
        {
            Camera.main.SendMessage("playeSound", "ui_addSkill");
            if(mPwp != null)
            {
                PlayerData.Gold += mPwp.getSellPrice();
                androidMethd.onPurchase("Cash",mPwp.getSellPrice(), 0);
                androidMethd.onUse("Sell:" + mPwp.getWpData().mName, 1);
                // Role slots are searched only when the item is flagged as in use.
                if(mPwp.mIsUsed)
                {
                    // For each role, slots 0, 1 and 2 are checked in turn, and the first match is
                    // set to -1 before the search stops. For example, if role 1 holds the weapon
                    // in slot 2, role 0 is checked first, then role 1's slots 0 and 1, and then
                    // slot 2 is cleared.
                    for(int i = 0; i< PlayerData.mListRole.Count;i ++)
                    {
                        if(PlayerData.mListRole[i].mCurUsedWeapon[0] == this.mPwp.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedWeapon[0] = -1;
                            break;
                        }
                        else if(PlayerData.mListRole[i].mCurUsedWeapon[1] == this.mPwp.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedWeapon[1] = -1;
                            break;
                        }
                        else if(PlayerData.mListRole[i].mCurUsedWeapon[2] == this.mPwp.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedWeapon[2] = -1;
                            break;
                        }
                    }
                }
                // The weapon is removed by mId, the same key that was compared against the slots
                // above.
                PlayerData.mListWeapon.Remove(mPwp.mId);
            }
            if(mPequip != null)
            {
                PlayerData.Gold += mPequip.getSellPrice();
                androidMethd.onPurchase("Cash",mPequip.getSellPrice(), 0);
                androidMethd.onUse("Sell:" + mPequip.getEquipData().mName, 1);
                if (mPequip.mIsUsed)
                {
                    // Runs the same first-match search over the cap, vest, gloves, trousers and
                    // boots slots, where -1 marks an empty slot.
                    for (int i = 0; i < PlayerData.mListRole.Count; i++)
                    {
                        if (PlayerData.mListRole[i].mCurUsedCap == this.mPequip.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedCap = -1;
                            break;
                        }
                        else if (PlayerData.mListRole[i].mCurUsedVest == this.mPequip.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedVest = -1;
                            break;
                        }
                        else if (PlayerData.mListRole[i].mCurUsedGloves == this.mPequip.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedGloves = -1;
                            break;
                        }
                        else if (PlayerData.mListRole[i].mCurUsedTrousers == this.mPequip.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedTrousers = -1;
                            break;
                        }
                        else if (PlayerData.mListRole[i].mCurUsedBoots == this.mPequip.mId)
                        {
                            PlayerData.mListRole[i].mCurUsedBoots = -1;
                            break;
                        }
                    }
                }
                PlayerData.mListEquip.Remove(mPequip.mId);
            }
            // This is set before keyExit, so Exit, which runs after the close animation, passes
            // true to the callback.
            mselled = true;
            keyExit();
            // The save happens immediately, while the close animation is still playing.
            PlayerData.savtoFile();
        }

        public void setIcon(Sprite sp)
        {
            if (mCanvas == null)
            {
                mCanvas = transform.Find("Canvas").gameObject;
            }
            mCanvas.transform.Find("img_equipbox_1").Find("img_mission_bg").GetComponent<Image>().sprite = sp;
        }
        public void setPrice(float price)
        {
            if (mCanvas == null)
            {
                mCanvas = transform.Find("Canvas").gameObject;
            }
            // The float becomes text through string concatenation, so 150 shows as "150" and 12.5
            // as "12.5".
            mCanvas.transform.Find("btn_sell2").Find("txt_sell").GetComponent<Text>().text = "" + price;
        }
        public void setName(string name)
        {
            if (mCanvas == null)
            {
                mCanvas = transform.Find("Canvas").gameObject;
            }
            mCanvas.transform.Find("txt_equipgun_1").GetComponent<Text>().text = name;
        }

        /// <summary>
        /// The callback runs before the GameObject is destroyed, and unloading of unused assets is
        /// requested last.
        /// </summary>
        public void Exit()
        {
            AdsScript.DisBanner();
            if (mExitCallback != null)
            {
                mExitCallback(mselled);
            }
            UnityEngine.GameObject.Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
}
