/*
 * Runs the seven-slot daily login reward panel. Start slides the panel in, greys the slots of days
 * already claimed and shows their check marks, and the slide's completion hands control to
 * actionInComplete. That method either only wires the back button or claims today's reward: it
 * advances the shared day counter in lormeRel.PlayerData, grants the item, shows a toast and
 * saves. The check-mark animation then chains to spinecomplete, which may open a box dialog.
 * Exiting shrinks the panel, destroys it and reports through exitCallBack whether a reward was
 * taken.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    public class DailyReward : BaseUI
    {
        /// <summary>
        /// The flag passed out is whether this visit claimed a reward.
        /// </summary>
        public delegate void DailyRewardExit(bool getrewarx);

        /// <summary>
        /// Destroyed and cleared in boxOpenCompelete.
        /// </summary>
        private GameObject mopenBoxAnima;

        /// <summary>
        /// Invoked at most once, from exitActionEnd, and cleared afterwards.
        /// </summary>
        public DailyRewardExit exitCallBack;

        /// <summary>
        /// Set when the player has no "rate" preference key and has opened more than two levels.
        /// </summary>
        private bool showrate;

        /// <summary>
        /// True only once today's reward has been claimed in this visit; it is the value handed to
        /// exitCallBack.
        /// </summary>
        private bool getreward;

        private int boxnum1;

        /// <summary>
        /// Box count for the dialog's second box type (index 1); days 3 and 7 set it to 1 and 3.
        /// </summary>
        private int boxnum2;

        /// <summary>
        /// Index into Global.mBox for the box being resolved; -1 means none.
        /// </summary>
        private int mCurOpenedBoxIdx = -1;

        private void Start()
        {
            AdsScript.showBanner();
            // Every later method reaches the panel through this same Find chain, so renaming these
            // objects breaks all of them.
            Transform transform = base.transform.Find("Canvas").Find("img_registerbg_1");
            RectTransform component = transform.GetComponent<RectTransform>();
            Vector3 localPosition = component.localPosition;
            // Starts the panel 300 units above its layout position so the tween can drop it back
            // into place.
            localPosition.y += 300f;
            component.localPosition = localPosition;
            Tweener t = component.DOLocalMoveY(localPosition.y - 300f, 0.5f, false).SetEase<Tweener>(Ease.OutBack);
            t.OnComplete<Tweener>(new TweenCallback(this.actionInComplete));
            // The slots are named with 1-based suffixes, so slot i uses i + 1.
            for (int i = 0; i < 7; i++)
            {
                Transform transform2 = transform.Find("btn_register_" + (i + 1));
                Transform transform3 = transform2.Find("register_" + (i + 1));
                Transform transform4 = transform2.Find("gou");
                // With mRewardDay = 3, slots 1 to 3 are greyed and ticked and slots 4 to 7 stay
                // unchanged.
                if (i < lormeRel.PlayerData.mRewardDay)
                {
                    transform3.GetComponent<Image>().color = Color.gray;
                    transform4.gameObject.SetActive(true);
                    global::Spine.Unity.SkeletonGraphic component2 = transform4.GetComponent<global::Spine.Unity.SkeletonGraphic>();
                    component2.startingAnimation = "animation2";
                    component2.startingLoop = true;
                    component2.Initialize(true);
                }
            }
        }

        private void actionInComplete()
        {
            // When today's reward is already taken, the panel only needs a working back button.
            if (!lormeRel.PlayerData.mCanGetDailyReward)
            {
                Button component = base.transform.Find("Canvas").Find("img_registerbg_1").Find("btn_registerback").
                    GetComponent<Button>();
                component.onClick.AddListener(() =>
                {
                    this.keyExit();
                });
                return;
            }
            if (!PlayerPrefs.HasKey("rate") && lormeRel.PlayerData.OpenedLevel > 2)
            {
                this.showrate = true;
            }
            // A finished cycle restarts here, before the slot lookup, so the highlighted slot is
            // always day 1 again instead of a missing slot 8.
            if (lormeRel.PlayerData.mRewardDay >= 7)
            {
                lormeRel.PlayerData.mRewardDay = 0;
            }
            this.getreward = true;
            // Cleared and saved before the grant, so reopening the panel takes the early-return
            // branch above.
            lormeRel.PlayerData.mCanGetDailyReward = false;
            Transform transform = base.transform.Find("Canvas").Find("img_registerbg_1").Find("btn_register_" + (lormeRel.PlayerData.mRewardDay + 1));
            Transform transform2 = transform.Find("register_" + (lormeRel.PlayerData.mRewardDay + 1));
            Transform transform3 = transform.Find("gou");
            Color gray = Color.gray;
            // The back button is wired only when this one-second fade finishes, so the player
            // can't leave mid-claim.
            Tweener t = transform2.GetComponent<Image>().DOColor(gray, 1f);
            t.OnComplete<Tweener>(new TweenCallback(this.actionGeted));
            transform3.gameObject.SetActive(true);
            // When the check-mark animation ends, spinecomplete runs and may open the box dialog.
            transform3.GetComponent<global::Spine.Unity.SkeletonGraphic>().AnimationState.Complete += this.spinecomplete;
            // After the increment the counter holds the day just claimed (1 to 7), and the switch
            // below picks the reward from it.
            lormeRel.PlayerData.mRewardDay++;
            if (lormeRel.PlayerData.mRewardDay > 7)
            {
                lormeRel.PlayerData.mRewardDay = 1;
            }
            string tStr = "";
            // Each case adds to the player's stock, reports the grant through androidMethd and
            // picks a toast text by Global.resType; days 3 and 7 give boxes instead and leave the
            // toast empty.
            switch (lormeRel.PlayerData.mRewardDay)
            {
                case 1:
                    {
                        lormeRel.PlayerData.Gold += 1000;
                        tStr = "Gold x1000";
                        lormeRel.androidMethd.onPurchase("Cash", 1000, 0f);
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            tStr = "現金 X 1000";
                        }
                        else if (res_Location.res_Location_ch == Global.resType)
                        {
                            tStr = "现金 X 1000";
                        }
                        break;
                    }
                case 2:
                    {
                        lormeRel.PlayerData.Bomb1 += 3;
                        lormeRel.PlayerData.Bomb2 += 3;
                        tStr = "Grenade x3,Cryo Grenade X";
                        lormeRel.androidMethd.onPurchase("Bomb1", 3, 0f);
                        lormeRel.androidMethd.onPurchase("Bomb2", 3, 0f);
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            tStr = "手榴彈 X3,減速彈 X3";
                        }
                        else if (res_Location.res_Location_ch == Global.resType)
                        {
                            tStr = "手榴弹 X 3,减速弹 X3";
                        }
                        break;
                    }
                case 3:
                    {
                        this.boxnum2 = 1;
                        break;
                    }
                case 4:
                    {
                        lormeRel.PlayerData.Gold += 6000;
                        tStr = "Cash x6000";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            tStr = "現金 X 6000";
                        }
                        else if (res_Location.res_Location_ch == Global.resType)
                        {
                            tStr = "现金 X 6000";
                        }
                        lormeRel.androidMethd.onPurchase("Cash", 6000, 0f);
                        break;
                    }
                case 5:
                    {
                        lormeRel.PlayerData.HpNum += 5;
                        tStr = "HP x5";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            tStr = "血包 X 5";
                        }
                        else if (res_Location.res_Location_ch == Global.resType)
                        {
                            tStr = "血包 X 5";
                        }
                        lormeRel.androidMethd.onPurchase("HP", 5, 0f);
                        break;
                    }
                case 6:
                    {
                        lormeRel.PlayerData.Diamond += 20;
                        tStr = "Gold x20";
                        if (res_Location.res_Location_cht == Global.resType)
                        {
                            tStr = "金幣 X 20";
                        }
                        else if (res_Location.res_Location_ch == Global.resType)
                        {
                            tStr = "金币 X 20";
                        }
                        lormeRel.androidMethd.onTdReward("daily reward 6th day", 20);
                        break;
                    }
                case 7:
                    {
                        this.boxnum2 = 3;
                        break;
                    }
            }
            // An empty string here means a box day, and its feedback comes from the box dialog
            // instead.
            if (tStr != null && tStr.Length > 0)
            {
                base.ShowToast(base.transform.Find("Canvas").GetComponent<RectTransform>(), tStr, 
                    Color.white, "UITexture/img_toastbg", 20);
            }
            // Saves the new day, the claim flag and the granted items together.
            lormeRel.PlayerData.savtoFile();
        }

        private void boxOpenCompelete(global::Spine.TrackEntry entry)
        {
            // Destroy waits 0.2 seconds, so clearing the reference right away is fine.
            UnityEngine.Object.Destroy(this.mopenBoxAnima, 0.2f);
            this.mopenBoxAnima = null;
            lormeRel.structBox tBoxSt = Global.mBox[this.mCurOpenedBoxIdx];
            // Unity's integer Random.Range excludes its maximum, so the roll is 1 to 99.
            int tRdm = UnityEngine.Random.Range(1, 100);
            int tRdm2 = 0;
            int tCurRdm = -1;
            // Weighted pick by running total: with weights 30, 50, 20 and a roll of 45, the total
            // goes 30 (below 45) then 80, so index 1 is chosen.
            for (int i = 0; i < tBoxSt.mWpsRdm.Length; i++)
            {
                tRdm2 += tBoxSt.mWpsRdm[i];
                if (tRdm2 >= tRdm)
                {
                    tCurRdm = i;
                    break;
                }
            }
            SellDialog tSellD = UnityEngine.Object.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>(
                "Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")).GetComponent<SellDialog>();
            // An index of -1 means the weapon weights summed below the roll, so an equipment item
            // is rolled the same way instead.
            if (tCurRdm >= 0)
            {
                lormeRel.playerWeapon tPwp = lormeRel.PlayerData.addWeapon(tBoxSt.mDropWps[tCurRdm]);
                tSellD.wpData = tPwp;
                lormeRel.androidMethd.onEvent("getWeapon", "name," + tPwp.getWpData().mName + ";des,每日奖励开宝箱");
            }
            else
            {
                int tRdm3 = UnityEngine.Random.Range(1, 100);
                int tRdm4 = 0;
                int tCurRdm2 = -1;
                for (int j = 0; j < tBoxSt.mEpsRdm.Length; j++)
                {
                    tRdm4 += tBoxSt.mEpsRdm[j];
                    if (tRdm4 >= tRdm3)
                    {
                        tCurRdm2 = j;
                        break;
                    }
                }
                lormeRel.playerEquip tPe = lormeRel.PlayerData.addEquip(tBoxSt.mDropEps[tCurRdm2]);
                this.mCurOpenedBoxIdx = -1;
                tSellD.eqpData = tPe;
                lormeRel.androidMethd.onEvent("getEquip", "name," + tPe.getEquipData().mName + ";des,每日奖励开宝箱");
            }
            this.mCurOpenedBoxIdx = -1;
            // When the item dialog closes, exitDailog restarts this object.
            tSellD.mExitCallback += exitDailog;
            this.actionGeted();
            lormeRel.PlayerData.savtoFile();
        }

        /// <summary>
        /// Turning the object off and on fires OnDisable and OnEnable on its components; Start does
        /// not run again.
        /// </summary>
        private void exitDailog(bool param)
        {
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

        private void spinecomplete(global::Spine.TrackEntry entry)
        {
            this.actionGeted();
            // Only box rewards go past here; the item rewards were already granted and shown in
            // the toast.
            if (this.boxnum1 > 0 || this.boxnum2 > 0)
            {
                OpenBoxDialog tOpenBoxD = Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                // When only boxnum2 is set, box type 1 goes into the dialog's first slot, not its
                // second.
                if (this.boxnum1 > 0)
                {
                    tOpenBoxD.m_BoxIdx = 0;
                    tOpenBoxD.m_BoxNum = this.boxnum1;
                    if (this.boxnum2 > 0)
                    {
                        tOpenBoxD.m_BoxIdx2 = 1;
                        tOpenBoxD.m_BoxNum2 = this.boxnum2;
                    }
                }
                else if (this.boxnum2 > 0)
                {
                    tOpenBoxD.m_BoxIdx = 1;
                    tOpenBoxD.m_BoxNum = this.boxnum2;
                }
                // The banner is hidden while the box dialog is open.
                AdsScript.DisBanner();
                tOpenBoxD.mExitCallback += openBoxExit;
            }
        }

        private void openBoxExit()
        {
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

        private void actionGeted()
        {
            Button component = base.transform.Find("Canvas").Find("img_registerbg_1").Find("btn_registerback").GetComponent<Button>();
            // AddListener adds to the listeners already on the button; it doesn't replace them.
            component.onClick.AddListener(() =>
            {
                this.keyExit();
            });
        }

        private void keyExit()
        {
            AdsScript.DisBanner();
            Image component = base.transform.Find("Canvas").Find("img_registerbg_1").Find("btn_registerback").GetComponent<Image>();
            // Turning off raycasts and the button stops more clicks from starting a second exit
            // tween.
            component.raycastTarget = false;
            component.GetComponent<Button>().enabled = false;
            Transform t = base.transform.Find("Canvas").Find("img_registerbg_1");
            // Shrinks the panel vertically to nothing over half a second; exitActionEnd runs when
            // it finishes.
            Tweener t2 = t.DOScaleY(0f, 0.5f);
            t2.OnComplete<Tweener>(new TweenCallback(this.exitActionEnd));
            // SendMessage calls playClickSound on any script on the main camera's object.
            Camera.main.SendMessage("playClickSound");
        }

        private void exitActionEnd()
        {
            // Unity destroys the object only after the current frame, so the callback and unload
            // below still run.
            UnityEngine.Object.Destroy(base.gameObject);
            if (this.exitCallBack != null)
            {
                this.exitCallBack(this.getreward);
                // Cleared so a later call can't report the result twice.
                this.exitCallBack = null;
            }
            // Frees assets that nothing references any longer now that the panel is gone.
            Resources.UnloadUnusedAssets();
        }
    }
}
