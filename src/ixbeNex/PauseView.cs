/*
 * Pause screen for a running battle. Awake marks the game as paused, and Start loads icons that
 * match the global sound, music and gore flags, fades the buttons in, then freezes time once the
 * last button fade ends. Button handlers flip those global flags, switch the aim mode between
 * automatic and custom, resume play or quit to the menu scene. The aim mode can change along two
 * paths: keySetAutoAim applies it at once, while setAutoContral and setCustomContral open a
 * confirm dialog whose OK handler applies the pending choice. Both paths save the mode under the
 * "contral" preference and refresh shooting on whichever battle view the caller assigned.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ixbeNex
{
    public class PauseView : BaseUI
    {
        private bool mexit = false;

        /// <summary>
        /// Both battle views are hidden from the Inspector, so whoever creates this view must
        /// assign the one that fits the mode: mBulletUi2 in multiplayer, mBulletUi otherwise. The
        /// aim-mode handlers call reflshShoot on it.
        /// </summary>
        [HideInInspector]
        public BattleUi mBulletUi;

        [HideInInspector]
        public BattleView mBulletUi2;

        /// <summary>
        /// Confirm dialog spawned by setAutoContral or setCustomContral; ContralBtnok and
        /// ContralBtnCancel destroy it.
        /// </summary>
        private GameObject mContralDialog;
        /// <summary>
        /// Mode waiting for confirmation, true for automatic and false for custom; it is copied
        /// into Global.mAutoContral only when OK is pressed.
        /// </summary>
        private bool mAutoContralTemp = false;

        public RectTransform m_contralPanel;

        /// <summary>
        /// Buttons and marker on the control panel; flushContral disables the button for the
        /// current mode and moves mSelected under it.
        /// </summary>
        public UnityEngine.UI.Button mAutoAimBtn;
        public UnityEngine.UI.Button mCustomAimBtn;
        public RectTransform mBg;
        public RectTransform mSelected;

        /// <summary>
        /// Read in Start, so it must be cleared right after instantiation, before the first frame,
        /// to stop the interstitial request.
        /// </summary>
        [HideInInspector]
        public bool m_canshowInterstital = true;

        /// <summary>
        /// Guide overlay created only in tutorial mode, kept here so keyShowContralPanel can remove
        /// it.
        /// </summary>
        private RectTransform mTeachPanel = null;

        void Awake()
        {
            // Runs before Start, so the state is already Pause when the fade callback checks it.
            Global.mGameState = Game_State.Game_State_Pause;
        }

        private bool showads = false;
        // Use this for initialization
        void Start()
        {
            // An interstitial is requested only past level 2, outside the control tutorial, and
            // when the caller has not cleared m_canshowInterstital.
            if (lormeRel.PlayerData.OpenedLevel > 2 && !Global.isteachingChangeContral && m_canshowInterstital)
            {
                AdsScript.RequestInterstitial();
                showads = true;
            }

            AdsScript.showBanner();

            Transform canvas = transform.Find("Canvas");
            Image bg = canvas.Find("img_pausedbg_1").GetComponent<Image>();
            Image bg2 = bg.transform.Find("img_pausedbg_2").GetComponent<Image>();

            Image musicBtn = canvas.Find("btn_paused_music").GetComponent<Image>();
            Image soundBtn = canvas.Find("btn_paused_sfx").GetComponent<Image>();
            Image bloodBtn = canvas.Find("btn_paused_gore").GetComponent<Image>();
            Image shareBtn = canvas.Find("btnshare").GetComponent<Image>();
            Image changeContral = canvas.Find("btncontral").GetComponent<Image>();

            Text dCont = canvas.Find("txt_target_1").GetComponent<Text>();
            // Indexed by the current fight level; the description stays visible only in story
            // mode.
            dCont.text = Global.mLevelData[lormeRel.PlayerData.mCurFightLevel].mDescrib;

            if (Global.mGameMode != GAME_MODE.GAME_MODE_STORY)
            {
                dCont.gameObject.SetActive(false);
            }

            // Icons follow the current global flags so the menu shows the saved state; keyBlood,
            // keyMusic and keySound swap between the same sprite paths.
            if (Global.mSoundEnable)
            {
                soundBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_sfx");
            }
            else
            {
                soundBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_unsfx");
            }
            if (!Global.mMusicEnable)
            {
                musicBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_unmusic");
            }
            else
            {
                musicBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_muisc");
            }
            if (Global.mBloodEnable)
            {
                bloodBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_gore");
            }
            else
            {
                bloodBtn.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_ungore");
            }

            // DOTween tweens run on scaled time by default, so time can only be stopped after they
            // finish. The share button's fade ends last of the buttons: a 0.5 s delay plus a 0.3 s
            // fade gives 0.8 s, against 0.4 to 0.7 s for the others.
            bg.DOFade(1, 1f);
            var mBgaHandel = musicBtn.DOFade(1, 0.3f);
            var sHand = soundBtn.DOFade(1, 0.3f);
            var bHand = bloodBtn.DOFade(1, 0.3f);
            var ccHand = changeContral.DOFade(1, 0.3f);
            var shareHand = shareBtn.DOFade(1, 0.3f);

            // In tutorial mode the delays are longer and no completion callback is added, so time
            // keeps running while the guide overlay is shown.
            if (Global.isteachingChangeContral)
            {
                mBgaHandel.SetDelay(0.4f);
                sHand.SetDelay(0.3f);
                bHand.SetDelay(0.6f);
                ccHand.SetDelay(0.8f);
                shareHand.SetDelay(1.0f);
            }
            else
            {
                mBgaHandel.SetDelay(0.2f);
                sHand.SetDelay(0.1f);
                bHand.SetDelay(0.3f);
                ccHand.SetDelay(0.4f);
                shareHand.SetDelay(0.5f);
                // Freezing waits for the fades, which would stop with time at zero. The check
                // skips the freeze if play was resumed first or the interstitial request flag is
                // set.
                shareHand.OnComplete(() =>
                {
                    if (Global.mGameState == Game_State.Game_State_Pause && !Global.mRequestIntisAds)
                    {
                        Time.timeScale = 0;
                    }
                });
            }

            if (Global.isteachingChangeContral)
            {
                // Cleared at once so the guide appears only on this opening.
                Global.isteachingChangeContral = false;
                GameObject tPanel = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = tPanel.GetComponent<RectTransform>();
                // Parented to the canvas and reset to its centre at unit scale so the overlay
                // lines up with the button it points at.
                mTeachPanel.parent = (RectTransform)canvas;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gv = tPanel.GetComponent<GuidView>();
                Transform contralView = canvas.Find("btncontral");
                // Points the guide at the control button and hides the guide's text panel.
                gv.setTargetObject(contralView.gameObject, (RectTransform)canvas, false);
                gv.mTxtPanel.SetActive(false);
            }

            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                // Endless mode does not allow changing the aim mode from this screen.
                Transform contralView = canvas.Find("btncontral");
                contralView.GetComponent<Button>().interactable = false;
            }
        }

        public void keyShowContralPanel()
        {
            // Opening the panel ends the tutorial, so the guide overlay is removed first.
            if (mTeachPanel != null)
            {
                GameObject.Destroy(mTeachPanel.gameObject);
            }

            Camera.main.SendMessage("playClickSound");
            m_contralPanel.gameObject.SetActive(true);
            // Syncs the buttons with the current mode each time the panel is shown.
            flushContral();
        }

        public void disContralPanel()
        {
            m_contralPanel.gameObject.SetActive(false);
        }

        public void keyDisContral()
        {
            Camera.main.SendMessage("playClickSound");
            disContralPanel();
        }

        public void keySetAutoAim(bool auto)
        {
            // Applied immediately, without the confirm dialog used by setAutoContral and
            // setCustomContral.
            Global.mAutoContral = auto;
            flushContral();
            if (Global.mAutoContral == false)
            {
                lormeRel.androidMethd.onEvent("control_custom", "param," + lormeRel.PlayerData.mCurFightLevel);
            }
            else {
                lormeRel.androidMethd.onEvent("control_auto", "param," + lormeRel.PlayerData.mCurFightLevel);
            }
            // Stored as the bool's text, "True" or "False".
            PlayerPrefs.SetString("contral", Global.mAutoContral.ToString());
            PlayerPrefs.Save();
            // Multiplayer refreshes mBulletUi2 and other modes refresh mBulletUi, so the field
            // matching the mode must be set.
            if (Global.mGameMode == GAME_MODE.GAME_MODE_MULITY)
            {
                mBulletUi2.reflshShoot();
            }
            else
            {
                mBulletUi.reflshShoot();
            }
            Camera.main.SendMessage("playClickSound");
        }

        private void flushContral()
        {
            // The button for the current mode is disabled so it can't be picked again, and it gets
            // sprite ready_control_2 while the other gets ready_control_3. The marker sits at x
            // -160 under the auto button or at x 140 under the custom one.
            if (Global.mAutoContral)
            {
                mAutoAimBtn.interactable = false;
                mCustomAimBtn.interactable = true;

                mAutoAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_2");
                mCustomAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_3");
                mSelected.localPosition = new Vector2(-160, 47);
            }
            else
            {
                mAutoAimBtn.interactable = true;
                mCustomAimBtn.interactable = false;

                mAutoAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_3");
                mCustomAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_2");
                mSelected.localPosition = new Vector2(140, 47);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void keyBlood(GameObject obj)
        {
            // Flips the global gore flag and shows the matching icon on the pressed button, then
            // shows or hides each object found by the "bloodeft" tag.
            Global.mBloodEnable = !Global.mBloodEnable;
            Image im = obj.GetComponent<Image>();
            if (Global.mBloodEnable)
            {
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_gore");
            }
            else
            {
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_ungore");
            }

            GameObject[] blodObj = GameObject.FindGameObjectsWithTag("bloodeft");

            foreach (var v in blodObj)
            {
                v.SetActive(Global.mBloodEnable);
            }
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// The banner is hidden here too, so it goes away however the view is destroyed.
        /// </summary>
        void OnDestroy()
        {
            //底部广告
            AdsScript.DisBanner();
        }

        public void keyMusic(GameObject obj)
        {
            // Music is stopped or restarted right away on the main camera's AudioSource, besides
            // the icon change.
            Global.mMusicEnable = !Global.mMusicEnable;
            AudioSource ms = Camera.main.GetComponent<AudioSource>();
            Image im = obj.GetComponent<Image>();
            if (Global.mMusicEnable == false)
            {
                lormeRel.AudioManager.stopMusic(ms);
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_unmusic");
            }
            else
            {
                lormeRel.AudioManager.playMusic(ms);
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_muisc");
            }
            Camera.main.SendMessage("playClickSound");
        }

        public void keySound(GameObject obj)
        {
            // Only the flag and the icon change here.
            Global.mSoundEnable = !Global.mSoundEnable;
            Image im = obj.GetComponent<Image>();
            if (Global.mSoundEnable)
            {
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_sfx");
            }
            else
            {
                im.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "paused/paused_unsfx");
            }
            Camera.main.SendMessage("playClickSound");
        }

        public void keyQuit()
        {
            // Quitting is reported as a mission failure with reason "user quit" and the current
            // level's name.
            AdsScript.DisBanner();
            Global.mRequestIntisAds = true;
            Global.faildType = "user quit";
            lormeRel.androidMethd.onMissionFaild(Global.mLevelData[lormeRel.PlayerData.mCurFightLevel].mName, Global.faildType);
            // Time is reset to 1 before loading the menu scene so the new scene doesn't start
            // frozen, and pooled objects are cleared before the scene changes.
            Time.timeScale = 1.0f;
            lormeRel.GameObjectPool.getInstance().ClearAll();
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                // Endless mode drops any bought buffer, saves 0 under "wujinbuf" and selects the
                // endless view as the next view.
                Global.mBuyBuffer = 0;
                UIManager.next_PrefabView = ui_view.ui_view_endless;
                PlayerPrefs.SetInt("wujinbuf", Global.mBuyBuffer);
                PlayerPrefs.Save();
            }
            else if (Global.mGameMode == GAME_MODE.GAME_MODE_MULITY)
            {
                // Multiplayer selects the multiplayer view, clears roles and disconnects from the
                // network session.
                UIManager.next_PrefabView = ui_view.ui_view_mulity;
                GameManager.Instance.CleadRoles();
                PhotonNetwork.Disconnect();
            }

            // next_PrefabView is set above only for endless and multiplayer; other modes leave it
            // as it was.
            UnityEngine.SceneManagement.SceneManager.LoadScene("UIScene");
            Camera.main.SendMessage("playClickSound");
        }

        public void keyResume()
        {
            AdsScript.DisBanner();
            // Restores time and the running state before destroying the view; OnDestroy hides the
            // banner again.
            Time.timeScale = 1.0f;
            Global.mGameState = Game_State.Game_State_Runing;
            Destroy(gameObject);
            Camera.main.SendMessage("playClickSound");
        }

        public void setAutoContral(Transform trs1)
        {
            Camera.main.SendMessage("playClickSound");
            // Choosing the mode that is already active does nothing beyond the click sound.
            if (Global.mAutoContral == true)
            {
                return;
            }
            // Records the pending choice; only ContralBtnok applies it, when the dialog's OK
            // button is pressed.
            mAutoContralTemp = true;
            mContralDialog = (GameObject)Instantiate(Resources.Load("Prefabs/UI_ContralDialog"));
            Transform bg = mContralDialog.transform.Find("Canvas").Find("img_missionbg_1");
            UnityEngine.UI.Button btnBack1 = bg.Find("btnok").GetComponent<UnityEngine.UI.Button>();
            UnityEngine.UI.Button btnBack2 = bg.Find("btncalcel").GetComponent<UnityEngine.UI.Button>();
            Text noticeContral = bg.Find("Text").GetComponent<Text>();
            Image noticeImaeg = bg.Find("Image").GetComponent<Image>();
            noticeImaeg.sprite = Resources.Load<Sprite>("UITexture/guide_1");
            btnBack1.onClick.AddListener(() => { ContralBtnok(); });
            btnBack2.onClick.AddListener(() => { ContralBtnCancel(); });
            noticeContral.text = "This mode is suit new player, Do you want to choose this mode?";
        }

        public void setCustomContral(Transform trs1)
        {
            Camera.main.SendMessage("playClickSound");
            if (Global.mAutoContral == false)
            {
                return;
            }
            // Same dialog as in setAutoContral, with the guide_2 image and the text for custom
            // aim.
            mAutoContralTemp = false;
            mContralDialog = (GameObject)Instantiate(Resources.Load("Prefabs/UI_ContralDialog"));
            Transform bg = mContralDialog.transform.Find("Canvas").Find("img_missionbg_1");
            UnityEngine.UI.Button btnBack1 = bg.Find("btnok").GetComponent<UnityEngine.UI.Button>();
            UnityEngine.UI.Button btnBack2 = bg.Find("btncalcel").GetComponent<UnityEngine.UI.Button>();
            Text noticeContral = bg.Find("Text").GetComponent<Text>();
            Image noticeImaeg = bg.Find("Image").GetComponent<Image>();
            noticeImaeg.sprite = Resources.Load<Sprite>("UITexture/guide_2");
            btnBack1.onClick.AddListener(() => { ContralBtnok(); });
            btnBack2.onClick.AddListener(() => { ContralBtnCancel(); });
            noticeContral.text = "This mode is suit skillful player, Do you want to choose this mode?";
        }

        private void ContralBtnok()
        {
            Camera.main.SendMessage("playClickSound");
            // Commits the pending mode and refreshes the flags and shooting, then closes the
            // dialog.
            Global.mAutoContral = mAutoContralTemp;
            flushContralState();
            GameObject.Destroy(mContralDialog);
            // Turning the view off and on again fires OnDisable and OnEnable on it and its
            // children; Start does not run again.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            if (Global.mAutoContral == false)
            {
                lormeRel.androidMethd.onEvent("control_custom", "param," + lormeRel.PlayerData.mCurFightLevel);
            }
            else {
                lormeRel.androidMethd.onEvent("control_auto", "param," + lormeRel.PlayerData.mCurFightLevel);
            }
            // Saved the same way as in keySetAutoAim.
            PlayerPrefs.SetString("contral", Global.mAutoContral.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Cancel leaves Global.mAutoContral untouched; the pending value is dropped along with the
        /// dialog.
        /// </summary>
        private void ContralBtnCancel()
        {
            Camera.main.SendMessage("playClickSound");
            GameObject.Destroy(mContralDialog);
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        private void flushContralState()
        {
            Transform canvas = transform.Find("Canvas");
            // The image under contral_flag1 marks automatic aim and the one under contral_flag2
            // marks custom aim; exactly one is shown.
            if (Global.mAutoContral)
            {
                canvas.Find("contral_flag2").Find("Image").gameObject.SetActive(false);
                canvas.Find("contral_flag1").Find("Image").gameObject.SetActive(true);
            }
            else
            {
                canvas.Find("contral_flag2").Find("Image").gameObject.SetActive(true);
                canvas.Find("contral_flag1").Find("Image").gameObject.SetActive(false);
            }

            if (Global.mGameMode == GAME_MODE.GAME_MODE_MULITY)
            {
                mBulletUi2.reflshShoot();
            }
            else
            {
                mBulletUi.reflshShoot();
            }
        }

        public void keyShare()
        {
            Camera.main.SendMessage("playClickSound");
            // Subscribed before sharing so the result is caught; shareBack removes itself, so each
            // press adds one handler that is dropped on its own callback and later shares don't
            // call it again.
            FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
            FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.example.zombiegame","title", "come with me attack the zombies", "https://images.example/share.jpg");
        }

        private void shareBack(bool success, string result)
        {
            FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
        }
    }
}
