/*
 * Drives the mission-failed results screen. Start bumps failure counters and reports analytics,
 * slides the title down and the npc in, and lists the level's three star tasks from Global run
 * statistics. Completed tasks come first with a filled star, unfinished ones after with an empty
 * star. Start also saves player data and sets up a pulsing promotion button when Global.m_hutuiUrl
 * is non-empty; the score image appears when the title slide ends. The button handlers return to
 * UIScene, optionally with the upgrade view queued, or share a link, where a successful share
 * while the reward flag is set adds 2 diamonds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    public class SettlementFaild : BaseUI
    {
        GameObject mCanvas;
        /// <summary>
        /// This flag is read only by ExitGiftDialog. A value of 0 logs the back event and any other
        /// value logs the retry event; both then load UIScene.
        /// </summary>
        int keyBackFlag = 0;

        private void Start()
        {
            if (Global.mMusicEnable == false)
            {
                this.GetComponent<AudioSource>().Stop();
            }
            // The failure counter and flag are updated before any UI work, once each time this
            // screen starts.
            Global.m_faildCount++;
            Global.m_showcitypackage = true;
            // Reports the failed level's name together with Global.faildType.
            androidMethd.onMissionFaild(Global.mLevelData[PlayerData.mCurFightLevel].mName, Global.faildType);
            mCanvas = this.transform.Find("Canvas").gameObject;
            RectTransform rtf_title = mCanvas.transform.Find("Title").GetComponent<RectTransform>();
            // The title is moved 175 units up and then tweened back to its layout y over 0.5 s.
            // For example, a layout y of 200 starts at 375 and returns to 200. The tween's
            // completion reveals the score image.
            Vector3 vctt = rtf_title.localPosition;
            vctt.y += 175;
            rtf_title.localPosition = vctt;
            Tweener txSequeue = rtf_title.DOLocalMoveY(vctt.y - 175, 0.5f);
            txSequeue.OnComplete(scoreactive);
            RectTransform rtf_npc = mCanvas.transform.Find("npc").GetComponent<RectTransform>();
            // The npc starts 300 units to the left and slides back to its layout x over the same
            // 0.5 s.
            Vector3 vectnpc = rtf_npc.localPosition;
            vectnpc.x -= 300;
            rtf_npc.localPosition = vectnpc;
            rtf_npc.DOLocalMoveX(vectnpc.x + 300, 0.5f);
            // The upgrade button stays hidden until OpenedLevel reaches 2.
            if (PlayerData.OpenedLevel < 2)
            {
                mCanvas.transform.Find("btn_upgrade").gameObject.SetActive(false);
            }

            LevelData mld = Global.mLevelData[PlayerData.mCurFightLevel];
            int heroLevel = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;
            int kaleCount = 0;
            // Holds the star-task ids of unfinished tasks by slot, with -1 for completed ones, so
            // that the second loop can list them after the completed tasks.
            int[] uncompletetaskIndex = new int[] { -1, -1, -1 };
            // Each level has three task ids. Completed tasks fill rows star0/task0 onward in
            // order, tracked by kaleCount.
            for (int i = 0; i < 3; i++)
            {
                int taskId = mld.mTaskIds[i];
                levelStarTast lst = Global.mStarTasks[taskId];
                bool completetask = false;
                switch ((star_task_type)lst.mType)
                {
                    // The pass-level task counts as complete even on this failure screen.
                    case star_task_type.star_task_type_passLevel:
                        //通关
                        completetask = true;
                        break;
                    case star_task_type.star_task_type_savecivilianNum:
                        //营救平民的数量
                        if (Global.mSaveCivilianNum >= lst.mValue)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_type_hpPecent:
                        //大本营血量百分比
                        if (Global.mHpPecnet * 100 >= lst.mValue)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_typ_monsterpass:
                        //消灭僵尸数
                        if (Global.mPassedMonsterNum >= lst.mValue)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_type_opendoor:
                        //打开暗门
                        if (Global.mOpenHideDoor)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_usehandgun:
                        //全程使用手枪
                        if (Global.mKeepUseHandGun)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_type_gettargetnum:
                        //收集到的物品数
                        int collectionnum = 0;
                        // Sums the counts of every collected item kind. For example, 3 + 2 meets a
                        // target value of 5.
                        foreach (var coll in Global.mCollectionNum)
                        {
                            collectionnum += coll.Value;
                        }
                        if (lst.mValue <= collectionnum)
                        {
                            completetask = true;
                        }
                        break;
                    case star_task_type.star_task_type_viphp:
                        //熊猫血量百分比
                        if (Global.mVipHpPecent * 100 >= lst.mValue)
                        {
                            completetask = true;
                        }
                        break;
                }

                if (completetask)
                {
                    // Rows are looked up by the names star<n> and task<n>, with n running from 0
                    // to 2.
                    Image settlestar = mCanvas.transform.Find("star" + kaleCount).GetComponent<Image>();
                    mCanvas.transform.Find("task" + kaleCount).GetComponent<Text>().text = lst.mDescrib;

                    settlestar.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star");
                    kaleCount++;
                }
                else
                {
                    // Stores lst.mId, which the second loop then uses to index Global.mStarTasks.
                    uncompletetaskIndex[i] = lst.mId;
                }
            }
            // Fills the remaining rows with unfinished tasks and the empty-star sprite. For
            // example, if only task 1 is done, it takes row 0, then tasks 0 and 2 go to rows 1 and
            // 2.
            for(int i=0;i<3;i++)
            {
                if(uncompletetaskIndex[i] >= 0)
                {
                    levelStarTast lst = Global.mStarTasks[uncompletetaskIndex[i]];
                    Image settlestar = mCanvas.transform.Find("star" + kaleCount).GetComponent<Image>();
                    mCanvas.transform.Find("task" + kaleCount).GetComponent<Text>().text = lst.mDescrib;
                    settlestar.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star2");
                    kaleCount++;
                }
            }
            Image scoreImg = mCanvas.transform.Find("score").GetComponent<Image>();
            // The score image starts at 2.5 times its scale and shrinks to 1 over 0.3 s after a
            // 0.5 s delay. It is hidden until scoreactive runs when the 0.5 s title tween
            // completes, so the shrink begins as the image appears.
            scoreImg.rectTransform.localScale = scoreImg.rectTransform.localScale * 2.5f;
            var ftw1 = scoreImg.rectTransform.DOScale(1, 0.3f);
            ftw1.SetDelay(0.5f);
            ftw1.SetEase(Ease.InQuint);
            scoreImg.gameObject.SetActive(false);
            PlayerData.savtoFile();

            Global.getHutuiUrl();

            Image btnhutui = rtf_title.Find("btnhutui").GetComponent<Image>();
            btnhutui.gameObject.SetActive(true);
            // The button stays visible only when m_hutuiUrl is non-empty. Its sprite is picked by
            // exact string match, and an unmatched value keeps the prefab's default sprite.
            if (!string.IsNullOrEmpty(Global.m_hutuiUrl))
            {
                if (Global.m_hutuiUrl == "com.calletia.fangkong")
                {
                    btnhutui.sprite = Resources.Load<Sprite>("UITexture/hutui/cs");
                }
                else if (Global.m_hutuiUrl == "com.calletia.mht2gp")
                {
                    btnhutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh2");
                }
                else if (Global.m_hutuiUrl == "com.calletia.killplane2")
                {
                    btnhutui.sprite = Resources.Load<Sprite>("UITexture/hutui/kp");
                }
                else if (Global.m_hutuiUrl == "com.calletia.fungames.bouncecutiejumpfever")
                {
                    btnhutui.sprite = Resources.Load<Sprite>("UITexture/hutui/pj");
                }
                else if (Global.m_hutuiUrl == "com.calletia.monster.gp")
                {
                    btnhutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh1");
                }
                // Pulses between scale 1.05 and 1, taking 0.7 s each way, in a sequence looped ten
                // million times.
                Tweener tw1 = btnhutui.transform.DOScale(Vector3.one * 1.05f, 0.7f);
                Tweener tw2 = btnhutui.transform.DOScale(Vector3.one, 0.7f);

                tw1.SetEase(Ease.Linear);
                tw2.SetEase(Ease.Linear);

                Sequence ddwseq = DOTween.Sequence();
                ddwseq.Append(tw1);
                ddwseq.Append(tw2);
                ddwseq.SetLoops(10000000);
            }else
            {
                btnhutui.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs when the title slide completes.
        /// </summary>
        void scoreactive()
        {
            mCanvas.transform.Find("score").GetComponent<Image>().gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the store page named by m_hutuiUrl and logs the click with that value.
        /// </summary>
        public void keyHutui()
        {
            Camera.main.SendMessage("playClickSound");
            androidMethd.toGooglePlay(Global.m_hutuiUrl);
            androidMethd.onEvent("hutui_click", "view,settlementFailed;url," + Global.m_hutuiUrl);
        }

        void Update()
        {
            
        }

        void ExitGiftDialog()
        {
            if (keyBackFlag == 0)
            {
                androidMethd.onEvent("faild_clickBack", "param,1");
                SceneManager.LoadScene("UIScene");
            }
            else
            {
                SceneManager.LoadScene("UIScene");
                androidMethd.onEvent("faild_clicRetry", "param,1");
            }
        }

        /// <summary>
        /// Loads UIScene, then asks Unity to unload assets that are no longer referenced.
        /// </summary>
        public void keyBack()
        {
            Camera.main.SendMessage("playClickSound");
            androidMethd.onEvent("faild_clickBack", "param,1");
            SceneManager.LoadScene("UIScene");
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// shareBack is subscribed before the share call and removes itself when invoked, so each
        /// press adds one handler that runs at most once.
        /// </summary>
        public void keyShare()
        {
            androidMethd.onEvent("faild_clickshare", "param,1");
            Camera.main.SendMessage("playClickSound");
            //share
            FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
            FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.calletia.sas", "title", "come with me attack the zombies", "https://pbs.twimg.com/media/DKDmyY3UQAAbOPI.jpg:large");
        }
        /// <summary>
        /// The reward needs both a successful share and mFaceBookShareReward being true. The flag
        /// is cleared and saved to PlayerPrefs under "fbshre" before anything is granted, so
        /// further successes only toast "Success" while it stays false.
        /// </summary>
        void shareBack(bool success, string result)
        {
            if (success)
            {
                if (Global.mFaceBookShareReward)
                {
                    Global.mFaceBookShareReward = false;
                    PlayerPrefs.SetString("fbshre", Global.mFaceBookShareReward.ToString());
                    PlayerPrefs.Save();
                    PlayerData.Diamond += 2;
                    androidMethd.onTdReward("fbshare", 2);
                    PlayerData.savtoFile();
                    // The toast language follows Global.resType, with English as the fallback.
                    if (res_Location.res_Location_cht == Global.resType)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享獎勵2金幣", Color.white);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享奖励2金币", Color.white);
                    }
                    else
                    {
                        ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time each day", Color.white);
                    }
                    // Spawns the reward dialog prefab and sets its amount to 2, matching the
                    // diamonds just added.
                    GameObject rgift = UnityEngine.GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
                    DialogGet dg = rgift.GetComponent<DialogGet>();
                    dg.num = 2;
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Success", Color.white);
                }
            }
            else
            {
                // On failure, the result string from the share call is shown as is.
                ShowToast((RectTransform)mCanvas.transform, result, Color.white);
            }
            FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
        }

        public void keyUpgrade()
        {
            Camera.main.SendMessage("playClickSound");
            androidMethd.onEvent("faild_clickupgrade", "param,1");
            // Unlike keyBack and keyRetry, this queues a target view in UIManager before UIScene
            // loads.
            UIManager.next_PrefabView = ui_view.ui_view_upgrade;
            SceneManager.LoadScene("UIScene");
        }

        /// <summary>
        /// Returns to UIScene without logging an event or queuing a view.
        /// </summary>
        public void keyRetry()
        {
            Camera.main.SendMessage("playClickSound");
            SceneManager.LoadScene("UIScene");
        }
    }
}
