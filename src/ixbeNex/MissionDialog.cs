/*
 * Shows a level's mission dialog. Start fills in the player's and the level's power, the level
 * image, the description and three star targets, then plays an opening scale tween whose end,
 * through actionStart, reveals the fight button. keyFight checks Phy and opens the buy dialog if
 * it is too low. It swaps to the warning panel once when the player's power is below the level's;
 * otherwise it spends Phy and loads the loading scene when a Spine icon animation completes.
 * keyExit collapses the visible panel and destroys the dialog through Exit, and keyUpgrade
 * switches to the upgrade view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;
using System.Collections;
namespace ixbeNex
{
	public class MissionDialog : BaseUI {

        /*UI 执行区域*/
        private Transform mCanvas;
        /// <summary>
        /// Stays null unless Start creates the guide panel, so actionStart checks it before use.
        /// </summary>
        private RectTransform mTeachPanel;

        [Tooltip("玩家战斗力")]public Text m_myPower; // 玩家战斗力
        [Tooltip("关卡战斗力")]public Text m_levelPower; // 关卡战斗力
        [Tooltip("正常面板")]public RectTransform m_normalPanel; // 正常面板
        [Tooltip("警告面板")]public RectTransform m_waringPanel; // 警告面板

        // Use this for initialization
        void Start ()
		{
			// The banner is removed again by both Exit and OnDestroy.
			AdsScript.showBanner();
			mCanvas = transform.Find("Canvas");	

			Button fightBtn = mCanvas.Find("btn_missionfight").GetComponent<Button>();
			// Hidden until the opening tween ends, so it cannot be pressed mid-animation.
			fightBtn.gameObject.SetActive(false);
			fightBtn.onClick.AddListener(keyFight);

			RectTransform missionRoot = mCanvas.Find("img_missionbg_1").GetComponent<RectTransform>();
			// Scale starts at (0.05, 0, 0). Y grows to 1 over 0.35s, while X waits 0.25s and then
			// takes 0.3s, so the X tween ends at 0.55s and its OnComplete calls actionStart.
			missionRoot.localScale = new Vector3(0.05f, 0f, 0f);
			missionRoot.DOScaleY (1f,0.35f);
			Tweener t = missionRoot.DOScaleX (1f,0.3f).SetEase(Ease.InOutQuint).SetDelay(0.25f);
			t.OnComplete(actionStart);


			m_myPower.text = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower() + "";
			m_levelPower.text = Global.mLevelData[PlayerData.mCurFightLevel].mPower + "";
			// A player power below the level's power is shown in red, and keyFight uses the same
			// comparison to decide on the warning panel.
			if(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower() < Global.mLevelData[PlayerData.mCurFightLevel].mPower)
            {
				m_myPower.color = Color.red;
            }
				
			Button backBtn = missionRoot.Find("btn_missionback").GetComponent<Button>();
			backBtn.onClick.AddListener(keyExit);

			Image bgImg = missionRoot.Find("img_mission_bg").GetComponent<Image>();
			bgImg.sprite = Resources.Load<Sprite>(Global.mLevelData[PlayerData.mCurFightLevel].mIcon);

			Text titleTxt = missionRoot.Find("txt_mission_1").GetComponent<Text>();
			titleTxt.text = Global.mLevelData[PlayerData.mCurFightLevel].mDescrib;

			// Levels of type 3 show no star targets, only the Activitytext object.
			if (Global.mLevelData[PlayerData.mCurFightLevel].mType == 3)
            {
				for (int i = 0;i < 3;i++)
                {
					Image starImg = missionRoot.Find("img_missionstar" + (i + 1)).GetComponent<Image>();
					starImg.gameObject.SetActive(false);
				}
				missionRoot.Find("Activitytext").gameObject.SetActive(true);
			}
			else 
			{
				//设置关卡目标
				for (int i = 0;i < 3;i++)
                {
					// Each target's text comes from Global.mStarTasks through the level's task id
					// in slot i. A value of 1 in mStarNum for this level and slot picks the lit
					// star sprite.
					int tempIdx = Global.mLevelData[PlayerData.mCurFightLevel].mTaskIds[i];
					Image starImg = missionRoot.Find("img_missionstar" + (i + 1)).GetComponent<Image>();
					if (PlayerData.mStarNum[PlayerData.mCurFightLevel][i] == 1)
                    {
						starImg.sprite = Resources.Load<Sprite>("UITexture/city/city_star");
					}
					else 
					{
						starImg.sprite =Resources.Load<Sprite>("UITexture/city/city_star2");
					}
					starImg.SetNativeSize();
					Text starTxt = starImg.transform.Find("txt_mission_" + (i + 1)).GetComponent<Text>();
					starTxt.text = Global.mStarTasks[tempIdx].mDescrib;
				}
			}

			//新手引导
			if(!PlayerData.mIsTeachGame0 || PlayerData.OpenedLevel==1)
            {
				GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
				mTeachPanel = go.GetComponent<RectTransform>();
				mTeachPanel.SetParent(mCanvas.transform,false);
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale = Vector3.one;
				GuidView guidView = go.GetComponent<GuidView>();
				guidView.setTargetObject(fightBtn.gameObject,(RectTransform)mCanvas,true);
				guidView.mTxtPanel.SetActive(false);
			}
		}
			
		public void actionStart()
        {
			// The button is looked up by name again rather than cached. The guide clip is updated
			// only now that the button is visible.
			mCanvas.Find("btn_missionfight").GetComponent<Button>().gameObject.SetActive(true);
			if(mTeachPanel!=null)
            {
				mTeachPanel.GetComponent<GuidView>().updateClip();
			}
        }

		public void buyPhyCallBack(buyType type) {
			// Only the flag is raised; the type argument is not read.
			Global.mUpdatePhy = true;
		}

		public void keyFight()
        {
			// Type 3 levels cost 2 Phy and others cost 1. For example, Phy 1 is enough for a
			// normal level but is blocked on a type 3 level, which shows the buy dialog and a
			// toast instead.
			if (PlayerData.Phy <= 0 || 
				(Global.mLevelData[PlayerData.mCurFightLevel].mType == 3 && PlayerData.Phy <= 1))
            {
				Camera.main.SendMessage("playSoundError");

				GameObject goo = Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_BuyPhyDialog");
				GameObject go = (GameObject)Instantiate (goo);
				BuyPowerDialog dia = go.GetComponent<BuyPowerDialog>();
				dia.buyCallback += buyPhyCallBack;

				ShowToast((RectTransform)mCanvas.transform ,"need more power", Color.white , "UITexture/img_toastbg",20);
				return;
			}
				

			Button fightBtn = mCanvas.Find("btn_missionfight").GetComponent<Button>();

			// The first press with too little power swaps the normal panel for the warning panel.
			// Once the normal panel is inactive, the same check falls through and the fight
			// starts.
			if(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower() < Global.mLevelData[PlayerData.mCurFightLevel].mPower
				&& m_normalPanel.gameObject.activeSelf)
            {
				fightBtn.gameObject.SetActive(false);
				m_normalPanel.gameObject.SetActive(false);
				m_waringPanel.gameObject.SetActive(true);
				m_waringPanel.DOScaleX(1f, 0.5f);
            }
            else
            {
				// If this level is one of the task levels, its id is cleared to -1 and its timer
				// is reset to the matching delta.
				if (PlayerData.mTaskLevelId1 == PlayerData.mCurFightLevel)
                {
					PlayerData.mTaskLevelId1 = -1;
					PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;
				}

				if (PlayerData.mTaskLevelId0 == PlayerData.mCurFightLevel)
                {
					PlayerData.mTaskLevelId0 = -1;
					PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
				}

				RectTransform missionRoot = mCanvas.Find("img_missionbg_1").GetComponent<RectTransform>();

				Button backBtn = missionRoot.Find("btn_missionback").GetComponent<Button>();
				Button backBtn2 = m_waringPanel.Find("btn_missionback").GetComponent<Button>();
				// Raycasts on all four buttons are turned off, so no further press can spend Phy
				// again or exit while the icon animation plays.
				m_waringPanel.Find("btnupgrade").GetComponent<Button>().image.raycastTarget = false;

				backBtn.image.raycastTarget = false;
				fightBtn.image.raycastTarget = false;
				backBtn2.image.raycastTarget = false;

				Transform t1 = mCanvas.Find("phyicon");
				t1.gameObject.SetActive(true);
				StartCoroutine("tiLiSound");
				// For type 3 the scene loads when phyicon2's animation completes, and showTiLiEft2
				// shows that icon 0.2s later. Otherwise phyicon's completion triggers startGame.
				if (Global.mLevelData [PlayerData.mCurFightLevel].mType == 3)
				{
					StartCoroutine("showTiLiEft2");
					PlayerData.Phy -= 2;
				} else
				{
					PlayerData.Phy -= 1;
					t1.GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.Complete += startGame;
				}
				Global.mUpdatePhy = true;

				Camera.main.SendMessage("playClickSound");
			}
		}

		IEnumerator tiLiSound()
		{
			// The sound plays 1.5s after the icon appears.
			yield return new WaitForSeconds (1.5f);
			Camera.main.SendMessage("playeSound","tili");
		}

		IEnumerator showTiLiEft2()
		{
			yield return new WaitForSeconds (0.2f);
			Component t = mCanvas.transform.Find ("phyicon2");
			t.gameObject.SetActive (true);
			StartCoroutine ("tiLiSound");
			t.GetComponent<Spine.Unity.SkeletonGraphic> ().AnimationState.Complete += startGame;
		}

		void startGame(Spine.TrackEntry entry)
		{
			Camera.main.SendMessage("playClickSound");
			// Both the ch and cht resource locations use the separate loading scene, and every
			// other location uses the default one.
			if (Global.resType == res_Location.res_Location_ch || 
				Global.resType == res_Location.res_Location_cht) {//中文
				UnityEngine.SceneManagement.SceneManager.LoadScene ("LoadingScene-ch");
			}
			else{
				UnityEngine.SceneManagement.SceneManager.LoadScene ("LoadingScene");
			}
		}

		public void Exit()
        {
			// OnDestroy also removes the banner, so destruction through keyUpgrade hides it too.
			AdsScript.DisBanner();
			Destroy(gameObject);
			Resources.UnloadUnusedAssets();
		}

		void OnDestroy()
        {
			AdsScript.DisBanner();
		}

		public void keyUpgrade() {
			Camera.main.SendMessage("playClickSound");
			UIManager manager = Camera.main.GetComponent<UIManager>();
		    // The upgrade view is loaded before this dialog is destroyed.
		    manager.setNextView(ui_view.ui_view_upgrade);
		    manager.loadView();
		    Destroy(gameObject);
		}

		public void keyExit() {
			// Collapses whichever panel is visible. X shrinks to 0.02 over 0.3s, while Y waits
			// 0.2s and then reaches 0 at 0.5s, and that completion calls Exit.
			if(m_normalPanel.gameObject.activeSelf)
            {
				Tweener t1 = m_normalPanel.DOScaleY(0f, 0.3f);
				m_normalPanel.DOScaleX(0.02f, 0.3f).SetEase(Ease.InOutQuint);
				t1.SetDelay(0.2f);
				t1.OnComplete(Exit);
			}
            else
            {
				Tweener t2 = m_waringPanel.DOScaleY(0f, 0.3f);
				m_waringPanel.DOScaleX(0.02f, 0.3f).SetEase(Ease.InOutQuint);
				t2.SetDelay(0.2f);
				t2.OnComplete(Exit);
			}
			
			// The fight button is hidden at once, so it cannot be pressed during the closing
			// tween.
			mCanvas.Find("btn_missionfight").GetComponent<Button>().gameObject.SetActive(false);

			Camera.main.SendMessage ("playClickSound");
		}
	}
}
