/*
 * Runs a settings panel that pops open with a scale tween, lets the player toggle the sound, music
 * and gore flags in Global, and closes itself with a reverse tween. Start hides the five buttons,
 * sets each toggle sprite from the current flag and starts the opening tween, whose completion
 * reveals the buttons again. Each toggle flips its Global flag, swaps its sprite and sends
 * playClickSound to the main camera. Closing hides the buttons, shrinks the panel and destroys the
 * object when the tween ends. Public link and share methods play the click and open a web page or
 * start a link share whose callback may grant a reward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SetingView : ixbeNex.BaseUI
{
    /// <summary>
    /// Child named Canvas, cached in Start; every later lookup of buttons and the background goes
    /// through it, so Start must have run before any handler fires.
    /// </summary>
    Transform mCanvas;
    // Use this for initialization
    void Start()
    {
        mCanvas = transform.Find("Canvas");
        // The banner is shown while the panel is open and hidden again in keyExit.
        AdsScript.showBanner();
        Button sound = mCanvas.Find("btn_paused_sfx").GetComponent<Button>();
        Button music = mCanvas.Find("btn_paused_music").GetComponent<Button>();
        Button blood = mCanvas.Find("btn_paused_gore").GetComponent<Button>();
        Button keyTwitter = mCanvas.Find("btn_tw").GetComponent<Button>();
        Button keyShare = mCanvas.Find("btn_fb").GetComponent<Button>();
        // Buttons stay hidden until the opening tween completes in actionInCallback, so they
        // cannot be pressed while the panel is still scaling.
        sound.gameObject.SetActive(false);
        music.gameObject.SetActive(false);
        blood.gameObject.SetActive(false);
        keyTwitter.gameObject.SetActive(false);
        keyShare.gameObject.SetActive(false);
        // Only the three toggles get listeners here; the btn_tw and btn_fb buttons are only hidden
        // and later shown.
        sound.onClick.AddListener(keySound);
        music.onClick.AddListener(keyMusic);
        blood.onClick.AddListener(keyBloodEft);
        Image soundImg = sound.GetComponent<Image>();
        Image musicImg = music.GetComponent<Image>();
        Image bloldImg = blood.GetComponent<Image>();
        // Each sprite is picked from the stored flag so the icon shows the current state before
        // any click.
        if (Global.mSoundEnable)
        {
            soundImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_sfx");
        }
        else
        {
            soundImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_unsfx");
        }

        if (Global.mMusicEnable)
        {
            musicImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_muisc");
        }
        else
        {
            musicImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_unmusic");
        }

        if (Global.mBloodEnable)
        {
            bloldImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_gore");
        }
        else
        {
            bloldImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_ungore");
        }
        mCanvas.Find("img_instalbg_1").Find("btn_instal_1").GetComponent<Button>().onClick.AddListener(keyExit);


        RectTransform mFaceBookBg = mCanvas.Find("img_instalbg_1").GetComponent<Image>().rectTransform;
        // The panel starts as a thin sliver at scale (0.05, 0, 0). Y grows to 1 over 0.3 s at
        // once, X waits 0.2 s and then bounces to 1 over 0.3 s, so the panel is fully open at 0.5
        // s, when the X tween's completion reveals the buttons.
        Vector3 scale = Vector3.zero;
        scale.x = 0.05f;
        mFaceBookBg.localScale = scale;
        mFaceBookBg.DOScaleY(1.0f, 0.3f);
        Tweener tw = mFaceBookBg.DOScaleX(1.0f, 0.3f).SetEase(DG.Tweening.Ease.OutBounce);
        tw.SetDelay(0.2f);
        tw.OnComplete(actionInCallback);
    }
    void actionInCallback()
    {
        mCanvas.Find("btn_paused_sfx").gameObject.SetActive(true);
        mCanvas.Find("btn_paused_music").gameObject.SetActive(true);
        mCanvas.Find("btn_paused_gore").gameObject.SetActive(true);
        mCanvas.Find("btn_tw").gameObject.SetActive(true);
        mCanvas.Find("btn_fb").gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {

    }
    void keySound()
    {
        Image soundImg = mCanvas.Find("btn_paused_sfx").GetComponent<Image>();
        // The flag is flipped first, so the sprite below matches the new value.
        Global.mSoundEnable = !Global.mSoundEnable;
        if (Global.mSoundEnable)
        {
            soundImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_sfx");
        }
        else
        {
            soundImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_unsfx");
        }
        // The click is sent whatever the new sound state; whether it is heard depends on the
        // receiver of playClickSound.
        Camera.main.SendMessage("playClickSound");
    }

    /// <summary>
    /// Unlike the other toggles, this one also stops or starts the main camera's AudioSource
    /// through AudioManager, so the change is heard at once.
    /// </summary>
    void keyMusic()
    {
        Global.mMusicEnable = !Global.mMusicEnable;
        AudioSource musicsc = Camera.main.GetComponent<AudioSource>();
        Image musicImg = mCanvas.Find("btn_paused_music").GetComponent<Image>();
        if (Global.mMusicEnable == false)
        {
            lormeRel.AudioManager.stopMusic(musicsc);
            musicImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_unmusic");
        }
        else
        {
            lormeRel.AudioManager.playMusic(musicsc);
            musicImg.sprite = Resources.Load<Sprite>("UITexture/paused/paused_muisc");
        }
        Camera.main.SendMessage("playClickSound");
    }

    void keyBloodEft()
    {
        Image blood = mCanvas.Find("btn_paused_gore").GetComponent<Image>();
        // Only the flag and the icon change here; nothing in this method applies the gore setting.
        Global.mBloodEnable = !Global.mBloodEnable;
        if (Global.mBloodEnable)
        {
            blood.sprite = Resources.Load<Sprite>("UITexture/paused/paused_gore");
        }
        else
        {
            blood.sprite = Resources.Load<Sprite>("UITexture/paused/paused_ungore");
        }
        Camera.main.SendMessage("playClickSound");
    }

    /// <summary>
    /// This reverses the opening. X shrinks to 0.02 over 0.3 s at once, while Y waits 0.2 s and
    /// then shrinks to 0 over 0.3 s. The Y tween therefore ends last, at 0.5 s, and its completion
    /// destroys the panel. The buttons hide immediately so they cannot be pressed while the panel
    /// closes.
    /// </summary>
    void keyExit()
    {
        AdsScript.DisBanner();
        RectTransform mFaceBookBg = mCanvas.Find("img_instalbg_1").GetComponent<RectTransform>();
        Tweener tw = mFaceBookBg.DOScaleY(0.0f, 0.3f);
        mFaceBookBg.DOScaleX(0.02f, 0.3f).SetEase(DG.Tweening.Ease.OutBounce);
        tw.SetDelay(0.2f);
        tw.OnComplete(actionExitCallback);
        mCanvas.Find("btn_paused_sfx").gameObject.SetActive(false);
        mCanvas.Find("btn_paused_music").gameObject.SetActive(false);
        mCanvas.Find("btn_paused_gore").gameObject.SetActive(false);
        mCanvas.Find("btn_tw").gameObject.SetActive(false);
        mCanvas.Find("btn_fb").gameObject.SetActive(false);
        Camera.main.SendMessage("playClickSound");
    }

    void actionExitCallback()
    {
        // The panel is destroyed first, then Unity is asked to free assets no longer referenced,
        // such as the sprites the toggles loaded.
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Public and not wired in Start; it plays the click and opens a fixed web page through
    /// androidMethd.toWeb.
    /// </summary>
    public void keyTwitter()
    {
        Camera.main.SendMessage("playClickSound");
        lormeRel.androidMethd.toWeb("https://twitter.com/ExampleStudio");
    }
    public void keyFaceBoockWeb()
    {
        Camera.main.SendMessage("playClickSound");
        lormeRel.androidMethd.toWeb("https://www.facebook.com/example-game-page");
    }
    public void keyShare()
    {
        Camera.main.SendMessage("playClickSound");
        // shareBack is subscribed before the share starts and unsubscribes itself when it runs, so
        // each click adds one subscription that one callback removes.
        FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
        FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.example.game", "title", "come with me attack the zombies", "https://images.example/share.jpg");
    }

    /// <summary>
    /// On success with the reward flag still set, this clears and saves the flag so the reward is
    /// given once. It then adds 2 Diamond, reports the reward, saves player data, shows a toast in
    /// the language chosen by Global.resType and opens the UI_watchad dialog with num 2. Success
    /// without the flag only shows Success, and failure shows the result text.
    /// </summary>
    void shareBack(bool success, string result)
    {
        if (success)
        {
            if (Global.mFaceBookShareReward)
            {
                Global.mFaceBookShareReward = false;
                // Stored as the bool's string, for example False, under key fbshre.
                PlayerPrefs.SetString("fbshre", Global.mFaceBookShareReward.ToString());
                PlayerPrefs.Save();
                lormeRel.PlayerData.Diamond += 2;
                lormeRel.androidMethd.onTdReward("fbshare", 2);
                lormeRel.PlayerData.savtoFile();
                if (res_Location.res_Location_cht == Global.resType)
                {
                    ShowToast((RectTransform)mCanvas.transform, "每天首次分享獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                }

                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast((RectTransform)mCanvas.transform, "每天首次分享奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                }

                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);
                }

                GameObject oGameObject = (Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad")) as GameObject);
                oGameObject.GetComponent<DialogGet>().num = 2;
            }
            else
            {
                ShowToast((RectTransform)mCanvas.transform, "Success", Color.white, "UITexture/img_toastbg", 20);
            }
            

        }
        else
        {
            ShowToast((RectTransform)mCanvas.transform, result, Color.white, "UITexture/img_toastbg", 20);
        }
        // Unsubscribing on every path keeps later shares from calling this method again.
        FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
    }

}
