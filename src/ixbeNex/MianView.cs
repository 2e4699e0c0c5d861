/*
 * Runs the title screen. Start hides the menu buttons and waits for a tap on the full-screen
 * panel. touchStart then records privacy consent and scales the mode buttons in, and when the
 * endless button's tween ends, actionIn may add a tutorial arrow or a weapon gift dialog. The key*
 * handlers switch game mode through the camera's UIManager, open dialogs or external pages, and
 * grant one-time gold rewards tracked by Global flags and PlayerPrefs keys. mtime, counted up in
 * Update, ignores taps for the first second, and the static showTocuh lets later visits skip the
 * tap screen.
 */
using System;
using DG.Tweening;
using lormeRel;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// Every child lookup here goes by name under mCanves and its Panel, so renaming a child in the
    /// scene makes the matching Find return null and the following member access throw.
    /// </summary>
    public class MianView : BaseUI
    {
        public Canvas mCanves;
        /// <summary>
        /// The Panel's Button; its click runs touchStart, and touchStart turns off its raycast
        /// target so the panel stops catching taps once the menu is shown.
        /// </summary>
        private Button mPanel;
        /// <summary>
        /// Seconds since this view started, added up in Update; touchStart ignores taps until it
        /// reaches 1.
        /// </summary>
        private float mtime;
        /// <summary>
        /// Holds the name and icon dialog created in touchStart; actionIn checks it for null so the
        /// multiplayer arrow is not drawn while that dialog is open.
        /// </summary>
        private GameObject m_setIocnDialog;
        public GameObject m_particle;
        public GameObject m_buttom;
        /// <summary>
        /// Check-mark object that keyAgree turns on and off.
        /// </summary>
        public GameObject m_gou;
        /// <summary>
        /// Tap prompt that keyAgree turns on and off; touchStart returns at once while it is
        /// inactive.
        /// </summary>
        public GameObject m_tap; 
        /// <summary>
        /// Static, so it outlives reloads of this view: once touchStart has run, later Starts skip
        /// the tap screen.
        /// </summary>
        public static bool showTocuh = true;

        private void Start()
        {
            mCanves.worldCamera = Camera.main;
            // After consent has been stored under "agreeprivacy", the bottom strip is hidden from
            // the start.
            if (PlayerPrefs.HasKey("agreeprivacy"))
            {
                m_buttom.SetActive(false);
            }

            mPanel = mCanves.transform.Find("Panel").GetComponent<Button>();
            mPanel.onClick.AddListener(touchStart);
            var btn_save = mCanves.transform.Find("Panel").Find("btnsave").GetComponent<Button>();
            var btn_load = mCanves.transform.Find("Panel").Find("btnload").GetComponent<Button>();
            btn_save.onClick.AddListener(saveData);
            btn_load.onClick.AddListener(LoadData);
            // The save and load buttons start hidden; only DataBackUp shows them.
            btn_load.gameObject.SetActive(false);
            btn_save.gameObject.SetActive(false);
            var btn_fb = mCanves.transform.Find("Panel").Find("btnfb");
            var btns = mCanves.transform.Find("Panel").Find("btnstart");
            var btnbakup = mCanves.transform.Find("Panel").Find("backup");
            var btnset = mCanves.transform.Find("Panel").Find("btnset");
            btn_fb.gameObject.SetActive(false);
            btns.gameObject.SetActive(false);
            btnbakup.gameObject.SetActive(false);
            btnset.gameObject.SetActive(false);
            // On a repeat visit mtime is set to 1 first, so touchStart passes its one-second gate
            // and opens the menu with no tap.
            if (!showTocuh)
            {
                mtime = 1f;
                touchStart();
            }

            if (PlayerData.mCurMonth >= 11)
            {
                m_particle.SetActive(true);


            }
            // Fills Global.m_hutuiUrl, which touchStart reads to decide whether to show and skin
            // btn_hutui.
            Global.getHutuiUrl();
            // The static flag makes the banner get added only once per session, however many times
            // this view loads.
            if (!AdsScript.m_isAddbanner)
            {
                AdsScript.m_isAddbanner = true;
                AdsScript.addBanner("ca-app-pub-0000000000000000/0000000000");
            }
        }

        /// <summary>
        /// Takes today's date and subtracts one from the month, so Global.CmpDate gets a month from
        /// 0 to 11; for March the year, 2 and the day are passed.
        /// </summary>
        private void getLocalTime()
        {
            var time = DateTime.Now;
            var year = time.Year;
            var mouth = time.Month;
            var day = time.Day;
            mouth--;
            Global.CmpDate(year, mouth, day);
        }

        private void touchStart()
        {
            // While the agreement box is unticked, m_tap is inactive and no tap can open the menu.
            if(!m_tap.activeSelf)
                return;
            // Debounce: a tap in the first second after load does nothing, since Update has not
            // yet pushed mtime to 1.
            if (mtime < 1)
            {
                return;
            }

            // Tapping through counts as consent; the key is written once and saved right away, so
            // the next Start hides the bottom strip.
            if (!PlayerPrefs.HasKey("agreeprivacy"))
            {
                PlayerPrefs.SetInt("agreeprivacy", 1);
                PlayerPrefs.Save();
            }

            m_buttom.SetActive(false);


            Camera.main.SendMessage("playClickSound");
            // Cleared so that later visits to this view call touchStart from Start on their own.
            showTocuh = false;
            mPanel.image.raycastTarget = false;
            mCanves.transform.Find("Panel").Find("continue").gameObject.SetActive(false);
            var btn_fb = mCanves.transform.Find("Panel").Find("btnfb");
            var btns = mCanves.transform.Find("Panel").Find("btnstart");
            var btnbakup = mCanves.transform.Find("Panel").Find("backup");
            var btnset = mCanves.transform.Find("Panel").Find("btnset");
            var mulit = mCanves.transform.Find("Panel").Find("mulitymode");


            btn_fb.gameObject.SetActive(true);
            btns.gameObject.SetActive(true);
            mulit.gameObject.SetActive(true);


            var fbreward = mCanves.transform.Find("Panel").Find("btn_fb");
            fbreward.gameObject.SetActive(true);
            // The badge on the contact button shows only while PlayerData says a daily reward can
            // be collected.
            fbreward.Find("Image").gameObject.SetActive(PlayerData.mCanGetDailyReward);



            // At level 8 and up, the marker image on the multiplayer button is hidden.
            if (PlayerData.OpenedLevel >= 8) mulit.Find("Image").gameObject.SetActive(false);



            var btn_hutui = mCanves.transform.Find("Panel").Find("btn_hutui").GetComponent<Image>();
            btn_hutui.gameObject.SetActive(true);
            // The promo button is shown only when a promo id was fetched; a known id swaps in its
            // sprite, and an unknown one keeps the sprite already set.
            if (!string.IsNullOrEmpty(Global.m_hutuiUrl))
            {
                if (Global.m_hutuiUrl == "com.calletia.fangkong")
                {
                    btn_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/cs");
                }
                else if (Global.m_hutuiUrl == "com.calletia.mht2gp")
                {
                    btn_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh2");
                }
                else if (Global.m_hutuiUrl == "com.calletia.killplane2")
                {
                    btn_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/kp");
                }
                else if (Global.m_hutuiUrl == "com.calletia.fungames.bouncecutiejumpfever")
                {
                    btn_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/pj");
                }
                else if (Global.m_hutuiUrl == "com.calletia.monster.gp")
                {
                    btn_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh1");
                }
                // Each cycle scales up by 5% in 0.7 s and back in 0.7 s, 1.4 s in all; the very
                // large loop count keeps the pulse going for as long as the screen is open.
                var tweeb1 = btn_hutui.transform.DOScale(Vector3.one * 1.05f, 0.7f);
                var tweeb2 = btn_hutui.transform.DOScale(Vector3.one, 0.7f);

                tweeb1.SetEase(Ease.Linear);
                tweeb2.SetEase(Ease.Linear);

                var seq = DOTween.Sequence();
                seq.Append(tweeb1);
                seq.Append(tweeb2);
                seq.SetLoops(10000000);
            }
            else
            {
                btn_hutui.gameObject.SetActive(false);
            }

            // From level 5 on, the endless button takes the sprite of the hidden "tmp" image and
            // resizes to it; keyFaceBook uses the same level as its unlock gate.
            if (PlayerData.OpenedLevel >= 5)
            {
                var btn2 = btn_fb.GetComponent<Button>();
                btn2.image.sprite = mCanves.transform.Find("Panel").Find("tmp").GetComponent<Image>().sprite;
                btn2.image.SetNativeSize();
            }

            // Vector2.right becomes a scale of (1,0,0), so the buttons start flat and grow to full
            // height; actionIn runs when the endless button's 0.3 s tween ends.
            btn_fb.localScale = Vector2.right;
            btns.localScale = Vector2.right;
            mulit.localScale = Vector2.right;
            btn_fb.DOScaleY(1, 0.3f).OnComplete(actionIn);
            btns.DOScaleY(1, 0.3f);
            mulit.DOScaleY(1, 0.25f);


            if (PlayerData.mIsTeachGame0)
            {
                btnbakup.gameObject.SetActive(true);
                btnset.gameObject.SetActive(true);
                // In the tutored branch, the backup button is moved 200 units right, then tweened
                // back to where it was over 0.3 s.
                Vector2 pos = btnbakup.localPosition; 
                pos.x += 200;
                btnbakup.localPosition = pos; 

                btnbakup.DOLocalMoveX(pos.x-200,0.3f); 
            } 
            else
            {
                // If the first tutorial is not done, the settings button stays hidden and the
                // promo button takes its place.
                btn_hutui.transform.localPosition = btnset.localPosition; 
            }
            // The name dialog opens only when no PlayerName is stored, multiplayer is open and the
            // first tutorial is done; its exit callback runs exitSetIcon.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerName")) && Global.m_mulitiIsOpen && PlayerData.mIsTeachGame0)
            {
                var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/SelectedHeadIcon"));
                go.transform.parent = mCanves.transform;
                go.transform.localPosition = Vector2.zero;
                m_setIocnDialog = go;

                go.GetComponent<InputName>().mExitCallback += exitSetIcon;
            }
            // The backup button ends inactive whichever branch ran above.
            btnbakup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called when the name dialog closes. It shows the multiplayer tutorial panel pointed at
        /// mulitymode when level 8 is reached and "teachmuliti" is not yet stored; nothing here
        /// writes that key.
        /// </summary>
        private void exitSetIcon()
        {
            if (PlayerData.OpenedLevel >= 8 && !PlayerPrefs.HasKey("teachmuliti"))
            {
                var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                var trans = go.GetComponent<RectTransform>();
                trans.parent = mCanves.transform;
                trans.localPosition = Vector2.zero;
                trans.localScale = Vector3.one;
                var view = go.GetComponent<GuidView>();
                var target = mPanel.transform.Find("mulitymode").gameObject;
                view.setTargetObject(target, (RectTransform)mCanves.transform, false);
                view.mTxtPanel.SetActive(false);
            }
        }

        private void actionIn()
        {
            // Set when a tutorial arrow is shown, so that the weapon gift dialog does not open
            // over a tutorial.
            bool showtoch = false;
            // Endless tutorial: the multiplayer and start buttons stop taking raycasts, so only
            // the endless button can be pressed. An arrow starts at (392,208) in the buttons'
            // parent space and slides to the endless button in 0.5 s.
            if (Global.techEndless)
            {
                var mulittarget = mPanel.transform.Find("mulitymode").gameObject;
                var starttarget = mPanel.transform.Find("btnstart").gameObject;
                mulittarget.GetComponent<Image>().raycastTarget = false;
                starttarget.GetComponent<Image>().raycastTarget = false;

                var target = mPanel.transform.Find("btnfb").gameObject;
                var teachgo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/teachArrow"));
                teachgo.transform.parent = target.transform.parent;
                teachgo.transform.localPosition = new Vector3(392, 208, 0);
                teachgo.transform.localScale = Vector3.one * 1.2f;
                teachgo.transform.DOLocalMove(target.transform.localPosition, 0.5f);
                showtoch = true;
            }
            // Multiplayer tutorial with the same steps, aimed at mulitymode. It is skipped while
            // the name dialog is open, and then exitSetIcon's panel takes over.
            if (PlayerData.OpenedLevel >= 8 && !PlayerPrefs.HasKey("teachmuliti") && m_setIocnDialog == null && Global.m_mulitiIsOpen)
            {
                    var target = mPanel.transform.Find("btnfb").gameObject;
                    var starttarget = mPanel.transform.Find("btnstart").gameObject;
                    target.GetComponent<Image>().raycastTarget = false;
                    starttarget.GetComponent<Image>().raycastTarget = false;

                    var teachgo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/teachArrow"));
                    GameObject mgTarget = mPanel.transform.Find("mulitymode").gameObject;
                    teachgo.transform.parent = mgTarget.transform.parent;
                    teachgo.transform.localPosition = new Vector3(392, 208, 0);
                    teachgo.transform.localScale = Vector3.one * 1.2f;
                    teachgo.transform.DOLocalMove(mgTarget.transform.localPosition, 0.5f);
                    showtoch = true;
            }
            // The gift dialog goes through at most one branch: shop index 29 if weapon 43 is not
            // owned and m_playerPayNumber is at most 999, otherwise index 30 if weapon 25 is not
            // owned. m_showM16Gun is then cleared, so it is offered only once per time the flag is
            // set.
            if (!showtoch && Global.m_showM16Gun && PlayerData.OpenedLevel >= 2)
            {
                if (!PlayerData.isGetWeapon(43) && Global.m_playerPayNumber <= 999)
                {
                    var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_M16gift");
                    var go = UnityEngine.Object.Instantiate(dialog);
                    var d = go.GetComponent<GiftDialog>();
                    d.Shpoidx = 29;
                    Global.m_showM16Tips = false;
                }
                else if (!PlayerData.isGetWeapon(25))
                {
                    var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_M16gift");
                    var go = UnityEngine.Object.Instantiate(dialog);
                    var d = go.GetComponent<GiftDialog>();
                    d.Shpoidx = 30; 
                    Global.m_showM16Tips = false;
                }
                Global.m_showM16Gun = false;
            }
        }

        /// <summary>
        /// Normal mode leads to the opening cinema until the first tutorial is done, and to the
        /// city view after.
        /// </summary>
        public void keyStart()
        {
            Global.mGameMode = GAME_MODE.GAME_MODE_NORMAL;
            var mCamera = Camera.main.GetComponent<UIManager>();
            if (!PlayerData.mIsTeachGame0)
                mCamera.setNextView(ui_view.ui_view_startcinema);
            else
            {
                mCamera.setNextView(ui_view.ui_view_city);
            }

            mCamera.loadView();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Checks run in order: multiplayer closed shows "Coming soon", level under 8 shows the
        /// unlock toast, and each of these plays the error sound and returns before any view
        /// change.
        /// </summary>
        public void keyMulity()
        {
            if (!Global.m_mulitiIsOpen)
            {
                ShowToast((RectTransform)mCanves.transform, "Coming soon", Color.white, "UITexture/img_toastbg");
                Camera.main.SendMessage("playSoundError");
                return;
            }
            if (lormeRel.PlayerData.OpenedLevel < 8)
            {
                ShowToast((RectTransform)mCanves.transform," will Open after finish mission 8 ", Color.white, "UITexture/img_toastbg");
                Camera.main.SendMessage("playSoundError");
                return;
            }

            // Sends an extra event when entering through the multiplayer tutorial, that is, before
            // "teachmuliti" exists.
            if (lormeRel.PlayerData.OpenedLevel >= 8 && !PlayerPrefs.HasKey("teachmuliti"))
            {
                androidMethd.onEvent("muliti_teach_mianview_selectedmode", "param,1");
            }

            androidMethd.onEvent("muliti_mianview_selectedmode", "param,1");
            Global.mGameMode = GAME_MODE.GAME_MODE_MULITY;
            var mCamera = Camera.main.GetComponent<UIManager>();
            mCamera.setNextView(ui_view.ui_view_mulity);
            mCamera.loadView();
            Camera.main.SendMessage("playClickSound");

        }

        /// <summary>
        /// Opens the store page for the promo id fetched in Start and logs the click with that id.
        /// </summary>
        public void keyHuTui()
        {
            Camera.main.SendMessage("playClickSound");
            androidMethd.toGooglePlay(Global.m_hutuiUrl);
            androidMethd.onEvent("hutui_click", "view,mainview" + ";url," + Global.m_hutuiUrl);
        }

        /// <summary>
        /// Opens the contact dialog; btn_fb in touchStart is the button for it.
        /// </summary>
        public void keyFbGift()
        {
            Camera.main.SendMessage("playClickSound");
            var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_contact");
            var go = UnityEngine.Object.Instantiate(dialog);
            var d = go.GetComponent<FaceBookDialog>();
            androidMethd.onEvent("click_contractus", "param,1");

        }

        /// <summary>
        /// Despite its name, this handler enters endless mode, gated at level 5.
        /// </summary>
        public void keyFaceBook()
        {
            if (lormeRel.PlayerData.OpenedLevel < 5)
            {
                ShowToast((RectTransform)mCanves.transform," will Open after finish mission 5 ", Color.white, "UITexture/img_toastbg");
                Camera.main.SendMessage("playSoundError");
                return;
            }
            Camera.main.SendMessage("playClickSound");
            Global.mGameMode = GAME_MODE.GAME_MODE_ENDLESS;
            var mCamera = Camera.main.GetComponent<UIManager>();
            mCamera.setNextView(ui_view.ui_view_endless);
            mCamera.loadView();
            if (Global.techEndless) androidMethd.onEvent("endlessteach-mainview-clickendlessmode", "param,1");

        }

        /// <summary>
        /// The first successful login adds 5 diamonds, sets misGetFbLoginGift and saves before
        /// showing the toast, so the gift cannot be granted twice. The toast language follows
        /// Global.resType: two localized variants, with English as the fallback.
        /// </summary>
        public void fbLoginCallBack(string result)
        {
            if (FaceBookUtils.FaceBookInstance.isLogin)
            {
                
                if (!PlayerData.misGetFbLoginGift)
                {
                    lormeRel.PlayerData.Diamond += 5;
                    lormeRel.PlayerData.misGetFbLoginGift = true;
                    lormeRel.PlayerData.savtoFile();
                    if (Global.resType==res_Location.res_Location_cht)
                    ShowToast((RectTransform)mCanves.transform, "首次登錄獎勵金幣 +5", Color.white, "UITexture/img_toastbg");
                    else if(Global.resType==res_Location.res_Location_ch){
                         ShowToast((RectTransform)mCanves.transform, "首次登录奖励金币 +5", Color.white, "UITexture/img_toastbg");
                    }
                    else{
                       ShowToast((RectTransform)mCanves.transform, "First Login Gold +5", Color.white, "UITexture/img_toastbg");
                    }
                    

                    var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad");
                    var go = UnityEngine.Object.Instantiate(dialog);
                    var d = go.GetComponent<DialogGet>();
                    // The reward dialog is set up with num = 2, as after the share, web and invite
                    // rewards.
                    d.num = 2;
                }

                // This looks up btn_fb, the contact button shown in touchStart, not btnfb, the
                // endless button.
                var fbreward = mCanves.transform.Find("Panel").Find("btn_fb");
                if(FaceBookUtils.FaceBookInstance.isLogin)
                    fbreward.gameObject.SetActive(false);
            }
        }

        public void keySet()
        {
            var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_instal");
            var go = UnityEngine.Object.Instantiate(dialog);
            Camera.main.SendMessage("playClickSound");
        }

        public void DataBackUp()
        {
            Camera.main.SendMessage("playClickSound");
            var btn_save = mCanves.transform.Find("Panel").Find("btnsave").GetComponent<Button>();
            var btn_load = mCanves.transform.Find("Panel").Find("btnload").GetComponent<Button>();
            btn_load.gameObject.SetActive(true);
            btn_save.gameObject.SetActive(true);
            var backup = mCanves.transform.Find("Panel").Find("backup").gameObject;
            backup.SetActive(false);
        }

        public void saveData()
        {
            Camera.main.SendMessage("playClickSound");
        }

        public void LoadData()
        {
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Walks the invocation list and removes each delegate, so mLoginCallBack is empty after
        /// this view goes, including handlers that other objects added.
        /// </summary>
        private void OnDestroy()
        {
            if (FaceBookUtils.FaceBookInstance.mLoginCallBack != null)
            {
                var tt = FaceBookUtils.FaceBookInstance.mLoginCallBack.GetInvocationList();
                for (var i = 0; i < tt.Length; i++)
                    FaceBookUtils.FaceBookInstance.mLoginCallBack -= (FaceBookUtils.FBLoginComplete)tt[i];
            }
        }

        private void Update()
        {
            // Also opens touchStart's one-second gate.
            mtime += Time.deltaTime;
            //调用shop处的购买成功动画
            if (Global.mupdateBuy)
            {
                var dialog = Resources.Load<GameObject>("Prefabs/buy_inShopSuccess");
                var go = Instantiate(dialog);
                var sk = go.GetComponent<SkeletonGraphic>();
                go.transform.parent = mCanves.transform;
                go.transform.localPosition = Vector3.zero;
                sk.startingAnimation = "buy1";
                sk.Initialize(true);
                go.transform.localScale = Vector3.one;
                Destroy(go, 2.4f);
            }
        }

        private void OnGUI()
        {
        }

        private void DailyRewardExit()
        {
        }

        /// <summary>
        /// Subscribes shareBack before starting the share; shareBack removes itself when it runs,
        /// so each press pairs one subscription with one callback.
        /// </summary>
        public void keyFbShare()
        {
            Camera.main.SendMessage("playClickSound");
            FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
            FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.calletia.sas",
                "title", "come with me attack the zombies",
                "https://media.example/share.jpg");
        }

        /// <summary>
        /// On success, the reward is given only while mFaceBookShareReward is true. The flag is set
        /// to false and stored as bool.ToString(), so "fbshre" holds "False", and 2 diamonds are
        /// added and saved. Later successes just show "Success", and a failure shows the result
        /// string as the toast.
        /// </summary>
        private void shareBack(bool success, string result)
        {
            if (success)
            {
                if (Global.mFaceBookShareReward)
                {
                    Global.mFaceBookShareReward = false;
                    PlayerPrefs.SetString("fbshre", Global.mFaceBookShareReward.ToString());
                    PlayerPrefs.Save();
                    lormeRel.PlayerData.Diamond += 2;
                    lormeRel.androidMethd.onTdReward("fbshare", 2);
                    lormeRel.PlayerData.savtoFile();
                    if (res_Location.res_Location_cht == Global.resType)
                        ShowToast((RectTransform)mCanves.transform, "每天首次分享獎勵2金幣", Color.white
                            , "UITexture/img_toastbg");
                    else if (Global.resType == res_Location.res_Location_ch)
                        ShowToast((RectTransform)mCanves.transform, "每天首次分享奖励2金币", Color.white
                            , "UITexture/img_toastbg");
                    else
                        ShowToast((RectTransform)mCanves.transform, "Reward 2 gold for the first time each day", Color.white
                            , "UITexture/img_toastbg");
                    var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad");
                    var go = UnityEngine.Object.Instantiate(dialog);
                    var d = go.GetComponent<DialogGet>();
                    d.num = 2;
                }
                else
                {
                    ShowToast((RectTransform)mCanves.transform, "Success", Color.white, "UITexture/img_toastbg");
                }
            }
            else
            {
                ShowToast((RectTransform)mCanves.transform, result, Color.white, "UITexture/img_toastbg");
            }

            FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
        }

        /// <summary>
        /// Gives the reward before opening the page. The flag and "fbWeb" key are shared with
        /// keyTiwtter, so a reward from either button uses up the other.
        /// </summary>
        public void keyFbWeb()
        {
            if (Global.mFaceBookWebReward)
            {
                Global.mFaceBookWebReward = false;
                PlayerPrefs.SetString("fbWeb", Global.mFaceBookWebReward.ToString());
                PlayerPrefs.Save();
                lormeRel.PlayerData.Diamond += 2;
                lormeRel.androidMethd.onTdReward("ToFbWeb", 2);
                lormeRel.PlayerData.savtoFile();
                if (res_Location.res_Location_cht == Global.resType)
                    ShowToast((RectTransform)mCanves.transform, "每天首次前往主頁獎勵2金幣", Color.white
                        , "UITexture/img_toastbg");
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanves.transform, "每天首次前往主页奖励2金币", Color.white
                        , "UITexture/img_toastbg");
                else
                    ShowToast((RectTransform)mCanves.transform, "Reward 2 gold for the first time each day", Color.white
                        , "UITexture/img_toastbg");
                var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad");
                var go = UnityEngine.Object.Instantiate(dialog);
                var d = go.GetComponent<DialogGet>();
                d.num = 2;
            }

            Camera.main.SendMessage("playClickSound");
            lormeRel.androidMethd.toWeb("https://social.example/game-page");
        }
        /// <summary>
        /// Same reward steps as keyFbWeb on the same mFaceBookWebReward flag, then opens the
        /// Twitter page.
        /// </summary>
        public void keyTiwtter()
        {
            if (Global.mFaceBookWebReward)
            {
                Global.mFaceBookWebReward = false;
                PlayerPrefs.SetString("fbWeb", Global.mFaceBookWebReward.ToString());
                PlayerPrefs.Save();
                lormeRel.PlayerData.Diamond += 2;
                lormeRel.androidMethd.onTdReward("ToFbWeb", 2);
                lormeRel.PlayerData.savtoFile();
                if (res_Location.res_Location_cht == Global.resType)
                    ShowToast((RectTransform)mCanves.transform, "首次前往主頁獎勵2金幣", Color.white, "UITexture/img_toastbg");
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast((RectTransform)mCanves.transform, "首次前往主页奖励2金币", Color.white, "UITexture/img_toastbg");
                else
                    ShowToast((RectTransform)mCanves.transform, "Reward 2 gold for the first time each day", Color.white
                        , "UITexture/img_toastbg");
                var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad");
                var go = UnityEngine.Object.Instantiate(dialog);
                var d = go.GetComponent<DialogGet>();
                d.num = 2;
            }

            Camera.main.SendMessage("playClickSound");
            lormeRel.androidMethd.toWeb("https://twitter.com/CalletiaStudio");
        }

        /// <summary>
        /// Same subscribe-then-call pattern as keyFbShare; inviteSuccess removes itself when it
        /// runs.
        /// </summary>
        public void keyInvite()
        {
            lormeRel.androidMethd.onEvent("invite", "param,1");
            Camera.main.SendMessage("playClickSound");
            FaceBookUtils.FaceBookInstance.mInviteCallBack += inviteSuccess;
            FaceBookUtils.FaceBookInstance.InviteFriends("https://invite.example/app"
                , "https://media.example/share.jpg");
        }

        /// <summary>
        /// Same reward rule as shareBack, with mFaceBookinviteReward and the "fbinvite" key.
        /// Diamonds are saved before the reward event is sent.
        /// </summary>
        private void inviteSuccess(bool success, string result)
        {
            if (success)
            {
                if (Global.mFaceBookinviteReward)
                {
                    Global.mFaceBookinviteReward = false;
                    PlayerPrefs.SetString("fbinvite", Global.mFaceBookinviteReward.ToString());
                    PlayerPrefs.Save();
                    lormeRel.PlayerData.Diamond += 2;
                    lormeRel.PlayerData.savtoFile();
                    lormeRel.androidMethd.onTdReward("fbinvite", 2);
                    if (res_Location.res_Location_cht == Global.resType)
                        ShowToast((RectTransform)mCanves.transform, "每天首次邀請好友獎勵2金幣", Color.white
                            , "UITexture/img_toastbg");
                    else if (Global.resType == res_Location.res_Location_ch)
                        ShowToast((RectTransform)mCanves.transform, "每天首次邀请好友奖励2金币", Color.white
                            , "UITexture/img_toastbg");
                    else
                        ShowToast((RectTransform)mCanves.transform, "Reward 2 gold for the first time each day", Color.white
                            , "UITexture/img_toastbg");
                    var dialog = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad");
                    var go = UnityEngine.Object.Instantiate(dialog);
                    var d = go.GetComponent<DialogGet>();
                    d.num = 2;
                }
                else
                {
                    ShowToast((RectTransform)mCanves.transform, "Success", Color.white, "UITexture/img_toastbg");
                }
            }
            else
            {
                ShowToast((RectTransform)mCanves.transform, result, Color.white, "UITexture/img_toastbg");
            }

            FaceBookUtils.FaceBookInstance.mInviteCallBack -= inviteSuccess;
        }

        public void keyPrivacy()
        {
            Application.OpenURL("http://www.joynowgame.com/CalletiaStudio-PrivacyPolicy.htm");
        }

        public void keyTerms()
        {
            Application.OpenURL("http://www.joynowgame.com/CalletiaStudio-PrivacyPolicy.htm");
        }

        /// <summary>
        /// Flips m_isagree and sets the check mark and tap prompt to match it. Unticking hides
        /// m_tap, which blocks touchStart; ticking again allows it.
        /// </summary>
        public void keyAgree()
        {
            m_isagree = !m_isagree;
            if (m_isagree)
            {
                m_gou.SetActive(true);
                m_tap.SetActive(true);
            }
            else{
                m_gou.SetActive(false);
                m_tap.SetActive(false);
            }
        }

        /// <summary>
        /// Starts true, so the first keyAgree press unticks the box.
        /// </summary>
        bool m_isagree = true;
    }
}
