/*
 * Runs the endless-mode lobby screen. On Start it slides the four panels in, restores the
 * bought-buffer bitmask, picks which gift package the title button offers, and shows at most one
 * popup chain (daily reward, sale gift, periodic gift or rate dialog). Update plays a purchase
 * effect and box dialog while Global.mupdateBuy is set, and ticks the sale countdown. Button
 * handlers either open dialogs whose callbacks refresh the currency labels, or run actionExit,
 * whose finished tween hands control to UIManager. Starting a game costs power and waits for a
 * Spine animation to complete before loading the loading scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace ixbeNex
{
    public class EndlessView : BaseUI
    {

        /// <summary>
        /// Root of every Find path used here; "title", "leftpanel", "right" and "bottom" must exist
        /// under it for the enter and exit animations.
        /// </summary>
        public Canvas mCanvas;
        [Tooltip("礼包时间倒计时")]
        public Text m_Time;

        /// <summary>
        /// Spine effect on the package button, hidden unless the chosen package index is 16, 20 or
        /// 17.
        /// </summary>
        public SkeletonGraphic m_packageeft;

        void Start()
        {

			if (Global.mRequestIntisAds) 
			{
				Global.mRequestIntisAds = false;
				AdsScript.RequestInterstitial();
			}

			// Tweens and WaitForSeconds here run on scaled time, so a zero scale left by an
			// earlier scene would freeze the whole view.
			Time.timeScale = 1.0f;

			RectTransform mTitle   = (RectTransform)mCanvas.transform.Find("title");
			RectTransform mLeft    = (RectTransform)mCanvas.transform.Find("leftpanel");
			RectTransform mRight   = (RectTransform)mCanvas.transform.Find("right");
			RectTransform mBottom  = (RectTransform)mCanvas.transform.Find("bottom");

			// Each panel is first pushed off-screen (title up 300, left panel left 500, right
			// panel right 500, bottom down 300), then tweened back to its layout position over 0.5
			// s, giving a slide-in from all four edges.
			Vector3 pos = mTitle.localPosition;
			pos.y += 300.0f;
			mTitle.localPosition = pos;
			mTitle.DOLocalMoveY(pos.y - 300.0f, 0.5f);

			pos = mLeft.localPosition;
			pos.x -= 500.0f;
			mLeft.localPosition = pos;
			mLeft.DOLocalMoveX(pos.x + 500.0f, 0.5f);;

			pos = mRight.localPosition;
			pos.x += 500.0f;
			mRight.localPosition = pos;
			mRight.DOLocalMoveX(pos.x - 500.0f, 0.5f);

			pos = mBottom.localPosition;
			pos.y -= 300.0f;
			mBottom.localPosition = pos;
			mBottom.DOLocalMoveY(pos.y + 300.0f, 0.5f);

			// Bit i set in this persisted mask means buffer i was already bought; updateBtns reads
			// bits 0 to 4.
			Global.mBuyBuffer = PlayerPrefs.GetInt ("wujinbuf", 0);

			// A best score of zero or less hides the record label and value rather than showing 0.
			if (lormeRel.PlayerData.WujinScore <= 0) 
			{
				mBottom.Find ("txtrecode").gameObject.SetActive (false);
				mBottom.Find ("bscore").gameObject.SetActive (false);
			} 
			else 
			{
				mBottom.Find ("bscore").GetComponent<Text>().text = ""+lormeRel.PlayerData.WujinScore;
			}

		    Button keypackage = mTitle.Find("package").GetComponent<Button>();
            keypackage.onClick.AddListener(() => keyPackage());

			// A currently running sale item takes priority; otherwise the dialog package index is
			// used.
			int valididx = Global.getCurSaleItem ();
			if (valididx >= 0) {
				Global.mPackageIdx = valididx;
			} else {
				Global.mPackageIdx = Global.getShopIdxForDialog ();
			}

			m_packageeft.gameObject.SetActive (false);

			// The index picks the button sprite. Indices not listed keep the prefab's sprite, and
			// only 16, 20 and 17 also turn on the Spine effect, with animation "2" or "3" looping.
			if (Global.mPackageIdx == 11) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_12");
			} else if (Global.mPackageIdx == 8) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_6");
			} else if (Global.mPackageIdx == 9) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_7");
			} else if (Global.mPackageIdx == 10) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_8");
			} else if (Global.mPackageIdx == 15) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_9");
			} else if (Global.mPackageIdx == 16 || Global.mPackageIdx == 20 ) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_10");
				m_packageeft.gameObject.SetActive (true);
				m_packageeft.AnimationState.SetAnimation (0, "2", true);
			} else if (Global.mPackageIdx == 17 ) {
				keypackage.image.sprite = Resources.Load<Sprite> ("UITexture/city/city_btn_11");
				m_packageeft.gameObject.SetActive (true);
				m_packageeft.AnimationState.SetAnimation (0, "3", true);
			}

			updateBtns ();

            UpdateCash();
            UpdateGold();
			updateRole ();

			// A pending daily reward opens first; its exit callback may then open the sale gift,
			// so the two never open together from Start.
			if (lormeRel.PlayerData.mCanGetDailyReward) {

				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath + "UI_register"));
				DailyReward dailyView = obj.GetComponent<DailyReward> ();
				dailyView.exitCallBack += DailyRewardExit;

			} else {

				// The sale popup opens automatically only once per flag, only while valididx shows
				// an active sale, outside the endless tutorial and after level 3 is opened.
				if (Global.mshowSaleShop && valididx >= 0 && Global.techEndless == false && lormeRel.PlayerData.OpenedLevel >= 3) {

					Global.mshowSaleShop = false;

					keyPackage ();
				}
			}

			// After two or more counted endless runs the counter resets and a gift dialog opens.
			// Indices of 28 and up use the UI_M16gift prefab and lower ones use UI_shopgift; a
			// negative index shows nothing but still resets the counter.
			if (Global.m_endlessNum >= 2) {

				Global.m_endlessNum = 0;

				int idx = Global.getShopIdxForDialog ();

				if (idx >= 0) {

					if (idx >= 28) {

						GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Global.mResRoottPath + "UI_M16gift"));
						GiftDialog gd = obj.GetComponent<GiftDialog> ();
						gd.mCallBack = new GiftDialog.DialogExit (packageCallBack);
						gd.Shpoidx = idx;

					} else {
					
						GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/" + Global.mResRoottPath + "UI_shopgift"));
						GiftDialog gd = obj.GetComponent<GiftDialog> ();
						gd.mCallBack = new GiftDialog.DialogExit (packageCallBack);
						gd.Shpoidx = idx;
					
					}
				}

			} else if (Global.m_endlessShowRate) {

				Global.m_endlessShowRate = false;

				// The rate prompt is logged when shown, and a click is logged only if the dialog
				// left a "rate" key in PlayerPrefs when it closed.
				lormeRel.androidMethd.onEvent ("Rate_popup_endless","param,1");
				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath + "UI_appraise"));
				RateView ratev = obj.GetComponent<RateView> ();
				ratev.exitCallBack += () => {
					if( PlayerPrefs.HasKey("rate")) {
						lormeRel.androidMethd.onEvent("Rate_click_endless","param,1");
					}
				};
			}
        }

		/// <summary>
		/// Runs when the daily reward dialog closes; it applies the same sale-gift conditions as
		/// Start, except that the tutorial flag is not checked and isSaleItem is tested in place of
		/// valididx.
		/// </summary>
		private void DailyRewardExit(bool getreward)
		{
			if (Global.mshowSaleShop && Global.isSaleItem(Global.mPackageIdx) && lormeRel.PlayerData.OpenedLevel >= 3) 
			{
				Global.mshowSaleShop = false;

				keyPackage ();
			}
		}

        private shopItem mcurPackageIdx = shopItem.shopItem_14;
        private void keyPackage()
        {
			// The dialog is given Global.mPackageIdx as chosen in Start, and packageCallBack
			// refreshes both currency labels when it exits.
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath + "UI_shopgift"));
			GiftDialog gd = obj.GetComponent<GiftDialog>();
			gd.mCallBack = new GiftDialog.DialogExit(packageCallBack);
            gd.Shpoidx = Global.mPackageIdx;


			Camera.main.SendMessage ("playClickSound");

			lormeRel.androidMethd.onEvent("click_gift","param,"+ mcurPackageIdx+";view,endless");
        }

        private void packageCallBack()
        {
            UpdateCash();
            UpdateGold();
        }

        void Update()
        {

			// Runs every frame while the flag is set. Indices 8 and up spawn the success Spine
			// effect on the canvas, destroyed after 2.4 s. Indices 16 and 20 add a box dialog with
			// five of box 1, index 17 five of box 2, and index 11 twenty each of boxes 4 and 5.
			if (Global.mupdateBuy && Global.mcurBuyidx >= 8 ) {

				GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/buy_inShopSuccess"));
				SkeletonGraphic sg = obj.GetComponent<SkeletonGraphic> ();
			
				// Reparenting keeps the world position, so localPosition is zeroed afterwards to
				// centre the effect on the canvas.
				obj.transform.parent = mCanvas.transform;
				obj.transform.localPosition = Vector3.zero;

				sg.startingAnimation = "buy1";
				sg.Initialize (true);

				Destroy (obj, 2.4f);

				if (Global.mcurBuyidx == 16 || Global.mcurBuyidx == 20 ) {
					GameObject descobj = Instantiate (Resources.Load ("Prefabs/ui_openBoxDialog")) as GameObject;
					OpenBoxDialog stdialog = descobj.GetComponent<OpenBoxDialog> ();
					stdialog.m_BoxIdx = 1;
					stdialog.m_BoxNum = 5; 
					stdialog.m_LastViewObject = this.gameObject;
				} else if (Global.mcurBuyidx == 17) {
					GameObject descobj = Instantiate (Resources.Load ("Prefabs/ui_openBoxDialog")) as GameObject;
					OpenBoxDialog stdialog = descobj.GetComponent<OpenBoxDialog> ();
					stdialog.m_BoxIdx = 2;
					stdialog.m_BoxNum = 5; 
					stdialog.m_LastViewObject = this.gameObject;
				} else if (Global.mcurBuyidx == 11) {
					GameObject descobj = Instantiate (Resources.Load ("Prefabs/ui_openBoxDialog")) as GameObject;
					OpenBoxDialog stdialog = descobj.GetComponent<OpenBoxDialog> ();
					// 宝箱
					stdialog.m_BoxIdx = 4;
					stdialog.m_BoxNum = 20;
					stdialog.m_BoxIdx2 = 5;
					stdialog.m_BoxNum2 = 20;
					stdialog.m_LastViewObject = this.gameObject;
				}
			}

			if (Global.isSaleItem (Global.mPackageIdx)) 
			{
				// Remaining seconds = mSaleItemDelta minus the time elapsed since the sale start,
				// where both times are Unix-epoch seconds in UTC.
				double d_start = Global.mCurSaleItemTime [0];

				TimeSpan ts = System.DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, 0);
				double d_now = ts.TotalSeconds;

				double diff = d_now - d_start;

				int itotaltime = (int)(Global.mSaleItemDelta - diff);

				// Example: 3725 seconds left gives hour 3725/3600 = 1, min (3725-3600)/60 = 2, sec
				// 125%60 = 5, shown as "01 : 02 : 05".
				int hour = itotaltime / (60 * 60);
				int min = (itotaltime - hour * 60 * 60) / 60;
				int sec = (itotaltime - hour * 60 * 60) % 60;

				string time = "";

				if(hour < 10 )
				{
					time += "0";
				}
				time += hour;

				time += " : ";

				if( min < 10 )
				{
					time +="0";
				}

				time += min;

				time += " : ";

				if( sec < 10 )
				{
					time += "0";
				}

				time += sec;

				m_Time.text = time;
				
			} 
			else 
			{
				// When no sale is active the countdown label is hidden; nothing here shows it
				// again.
				m_Time.gameObject.SetActive (false);
			}
        }

		/// <summary>
		/// idx selects both the buffer entry and its bit, so it must be within Global.mWujinBuffer
		/// and, to match updateBtns, between 0 and 4.
		/// </summary>
		public void keyBuyBuffer(int idx)
		{
			lormeRel.wujingBufferData bufd = Global.mWujinBuffer [idx];
			// Too little Gold opens the shop dialog with a toast instead of buying, and nothing is
			// deducted.
			if (lormeRel.PlayerData.Gold < bufd.Price) 
			{
				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"UI_shop1"));
				ShopDialog shopv = obj.GetComponent<ShopDialog>();
				shopv.setInitToast("need more cash");
				shopv.mCallBack += shodialogBuyCallback;
				Camera.main.SendMessage ("playSoundError");
				return ;
			}

			Camera.main.SendMessage ("playClickSound");
			lormeRel.PlayerData.Gold -= bufd.Price;
			UpdateCash ();

			// Example: idx 2 ORs in 4, so a mask of 1 becomes 5; the mask is saved at once so the
			// purchase survives a restart.
			Global.mBuyBuffer = Global.mBuyBuffer | (1 << idx);

			PlayerPrefs.SetInt ("wujinbuf", Global.mBuyBuffer);
			PlayerPrefs.Save ();

			lormeRel.androidMethd.onEvent ("endless_buyBuffer", "bufferIdx,"+idx);

			updateBtns ();
		}

		private void updateBtns()
		{
			// Buttons buy1 to buy5 map to bits 0 to 4. A bought one gets the sold-out sprite and
			// stops receiving raycasts, so it cannot be clicked again; an unbought one only has
			// its raycasts re-enabled.
			for (int i = 0; i < 5; i++) 
			{
				Button buy = mCanvas.transform.Find ("leftpanel").Find ("buy" + (i + 1)).GetComponent<Button> ();
				if ( ( Global.mBuyBuffer & (1<<i)) != 0)
				{
					buy.image.raycastTarget = false;
					buy.image.sprite = Resources.Load<Sprite> ("UITexture/endless/endless_shop_6_1");
				} 
				else 
				{
					buy.image.raycastTarget = true;
				}
			}
		}

        private void shodialogBuyCallback() {
            UpdateGold();
            UpdateCash();
        }

		private void buyPhyCallBack(buyType btype)
		{
			Global.mUpdatePhy = true;
			UpdateGold();
		}

        public void keyStartGame()
        {
			if (Global.techEndless) {
				lormeRel.androidMethd.onEvent ("endlessteach-endlessview-startgame", "param,1");
				Global.techEndless = false;
			}

            // Power of 1 or less cannot pay the cost of 2 taken below, so the buy-power dialog and
            // a toast appear instead.
            if (lormeRel.PlayerData.Phy <= 1)
            {
				Camera.main.SendMessage ("playSoundError");

				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath +"ui_BuyPhyDialog"));
				BuyPowerDialog bp = obj.GetComponent<BuyPowerDialog>();
				bp.buyCallback += buyPhyCallBack;

				ShowToast (mCanvas.transform as RectTransform, "need more power", Color.white, "UITexture/img_toastbg", 20);
                return;
            }

			// Turning off the EventSystem blocks all further UI input while the start animation
			// plays, so the power cannot be spent twice.
			this.transform.Find ("EventSystem").gameObject.SetActive (false);
			mCanvas.transform.Find ("phyicon").gameObject.SetActive (true);
			lormeRel.PlayerData.Phy -= 2;
			Global.mUpdatePhy = true;

			// tiLiSound is started here and again from showTiLiEft2, so the sound plays about 1.5
			// s and 1.7 s after the click.
			StartCoroutine ("tiLiSound");
			StartCoroutine ("showTiLiEft2");

			Camera.main.SendMessage ("playClickSound");
        }

		private IEnumerator tiLiSound()
		{
			yield return new WaitForSeconds (1.5f);
			Camera.main.SendMessage ("playeSound","tili");
		}

		private IEnumerator showTiLiEft2()
		{
			yield return new WaitForSeconds (0.2f);

			Component sk = mCanvas.transform.Find ("phyicon2");
			sk.gameObject.SetActive (true);

			StartCoroutine ("tiLiSound");

			// The scene change waits for phyicon2's Spine animation; startGame runs on each
			// completed track entry from then on.
			sk.GetComponent<SkeletonGraphic> ().AnimationState.Complete += startGame;
		}

		private void startGame(TrackEntry entry)
		{

			mNextView = ui_view.ui_view_none;

			// Both Chinese resource locations load the "-ch" variant of the loading scene; every
			// other location loads the default one.
			if (Global.resType == res_Location.res_Location_ch || Global.resType == res_Location.res_Location_cht) {
				SceneManager.LoadScene ("LoadingScene-ch");
			} else {
				SceneManager.LoadScene ("LoadingScene");
			}
		}

        public void keyRank()
        {
			Camera.main.SendMessage ("playClickSound");

		}

        /// <summary>
        /// Navigation pattern shared by every key* handler that calls actionExit: UIManager is told
        /// the target view first, then the exit tween starts, then mNextView is set. The tween
        /// finishes 0.5 s later, so actionComplete already sees the new mNextView.
        /// </summary>
        public void keyEquipView()
        {
			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_equip);
			actionExit ();
			mNextView = ui_view.ui_view_endless;

			Camera.main.SendMessage ("playClickSound");
        }

		/// <summary>
		/// Reverses the entry slide using the current positions. All four tweens last 0.5 s, and
		/// only the bottom one carries the OnComplete that triggers the view switch.
		/// </summary>
		private void actionExit()
		{
			RectTransform mTitle   = (RectTransform)mCanvas.transform.Find("title");
			RectTransform mLeft    = (RectTransform)mCanvas.transform.Find("leftpanel");
			RectTransform mRight   = (RectTransform)mCanvas.transform.Find("right");
			RectTransform mBottom  = (RectTransform)mCanvas.transform.Find("bottom");

			mTitle.DOLocalMoveY (mTitle.localPosition.y + 300.0f, 0.5f);
			{
				Vector3 pos = mLeft.localPosition;
				mLeft.DOLocalMoveX (pos.x - 500.0f, 0.5f);
			}
			{
				Vector3 pos = mRight.localPosition;
				mRight.DOLocalMoveX (pos.x + 500.0f, 0.5f);
			}
			{
				Vector3 pos = mBottom.localPosition;
				mBottom.DOLocalMoveY (pos.y - 300.0f, 0.5f).OnComplete (actionComplete);
			}
		}

		/// <summary>
		/// loadView runs before setNextView(mNextView), so the view that was set before actionExit
		/// is loaded first and mNextView is queued after it.
		/// </summary>
		private void actionComplete()
		{
			UIManager uimanager = Camera.main.GetComponent<UIManager> ();
			uimanager.loadView ();
			uimanager.setNextView (mNextView);
		}

        public void keyArsenal()
        {
			Camera.main.SendMessage ("playClickSound");

			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_arsenal);
			actionExit ();
			mNextView = ui_view.ui_view_endless;
        }

        public void keyShowShopDialog()
        {
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"UI_shop1"));
            ShopDialog shopv = obj.GetComponent<ShopDialog>();
            shopv.mCallBack += shopDialogExit;
			Camera.main.SendMessage ("playClickSound");
        }

        private void shopDialogExit() {
            UpdateCash();
            UpdateGold();
        }

        public void keyBuyPhy()
        {
			Camera.main.SendMessage ("playClickSound");
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath +"ui_BuyPhyDialog"));
			BuyPowerDialog bp = obj.GetComponent<BuyPowerDialog>();
			bp.buyCallback += phyDialogCallback;

        }

		private void phyDialogCallback(buyType btype)
		{
			Global.mUpdatePhy = true;
			UpdateGold();
		}

		public void keyUpGrade()
		{
			Camera.main.SendMessage ("playClickSound");

			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_upgrade);
			actionExit ();
			mNextView = ui_view.ui_view_endless;

		}

		public void keyShop()
		{
			Camera.main.SendMessage ("playClickSound");

			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_shop);
			actionExit ();
			mNextView = ui_view.ui_view_endless;
		}

        public void keyBack()
        {
			Camera.main.SendMessage ("playClickSound");

			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_mian);
			actionExit ();
			// Back to the main view queues no return view, unlike the other exits, which queue
			// ui_view_endless.
			mNextView = ui_view.ui_view_none;
        }

        public void UpdateGold()
        {
            // The label reached through the gold path shows Diamond, while UpdateCash shows Gold.
            Text goldText = mCanvas.transform.Find("title").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>();
            goldText.text = "" + lormeRel.PlayerData.Diamond;
        }

        public void UpdateCash()
        {
            Text cashText = mCanvas.transform.Find("title").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>();
            cashText.text = "" + lormeRel.PlayerData.Gold;
        }

		public void updateRole()
		{
			Text lv = mCanvas.transform.Find ("title").Find ("txt_lv_1").GetComponent<Text> ();
			Image blood = mCanvas.transform.Find ("title").Find ("role_blood_2").GetComponent<Image> ();
			lv.text = "Lv. " + lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].Level;
			// The float casts keep the ratio from being truncated by integer division; 50
			// experience of 200 needed fills 0.25 of the bar.
			blood.fillAmount = (float)lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].Experience / (float)lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].nextLevelExp ();
		}

        /// <summary>
        /// Set by the exit handlers and startGame, and passed to UIManager.setNextView once the
        /// exit tween completes.
        /// </summary>
        ui_view mNextView = ui_view.ui_view_none;
    }
}
