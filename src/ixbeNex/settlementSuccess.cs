/*
 * Runs the screen shown after a level is won: it records progress, stars, score, gold and
 * experience, then plays a timed reveal and opens each collected box in turn. Start does all the
 * bookkeeping and saves, then chains tweens: the title slide ends in actionInComplete, which shows
 * the score; the score tween ends in showLight, which shows the buttons and starts openBox.
 * openBox and boxOpenCompelete walk mCollectedBoxIds, each reward dialog exiting into
 * sellDialogExit. resumeTouch then re-enables the EventSystem that Start disabled and shows any
 * first-clear reward, rate prompt or ending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using lormeRel;

namespace ixbeNex
{
    public class SettlementSuccess : BaseUI
    {
        private GameObject mCanvas;
        /// <summary>
        /// Position in mCollectedBoxIds of the next box to open; openBox advances it before the
        /// reward dialog appears, so sellDialogExit can compare it with the list size.
        /// </summary>
        private int mBoxOpenIdx = 0;
        /// <summary>
        /// Spine box-opening animation, created on the first openBox call and reused for later
        /// boxes so that its Complete handler is added only once.
        /// </summary>
        private SkeletonGraphic mOpenBoxAnima;
        /// <summary>
        /// One entry per box unit collected in the fight, built in Start from
        /// Global.mCollectedBoxNum; a box id with count 2 appears twice.
        /// </summary>
        private List<int> mCollectedBoxIds = new List<int>();
        /// <summary>
        /// Despite the name, this holds the box id that boxOpenCompelete looks up in Global.mBox;
        /// -1 means none.
        /// </summary>
        private int mCurOpenedBoxIdx = -1;
        /// <summary>
        /// EventSystem object, disabled in Start so the reveal and box sequence cannot be tapped
        /// through, and re-enabled in resumeTouch.
        /// </summary>
        private GameObject mEVnetSystem;
        private AudioSource mAudioSource;
        /// <summary>
        /// Set in Start when the player first reaches level 3 or 5 without a stored "rate" key;
        /// resumeTouch shows the rate view once and clears it.
        /// </summary>
        private bool showRate = false;

        /// <summary>
        /// First-clear reward item id, or -1 when this win does not grant one; resumeTouch grants
        /// it and resets it to -1.
        /// </summary>
        private int rewardId = -1;
        /// <summary>
        /// Gold earned this win, stored XOR-masked with addGoldKey; adsBack recovers it with the
        /// same XOR.
        /// </summary>
        private int addGold;
        private int addGoldKey;
        private Text mTextGold;
        /// <summary>
        /// Set when progress reaches 16 opened levels; resumeTouch then instantiates the ending
        /// view.
        /// </summary>
        private bool m_showEnding = false;

        void Start()
        {

            // The music flag only stops this object's own AudioSource; the camera source used for
            // sound effects is left playing.
            m_showEnding = false;
            if (!Global.mMusicEnable)
            {
                GetComponent<AudioSource>().Stop();
            }
            Global.m_showcitypackage = true;
            Global.m_successCount++;
            Global.getHutuiUrl();
            // Sound effects such as the box-open sound are played through the main camera's
            // AudioSource.
            mAudioSource = Camera.main.GetComponent<AudioSource>();
            mCanvas = transform.Find("Canvas").gameObject;
            androidMethd.onMissionSuccess(Global.mLevelData[PlayerData.mCurFightLevel].mName);
            // Title starts 175 units above its layout position and slides back down over 0.5 s;
            // its completion callback reveals the score image.
            RectTransform title = mCanvas.transform.Find("Title").GetComponent<RectTransform>();
            Vector3 pos = title.localPosition;
            pos.y += 175;
            title.localPosition = pos;
            title.DOLocalMoveY(pos.y - 175, 0.5f).OnComplete(actionInComplete);
            // NPC starts 300 units to the left and slides back into place over the same 0.5 s.
            RectTransform trans_npc = mCanvas.transform.Find("npc").GetComponent<RectTransform>();
            Vector3 npcPos = trans_npc.localPosition;
            npcPos.x = npcPos.x - 300;
            trans_npc.localPosition = npcPos;
            trans_npc.DOLocalMoveX(npcPos.x + 300, 0.5f);
            LevelData mL = Global.mLevelData[PlayerData.mCurFightLevel];
            // Level is read before addExp below, so the gold and experience formulas use the level
            // the player had during the fight.
            int level = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level;

            // Progress advances only for story levels (mType 0) won at the current frontier;
            // replaying an earlier level leaves OpenedLevel and rewardId unchanged.
            if (mL.mType == 0 && PlayerData.OpenedLevel == PlayerData.mCurFightLevel)
            {
                rewardId = mL.RewardId;
                // Example: winning level 4 with OpenedLevel 4 sets it to 5, which then turns on
                // the rate prompt flag and techEndless below.
                PlayerData.OpenedLevel++;

                if (PlayerData.OpenedLevel >= 16)
                {
                    m_showEnding = true;
                }

                PlayerData.setAvhiveValue((int)AchivementType.localopened, PlayerData.OpenedLevel);

                if (PlayerData.OpenedLevel == 3 || PlayerData.OpenedLevel == 5)
                {
                    if (!PlayerPrefs.HasKey("rate"))
                    {
                        showRate = true;
                    }
                }

                if (PlayerData.OpenedLevel >= 5)
                {
                    if (PlayerData.OpenedLevel == 5)
                    {
                        Global.techEndless = true;
                    }

                    if (Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        if(Global.mSignaturestr2[8] != '3' &&
                        Global.mSignaturestr2[12] != 'f' &&
                        Global.mSignaturestr2[33] != 'b')
                        {
                            PlayerData.mListWeapon.Clear();
                            PlayerData.OpenedLevel = 5;
                        }
                    }
                }
            }
            // For fight level 4 the companion achievement keeps the highest saved-civilian count,
            // so a weaker run never lowers it.
            if (PlayerData.mCurFightLevel == 4)
            {
                if (Global.mSaveCivilianNum > PlayerData.getAchiveValues((int)AchivementType.companionnum))
                {
                    PlayerData.setAvhiveValue((int)AchivementType.companionnum, Global.mSaveCivilianNum);
                }
            }


            //判断任务是否完成
            int[] unComplete_Task = new int[] { -1, -1, -1 };
            // Number of the level's three star tasks that this run completes; it also selects the
            // next star and task slot to fill.
            int taskComplete = 0;
            for (int i = 0; i < 3; i++)
            {
                // Each completed task sets its star flag in PlayerData.mStarNum to 1; nothing here
                // resets it, so a star earned earlier stays.
                levelStarTast mTask = Global.mStarTasks[mL.mTaskIds[i]];
                bool complete = false;
                switch ((star_task_type)mTask.mType)
                {
                    case star_task_type.star_task_type_passLevel:
                        PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                        complete = true;
                        break;
                    case star_task_type.star_task_type_savecivilianNum:
                        if (Global.mSaveCivilianNum >= mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_hpPecent:
                        // Health fraction is scaled to a percentage before comparing, e.g. 0.75
                        // gives 75, which meets a requirement of 70.
                        if (Global.mHpPecnet * 100 >= mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_typ_monsterpass:
                        if (Global.mPassedMonsterNum >= mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_opendoor:
                        if (Global.mOpenHideDoor)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_usehandgun:
                        if (Global.mKeepUseHandGun)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_gettargetnum:
                        // Sums the counts of every collected item kind, so the requirement is met
                        // by the total, not by any single kind.
                        int all = 0;
                        foreach (KeyValuePair<int, int> k in Global.mCollectionNum)
                        {
                            all += k.Value;
                        }
                        if (mTask.mValue <= all)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_viphp:
                        if (Global.mVipHpPecent * 100 >= mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_useappointedGun:
                        if (Global.mKeepUseGunId == mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    case star_task_type.star_task_type_timelimite:
                        // Pass time is truncated first, e.g. 59.9 s becomes 59 and meets a 59 s
                        // limit.
                        if ((int)Global.mGamePassTime <= mTask.mValue)
                        {
                            PlayerData.mStarNum[PlayerData.mCurFightLevel][i] = 1;
                            complete = true;
                        }
                        break;
                    default:
                        break;
                }
                // Completed tasks fill the star and task slots from 0 upward in task order;
                // unfinished ones are placed after them by the next loop.
                Image star = mCanvas.transform.Find("star" + taskComplete).GetComponent<Image>();
                if (complete)
                {
                    mCanvas.transform.Find("task" + taskComplete).GetComponent<Text>().text = mTask.mDescrib;
                    star.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star");
                    star.rectTransform.localScale = Vector3.zero;
                    // Star scales from 0 to 1.2 then settles to 1.0, staggered by 0.3 s per star:
                    // the second star starts at 0.5 s and settles at 0.7 s.
                    var starScaleUp = star.rectTransform.DOScale(1.2f, 0.2f);
                    star.rectTransform.DOScale(1.0f, 0.1f).SetDelay(taskComplete * 0.3f + 0.2f + 0.2f);
                    starScaleUp.SetDelay(taskComplete * 0.3f + 0.2f);
                    taskComplete++;
                }
                else
                {
                    // Unfinished task ids are kept here, with -1 marking a completed slot, for the
                    // grey stars drawn next.
                    unComplete_Task[i] = mTask.mId;
                }
            }

            // Example: tasks 0 and 2 complete and task 1 fails, so star0 shows task 0, star1 task
            // 2, and star2 shows task 1 with the grey sprite.
            int startIdx = taskComplete;
            for (int i = 0; i < 3; i++)
            {
                if (unComplete_Task[i] >= 0)
                {
                    levelStarTast mTask = Global.mStarTasks[unComplete_Task[i]];
                    Image star = mCanvas.transform.Find("star" + startIdx).GetComponent<Image>();
                    mCanvas.transform.Find("task" + startIdx).GetComponent<Text>().text = mTask.mDescrib;
                    star.sprite = Resources.Load<Sprite>("UITexture/settle/settle_star2");
                    startIdx++;
                }
            }

            // scoreRate scales gold only (1.4 for three stars, 1.2 for two); goldExpRate, set with
            // the grade below, scales experience only.
            float scoreRate = 1.0f;
            float goldExpRate = 1.0f;
            if (taskComplete >= 3)
            {
                scoreRate += 0.4f;
            }
            else if (taskComplete >= 2) { scoreRate += 0.2f; }
            int scoreType = 0;
            // Grades run from 1 to 5; grade 5 needs all three stars and a pass time within 80% of
            // the limit, e.g. 48 s or less for a 60 s limit.
            if (taskComplete >= 3 && Global.mGamePassTime <= mL.mTimeLimit * 0.8f)
            {
                scoreType = 5;
                goldExpRate += 0.4f;
            }
            else if (taskComplete >= 3)
            {
                scoreType = 4;
                goldExpRate += 0.2f;
            }
            else if (taskComplete >= 2)
            {
                scoreType = 3;
                goldExpRate += 0.1f;
            }
            else if (taskComplete >= 1)
            {
                scoreType = 2;
                goldExpRate += 0.05f;
            }
            else
            {
                scoreType = 1;
            }
            if (mL.mType == 0)
            {
                // Story level grades are stored per level id; the latest result replaces any
                // earlier grade.
                PlayerData.mLevelScore[mL.mId] = scoreType;
            }
            //获得金币
            int killGold = (int)(scoreRate * (mL.Gold + mL.GoldCoe * level));
            // A fresh random key masks the gold amount held in addGold.
            addGoldKey = UnityEngine.Random.Range(0, 65535);
            addGold = addGoldKey ^ killGold;
            // Experience grows with the cube of level, e.g. ExpNum 50, ExpNumCoe 2 and level 4
            // give 50 + 128 = 178, times 1.4 for grade 5, truncated to 249.
            int killExp = (int)(goldExpRate * (mL.ExpNum + (level * level * level * mL.ExpNumCoe)));
            PlayerData.Gold = PlayerData.Gold + killGold;
            PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].addExp(killExp);
            androidMethd.onPurchase("Cash", killGold, 0);

            // Read after addExp, so the label and fill bar show the level and progress that
            // include this win; the label shows Level plus one.
            mCanvas.transform.Find("level").GetComponent<Text>().text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
            float expPercent = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
            mCanvas.transform.Find("exppecent").GetComponent<Image>().fillAmount = expPercent;
            Text gold = mCanvas.transform.Find("gold_num").GetComponent<Text>();
            gold.text = "x " + killGold;
            mTextGold = gold;
            Text boxNum = mCanvas.transform.Find("boxNum").GetComponent<Text>();
            int boxIdNum = 0;

            // 如果是第一关，并且第一次打开箱子，强制获得1号箱子
            if (!PlayerData.mIsTeachGame0 && Global.mCollectedBoxNum.Count == 0)
            {
                Global.mCollectedBoxNum.Add(1, 1);
            }
            // Expands counts into repeated ids, e.g. {1:2, 3:1} becomes [1, 1, 3], in the
            // dictionary's enumeration order.
            foreach (KeyValuePair<int, int> mC in Global.mCollectedBoxNum)
            {
                boxIdNum = boxIdNum + mC.Value;
                for (int i = 0; i < mC.Value; i++)
                {
                    mCollectedBoxIds.Add(mC.Key);
                }
            }

            // Activity levels (mType 3) show the activity item count and icon in this slot; the
            // collected boxes are still opened afterwards.
            if (Global.mLevelData[PlayerData.mCurFightLevel].mType == 3)
            {
                boxNum.text = "X " + Global.mGetActivityItem;
                mCanvas.transform.Find("boxicon").GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/battle_gold_3") as Sprite;
            }
            else
            {
                boxNum.text = "X " + boxIdNum;
            }
            //添加评分
            Image mtrans_img_score = mCanvas.transform.Find("score").GetComponent<Image>();
            // Indexed by the grade, so grades 1 to 5 pick the d, c, b, a and s images.
            string[] stats = new string[] { "settle_img_e", "settle_img_d", "settle_img_c", "settle_img_b", "settle_img_a", "settle_img_s" };
            mtrans_img_score.sprite = Resources.Load<Sprite>("UITexture/settle/" + stats[scoreType]);
            // Score image starts at 2.5 times its scale, slams to 0.8 after 0.7 s with a steep
            // ease, then at 1.0 s settles to 1.0 while shaking; the slam's completion starts
            // showLight.
            mtrans_img_score.rectTransform.localScale = mtrans_img_score.rectTransform.localScale * 2.5f;
            var mtScoreScale1 = mtrans_img_score.rectTransform.DOScale(0.8f, 0.3f);
            var mtScoreScale2 = mtrans_img_score.rectTransform.DOScale(1.0f, 0.05f);
            var mtScoreShake = mtrans_img_score.rectTransform.DOShakePosition(0.2f, 5, 10);
            mtScoreScale1.SetDelay(0.7f);
            mtScoreScale2.SetDelay(1.0f);
            mtScoreShake.SetDelay(1.0f);
            mtScoreScale1.SetEase(Ease.InQuint);
            mtScoreScale1.OnComplete(showLight);
            // Hidden until the title slide finishes, when actionInComplete shows it.
            mtrans_img_score.gameObject.SetActive(false);
            //添加特效
            Image light = mCanvas.transform.Find("light").GetComponent<Image>();
            // Light spins 180 degrees each second at a constant speed, looping for as long as the
            // view is open; it stays hidden until showLight.
            var l = light.rectTransform.DOBlendableRotateBy(new Vector3(0, 0, 180), 1.0f, RotateMode.Fast);
            l.SetLoops(1000000);
            l.SetEase(Ease.Linear);
            light.gameObject.SetActive(false);

            // Buttons stay hidden until showLight so they cannot be used before the reveal
            // finishes.
            mCanvas.transform.Find("btn_back").gameObject.SetActive(false);
            mCanvas.transform.Find("btn_next").gameObject.SetActive(false);
            mCanvas.transform.Find("btnshare").gameObject.SetActive(false);
            mCanvas.transform.Find("btnads").gameObject.SetActive(false);

            // Disabling the EventSystem blocks all UI input until resumeTouch runs at the end of
            // the box sequence.
            mEVnetSystem = GameObject.Find("EventSystem").gameObject;
            mEVnetSystem.SetActive(false);

            if (!PlayerData.mIsTeachGame0)
            {
                PlayerData.mIsTeachGame0 = true;
                androidMethd.onEvent("teach-compelteLevel", "param,1");
            }
            // Saves all progress, star, grade, gold and experience changes made above in one write
            // before any reward dialog appears.
            PlayerData.savtoFile();

            var img_hutui = title.Find("btnhutui").GetComponent<Image>();
            img_hutui.gameObject.SetActive(true);

            // The promotion button is shown only when Global.m_hutuiUrl is set; a matching value
            // picks its sprite, and any other value keeps the default one.
            if (!string.IsNullOrEmpty(Global.m_hutuiUrl))
            {
                if (Global.m_hutuiUrl == "com.calletia.fangkong")
                {
                    img_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/cs");
                }
                else if (Global.m_hutuiUrl == "com.calletia.mht2gp")
                {
                    img_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh2");
                }
                else if (Global.m_hutuiUrl == "com.calletia.killplane2")
                {
                    img_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/kp");
                }
                else if (Global.m_hutuiUrl == "com.calletia.fungames.bouncecutiejumpfever")
                {
                    img_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/pj");
                }
                else if (Global.m_hutuiUrl == "com.calletia.monster.gp")
                {
                    img_hutui.sprite = Resources.Load<Sprite>("UITexture/hutui/mh1");
                }

                // Pulses the button to 1.05 scale and back, 0.7 s each way, looped for as long as
                // the view is open.
                var tweener_1 = img_hutui.transform.DOScale(Vector3.one * 1.05f, 0.7f);
                var tweener_2 = img_hutui.transform.DOScale(Vector3.one * 1.00f, 0.7f);

                tweener_1.SetEase(Ease.Linear);
                tweener_2.SetEase(Ease.Linear);

                var sencense = DOTween.Sequence();
                sencense.Append(tweener_1);
                sencense.Append(tweener_2);

                sencense.SetLoops(10000000);
            }
            else
            {
                img_hutui.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs when the score slam finishes: shows the light and all buttons, then fades in the
        /// two navigation buttons over 1 s and starts the box sequence when the fade ends.
        /// </summary>
        void showLight()
        {
            mCanvas.transform.Find("light").gameObject.SetActive(true);

            GameObject btnBack = mCanvas.transform.Find("btn_back").gameObject;
            GameObject btnNext = mCanvas.transform.Find("btn_next").gameObject;
            btnBack.SetActive(true);
            btnNext.SetActive(true);
            mCanvas.transform.Find("btnshare").gameObject.SetActive(true);
            mCanvas.transform.Find("btnads").gameObject.SetActive(true);

            Image button_menu = btnBack.GetComponent<Image>();
            Image button_retry = btnNext.GetComponent<Image>();
            button_menu.DOFade(1, 1.0f);
            button_retry.DOFade(1, 1.0f).OnComplete(openBox);
        }

        /// <summary>
        /// Plays the open animation for the box at mBoxOpenIdx; the animation's Complete event
        /// drives boxOpenCompelete, which rolls and shows the reward.
        /// </summary>
        void openBox()
        {
            // With no boxes the sequence ends at once and input comes back via resumeTouch, and no
            // box animation is ever created.
            if (mCollectedBoxIds.Count <= 0)
            {
                resumeTouch();
                return;
            }
            int boxId = mCollectedBoxIds[mBoxOpenIdx];
            if (mOpenBoxAnima == null)
            {
                // Created once, it drops in from 500 units above to the centre over 0.3 s.
                GameObject obj = Instantiate(Resources.Load("Prefabs/UI_openbox")) as GameObject;
                SkeletonGraphic anim = obj.GetComponent<SkeletonGraphic>();
                anim.rectTransform.parent = mCanvas.transform;
                anim.rectTransform.localScale = Vector3.one;
                anim.rectTransform.localPosition = new Vector3(0, 500, 0);
                anim.rectTransform.DOLocalMoveY(0, 0.3f);
                mOpenBoxAnima = anim;
                mOpenBoxAnima.AnimationState.Complete += boxOpenCompelete;
            }
            LevelData mData = Global.mLevelData[PlayerData.mCurFightLevel];
            // Levels of type 1 or 2 always use open2; other levels use open1 up to fight level 5,
            // open2 for 6 to 9 and open3 beyond, e.g. level 7 plays open2.
            if (mData.mType == 1 || mData.mType == 2)
            {
                mOpenBoxAnima.AnimationState.SetAnimation(0, "open2", false);
            }
            else
            {
                if (PlayerData.mCurFightLevel <= 5)
                {
                    mOpenBoxAnima.AnimationState.SetAnimation(0, "open1", false);
                }
                else if (PlayerData.mCurFightLevel <= 9)
                {
                    mOpenBoxAnima.AnimationState.SetAnimation(0, "open2", false);
                }
                else
                {
                    mOpenBoxAnima.AnimationState.SetAnimation(0, "open3", false);
                }

            }
            mCurOpenedBoxIdx = boxId;
            // Advanced before the reward dialog exists, so by the time sellDialogExit runs it
            // already counts this box as opened.
            mBoxOpenIdx++;
            AudioManager.playAudio(mAudioSource, "ui_openStrongbox");
        }

        /// <summary>
        /// Handles every Complete event of the box animation; only the three open animations go on
        /// to roll a reward.
        /// </summary>
        void boxOpenCompelete(Spine.TrackEntry entry)
        {
            if (!entry.animation.name.Equals("open1") &&
           !entry.animation.name.Equals("open2") &&
           !entry.animation.name.Equals("open3"))
            {
                return;
            }
            structBox mData = Global.mBox[mCurOpenedBoxIdx];
            // Random.Range with int bounds excludes the maximum, so rdm is 1 to 99.
            int rdm = UnityEngine.Random.Range(1, 100);
            int all = 0;
            int idx = 0;
            PROP_ITEM dropType;
            // Weighted pick over cumulative weights: with {50, 30, 20} and rdm 65 the running sums
            // are 50 then 80, so idx 1. If no sum reaches rdm, idx stays 0 and the first drop type
            // is used.
            for (int i = 0; i < mData.mDropTypeRdm.Length; i++)
            {
                all += mData.mDropTypeRdm[i];
                if (all >= rdm)
                {
                    idx = i;
                    break;
                }
            }
            all = 0;
            dropType = (PROP_ITEM)mData.mDropType[idx];
            if (dropType == PROP_ITEM.PROP_ITEM_GUN)
            {
                // Weapon and equipment rewards share the same dialog prefab, with its reward title
                // and description turned on.
                GameObject objSell = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")) as GameObject;
                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("rewardtitle").gameObject.SetActive(true);
                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("TextDes").gameObject.SetActive(true);
                SellDialog dialog = objSell.GetComponent<SellDialog>();
                dialog.DisSell();
                int rdm2 = UnityEngine.Random.Range(1, 100);
                int all2 = 0;
                int idx2 = -1;
                // Same cumulative pick over the box's weapon weights; if no sum reaches rdm2, idx2
                // stays -1 and no weapon is added.
                for (int i = 0; i < mData.mWpsRdm.Length; i++)
                {
                    all2 = all2 + mData.mWpsRdm[i];
                    if (all2 >= rdm2)
                    {
                        idx2 = i;
                        break;
                    }
                }
                if (idx2 >= 0)
                {
                    playerWeapon wpData = PlayerData.addWeapon(mData.mDropWps[idx2]);
                    androidMethd.onPurchase(wpData.getWpData().mName, 1, 0);
                    androidMethd.onEvent("getWeapon", "name," + wpData.getWpData().mName + ";des,openbox;level," + PlayerData.mCurFightLevel);
                    mCurOpenedBoxIdx = -1;
                    dialog.wpData = wpData;
                }
                // Closing the dialog calls sellDialogExit, which opens the next box or ends the
                // sequence.
                dialog.mExitCallback = sellDialogExit;
            }
            else if (dropType == PROP_ITEM.PROP_ITEM_EQUIP)
            {
                GameObject objSell = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")) as GameObject;
                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("rewardtitle").gameObject.SetActive(true);
                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("TextDes").gameObject.SetActive(true);
                SellDialog dialog = objSell.GetComponent<SellDialog>();
                int rdm2 = UnityEngine.Random.Range(1, 100);
                int all2 = 0;
                int idx2 = -1;
                // Same cumulative pick over the box's equipment weights.
                for (int i = 0; i < mData.mEpsRdm.Length; i++)
                {
                    all2 = all2 + mData.mEpsRdm[i];
                    if (all2 >= rdm2)
                    {
                        idx2 = i;
                        break;
                    }
                }
                playerEquip eqpData = PlayerData.addEquip(mData.mDropEps[idx2]);
                mCurOpenedBoxIdx = -1;
                dialog.eqpData = eqpData;
                androidMethd.onPurchase(eqpData.getEquipData().mName, 1, 0);
                androidMethd.onEvent("getEquip", "name," + eqpData.getEquipData().mName + ";des,openbox;level," + PlayerData.mCurFightLevel);
                dialog.DisSell();
                dialog.mExitCallback = sellDialogExit;
            }
            else if (dropType == PROP_ITEM.PROP_ITEM_SUIPIAN)
            {
                GameObject objSell = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_GetSuipian")) as GameObject;
                SuipianDialog dialog = objSell.GetComponent<SuipianDialog>();
                List<int> mSendSuipIds = new List<int>();
                int dropSuipiaNum = 0;
                // Repeats whole passes until at least mSuipTypeMinNum distinct fragment kinds are
                // chosen; each pass gives every kind not yet chosen one roll against its
                // percentage.
                while (mSendSuipIds.Count < mData.mSuipTypeMinNum)
                {
                    for (int i = 0; i < mData.mSuipianIdx.Length; i++)
                    {
                        if (!mSendSuipIds.Contains(mData.mSuipianIdx[i]))
                        {
                            if (UnityEngine.Random.Range(1, 100) <= mData.mSuipianRdm[i])
                            {
                                mSendSuipIds.Add(mData.mSuipianIdx[i]);
                                // Int range with exclusive maximum: bounds [2, 5] give 2, 3 or 4
                                // fragments.
                                int num = UnityEngine.Random.Range(mData.mSuipianNum[i][0], mData.mSuipianNum[i][1]);
                                PlayerData.setSuiPianNum(mData.mSuipianIdx[i], PlayerData.getSuiPianNum(mData.mSuipianIdx[i]) + num);
                                suiPianData suipData = Global.mSuiPians[mData.mSuipianIdx[i]];
                                // The dialog has three slots; the first two drops fill slots 1 and
                                // 2 and every later drop writes into slot 3.
                                if (dropSuipiaNum == 0)
                                {
                                    dialog.mIcon1.sprite = Resources.Load<Sprite>(suipData.mIcon);
                                    dialog.mText1.text = suipData.mName + System.Environment.NewLine + "X" + num;
                                }
                                else if (dropSuipiaNum == 1)
                                {
                                    dialog.mIcon2.sprite = Resources.Load<Sprite>(suipData.mIcon);
                                    dialog.mText2.text = suipData.mName + System.Environment.NewLine + "X" + num;
                                }
                                else
                                {
                                    dialog.mIcon3.sprite = Resources.Load<Sprite>(suipData.mIcon);
                                    dialog.mText3.text = suipData.mName + System.Environment.NewLine + "X" + num;
                                }
                                dropSuipiaNum++;
                                androidMethd.onEvent("Suipian:" + suipData.mName, "getlevel," + Global.mLevelData[PlayerData.mCurFightLevel].mName + ";getNum," + num);
                            }
                        }
                    }
                }
                // Hides slots that no drop filled.
                if (dropSuipiaNum == 1)
                {
                    dialog.mIcon2.gameObject.SetActive(false);
                    dialog.mText2.gameObject.SetActive(false);
                    dialog.mIcon3.gameObject.SetActive(false);
                    dialog.mText3.gameObject.SetActive(false);
                }
                else if (dropSuipiaNum == 2)
                {
                    dialog.mIcon3.gameObject.SetActive(false);
                    dialog.mText3.gameObject.SetActive(false);
                }
                dialog.mExitCallback = sellDialogExit;
            }
            // Saves the rolled reward as soon as it is granted, before the player closes the
            // dialog.
            PlayerData.savtoFile();
        }

        /// <summary>
        /// Reward dialogs call this on exit; it opens the next box, or once every box is done,
        /// removes the box animation and restores input.
        /// </summary>
        void sellDialogExit(bool issell)
        {
            // Example: with three boxes, mBoxOpenIdx reaches 3 during the third openBox, so the
            // third dialog's exit ends the sequence.
            if (mBoxOpenIdx >= mCollectedBoxIds.Count)
            {
                mCanvas.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(resumeTouch);
                Destroy(mOpenBoxAnima.gameObject);
            }
            else
            {
                openBox();
            }
        }

        /// <summary>
        /// Final step of the sequence: re-enables input, then shows at most one of the first-clear
        /// reward and the rate prompt per call; the ending view is checked on every call.
        /// </summary>
        void resumeTouch()
        {
            mEVnetSystem.SetActive(true);
            if (rewardId >= 0)
            {
                // The first-clear reward uses the same dialog prefab as box rewards; the level's
                // mrewardType picks weapon (0) or equipment (anything else).
                GameObject objSell = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")) as GameObject;
                SellDialog dialog = objSell.GetComponent<SellDialog>();
                dialog.disSell = true;
                dialog.DisSell();

                if (Global.mLevelData[PlayerData.mCurFightLevel].mrewardType == 0)
                {
                    playerWeapon wpData = PlayerData.addWeapon(rewardId);
                    dialog.wpData = wpData;
                }
                else
                {
                    playerEquip eqpData = PlayerData.addEquip(rewardId);
                    dialog.eqpData = eqpData;
                }

                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("rewardtitle").gameObject.SetActive(true);
                objSell.transform.Find("Canvas").Find("img_equipbox_1").Find("TextDes").gameObject.SetActive(true);

                // The first-clear dialog exits back into resumeTouch, which goes on to what follows
                // it. rewardId is cleared here, so the reward is granted once.
                rewardId = -1;
                dialog.mExitCallback = delegate { resumeTouch(); };
                PlayerData.savtoFile();
            }
            else if (showRate)
            {
                // Cleared before showing so a later resumeTouch call does not open the prompt
                // again.
                showRate = false;
                androidMethd.onEvent("Rate_popup_winlevel", "param,1");
                GameObject objRate = Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_appraise") as GameObject;
                GameObject objRateView = GameObject.Instantiate(objRate);
                RateView tmpView = objRateView.GetComponent<RateView>();
                // Logs a rate click only when the rate view set the "rate" key before closing.
                tmpView.exitCallBack += delegate ()
                {
                    if (PlayerPrefs.HasKey("rate"))
                    {
                        androidMethd.onEvent("Rate_click_winlevel", "param,1");
                    }
                };
            }

            if (m_showEnding)
            {
                GameObject obj = Resources.Load("Prefabs/" + Global.mResRoottPath + "EndingView") as GameObject;
                GameObject.Instantiate(obj);
            }
        }

        /// <summary>
        /// Title slide completion callback; unhides the score image whose delayed tweens were
        /// already started in Start.
        /// </summary>
        private void actionInComplete()
        {
            mCanvas.transform.Find("score").gameObject.SetActive(true);
        }

        void Update()
        {

        }

        /// <summary>
        /// Promotion button handler; plays the click sound, opens the store page for
        /// Global.m_hutuiUrl and logs the click.
        /// </summary>
        public void keyHutui()
        {
            Camera.main.SendMessage("playClickSound");
            androidMethd.toGooglePlay(Global.m_hutuiUrl);
            androidMethd.onEvent("hutui_click", "view,settlementSuccess;url," + Global.m_hutuiUrl);
        }

        /// <summary>
        /// Ad button handler; does nothing while a video is already showing, otherwise clears any
        /// earlier video callbacks before subscribing adsBack and requesting a video.
        /// </summary>
        public void keyAds()
        {

            if (AdsScript.hasVideoView)
            {
                return;
            }

            AdsScript.clearDelegate();
            androidMethd.onEvent("click_ads", "view,settlemsntSuccess");
            Camera.main.SendMessage("playClickSound");
            AdsScript.mVideoCallback += adsBack;
            AdsScript.RequestVideo("");
        }

        /// <summary>
        /// Share button handler; shareBack is subscribed before sharing and unsubscribes itself
        /// when the result arrives.
        /// </summary>
        public void keyShare()
        {
            Camera.main.SendMessage("playClickSound");
            FaceBookUtils.FaceBookInstance.mShareCallBack += shareBack;
            FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.calletia.sas", "title", "come with me attack the zombies", "https://pbs.twimg.com/media/DKDmyY3UQAAbOPI.jpg:large");
        }

        /// <summary>
        /// Resets the static ad state so a video callback cannot reach this view after it is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            AdsScript.hasVideoView = false;
            AdsScript.clearDelegate();
        }

        /// <summary>
        /// Video result: on success grants this win's gold a second time, hides the ad button so it
        /// can be claimed once, and shows a reward dialog with a toast in the current language.
        /// </summary>
        void adsBack(bool success, string paltom)
        {

            if (success)
            {
                // XOR with the same key undoes the masking done in Start, returning killGold.
                int realGold = addGold ^ addGoldKey;
                androidMethd.onPurchase("Cash", realGold, 0);
                PlayerData.Gold += realGold;
                PlayerData.savtoFile();

                mCanvas.transform.Find("btnads").gameObject.SetActive(false);

                GameObject obj = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_watchad")) as GameObject;
                DialogGet dialog = obj.GetComponent<DialogGet>();
                dialog.num = realGold;
                dialog.mRewardicom = "UITexture/achievement/achievevment_gift_1";

                RectTransform con = (RectTransform)dialog.transform.Find("Canvas");

                if (Global.resType == res_Location.res_Location_en)
                    ShowToast(con, "Cash X " + realGold, Color.white, "UITexture/img_toastbg", 20);
                else if (Global.resType == res_Location.res_Location_ch)
                    ShowToast(con, "现金 x " + realGold, Color.white, "UITexture/img_toastbg", 20);
                else
                    ShowToast(con, "現金 x " + realGold, Color.white, "UITexture/img_toastbg", 20);

                androidMethd.onEvent("ads_reward_success", "view,settlemsntSuccess");
            }
            else
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/UI_msgDialog")) as GameObject;
                androidMethd.onEvent("ads_reward_faild", "view,settlemsntSuccess");
            }

            // Unsubscribes in both outcomes so a later video does not reward this screen again.
            AdsScript.mVideoCallback -= adsBack;
        }

        /// <summary>
        /// Share result: the first successful share while Global.mFaceBookShareReward is set adds 2
        /// diamonds and stores the cleared flag in PlayerPrefs under "fbshre"; later shares only
        /// show a toast.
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
                    PlayerData.Diamond = (PlayerData.Diamond + 2);
                    androidMethd.onTdReward("fbshare", 2);
                    PlayerData.savtoFile();

                    if (res_Location.res_Location_cht == Global.resType)
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                    else if (Global.resType == res_Location.res_Location_ch)
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                    else
                        ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);

                    GameObject obj = Instantiate(Resources.Load("Prefabs/" + Global.mResRoottPath + "UI_watchad")) as GameObject;
                    DialogGet dialog = obj.GetComponent<DialogGet>();
                    dialog.num = 2;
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
            FaceBookUtils.FaceBookInstance.mShareCallBack -= shareBack;
        }

        /// <summary>
        /// Back and next handlers both play the click sound, load "UIScene" and unload unused
        /// assets.
        /// </summary>
        public void keyBack()
        {
            Camera.main.SendMessage("playClickSound");
            UnityEngine.SceneManagement.SceneManager.LoadScene("UIScene");
            Resources.UnloadUnusedAssets();
        }

        public void keyNext()
        {
            Camera.main.SendMessage("playClickSound");
            UnityEngine.SceneManagement.SceneManager.LoadScene("UIScene");
            Resources.UnloadUnusedAssets();
        }
    }
}
