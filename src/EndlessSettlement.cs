/*
 * Shows the end-of-run results screen for endless mode and grants its rewards. Start looks up the
 * first reward tier whose kill range holds the run's kill count, adds its cash and bombs to the
 * player data, and sets up timed tweens that slide in the title, stamp the grade image and fade in
 * the reward slots. Update then counts the score and kill texts up frame by frame. Clicks stay
 * blocked until the title tween ends, and the buttons appear only when the grade stamp finishes.
 * The ad and share buttons subscribe one-shot callbacks that add more rewards and unsubscribe
 * themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using lormeRel;
using ixbeNex;

/// <summary>
/// Must sit on an object with an AudioSource, and mCanvas must hold the named children looked up in
/// Start and showLight ("Title", "npc", "score", the reward slots, "light", the three buttons and
/// others), or Find returns null and the lookup throws.
/// </summary>
public class EndlessSettlement: BaseUI
{
    /// <summary>
    /// Root canvas that every child lookup starts from; assigned in the inspector.
    /// </summary>
    public Canvas mCanvas;
    GameObject mEVnetSystem;
    /// <summary>
    /// Cash reward XORed with addGoldKey; adsBack XORs it again to get the same amount back.
    /// </summary>
    int addGold;
    int addGoldKey;
    /// <summary>
    /// curscore and curkill are the values shown now, and endscore and endkill are the targets that
    /// Update counts toward.
    /// </summary>
    int curscore;
    int endscore;
    int curkill;
    int endkill;
    Text txtscore,txtkill;
    float t;
    void Start()
    {
        if(!Global.mMusicEnable)
        {
            this.GetComponent<AudioSource>().Stop();
        }
        curscore = 0;
        // Counts every time the settlement screen opens.
        Global.m_endlessNum++;
        Camera.main.transform.GetComponent<AudioSource>();
        // The title is moved up 175 units and then tweened back down to where it was over 0.5 s.
        // When the tween completes, actionInComplete turns input back on and shows the grade
        // image.
        RectTransform ptitle =mCanvas.transform.Find("Title").GetComponent<RectTransform>();
        Vector3 p = ptitle.localPosition;
        p.y += 175;
        ptitle.localPosition = p;

        ptitle.DOLocalMoveY(p.y-175,0.5f,false).OnComplete(actionInComplete);
        RectTransform pPlyaer =mCanvas.transform.Find("npc").GetComponent<RectTransform>();
        Vector3 pPlayer = pPlyaer.localPosition;
        // The character panel starts 300 units to the left and slides back to its scene position
        // over 0.5 s.
        pPlayer.x -= 300;
        pPlyaer.localPosition = pPlayer;

        pPlyaer.DOLocalMoveX(pPlayer.x+300,0.5f,false);
        // The endless-mode buy counter is reset to zero and saved under "wujinbuf".
        Global.mBuyBuffer = 0;
        PlayerPrefs.SetInt("wujinbuf", Global.mBuyBuffer);

        // These defaults apply when no tier matches. Grade 0 then loads "settle_img_d", and there
        // is no cash and no bombs.
        int rewarPj=0,addNum=0,bomb1=0,bomb2=0;

        EndlessReward erw = Instantiate(Resources.Load<GameObject>("Prefabs/endlessReward")).GetComponent<EndlessReward>();

        // Tiers are checked in list order, and the first tier whose inclusive range holds mKillNum
        // wins. With tiers [0,9] and [5,20], a run with 7 kills gets the first tier.
        for (int i = 0; i < erw.mRewadData.Count;i++)
        {
            if(Global.mKillNum>= erw.mRewadData[i].mMinKillNum&&Global.mKillNum<= erw.mRewadData[i].mMaxKillNum)
            {
                rewarPj = (int)erw.mRewadData[i].pj;
                addNum= erw.mRewadData[i].mCashNum;
                bomb1= erw.mRewadData[i].mBomb1;
                bomb2 = erw.mRewadData[i].mBomb2;
                // Only the first fragment index of a tier is used. suipianidx stays -1 when the
                // tier has no fragments, and later code reads -1 as "no fragment reward".
                if(erw.mRewadData[i].suipianNum>0)
                {
                    suipiannum = erw.mRewadData[i].suipianNum;
                    suipianidx = erw.mRewadData[i].suipian[0];
                }
             
                break;
            }
        }
        lormeRel.PlayerData.Gold += addNum;
        lormeRel.PlayerData.Bomb1 += bomb1;
        lormeRel.PlayerData.Bomb2 += bomb2;
         // A new random key per run, from 0 up to 65534, because Random.Range excludes its int
         // upper bound.
         addGoldKey=UnityEngine.Random.Range(0,65535);
        addGold = addNum ^ addGoldKey;
        Image image = mCanvas.transform.Find("score").GetComponent<Image>();
        // Indexed by the tier's grade, so the grade must be in 0..5. Grades 0 and 1 both show the
        // D image.
        string[] str = {  "settle_img_d",
                    "settle_img_d",
                    "settle_img_c",
                    "settle_img_b",
                    "settle_img_a",
                    "settle_img_s"};
        image.sprite = Resources.Load<Sprite>("UITexture/settle/"+str[rewarPj]);
        // Stamp effect: the grade starts at 2.5x its scale, waits 0.7 s, shrinks to 0.8 over 0.3 s
        // with a sharp InQuint ease, and its completion calls showLight. At 1 s a 0.05 s tween
        // sets the scale to 1 and a 0.2 s shake runs.
        image.rectTransform.localScale =image.rectTransform.localScale* 2.5f;
        Tweener ts =  image.rectTransform.DOScale(0.8f,0.3f);
        Tweener ts2 =  image.rectTransform.DOScale(1f, 0.05f);
        Tweener ts3=image.rectTransform.DOShakePosition(0.2f,5,10,90,false,true);
        ts.SetDelay(0.7f);
        ts2.SetDelay(1f);
        ts3.SetDelay(1f);
        ts.SetEase(Ease.InQuint);
        ts.OnComplete(showLight);
        // Hidden now and activated by actionInComplete at about 0.5 s, before the 0.7 s delay
        // ends, so the stamp plays while the image is visible.
        image.gameObject.SetActive(false);
        // With no cash, all three reward slots are hidden at first. The branches below can still
        // fill in texts and icons of slots 2 and 3.
        if(addNum<=0)
        {
            mCanvas.transform.Find("rewardnum1").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardnum2").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardnum3").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon1").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon2").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon3").gameObject.SetActive(false);
        }
        else
        {
            Text txtNum = mCanvas.transform.Find("rewardnum1").GetComponent<Text>();

            Image rewardicon = mCanvas.transform.Find("rewardicon1").GetComponent<Image>();
            txtNum.text = "x " +addNum;
            Tweener ts1= txtNum.DOFade(1, 0.5f);
            Tweener ts1icon = rewardicon.DOFade(1, 0.5f);
            ts1.SetDelay(1f);
            ts1icon.SetDelay(1f);
            // Slot effects are staggered: slot 1 shows at 0.8 s, slot 2 at 1 s and slot 3 at 1.2
            // s. The fades start at 1, 1.2 and 1.4 s.
            StartCoroutine("showEft1");
        }

        if (bomb1 <= 0&& bomb2 <= 0&&suipianidx<0)
        {
            mCanvas.transform.Find("rewardnum2").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardnum3").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon2").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon3").gameObject.SetActive(false);
        }

        // Slots 2 and 3 are given out by case. The first bomb type goes in slot 2. The second bomb
        // type goes in slot 2 when it is the only bomb, or in slot 3 when both are present. A
        // fragment goes in slot 2 when there are no bombs, and in slot 3 otherwise.
        if (bomb1>0)
        {
            Text txtNum2 = mCanvas.transform.Find("rewardnum2").GetComponent<Text>();

            txtNum2.text = "x " + bomb1;
            Image rewardicon2 = mCanvas.transform.Find("rewardicon2").GetComponent<Image>();
            rewardicon2.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_3");
            ts3 = txtNum2.DOFade(1, 0.5f);
            Tweener ts32 = rewardicon2.DOFade(1, 0.5f);
            ts3.SetDelay(1.2f);
            ts32.SetDelay(1.2f);
            StartCoroutine("showEft2");
        }
        if (bomb1 == 0 && bomb2 > 0)
        {
            Text txtNum2 = mCanvas.transform.Find("rewardnum2").GetComponent<Text>();

            txtNum2.text = "x " + bomb2;
            Image rewardicon2 = mCanvas.transform.Find("rewardicon2").GetComponent<Image>();
            rewardicon2.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_4");
            ts3 = txtNum2.DOFade(1, 0.5f);
            Tweener ts32 = rewardicon2.DOFade(1, 0.5f);
            ts3.SetDelay(1.2f);
            ts32.SetDelay(1.2f);
            StartCoroutine("showEft2");
        }
        if (bomb1 > 0 && bomb2 > 0)
        {
            Text txtNum3 = mCanvas.transform.Find("rewardnum3").GetComponent<Text>();

            txtNum3.text = "x " + bomb2;
            Image rewardicon3 = mCanvas.transform.Find("rewardicon3").GetComponent<Image>();
            rewardicon3.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_4");
            Tweener ts4 = txtNum3.DOFade(1, 0.5f);
            Tweener ts42 = rewardicon3.DOFade(1, 0.5f);
            ts4.SetDelay(1.4f);
            ts42.SetDelay(1.4f);
            StartCoroutine("showEft3");
        }

        if (bomb1 == 0 && bomb2 == 0&&suipianidx>=0)
        {
            Text txtNum2 = mCanvas.transform.Find("rewardnum2").GetComponent<Text>();

            txtNum2.text = "x " + suipiannum;
            Image rewardicon2 = mCanvas.transform.Find("rewardicon2").GetComponent<Image>();
            // Fragment index 0 maps to box_1, index 1 to box_2, and any other index to box_3. The
            // icon is scaled to 0.7.
            if (suipianidx == 0)
            {
                rewardicon2.sprite = Resources.Load<Sprite>("UITexture/box_1");
            }
            else if (suipianidx == 1)
            {
                rewardicon2.sprite = Resources.Load<Sprite>("UITexture/box_2");
            }
            else
            {
                rewardicon2.sprite = Resources.Load<Sprite>("UITexture/box_3");
            }
            rewardicon2.transform.localScale = Vector3.one * 0.7f;
            mCanvas.transform.Find("rewardnum3").gameObject.SetActive(false);
            mCanvas.transform.Find("rewardicon3").gameObject.SetActive(false);
            ts3 = txtNum2.DOFade(1, 0.5f);
            Tweener ts32 = rewardicon2.DOFade(1, 0.5f);
            ts3.SetDelay(1.2f);
            ts32.SetDelay(1.2f);
            StartCoroutine("showEft2");
           
        }
        // Runs after the both-bombs branch, so when both bombs and a fragment are present, slot 3
        // ends up with the fragment's text and icon.
        if (bomb1 > 0 || bomb2 > 0)
        { 
            if (suipianidx >= 0)
            {
                Text txtNum3 = mCanvas.transform.Find("rewardnum3").GetComponent<Text>();

                txtNum3.text = "x " + suipiannum;
                Image rewardicon3 = mCanvas.transform.Find("rewardicon3").GetComponent<Image>();
                if(suipianidx==0)
                {
                    rewardicon3.sprite = Resources.Load<Sprite>("UITexture/box_1");
                }else if(suipianidx==1)
                {
                    rewardicon3.sprite = Resources.Load<Sprite>("UITexture/box_2");
                }else
                {
                    rewardicon3.sprite = Resources.Load<Sprite>("UITexture/box_3");
                }
                rewardicon3.transform.localScale = Vector3.one * 0.7f;
                Tweener ts4 = txtNum3.DOFade(1, 0.5f);
                Tweener ts42 = rewardicon3.DOFade(1, 0.5f);
                ts4.SetDelay(1.4f);
                ts42.SetDelay(1.4f);
                StartCoroutine("showEft3");
            }
          
        }
        txtscore = mCanvas.transform.Find("txtscore").GetComponent<Text>();
        txtkill = mCanvas.transform.Find("killes").GetComponent<Text>();
        Text txttime = mCanvas.transform.Find("time").GetComponent<Text>();
        // A looping tick sound added at runtime. Update stops it when the score count reaches its
        // target.
        AudioSource audioSource = txtscore.gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = Resources.Load<AudioClip>("audios/scores");
        audioSource.Play();
        endscore = Global.WuJinScore;
        endkill = Global.mKillNum;
        mCanvas.transform.Find("newrecode").gameObject.SetActive(false);
        // Strictly greater, so matching the saved best is not a new record. A new best is saved
        // and flags m_endlessShowRate when no "rate" key is stored yet.
        if (Global.WuJinScore> PlayerData.WujinScore)
        {
            if(!PlayerPrefs.HasKey("rate"))
            {
                Global.m_endlessShowRate = true;
            }
            PlayerData.WujinScore = Global.WuJinScore;
            PlayerPrefs.SetInt("wujinScore", PlayerData.WujinScore);
            GameObject newReconde = mCanvas.transform.Find("newrecode").gameObject;
            newReconde.SetActive(true);
            Image newRecordeImg = newReconde.GetComponent<Image>();
            Color cl = newRecordeImg.color;
            cl.a = 0;
            newRecordeImg.color = cl;
            // The record badge starts fully transparent at 2.5x scale and uses the same stamp
            // timing as the grade, 0.3 s later.
            newRecordeImg.DOFade(1, 0.3f).SetDelay(1f);
            newRecordeImg.transform.localScale = Vector3.one * 2.5f;
            Tweener ts1 = newRecordeImg.rectTransform.DOScale(0.8f, 0.3f);
            Tweener ts12 = newRecordeImg.rectTransform.DOScale(1f, 0.05f);
            Tweener ts13 = newRecordeImg.rectTransform.DOShakePosition(0.2f, 5, 10, 90, false, true);

            ts1.SetDelay(1.0f);
            ts12.SetDelay(1.3f);
            ts13.SetDelay(1.3f);
            ts1.SetEase(Ease.InQuint);
        }
       PlayerPrefs.Save();
        txtscore.text = "0";
        txtkill.text = "0";
        string passtime = "";
        // The cast applies before the division, so fractional seconds are dropped. For 125.7 s,
        // minute = 2 and second = 5, which gives "02:05". Minutes of 100 or more print with three
        // digits.
        int minute= (int)Global.mGamePassTime / 60;
        int second = (int)Global.mGamePassTime % 60;
        if(minute<10)
        {
            passtime+="0";
            passtime += minute;
        }else
        {
            passtime += minute;
        }
        passtime+=":";
        if (second < 10)
        {
            passtime += "0";
            passtime += second;
        }else
            passtime += second;
        txttime.text = passtime;
        Image lg = mCanvas.transform.Find("light").GetComponent<Image>();
       // The light turns 180° per second at linear speed, and the huge loop count keeps it
       // spinning for the whole time the screen is open. It stays hidden until showLight.
       Tweener t = lg.rectTransform.DOBlendableRotateBy(new Vector3(0, 0, 180), 1f, RotateMode.Fast);
        t.SetLoops(1000000);
        t.SetEase(Ease.Linear);

        lg.gameObject.SetActive(false);
        mCanvas.transform.Find("btn_back").gameObject.SetActive(false);
        mCanvas.transform.Find("btnshare").gameObject.SetActive(false);
        mCanvas.transform.Find("btnads").gameObject.SetActive(false);
        mEVnetSystem = GameObject.Find("EventSystem").gameObject;
        // Turning off the scene EventSystem blocks all UI clicks until actionInComplete turns it
        // back on.
        mEVnetSystem.SetActive(false);
        // On Android, when the two signature strings differ, the saved weapon list is emptied and
        // written out, and "Signaturedb" is set to 1.
        if((Application.platform == RuntimePlatform.Android)&& Global.mSignaturestr!=Global.mSignaturestr2)
        {
            lormeRel.PlayerData.mListWeapon.Clear();
            lormeRel.PlayerData.savtoFile();
            PlayerPrefs.SetInt("Signaturedb", 1);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Started by name through StartCoroutine, so renaming this method breaks that call without a
    /// compile error.
    /// </summary>
    IEnumerator showEft1()
    {
        yield return new WaitForSeconds(0.8f);
        mCanvas.transform.Find("recodeeft1").gameObject.SetActive(true);
    }
    IEnumerator showEft2()
    {
        yield return new WaitForSeconds(1f);
        mCanvas.transform.Find("recodeeft2").gameObject.SetActive(true);
    }
    IEnumerator showEft3()
    {
        yield return new WaitForSeconds(1.2f);
        mCanvas.transform.Find("recodeeft3").gameObject.SetActive(true);
    }
    /// <summary>
    /// Adds a fixed step each frame so the score count finishes in about 150 frames. For 3000
    /// points, 0.02*3000/3 = 20 points per frame. Small targets such as 100 round to 0 and use the
    /// minimum step of 1.
    /// </summary>
    void Update()
    {
        if (curscore < endscore)
        {
            curscore += Mathf.Max(1, (int)(0.02f*endscore/3));
            if (curscore >= endscore)
            {
                curscore = endscore;
                txtscore.GetComponent<AudioSource>().Stop();
            }
            txtscore.text = curscore+"";
        }else
        {
            // Also stops the tick sound when the score is 0, because the count branch never runs
            // in that case.
            if(txtscore.GetComponent<AudioSource>().isPlaying)
                txtscore.GetComponent<AudioSource>().Stop();
        }

        if(curkill<endkill)
        {
            // The kill count finishes in about 50 frames. For 250 kills the step is 5 per frame,
            // and it is clamped so the text never passes endkill.
            curkill += Mathf.Max(1, (int)(0.02f * endkill));
            if(curkill>endkill)
            {
                curkill = endkill;
            }
            txtkill.text = curkill+"";
        }
    }
    /// <summary>
    /// -1 means the tier gave no fragment, and this default must stay, because Start and showLight
    /// test it with &gt;= 0.
    /// </summary>
    int suipianidx=-1;
    int suipiannum;
    /// <summary>
    /// Called when the grade shrink tween completes. Share fades in at 1.2 s, ads at 1.6 s and back
    /// at 2 s. A fragment reward then opens the box dialog with its index and count.
    /// </summary>
    void showLight()
    {
        mCanvas.transform.Find("light").gameObject.SetActive(true);
        GameObject backtomain = mCanvas.transform.Find("btn_back").gameObject;
        backtomain.SetActive(true);
        GameObject backtoShare = mCanvas.transform.Find("btnshare").gameObject;
        backtoShare.SetActive(true);
        GameObject backtoAds = mCanvas.transform.Find("btnads").gameObject;
        backtoAds.SetActive(true);
        Image btn1 = backtomain.GetComponent<Image>();
        Color c = btn1.color;
        Color c2 = btn1.color;
        c.a = 0;
        c2.a = 0;
        Tweener ts = btn1.DOFade(1, 0.5f);       
        Tweener ts2 = backtoShare.GetComponent<Image>().DOFade(1, 0.5f);
        Tweener ts3 = backtoAds.GetComponent<Image>().DOFade(1, 0.5f);
      
        ts2.SetDelay(1.2f);
        ts3.SetDelay(1.6f);
        ts.SetDelay(2f);
        if(suipiannum>0&&suipianidx>=0)
        {
            OpenBoxDialog obd = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).
                GetComponent<OpenBoxDialog>();
            obd.m_BoxIdx = suipianidx;
            obd.m_BoxNum = suipiannum;
        }
    }
    public void keyRank()
    {

        Camera.main.SendMessage("playClickSound");
    }
    void resumeTouch()
    {
        mEVnetSystem.SetActive(true);
    }
    /// <summary>
    /// The title tween's OnComplete callback, about 0.5 s into the screen.
    /// </summary>
    void actionInComplete()
    {
        resumeTouch();
        mCanvas.transform.Find("score").gameObject.SetActive(true);
    }
    /// <summary>
    /// Ignored while a video is already showing. Clearing all delegates first stops callbacks from
    /// earlier requests from firing too, and then adsBack is the only subscriber.
    /// </summary>
    public void keyAds()
    {

        if (AdsScript.hasVideoView) return;
        
        AdsScript.clearDelegate();
        lormeRel.androidMethd.onEvent("click_ads", "view,settlemsntEndless");
        Camera.main.SendMessage("playClickSound");
        AdsScript.mVideoCallback += adsBack;
        AdsScript.RequestVideo("");
    }
    /// <summary>
    /// Resets the shared ad state so later screens do not find a stale video flag or a callback
    /// that points at this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
		AdsScript.hasVideoView = false;
		AdsScript.clearDelegate();
	}
    /// <summary>
    /// The share handler is added on every click and removed only when shareBack runs.
    /// </summary>
    public void keyShare()
    {
        Camera.main.SendMessage("playClickSound");

        FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
        FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.example.game",
            "title",
            "I get "+Global.WuJinScore+" ,who wants to challenge me!",
            "https://pbs.twimg.com/media/DKDmyY3UQAAbOPI.jpg:large");
    }
    /// <summary>
    /// A finished video grants the same cash amount again, decoded from addGold, saves it, and
    /// hides the ads button so it can't be used twice. The toast language follows Global.resType.
    /// The handler unsubscribes whether the video succeeded or failed.
    /// </summary>
    void adsBack(bool success,string paltom)
    {
        if (success)
        {
            int ad = addGold^addGoldKey;
            lormeRel.androidMethd.onPurchase("Cash", ad, 0);
            lormeRel.PlayerData.Gold += ad;
            lormeRel.PlayerData.savtoFile();
            mCanvas.transform.Find("btnads").gameObject.SetActive(false);
            DialogGet dg = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"UI_watchad")).
                GetComponent<DialogGet>();
            dg.num = ad;
            dg.mRewardicom = "UITexture/achievement/achievevment_gift_1";
            var spanel = (RectTransform)dg.transform.Find("Canvas");
            if (Global.resType == res_Location.res_Location_en)
            {
                ShowToast(spanel, "Cash X " + ad, Color.white, "UITexture/img_toastbg", 20);

            }
            else if (Global.resType == res_Location.res_Location_ch)
            {
                ShowToast(spanel, "现金 x " + ad, Color.white, "UITexture/img_toastbg", 20);
            }
            else
            {
                ShowToast(spanel, "現金 x " + ad, Color.white, "UITexture/img_toastbg", 20);
            }
            lormeRel.androidMethd.onEvent("ads_reward_success", "view,settlemsntEndless");
        }
        else
        {
            lormeRel.androidMethd.onEvent("ads_reward_faild", "view,settlemsntEndless");
            Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI_msgDialog"));
        }
        AdsScript.mVideoCallback -= adsBack;
    }
    void shareBack(bool success ,string result)
    {
        if (success)
        {
            // The share reward is granted once, while the flag is set. The cleared flag is saved
            // as the string "False" under "fbshre". Later successful shares only show "Success".
            if (Global.mFaceBookShareReward)
            {
                Global.mFaceBookShareReward = false;
                PlayerPrefs.SetString("fbshre",Global.mFaceBookShareReward+"");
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
                DialogGet dg= Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"UI_watchad")).
                     GetComponent<DialogGet>();
                dg.num = 2;
            }
            else
            {
                ShowToast((RectTransform)mCanvas.transform, "Success", Color.white, "UITexture/img_toastbg", 20);
            }
        }
        else
        {
            // On failure, the message passed back by the share call is shown as the toast.
            ShowToast((RectTransform)mCanvas.transform, result, Color.white, "UITexture/img_toastbg", 20);
        }
        FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
    }
    public void keyBuyPhy()
    {
        Camera.main.SendMessage("playClickSound");
        BuyDialog bd = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"ui_BuyDialog")).GetComponent<BuyDialog>();
        // The callback only sets a global flag. Other code is expected to read mUpdatePhy and
        // refresh the stamina display.
        bd.buyCallback +=  phyDialogCallback;
        bd.mBuyType = buyType.buyType_phy;
    }
    void phyDialogCallback(buyType btype)
    {
        Global.mUpdatePhy = true;
    }
    public void keyBack()
    {
        Camera.main.SendMessage("playClickSound");
        // Tells the main UI scene to open the endless-mode view when it loads.
        ixbeNex.UIManager.next_PrefabView = ui_view.ui_view_endless;
        SceneManager.LoadScene("UIScene");
    }
}
