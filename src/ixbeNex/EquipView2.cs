/*
 * Runs the equipment screen for the role at PlayerData.mCurUsedPlayIdx: a scroll list shows owned
 * guns, the two bomb kinds or one of five equipment kinds, a detail panel and two stat panels
 * describe the worn or highlighted item, and drags move items between list and slots. Start wires
 * every button and drag hook, builds the cached lists, fades the canvas in and may open a tutorial
 * overlay. The cached lists, mListType and mcurSelectedIdx are shared by all handlers, so each
 * PlayerData change is followed by rebuilding lists, reloading the scroll, refreshing panels and
 * saving. actionExit fades everything out and passes mNextView to UIManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using lormeRel;
using ixbeNex;
using Spine.Unity;
using DG.Tweening;
namespace ixbeNex
{
	public class EquipView2 : BaseUI
    {
		GameObject mCanvas;
		/// <summary>
		/// The scroll list whose default cell factory and count delegates Start replaces with
		/// scrollListItem and ScrollCellNum, so its contents follow mListType and the cached lists;
		/// reloadData must be called after either of those changes or the cells show stale items.
		/// </summary>
		ScrollList mscroll;
		/// <summary>
		/// Category shown in the list and detail panel. Handlers depend on its numeric value:
		/// comparisons against List_Cell_gunother1, List_Cell_xiezi and List_Cell_bomb split guns,
		/// equipment and bombs, and for the three gun values the number doubles as the index into
		/// the role's mCurUsedWeapon array.
		/// </summary>
		List_Cell mListType;
		/// <summary>
		/// Declaration order is load-bearing: the first three values (0 to 2) equal the weapon slot
		/// indices, and toukui to xiezi (3 to 7) equal the UIDragTools mUserData of the cap, vest,
		/// gloves, pants and shoes slots, which putOffDrag compares with (int)mListType. Reordering
		/// values would break the range checks and those comparisons.
		/// </summary>
		public enum List_Cell
		{
			List_Cell_handgun,
			List_Cell_gunother0,
			List_Cell_gunother1,
			List_Cell_toukui,
			List_Cell_beixing, 
			List_Cell_shoutao,
			List_Cell_kuzi,
			List_Cell_xiezi,
			List_Cell_bomb,
		}
		int mCurState;


		/// <summary>
		/// Tutorial overlay created in Start while a tutorial flag is unset. Non-null means a guide
		/// step is running; keyWeapon and keyEquip retarget it, ListCellStartTouch parents drag
		/// icons under it, and actionExit or a finished equipment drop destroys it.
		/// </summary>
		RectTransform mTeachPanel;
		bool mteachAddEquip = false;
		/// <summary>
		/// Raised after the weapon-drag tutorial step succeeds in ListCellTouchEnd; keyBack then
		/// reports the tutorial's back event once and lowers it again.
		/// </summary>
		bool misTeachBack = false;

		Image m_PutOffDragedImage;
		[Tooltip("头像")]
		public Image mHeadIcon;
		/// <summary>
		/// Shows the role's getPower(); keyPutOn and ListCellTouchEnd rewrite it and pulse its
		/// scale after every change of worn items.
		/// </summary>
		[Tooltip("战斗力显示")]
		public Text m_txtPower;
		/// <summary>
		/// Tween sequence that updateRoleImage stops before repainting the body images.
		/// </summary>
		Sequence selecteEquipAction;

		void Start()
		{
			Global.mFlushMulitiGun=true;
			// The five equipment lists must exist before updateEquip runs, because it clears and
			// fills them by key; it reaches them by casting 0 to 4 to EQUIP_TYPE, so these five
			// keys are expected to cover exactly those values or the lookup throws.
			mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_CLOTH] = new System.Collections.Generic.List<lormeRel.playerEquip>();
			mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_TOUKUI] = new System.Collections.Generic.List<lormeRel.playerEquip>();
			mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] = new System.Collections.Generic.List<lormeRel.playerEquip>();
			mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_KUZI] = new System.Collections.Generic.List<lormeRel.playerEquip>();
			mUnUsedEquip[EQUIP_TYPE.EQUIP_TYPE_XIEZI] = new System.Collections.Generic.List<lormeRel.playerEquip>();

			mCanvas = transform.Find("Canvas").gameObject;
			// One floating icon serves both list-to-slot and slot-to-list drags. It stays hidden
			// between drags, and its active state is what the touch-end handlers check to decide
			// whether a drag really started.
			mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();

			// The role panel, item panel and currency bar each start 100 units above their
			// laid-out position and tween back down over 0.5 s; for example a panel laid out at y
			// 40 is moved to 140 and then animated to 40.
			RectTransform role = mCanvas.transform.Find("img_role").GetComponent<RectTransform>();
			Vector3 pos = role.localPosition;
			pos.y += 100f;
			role.localPosition = pos;
			role.DOLocalMoveY(pos.y-100f,0.5f);

			RectTransform itemPanel = mCanvas.transform.Find("img_equipbg_1").Find("img_equipbg_2").GetComponent<RectTransform>();
			pos = itemPanel.localPosition;
			pos.y += 100f;
			itemPanel.localPosition = pos;
			itemPanel.DOLocalMoveY(pos.y-100f,0.5f);

			RectTransform tinouTransform = mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").GetComponent<RectTransform>();
			pos = tinouTransform.localPosition;
			pos.y += 100.0f;
			tinouTransform.localPosition = pos;
			tinouTransform.DOLocalMoveY(pos.y-100f,0.5f);

			// The buy button is hidden at start; keyBomb is the only place that shows it, and
			// keyWeapon and keyEquip hide it again when leaving the bomb category.
			Button buyBomb = mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").GetComponent<Button>();
			buyBomb.gameObject.SetActive(false);
			buyBomb.onClick.AddListener(this.keyBuyBomb);

			// The back button is fetched now but its listener is attached only after the lists and
			// panels below are built.
			GameObject exit  = mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("btn_gold_1").gameObject;
			// Lists are filled before any listener or refresh below, because updateGetItem, the
			// scroll callbacks and the stat panel index into them.
			updateWeapon();
			updateEquip ();
	
			// Both currency icons open the same shop dialog.
			mCanvas.transform.Find ("img_equipbg_1").Find ("img_gold_1").Find("img_gold_3").GetComponent<Button> ().onClick.AddListener (() =>
				{
					keyShopDialog();
				});
			mCanvas.transform.Find ("img_equipbg_1").Find ("img_gold_1").Find("img_gold_1 (1)").Find("img_gold_2").GetComponent<Button> ().onClick.AddListener (() =>
				{
					keyShopDialog();
				});

			// Slot buttons 1 to 3 are the three weapon slots and button 4 the bomb category;
			// clicks switch mListType, and the three gun slots also get UIDragTools hooks so a
			// worn gun can be dragged off. The drag handlers tell slots apart by each tool's
			// mUserData, not by these variables.
			Button mbnGun1 = mCanvas.transform.Find ("equip_btn_1").GetComponent<Button> ();
			Button mbnGun2 = mCanvas.transform.Find ("equip_btn_2").GetComponent<Button> ();
			Button mbnGun3 = mCanvas.transform.Find ("equip_btn_3").GetComponent<Button> ();
			Button mbnBomb = mCanvas.transform.Find ("equip_btn_4").GetComponent<Button> ();

			// Every button fades in from transparent; the fade of equip_btn_4 also calls actionIn
			// when it ends, which refreshes the tutorial overlay's clip once the layout has
			// settled.
			doFadeInAction (mbnGun1.transform);
			doFadeInAction (mbnGun2.transform);
			doFadeInAction (mbnGun3.transform);
			doFadeInAction (mbnBomb.transform);

			mbnGun1.GetComponent<UIDragTools> ().fCellStartTouch += putOffStartTouch;
			mbnGun1.GetComponent<UIDragTools> ().fCellDrag += putOffDrag;
			mbnGun1.GetComponent<UIDragTools> ().fCellEndTouch += putOffTouchEnd;

			mbnGun2.GetComponent<UIDragTools> ().fCellStartTouch += putOffStartTouch;
			mbnGun2.GetComponent<UIDragTools> ().fCellDrag += putOffDrag;
			mbnGun2.GetComponent<UIDragTools> ().fCellEndTouch += putOffTouchEnd;


			mbnGun3.GetComponent<UIDragTools> ().fCellStartTouch += putOffStartTouch;
			mbnGun3.GetComponent<UIDragTools> ().fCellDrag += putOffDrag;
			mbnGun3.GetComponent<UIDragTools> ().fCellEndTouch += putOffTouchEnd;


			// Gun slot indices 0, 1 and 2 map to List_Cell_handgun, gunother0 and gunother1 inside
			// keyWeapon.
			mbnGun1.onClick.AddListener (() => 
				{
						keyWeapon (0);
				});

			mbnGun2.onClick.AddListener (() => 
				{
						keyWeapon (1);
				});

			mbnGun3.onClick.AddListener (() => 
				{
						keyWeapon (2);
				});

			mbnBomb.onClick.AddListener (() => 
				{
						keyBomb ();
				});

			Button btnHead = mCanvas.transform.Find ("equip_btn_5").GetComponent<Button> ();
			Button btnCloth = mCanvas.transform.Find ("equip_btn_6").GetComponent<Button> ();
			Button btnGlv = mCanvas.transform.Find ("equip_btn_7").GetComponent<Button> ();
			Button btnBreech = mCanvas.transform.Find ("equip_btn_8").GetComponent<Button> ();
			Button btnBoots = mCanvas.transform.Find ("equip_btn_9").GetComponent<Button> ();

			// Buttons 5 to 9 pass 0 to 4, which keyEquip casts to EQUIP_TYPE and maps to the
			// toukui, beixing, shoutao, kuzi and xiezi categories.
			btnHead.onClick.AddListener(()=>{
					keyEquip(0);
			});
			btnCloth.onClick.AddListener (() =>
				{
						keyEquip (1);
				});
			btnGlv.onClick.AddListener (() =>
				{
						keyEquip (2);

				});
			btnBreech.onClick.AddListener (() =>
				{
						keyEquip (3);

				});
			btnBoots.onClick.AddListener (() =>
				{
						keyEquip (4);
				});

			doFadeInAction(btnHead.transform);
			doFadeInAction(btnCloth.transform);
			doFadeInAction(btnGlv.transform);
			doFadeInAction(btnBreech.transform);
			doFadeInAction(btnBoots.transform);


			// The scroll's own factory and count handlers are unsubscribed before this view's are
			// added; otherwise both would be invoked for each cell and for the count.
			mscroll = mCanvas.transform.Find ("ListView").gameObject.GetComponent<ScrollList> ();
			mscroll.fcellAtIndex -= mscroll.tabCellAtIndex;
			mscroll.fCellNumber -= mscroll.cellNumber;
			mscroll.fcellAtIndex += scrollListItem;
			mscroll.fCellNumber += ScrollCellNum;
			// A plain tap highlights a cell through cellTouched, while start, drag and end
			// implement dragging a cell onto a slot.
			mscroll.fcellTouched += cellTouched;
			mscroll.fCellStartTouch += ListCellStartTouch;
			mscroll.fCellDrag += ListCellDrag;
			mscroll.fCellEndTouch += ListCellTouchEnd;

			Button btnSell = mCanvas.transform.Find ("img_equipgun_1").Find ("btn_sell_1").GetComponent<Button> ();
			// Despite its name, btn_on_1 calls keyPutOn, which takes off the item worn in the
			// current category; putting items on happens only by dragging a list cell onto a slot.
			Button btVar = mCanvas.transform.Find ("img_equipgun_1").Find ("btn_on_1").GetComponent<Button> ();

			btnSell.onClick.AddListener (() =>
				{
						keySell ();
				});

			btVar.onClick.AddListener (() =>
				{
						keyPutOn ();
				});

			doFadeInAction(btnSell.transform);

			exit.GetComponent<Button>().onClick.AddListener(()=>{

				keyBack();
			});
			updateGold ();
			updateCrystal ();
			updateLevel ();
			updateExp ();
			// The handgun category is set before the first updateGetItem so the detail panel
			// starts on weapon slot 0.
			mListType = List_Cell.List_Cell_handgun;
			updateGetItem ();
			updateAttributeData ();
			updateHeadIcon();
			// Each body image on the figure also carries UIDragTools, so worn equipment can be
			// dragged off the figure as well as off its slot button.
			mCanvas.transform.Find("body").Find("cap").GetComponent<UIDragTools>().fCellStartTouch += putOffStartTouch;
			mCanvas.transform.Find("body").Find("cap").GetComponent<UIDragTools>().fCellDrag += putOffDrag;
			mCanvas.transform.Find("body").Find("cap").GetComponent<UIDragTools>().fCellEndTouch += putOffTouchEnd;

			mCanvas.transform.Find("body").Find("vest").Find("Image").GetComponent<UIDragTools>().fCellStartTouch += putOffStartTouch;
			mCanvas.transform.Find("body").Find("vest").Find("Image").GetComponent<UIDragTools>().fCellDrag += putOffDrag;
			mCanvas.transform.Find("body").Find("vest").Find("Image").GetComponent<UIDragTools>().fCellEndTouch += putOffTouchEnd;

			mCanvas.transform.Find("body").Find("pants").Find("Image").GetComponent<UIDragTools>().fCellStartTouch += putOffStartTouch;
			mCanvas.transform.Find("body").Find("pants").Find("Image").GetComponent<UIDragTools>().fCellDrag += putOffDrag;
			mCanvas.transform.Find("body").Find("pants").Find("Image").GetComponent<UIDragTools>().fCellEndTouch += putOffTouchEnd;

			mCanvas.transform.Find("body").Find("gloves").Find("Image").GetComponent<UIDragTools>().fCellStartTouch += putOffStartTouch;
			mCanvas.transform.Find("body").Find("gloves").Find("Image").GetComponent<UIDragTools>().fCellDrag += putOffDrag;
			mCanvas.transform.Find("body").Find("gloves").Find("Image").GetComponent<UIDragTools>().fCellEndTouch += putOffTouchEnd;

			mCanvas.transform.Find("body").Find("shoes").Find("Image").GetComponent<UIDragTools>().fCellStartTouch += putOffStartTouch;
			mCanvas.transform.Find("body").Find("shoes").Find("Image").GetComponent<UIDragTools>().fCellDrag += putOffDrag;
			mCanvas.transform.Find("body").Find("shoes").Find("Image").GetComponent<UIDragTools>().fCellEndTouch += putOffTouchEnd;



			m_txtPower.text = "" + lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].getPower();
			// keyWeapon(0) runs before any tutorial overlay exists, so mTeachPanel is still null
			// here and its tutorial branch is skipped; the overlay created below is only
			// retargeted by later clicks.
			keySelectedGetItem ();
			keyWeapon (0);
			updatePageWeaponIcon ();
			doFadeInAction (mCanvas.transform.Find ("img_equipgun_1"));
			doFadeInAction (mCanvas.transform.Find ("img_equipbg_0"));
			doFadeInAction (mCanvas.transform.Find ("body"));
			doFadeInAction (mCanvas.transform.Find ("txt_equipmentdata"));
			doFadeInAction (mCanvas.transform.Find ("txt_character data"));
			doFadeInAction (mCanvas.transform.Find ("txt_character data1"));
			doFadeInAction (mCanvas.transform.Find ("txt_equipmentdata1"));
			// Weapon tutorial first: while mIsTeachAddeuip is false, an overlay is loaded from
			// Resources, parented to the canvas at the centre with scale one, and points at weapon
			// slot 2 with a prompt chosen by Global.resType (two Chinese resource types and an
			// English fallback).
			if (!lormeRel.PlayerData.mIsTeachAddeuip)
			{
				GameObject teachPanel = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/teachPanel"));
				mTeachPanel = teachPanel.GetComponent<RectTransform>();
				mTeachPanel.parent = mCanvas.transform;
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale =Vector3.one;
				GuidView temp = teachPanel.GetComponent<GuidView>();
				temp.setTargetObject(mbnGun2.gameObject,(RectTransform)mCanvas.transform,true);

				//点击选择武器栏.

				if (Global.resType == res_Location.res_Location_cht)
				{
					temp.setDescrib("點擊選擇武器欄",0.5f);
				}
				else if (Global.resType == res_Location.res_Location_ch)
				{
					temp.setDescrib("点击选择武器栏",0.5f);
				}
				else
				{
					temp.setDescrib("Tap here go to select main weapon",0.5f);
				}
				temp.setTextPanelPos(new Vector2(190,0));
			}else if(!lormeRel.PlayerData.mIsTeachEquip&&lormeRel.PlayerData.mListEquip.Count>0)
			{
				GameObject teachPanel = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/teachPanel"));
				mTeachPanel = teachPanel.GetComponent<RectTransform>();
				mTeachPanel.parent = mCanvas.transform;
				mTeachPanel.localPosition = Vector2.zero;
				mTeachPanel.localScale =Vector3.one;
				GuidView temp = teachPanel.GetComponent<GuidView>();

				if(!lormeRel.PlayerData.mIsTeachEquip&&lormeRel.PlayerData.mListEquip.Count>0)
				{
					// The guide is built around entry 1 of mListEquip; keyEquip repeats the same
					// lookup to decide whether the clicked category belongs to the tutorial.
					playerEquip equip = lormeRel.PlayerData.mListEquip[1];
					GameObject btnEquip = null;

					// If that piece is already worn, its role slot is cleared to -1 here and the
					// flag reset below, so the list shows it unworn and the player can drag it
					// back on as the guided step.
					if(equip.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_TOUKUI)
					{
						btnEquip = mCanvas.transform.Find("equip_btn_5").gameObject;
						if (equip.mIsUsed)
						{
							lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap = -1;
						}
					}else if(equip.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_CLOTH)
					{
						btnEquip = mCanvas.transform.Find("equip_btn_6").gameObject;
						if (equip.mIsUsed)
						{
							lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest = -1;
						}
					}else if(equip.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_SHOUTAO)
					{
						btnEquip = mCanvas.transform.Find("equip_btn_7").gameObject;
						if (equip.mIsUsed)
						{
							lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves = -1;
						}
					}else if(equip.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_KUZI)
					{
						btnEquip = mCanvas.transform.Find("equip_btn_8").gameObject;
						if (equip.mIsUsed)
						{
							lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = -1;
						}
					}else if(equip.getEquipData().mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_XIEZI)
					{
						btnEquip = mCanvas.transform.Find("equip_btn_9").gameObject;
						if (equip.mIsUsed)
						{
							lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots = -1;
						}
					}

					// The cached lists are rebuilt after clearing the flag so the piece moves out
					// of the worn-first position; nothing is saved at this point.
					if (equip.mIsUsed)
					{
						equip.mIsUsed = false;
						updateEquip ();
					}

					// The arrow first points at the slot button of the piece's type; the text box
					// is hidden for this step and an analytics event records it.
					temp.setTargetObject(btnEquip,(RectTransform)mCanvas.transform,true);

					temp.mTxtPanel.SetActive(false);
					androidMethd.onEvent ("teach-equipview_equippage", "param,1");
				}

			}


			// The figure and the empty-slot badges are drawn last so they reflect any slot the
			// equipment tutorial just cleared.
			updateRoleImage ();

			cheackPutOn ();
		}



		void updateHeadIcon()
		{
			// The stored "headicon" index picks one of four portraits; PlayerPrefs.GetInt returns
			// 0 when the key is missing, so a fresh install shows the first one, and only 0 to 3
			// are valid indices.
			string[] headIcons = {"UITexture/pvp_ready/ready_role_1",
									"UITexture/pvp_ready/ready_role_2",
									"UITexture/pvp_ready/ready_role_3",
									"UITexture/pvp_ready/ready_role_4"};

			int headId= PlayerPrefs.GetInt ("headicon");
			mHeadIcon.sprite = Resources.Load <Sprite>(headIcons[headId]);
		}

		void updatePageWeaponIcon()
		{
			// Each weapon slot button shows the icon of the gun held in that slot, looked up by
			// stored index through getWeaponByGetIdx and Global.mWeapons; a negative index means
			// empty and shows a placeholder, gun_1 for slot 1 and gun_2 for slots 2 and 3.
			Image img1 = mCanvas.transform.Find ("equip_btn_1").Find ("img_gun").GetComponent<Image> ();
			Image img2 = mCanvas.transform.Find ("equip_btn_2").Find ("img_gun").GetComponent<Image> ();
			Image img3 = mCanvas.transform.Find ("equip_btn_3").Find ("img_gun").GetComponent<Image> ();
			int i0 = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0];
			int i1 = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1];
			int i2 = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2];

			if (i0 >= 0) {
				playerWeapon wpd = lormeRel.PlayerData.getWeaponByGetIdx (i0);
				structWeapon wp = Global.mWeapons [wpd.mWeaponId];
				img1.sprite = Resources.Load <Sprite> (wp.mIcon);
			} else {
				img1.sprite = Resources.Load <Sprite> ("UITexture/gun_1");
			}
			if (i1 >= 0) {
				playerWeapon wpd1 = lormeRel.PlayerData.getWeaponByGetIdx (i1);
				structWeapon wp1 = Global.mWeapons [wpd1.mWeaponId];
				img2.sprite = Resources.Load<Sprite> (wp1.mIcon);
			} else {
				img2.sprite = Resources.Load <Sprite>("UITexture/gun_2");
			}
			if (i2 >= 0) {
				playerWeapon wpd2 = lormeRel.PlayerData.getWeaponByGetIdx (i2);
				structWeapon wp2 = Global.mWeapons [wpd2.mWeaponId];
				img3.sprite = Resources.Load<Sprite> (wp2.mIcon);
			} else {
				img3.sprite = Resources.Load<Sprite> ("UITexture/gun_2");
			}
		}

		/// <summary>
		/// Fades a node and its whole subtree in from alpha 0 over 0.3 s. An inactive node returns
		/// at once, so its children keep their current alpha; a node without an Image is handled as
		/// a Text.
		/// </summary>
		void doFadeInAction(Transform trs)
		{
			if (!trs.gameObject.activeSelf) {
				return;
			}
			Image spr = trs.GetComponent<Image> ();
			if (spr) {
				Color c = spr.color;
				c.a = 0f;
				spr.color = c;

				Tweener myTween = spr.DOFade (1, 0.3f);
				// Only the bomb button's fade gets a completion callback, so actionIn runs once
				// per Start rather than once per node.
				if (spr.name == "equip_btn_4") {
					myTween.OnComplete (actionIn);
				}
			} else {

				Text spr1 = trs.GetComponent<Text> ();
				Color c = spr1.color;
				c.a = 0f;
				spr1.color = c;
				spr1.DOFade (1, 0.3f);
			}

			// Children are visited depth first; each child is cast to RectTransform, which the UI
			// hierarchy under the canvas provides.
			for (int i = 0; i < trs.childCount; i++) {
				doFadeInAction (trs.GetChild (i) as RectTransform);
			}
		}

		void keyShopDialog()
		{
			// The prefab path adds Global.mResRoottPath in front of the name, so the loaded shop
			// variant depends on that global prefix.
			GameObject dlg = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1"));
			ShopDialog sddDlg =dlg.GetComponent<ShopDialog>();
			// When the dialog invokes mCallBack, shopDialogExit repaints gold and diamonds, since
			// purchases there change both.
			sddDlg.mCallBack += this.shopDialogExit;

			Camera.main.SendMessage ("playClickSound");
		}

		void shopDialogExit()
		{
			updateGold ();
			updateCrystal ();
		}

		void OnDestroy()
		{
			// Removes every delegate from AdsScript.mVideoCallback, not only ones this view added;
			// looping over the array returned by GetInvocationList lets the loop unsubscribe while
			// walking the entries.
			if(AdsScript.mVideoCallback!=null)
			{
				System.Delegate[] dels =AdsScript.mVideoCallback.GetInvocationList();
				for(int i=0;i<dels.Length;i++)
					AdsScript.mVideoCallback -= (AdsScript.VideoComplete)dels[i];
			}
		}


		void actionIn()
		{
			// Asks the tutorial overlay to recompute its clip after the entry fades, when the
			// highlighted control has reached its final place.
			if (mTeachPanel != null) {
				mTeachPanel.GetComponent<GuidView> ().updateClip ();
			}
		}
		/// <summary>
		/// 更新枪的未使用道具
		/// </summary>
	    void updateWeapon()
		{
			// Rebuilds both gun lists from PlayerData.mListWeapon: handguns go to mUnUsedHandGun
			// and all other gun types to mUnUsedOtherGun. Worn guns are inserted at index 0 and
			// the rest appended, so worn ones lead; two worn guns end up in reverse iteration
			// order, e.g. worn A then worn B gives [B, A, ...]. The lists therefore hold worn guns
			// too.
			mUnUsedHandGun.Clear ();
			mUnUsedOtherGun.Clear ();
			foreach (var temp in lormeRel.PlayerData.mListWeapon) 
			{

				structWeapon wd = Global.mWeapons[temp.Value.mWeaponId];
				// The Contains check skips a weapon object that is already in the list.
				if (wd.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN && mUnUsedHandGun.Contains(temp.Value) == false) {
					if (temp.Value.mIsUsed) 
					{
						mUnUsedHandGun.Insert(0,temp.Value);
					} 
					else
					{
						mUnUsedHandGun.Add(temp.Value);
					}
				}else if(wd.mGunType != GUN_TYPE.GUN_TYPE_HANDGUN && mUnUsedOtherGun.Contains(temp.Value) == false) {
					if (temp.Value.mIsUsed) 
					{
						mUnUsedOtherGun.Insert(0,temp.Value);
					} 
					else
					{
						mUnUsedOtherGun.Add(temp.Value);
					}
				}
			}
		}

		public void keySelectedGetItem()
		{
			// Clears the highlighted cell's look and the selection, then repaints the detail panel
			// from the worn item. updateGetItem calls cellTouched on the worn item's cell when
			// that cell exists, so afterwards mcurSelectedIdx points at the worn item or stays -1.
			if (mcurSelectedIdx != -1) {
				var cell = mscroll.getCellAtIdx (mcurSelectedIdx);
				if(cell!=null)
				{
					cell.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("UITexture/equip/equip_bag_0");
				}
				mcurSelectedIdx = -1;
			}

			// Passing true fades the panel in and, after cellTouched re-enabled the buttons, greys
			// the sell button and swaps the other to the take-off sprite, since the shown item is
			// the worn one.
			updateGetItem (true);
			updateAttributeData ();
			Camera.main.SendMessage("playClickSound"); 
		}

		/// <summary>
		/// 更新装备的未使用道具 
		/// </summary>
		void updateEquip()
		{
			// Clears the five equipment lists and refills them from PlayerData.mListEquip by each
			// piece's mEquipTpe, putting worn pieces in front exactly as updateWeapon does for
			// guns.
			for (int i = 0; i < 5; i++) {
				mUnUsedEquip [(EQUIP_TYPE)i].Clear ();
			}

			foreach (var temp in lormeRel.PlayerData.mListEquip) {

				structEquip wd = Global.mEquips[temp.Value.mEquipId];
				if (mUnUsedEquip[wd.mEquipTpe].Contains(temp.Value) == false) {
					if (temp.Value.mIsUsed) 
					{
						mUnUsedEquip[wd.mEquipTpe].Insert(0,temp.Value);
					} 
					else
					{
						mUnUsedEquip[wd.mEquipTpe].Add(temp.Value);
					}
				}
			}
		}

		void keyShop()
		{
			// The shop is queued as the next view and the fade-out started; mNextView is set to
			// the equipment view so that actionExitCallback, after loading the shop, queues this
			// screen as the one after it.
			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_shop);
			actionExit();
			mNextView =ui_view.ui_view_equip;

			Camera.main.SendMessage ("playClickSound"); 
			androidMethd.onEvent ("equip_pageShop", "param,1");
		}
		void keyUpgrade()
		{
			// Same exit sequence as keyShop, with the upgrade view loaded and this screen queued
			// after it.
			Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_upgrade);
			actionExit();
			mNextView =ui_view.ui_view_equip;

			Camera.main.SendMessage ("playClickSound"); 
			androidMethd.onEvent ("equip_pageUpgrade", "param,1");
		}
		/// <summary>
		/// The "selected" child of whichever slot button is active; each category switch hides the
		/// previous one first, so one highlight shows at a time.
		/// </summary>
		GameObject mCurSelectedSlot;
		void keyWeapon(int idx)
		{
			// The buy button belongs to the bomb category only, so any gun slot click hides it.
			mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(false);
			Image step_btn_1 = mCanvas.transform.Find ("equip_btn_1").GetComponent<Image> ();
			Image step_btn_2 = mCanvas.transform.Find ("equip_btn_2").GetComponent<Image> ();
			Image step_btn_3 = mCanvas.transform.Find ("equip_btn_3").GetComponent<Image> ();
			Image step_btn_4 = mCanvas.transform.Find ("equip_btn_4").GetComponent<Image> ();
			Image step_btn_5 = mCanvas.transform.Find ("equip_btn_5").GetComponent<Image> ();
			Image step_btn_6 = mCanvas.transform.Find ("equip_btn_6").GetComponent<Image> ();
			Image step_btn_7 = mCanvas.transform.Find ("equip_btn_7").GetComponent<Image> ();
			Image step_btn_8 = mCanvas.transform.Find ("equip_btn_8").GetComponent<Image> ();
			Image step_btn_9 = mCanvas.transform.Find ("equip_btn_9").GetComponent<Image> ();

			if (mCurSelectedSlot != null) {
				mCurSelectedSlot.SetActive (false);
			}
			// Only 0 to 2 are handled; any other idx leaves mListType unchanged and re-shows the
			// previous highlight.
			if(idx == 0)
			{
				mListType = List_Cell.List_Cell_handgun;
				mCurSelectedSlot = step_btn_1.transform.Find ("selected").gameObject;
			}
			else if(idx == 1)
			{
				
				mListType = List_Cell.List_Cell_gunother0;
				mCurSelectedSlot = step_btn_2.transform.Find ("selected").gameObject;
			}
			else if(idx == 2)
			{
				mListType = List_Cell.List_Cell_gunother1;
				mCurSelectedSlot = step_btn_3.transform.Find ("selected").gameObject;
			}
			mCurSelectedSlot.SetActive (true);
			// Order matters: updateGetItem may highlight a cell of the old contents, the selection
			// is then reset, the scroll reloaded for the new category, and keySelectedGetItem
			// repaints against the new cells so the worn gun's cell ends highlighted.
			updateGetItem ();
			mcurSelectedIdx = -1;
			mscroll.reloadData ();
			updateAttributeData ();
			keySelectedGetItem ();
			
			Camera.main.SendMessage ("playClickSound"); 

			// During the weapon tutorial the overlay moves to the first list cell, and the arrow
			// plays a looping path from (-365, -200) to (-100, 85) that actionEndTeachArrow
			// restarts each 1.1 s.
			if (!lormeRel.PlayerData.mIsTeachAddeuip&&mTeachPanel!=null)
			{
				GuidView temp = mTeachPanel.gameObject.GetComponent<GuidView>();

				GameObject list = mscroll.getCellAtIdx(0);
				temp.setTargetObject(list,(RectTransform)mCanvas.transform,false);
				if (Global.resType == res_Location.res_Location_cht)
				{
					temp.setDescrib("拖拽至武器欄",0.0f);
				}
				else if (Global.resType == res_Location.res_Location_ch)
				{
					temp.setDescrib("拖拽枪到武器栏",0.0f);
				}
				else
				{
					temp.setDescrib("Drag the gun to the weapon slots and put it on",0.0f);
				}
				temp.setTextPanelPos(new Vector2(-70,-160));
				if (!lormeRel.PlayerData.mIsTeachAddeuip)
				{
					androidMethd.onEvent ("teach-equipview-keyweapon", "param,1");
				}

				// Stored in a field because actionEndTeachArrow reuses it for every repeat of the
				// arrow tween.
				teachArrowPos = new Vector3(-100,85,0);
				temp.mArrow.transform.DOLocalMove(teachArrowPos,1.1f).OnComplete(actionEndTeachArrow);
				temp.mArrow.GetComponent<SkeletonGraphic> ().startingLoop =false;
				temp.mArrow.GetComponent<SkeletonGraphic>().startingAnimation = "animation3";
				temp.mArrow.GetComponent<SkeletonGraphic>().Initialize(true);

				// A copy of the slot 2 button is instantiated inside the overlay, and the arrow is
				// moved to its start and made the last sibling so it draws above that copy.
				GameObject img =GameObject.Instantiate(step_btn_2.gameObject,mTeachPanel.transform);
				temp.mArrow.transform.localPosition = new Vector3(-365,-200,0);
				temp.mArrow.transform.SetAsLastSibling();
			}
		}

		public void actionEndTeachArrow()
		{
			// Puts the arrow back at (-365, -200) and tweens it to teachArrowPos again, chaining
			// itself as the completion; the loop only stops when the arrow's tweens are killed, as
			// ListCellTouchEnd does, or the overlay is destroyed.
			GuidView temp = mTeachPanel.gameObject.GetComponent<GuidView>();
			temp.mArrow.transform.localPosition = new Vector3(-365,-200,0);
			temp.mArrow.transform.DOLocalMove(teachArrowPos,1.1f).OnComplete(actionEndTeachArrow);
		}
		void keyBomb()
		{
			// Bombs are a fixed two-cell list, so the first cell (index 0, Bomb1) is preselected
			// instead of looking up a worn item.
			mListType = List_Cell.List_Cell_bomb;
			Image step_btn_1 = mCanvas.transform.Find ("equip_btn_1").GetComponent<Image> ();
			Image step_btn_2 = mCanvas.transform.Find ("equip_btn_2").GetComponent<Image> ();
			Image step_btn_3 = mCanvas.transform.Find ("equip_btn_3").GetComponent<Image> ();
            Image step_btn_4 = mCanvas.transform.Find ("equip_btn_4").GetComponent<Image> ();
			Image step_btn_5 = mCanvas.transform.Find ("equip_btn_5").GetComponent<Image> ();
			Image step_btn_6 = mCanvas.transform.Find ("equip_btn_6").GetComponent<Image> ();
			Image step_btn_7 = mCanvas.transform.Find ("equip_btn_7").GetComponent<Image> ();
			Image step_btn_8 = mCanvas.transform.Find ("equip_btn_8").GetComponent<Image> ();
			Image step_btn_9 = mCanvas.transform.Find ("equip_btn_9").GetComponent<Image> ();

			if (mCurSelectedSlot != null) {
				mCurSelectedSlot.SetActive (false);
			}
			mCurSelectedSlot = step_btn_4.transform.Find ("selected").gameObject;
			mCurSelectedSlot.SetActive (true);
			// The buy button replaces sell and take-off here; updateSelected then draws the
			// preselected bomb, and updateGetItem is skipped because it has no bomb case.
			mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(true);

			mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").gameObject.SetActive(false);
			mCanvas.transform.Find("img_equipgun_1").Find("btn_on_1").gameObject.SetActive(false);
			mcurSelectedIdx = 0;
			mscroll.reloadData ();
			updateAttributeData ();
			updateSelected ();
			Camera.main.SendMessage ("playClickSound"); 
		}

		void shodialogBuyCallback()
		{
			updateGold ();
			updateCrystal ();
		}
		void keyBuyBomb()
		{
			// A purchase costs 10 Diamond for 3 of the highlighted bomb kind: index 0 adds to
			// Bomb1, any other index to Bomb2. For example Diamond 25 and Bomb1 5 become 15 and 8.
			if (lormeRel.PlayerData.Diamond >= 10) 
			{
				if (mcurSelectedIdx == 0) {
					lormeRel.PlayerData.Bomb1 += 3;
					androidMethd.onPurchase ("bomb1", 3, 3.33333333f);


					androidMethd.onEvent ("buyBomb1", "param,1;view,equipview");
					if (Global.resType == res_Location.res_Location_cht)
					{
						ShowToast((RectTransform)mCanvas.transform,"手榴彈 +3",Color.white, "UITexture/img_toastbg", 20);

					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						ShowToast((RectTransform)mCanvas.transform,"手榴弹 +3",Color.white, "UITexture/img_toastbg", 20);

					}
					else
					{
						ShowToast((RectTransform)mCanvas.transform,"Grenade +3",Color.white, "UITexture/toast_0", 20);
					}
				} else {
					lormeRel.PlayerData.Bomb2 += 3;
					androidMethd.onPurchase ("bomb2", 3, 3.33333333f);

					androidMethd.onEvent ("buyBomb2", "param,1;view,equipview");

					if (Global.resType == res_Location.res_Location_cht)
					{
						ShowToast((RectTransform)mCanvas.transform,"減速彈 +3",Color.white, "UITexture/img_toastbg", 20);

					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						ShowToast((RectTransform)mCanvas.transform,"减速弹 +3",Color.white, "UITexture/img_toastbg", 20);

					}
					else
					{
						ShowToast((RectTransform)mCanvas.transform,"Cryo Grenade +3",Color.white, "UITexture/toast_0", 20);
					}
				}
				// After the counts change the scroll is reloaded so the cells show the new totals,
				// the diamond label is refreshed and the data saved; the success effect is
				// destroyed after 1.7 s.
				lormeRel.PlayerData.Diamond -= 10;
				mscroll.reloadData ();
				updateCrystal ();
				Camera.main.SendMessage ("playeSound", "ui_buyGrenades"); 
				lormeRel.PlayerData.savtoFile ();
				GameObject buyEffect = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/buy_ItemSuccess"));
				buyEffect.transform.parent = mCanvas.transform;
				buyEffect.transform.localPosition = Vector3.zero;
				GameObject.Destroy (buyEffect,1.7f);
			} 
			else 
			{
				// Not enough Diamond opens the shop with a toast instead, and the callback
				// repaints both currencies when it closes.
				ShopDialog dlg = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
				dlg.mCallBack +=this.shodialogBuyCallback;
				dlg.setInitToast ("need more gold");
				Camera.main.SendMessage ("playSoundError");

			}
		}
	    public void keyEquip(int eqpTypes)
		{	

			// eqpTypes must be 0 to 4; any other value leaves slot null and reaching its transform
			// below throws.
			mCanvas.transform.Find("img_equipgun_1").Find("buyBomb").gameObject.SetActive(false);
			Image step_btn_1 = mCanvas.transform.Find ("equip_btn_1").GetComponent<Image> ();
			Image step_btn_2 = mCanvas.transform.Find ("equip_btn_2").GetComponent<Image> ();
			Image step_btn_3 = mCanvas.transform.Find ("equip_btn_3").GetComponent<Image> ();
			Image step_btn_4 = mCanvas.transform.Find ("equip_btn_4").GetComponent<Image> ();
			Image step_btn_5 = mCanvas.transform.Find ("equip_btn_5").GetComponent<Image> ();
			Image step_btn_6 = mCanvas.transform.Find ("equip_btn_6").GetComponent<Image> ();
			Image step_btn_7 = mCanvas.transform.Find ("equip_btn_7").GetComponent<Image> ();
			Image step_btn_8 = mCanvas.transform.Find ("equip_btn_8").GetComponent<Image> ();
			Image step_btn_9 = mCanvas.transform.Find ("equip_btn_9").GetComponent<Image> ();

			if (mCurSelectedSlot != null) {
				mCurSelectedSlot.SetActive (false);
			}
			EQUIP_TYPE et = (EQUIP_TYPE)eqpTypes;
			Image slot = null;
			GameObject transToPut = null;
			bool cheackTeachPut = false;
			// cheackTeachPut marks the tutorial's category: tutorial unfinished, equipment owned,
			// and entry 1 of mListEquip has this type. Only then is a body part picked as the
			// arrow target.
			if(!lormeRel.PlayerData.mIsTeachEquip&&lormeRel.PlayerData.mListEquip.Count>0&&lormeRel.PlayerData.mListEquip[1].getEquipData().mEquipTpe == et)
			{
				cheackTeachPut = true ;
			}
			if (et == EQUIP_TYPE.EQUIP_TYPE_TOUKUI) {
				mListType = List_Cell.List_Cell_toukui;
				
				slot= step_btn_5;
				if (cheackTeachPut)
				{
					// The cap image sits directly under body, so postmp is not updated here and
					// keeps its last value, zero unless an earlier call set it.
					transToPut = mCanvas.transform.Find("body").Find("cap").gameObject;
				}
			} else if (et == EQUIP_TYPE.EQUIP_TYPE_CLOTH) {
				mListType = List_Cell.List_Cell_beixing;
				
				slot = step_btn_6;
				if (cheackTeachPut)
				{
					transToPut = mCanvas.transform.Find("body").Find("vest").Find("Image").gameObject;
					postmp = mCanvas.transform.Find("body").Find("vest").localPosition;
				}
			} else if (et == EQUIP_TYPE.EQUIP_TYPE_SHOUTAO) {
				mListType = List_Cell.List_Cell_shoutao;
			
				slot = step_btn_7;
				if (cheackTeachPut)
				{
					transToPut = mCanvas.transform.Find("body").Find("gloves").Find("Image").gameObject;
					postmp = mCanvas.transform.Find("body").Find("gloves").localPosition;
				}
			} else if (et == EQUIP_TYPE.EQUIP_TYPE_KUZI) {
				mListType = List_Cell.List_Cell_kuzi;
				
				slot = step_btn_8;
				if (cheackTeachPut)
				{
					transToPut = mCanvas.transform.Find("body").Find("pants").Find("Image").gameObject;
					postmp = mCanvas.transform.Find("body").Find("pants").localPosition;
				}
			} else if (et == EQUIP_TYPE.EQUIP_TYPE_XIEZI) {
				mListType = List_Cell.List_Cell_xiezi;

				slot = step_btn_9;
				if (cheackTeachPut)
				{
					transToPut = mCanvas.transform.Find("body").Find("shoes").Find("Image").gameObject;
					postmp = mCanvas.transform.Find("body").Find("shoes").localPosition;
				}
			}
			mCurSelectedSlot = slot.transform.Find ("selected").gameObject;
			mCurSelectedSlot.SetActive (true);
			// Same refresh order as keyWeapon: repaint, reset selection, reload the scroll for the
			// new category, then reselect the worn piece against the new cells.
			updateGetItem ();
			mcurSelectedIdx = -1;
			mscroll.reloadData ();
			updateAttributeData ();
			keySelectedGetItem ();
			Camera.main.SendMessage ("playClickSound"); 

			if (!lormeRel.PlayerData.mIsTeachEquip)
			{
				if (cheackTeachPut)
				{
					// The arrow target is the body part image's position in canvas space, found by
					// adding local offsets up the chain; e.g. body at (0, 50), vest at (10, 20)
					// and its image at (0, 5) give (10, 75).
					teachArrowPos = postmp + transToPut.transform.localPosition+ mCanvas.transform.Find("body").localPosition;
					GuidView temp = mTeachPanel.gameObject.GetComponent<GuidView>();

					GameObject list = mscroll.getCellAtIdx(0);
					temp.setTargetObject(list,(RectTransform)mCanvas.transform,false);
					temp.mArrow.transform.DOLocalMove(teachArrowPos,1.1f).OnComplete(actionEndTeachArrow);
					temp.mArrow.GetComponent<SkeletonGraphic>().startingAnimation = "animation3";
					temp.mArrow.GetComponent<SkeletonGraphic>().Initialize(true);


					androidMethd.onEvent ("teach-equipview_equipType", "param,1");
					// Like the weapon step, a copy of the whole body is drawn inside the overlay
					// and the arrow starts from (-365, -200) above it.
					GameObject img =GameObject.Instantiate(mCanvas.transform.Find("body").gameObject,mTeachPanel.transform);
					temp.mArrow.transform.localPosition = new Vector3(-365,-200,0);
					temp.mArrow.transform.SetAsLastSibling();
				}
			}
		}

		void updateRoleImage()
		{
			// Each figure image is shown only when its slot index is zero or more, using the
			// piece's mRoleIcon sprite; -1 hides the image.
			int wearCap 		= lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap;
			int wearVest		= lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest;
			int wearGloves 		= lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves;
			int wearTrousers 	= lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers;
			int wearBoots 		= lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots;
			Image step_img_cap		= mCanvas.transform.Find ("body").Find ("cap").GetComponent<Image>();
			Image step_img_vest 	= mCanvas.transform.Find ("body").Find ("vest").GetComponent<Image>();
			Image step_img_gloves	= mCanvas.transform.Find ("body").Find ("gloves").GetComponent<Image>();
			Image step_img_trousers = mCanvas.transform.Find ("body").Find ("pants").GetComponent<Image>();
			Image step_img_boots	= mCanvas.transform.Find ("body").Find ("shoes").GetComponent<Image>();

			// Any running sequence is completed and killed before the sprites are swapped.
			if(selecteEquipAction!=null)
			{
				selecteEquipAction.CompletedLoops();
				selecteEquipAction.Kill(false);
			}
			if (wearCap >= 0) {
				step_img_cap.gameObject.SetActive (true);
				step_img_cap.sprite = Resources.Load<Sprite>(lormeRel.PlayerData.getEquipByGetIdx(wearCap).getEquipData().mRoleIcon);
			} else {
				step_img_cap.gameObject.SetActive (false);
			}

			if (wearVest >= 0) {
				step_img_vest.gameObject.SetActive (true);
				step_img_vest.sprite = Resources.Load<Sprite>(lormeRel.PlayerData.getEquipByGetIdx(wearVest).getEquipData().mRoleIcon);
			} else {
				step_img_vest.gameObject.SetActive (false);
			}

			if (wearGloves >= 0) {
				step_img_gloves.gameObject.SetActive (true);
				step_img_gloves.sprite = Resources.Load<Sprite>(lormeRel.PlayerData.getEquipByGetIdx(wearGloves).getEquipData().mRoleIcon);
			} else {
				step_img_gloves.gameObject.SetActive (false);
			}

			if (wearTrousers >= 0) {
				step_img_trousers.gameObject.SetActive (true);
				step_img_trousers.sprite = Resources.Load<Sprite>(lormeRel.PlayerData.getEquipByGetIdx(wearTrousers).getEquipData().mRoleIcon);

			} else {
				step_img_trousers.gameObject.SetActive (false);
			}

			if (wearBoots >= 0) {
				step_img_boots.gameObject.SetActive (true);
				step_img_boots.sprite = Resources.Load<Sprite>(lormeRel.PlayerData.getEquipByGetIdx(wearBoots).getEquipData().mRoleIcon);
			} else {
				step_img_boots.gameObject.SetActive (false);
			}
		}

#region 武器/装備列表	
		public GameObject scrollListItem(TabviewView tbv, int idx)
        {
			// Reuses a recycled cell when the scroll has one, else clones mscroll.mCellItem. idx
			// must be below ScrollCellNum for the current category, since it indexes the cached
			// list directly.
			GameObject cell  = tbv.dequeueCell ();
			if (cell == null) {
				cell = GameObject.Instantiate<GameObject> (mscroll.mCellItem);
			}
			Image bkImg = cell.GetComponent <Image>();
			Vector3 targetScale = Vector3.one;
			// The highlighted cell gets the selected background and 1.1 scale, and all others are
			// reset, because a recycled cell may still carry the look of another index.
			if (mcurSelectedIdx == idx) {
				bkImg.sprite = Resources.Load <Sprite>("UITexture/equip/equip_bag_1");
				targetScale.z = 1.1f;
				targetScale.x = 1.1f;
				targetScale.y = 1.1f;
				cell.transform.localScale = targetScale;
			} else {
				bkImg.sprite = Resources.Load <Sprite>("UITexture/equip/equip_bag_0");
				cell.transform.localScale = Vector3.one;
			}

			Image img_equipgun_3 = cell.transform.Find ("guns").GetComponent <Image> ();
			Text txt_bagbom_1 = cell.transform.Find ("txt_bagbom_1").GetComponent <Text> ();
			// The worn flag is hidden first and only turned on for worn items, for the same
			// recycling reason.
			cell.transform.Find ("useflag").gameObject.SetActive (false);
			List_Cell state = mListType;
			switch(state)
			{
			case List_Cell.List_Cell_handgun:
			{
				playerWeapon wpd = mUnUsedHandGun [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (wpd.getWpData().mIcon);
				// Gun icons are tilted by -20 degrees; equipment and bomb cells reset the rotation
				// so a recycled gun cell does not stay tilted.
				img_equipgun_3.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0, 0, -20.0f));
				txt_bagbom_1.text = wpd.getWpData().mName;
				if (wpd.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive (true);
				}
			}
				break;
			case List_Cell.List_Cell_gunother0:
			case List_Cell.List_Cell_gunother1:
			{
				playerWeapon wpd = mUnUsedOtherGun [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (wpd.getWpData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.Euler (new Vector3 (0, 0, -20.0f));
				txt_bagbom_1.text = wpd.getWpData().mName;
				if (wpd.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive (true);
				}
			}
				break;
			case List_Cell.List_Cell_toukui:
			{
				playerEquip pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (pe.getEquipData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				txt_bagbom_1.text = pe.getEquipData().mName;
				if (pe.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive(true);
				}
			}
				break;
			case List_Cell.List_Cell_beixing:
			{
				playerEquip pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (pe.getEquipData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				txt_bagbom_1.text = pe.getEquipData().mName;
				if (pe.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive(true);
				}
			}
				break;
			case List_Cell.List_Cell_shoutao:
			{
				playerEquip pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (pe.getEquipData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				txt_bagbom_1.text = pe.getEquipData().mName;
				if (pe.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive(true);
				}
			}
				break;
			case List_Cell.List_Cell_kuzi:
			{
				playerEquip pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (pe.getEquipData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				txt_bagbom_1.text = pe.getEquipData().mName;
				if (pe.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive(true);
				}
			}
				break;
			case List_Cell.List_Cell_xiezi:
			{
				playerEquip pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [idx];
				img_equipgun_3.sprite = Resources.Load <Sprite> (pe.getEquipData().mIcon);
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				txt_bagbom_1.text = pe.getEquipData().mName;
				if (pe.mIsUsed) {
					cell.transform.Find ("useflag").gameObject.SetActive(true);
				}
			}
				break;
			case List_Cell.List_Cell_bomb:
				// Bomb cell 0 shows the Bomb1 count and any other index the Bomb2 count, with the
				// label chosen by Global.resType; the first English assignment is overwritten by
				// the branch that follows.
				if (idx == 0) {
					img_equipgun_3.sprite = Resources.Load <Sprite> ("UITexture/bom_1");
					txt_bagbom_1.text = "Grenade X" + lormeRel.PlayerData.Bomb1;
					if (Global.resType == res_Location.res_Location_cht)
					{
						txt_bagbom_1.text = "手榴彈 X" + lormeRel.PlayerData.Bomb1;

					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						txt_bagbom_1.text = "手榴弹 X" + lormeRel.PlayerData.Bomb1;

					}
					else
					{
						txt_bagbom_1.text = "Grenade X" + lormeRel.PlayerData.Bomb1;
					}
				} else {
					img_equipgun_3.sprite = Resources.Load <Sprite> ("UITexture/bom_2");
					if (Global.resType == res_Location.res_Location_cht)
					{
						txt_bagbom_1.text = "減速彈 X" + lormeRel.PlayerData.Bomb2;

					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						txt_bagbom_1.text = "减速弹 X" + lormeRel.PlayerData.Bomb2;

					}
					else
					{
						txt_bagbom_1.text = "Cryo Grenade X" + lormeRel.PlayerData.Bomb2;
					}
				}
				img_equipgun_3.rectTransform.localRotation = Quaternion.identity;
				break;
			}
			return cell;
        }
		public int ScrollCellNum()
        {
            // Both non-handgun slots share mUnUsedOtherGun, and the bomb category always has two
            // cells; an unknown category gives an empty list.
            switch (mListType)
            {
                case List_Cell.List_Cell_handgun:return mUnUsedHandGun.Count;
                case List_Cell.List_Cell_gunother0:
				case List_Cell.List_Cell_gunother1:return mUnUsedOtherGun.Count;
                case List_Cell.List_Cell_toukui:return mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI].Count;
                case List_Cell.List_Cell_kuzi: return mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI].Count;
                case List_Cell.List_Cell_shoutao:return mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO].Count;
                case List_Cell.List_Cell_xiezi:return mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI].Count;
                case List_Cell.List_Cell_beixing:return mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH].Count;
                case List_Cell.List_Cell_bomb:return 2;
            }
            return 0;
        }
#endregion

		void keyBack()
		{
			// Reports the tutorial's back step once, when the weapon-drag step set the flag.
			if (misTeachBack) 
			{
				misTeachBack = false;
				androidMethd.onEvent ("teach-equip_keyback", "param,1");
			}
			UIManager ui = Camera.main.GetComponent<UIManager>();
			// The city view is queued only when nothing is queued already; mNextView is cleared so
			// actionExitCallback queues nothing after the loaded view.
			if (ui.NextView == ui_view.ui_view_none) {
				ui.setNextView(ui_view.ui_view_city);
			}
			actionExit ();
			mNextView = ui_view.ui_view_none;
			Camera.main.SendMessage ("playClickSound"); 
		}

		public void updateLevel()
		{
			GameObject txt_lv_1 = mCanvas.transform.Find("img_role").Find("txt_lv_1").gameObject;
			// Level is stored from zero and shown plus one, e.g. Level 0 displays "LV. 1".
			txt_lv_1.GetComponent<Text>().text = "LV. "+(1+lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].Level);
		}

		public void updateGold ()
		{
			Transform tf = mCanvas.transform.Find ("img_equipbg_1").Find ("img_gold_1");
			Text step_txt_gold_1 = tf.Find ("img_gold_1 (1)").Find ("txt_strength_3").GetComponent<Text> ();
			step_txt_gold_1.text = "" + lormeRel.PlayerData.Gold;
		}

		void updateCrystal(){

			GameObject txt_strength_1 = mCanvas.transform.Find ("img_equipbg_1").Find ("img_gold_1").Find ("txt_strength_1 (1)").gameObject;
			txt_strength_1.GetComponent<Text>().text = ""+lormeRel.PlayerData.Diamond;
		}

		public void updateExp()
		{
			GameObject step_img_exptext = mCanvas.transform.Find ("img_role").Find ("role_blood_2").gameObject;
			Image img = step_img_exptext.GetComponent<Image> ();
			// Multiplying by 1f makes the division floating point; e.g. 30 experience of 120
			// needed gives a fill of 0.25 instead of integer 0.
			float per = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].Experience*1f / lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx].nextLevelExp();
			img.fillAmount = per;
		}
		/// <summary>
		/// Fills the detail panel from the item worn in the current category's slot, not from the
		/// list selection. An empty slot shows "EMPTY" with the image cleared and both buttons and
		/// the grade icon hidden; the bomb category has no case and leaves the panel unchanged.
		/// </summary>
		public void updateGetItem(bool selecetdSelected = false)
		{	
			Transform trs  = mCanvas.transform.Find ("img_equipgun_1");
			Image img_equipgun_1 = trs.GetComponent<Image> ();

			Text txt_equipgun_1 = trs.Find ("txt_equipgun_1").GetComponent <Text> ();
			Image btn_sell_1 = trs.Find("btn_sell_1").GetComponent<Image>();
			Image btn_on_1 = trs.Find("btn_on_1").GetComponent<Image>();
			Image temp = trs.Find ("pinji").GetComponent <Image> ();

			// With the flag set the panel fades in from alpha 0 over 0.5 s; the worn-item branches
			// below also grey the sell button in this mode.
			if (selecetdSelected)
			{
				Color c = img_equipgun_1.color;
				c.a = 0f;
				img_equipgun_1.color = c;
				img_equipgun_1.DOFade(1f,0.5f);
			}
			switch(mListType)
			{

			case List_Cell.List_Cell_handgun:
			{
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0] == -1) 
				{
					txt_equipgun_1.text = "EMPTY";
					img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/gun_1");
					img_equipgun_1.color = Color.clear;
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (false);
					temp.gameObject.SetActive (false);
				} 
				else 
				{
					img_equipgun_1.color = Color.white;
					playerWeapon wp = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0]);
					structWeapon wd = (Global.mWeapons [wp.mWeaponId]);
					img_equipgun_1.sprite = Resources.Load<Sprite> (wd.mIcon);
					temp.gameObject.SetActive(true);
					temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
					txt_equipgun_1.text = wd.mName;
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (true);


					// The worn gun's cell is highlighted through cellTouched, which also sets
					// mcurSelectedIdx; when the cell is not available no highlight is made.
					int idx = mUnUsedHandGun.IndexOf (wp);	
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
						imgBO.color = Color.white;
						// The take-off button is greyed when neither other slot holds a gun,
						// matching keyPutOn, which refuses to leave the role with no gun.
						if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2] == -1)
						{
							imgBO.color = Color.gray;
						}

					}
				}
			}
				break;
			case List_Cell.List_Cell_gunother0:
				{
					// Slot 1 mirrors the handgun case using mUnUsedOtherGun; its greyed take-off
					// rule checks slots 0 and 2.
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1] == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/gun_2");
						img_equipgun_1.color=Color.clear;
					} else {
						playerWeapon wp = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1]);
						structWeapon wd = (Global.mWeapons [wp.mWeaponId]);
						img_equipgun_1.sprite = Resources.Load <Sprite> (wd.mIcon);
						txt_equipgun_1.text = wd.mName;
						img_equipgun_1.color = Color.white;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true); 
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
					int idx = mUnUsedOtherGun.IndexOf (wp);
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) 
					{
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
						imgBO.color = Color.white;
						if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2] == -1)
						{
							imgBO.color = Color.gray;
						}

					}
					}
				}
				break;
			case List_Cell.List_Cell_gunother1:
				{
					// Slot 2 mirrors slot 1; the take-off button greys when slots 0 and 1 are both
					// empty.
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2] == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/gun_3");
						img_equipgun_1.color=Color.clear;
					} else {
						playerWeapon wp = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[2]);
						structWeapon wd = (Global.mWeapons [wp.mWeaponId]);
						img_equipgun_1.sprite = Resources.Load <Sprite> (wd.mIcon);
						txt_equipgun_1.text = wd.mName;
						img_equipgun_1.color = Color.white;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
					int idx = mUnUsedOtherGun.IndexOf (wp);
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
						imgBO.color = Color.white;
						if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[1] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[0] == -1)
						{
							imgBO.color = Color.gray;
						}
					}
					}
				}
				break;
			case List_Cell.List_Cell_toukui:
				{

					// Equipment cases show the worn piece of the matching slot field; unlike guns,
					// no take-off greying applies, since every equipment slot may be left empty.
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/clothes_1");
						img_equipgun_1.color=Color.clear;
					} else {
						playerEquip pd = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						structEquip wd = pd.getEquipData();
						txt_equipgun_1.text = wd.mName;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
						img_equipgun_1.sprite = Resources.Load <Sprite>(wd.mIcon);
					int idx = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI].IndexOf (pd);
					GameObject cell = mscroll.getCellAtIdx (idx);
						img_equipgun_1.color = Color.white;
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					}
					}
				}
				break;
			case List_Cell.List_Cell_beixing:
				{
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/clothes_2");
						img_equipgun_1.color=Color.clear;
					} else {
						img_equipgun_1.color = Color.white;
						playerEquip pd = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						structEquip wd = pd.getEquipData();
						txt_equipgun_1.text = wd.mName;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
						img_equipgun_1.sprite = Resources.Load <Sprite>(wd.mIcon);
					int idx = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH].IndexOf (pd);
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					}
					}
				}
				break;
			case List_Cell.List_Cell_shoutao:
				{

					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/clothes_3");
						img_equipgun_1.color=Color.clear;
					} else {
						playerEquip pd = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						structEquip wd = pd.getEquipData();
						txt_equipgun_1.text = wd.mName;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
						img_equipgun_1.sprite = Resources.Load <Sprite>(wd.mIcon);
					int idx = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO].IndexOf (pd);
					GameObject cell = mscroll.getCellAtIdx (idx);
						img_equipgun_1.color = Color.white;
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					}
					}
				}
				break;
			case List_Cell.List_Cell_kuzi:
				{
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/clothes_4");
						img_equipgun_1.color=Color.clear;
					} else {
						img_equipgun_1.color = Color.white;
						playerEquip pd = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						structEquip wd = pd.getEquipData();
						txt_equipgun_1.text = wd.mName;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
						img_equipgun_1.sprite = Resources.Load <Sprite>(wd.mIcon);
					int idx = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI].IndexOf (pd);
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					}
					}
				}
				break;
			case List_Cell.List_Cell_xiezi:
				{

					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots == -1) {
						txt_equipgun_1.text = "EMPTY";
						btn_on_1.gameObject.SetActive (false);
						btn_sell_1.gameObject.SetActive (false);
						temp.gameObject.SetActive(false);
						img_equipgun_1.sprite = Resources.Load <Sprite>("UITexture/clothes_5");
						img_equipgun_1.color=Color.clear;
					} else {
						img_equipgun_1.color = Color.white;
						playerEquip pd = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						structEquip wd = pd.getEquipData();
						txt_equipgun_1.text = wd.mName;
						btn_on_1.gameObject.SetActive (true);
						btn_sell_1.gameObject.SetActive (true);
						temp.gameObject.SetActive(true);
						temp.sprite = Resources.Load<Sprite>(wd.mfenjiIcon);
						img_equipgun_1.sprite = Resources.Load <Sprite>(wd.mIcon);
					int idx = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI].IndexOf (pd);
					GameObject cell = mscroll.getCellAtIdx (idx);
					if (cell != null) {
						cellTouched (cell, idx);
					}
					if (selecetdSelected)
					{
						Image imgB = btn_sell_1.GetComponent<Image> ();
						imgB.color = Color.gray ;
						imgB.raycastTarget = false;

						Image imgBO = btn_on_1.GetComponent<Image> ();
						imgBO.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					}
					}
				}
				break;
			}
		}

		/// <summary>
		/// Runs for taps from the scroll and for updateGetItem's auto-highlight. The previous cell
		/// is reset before mcurSelectedIdx changes, because that index is what locates it.
		/// </summary>
		public void cellTouched(GameObject cell,int idx)
		{
			GameObject last = mscroll.getCellAtIdx (mcurSelectedIdx);
			if (last != null) {
				last.GetComponent<Image> ().sprite = Resources.Load <Sprite> ("UITexture/equip/equip_bag_0");
				last.transform.localScale = Vector3.one;
			}
			mcurSelectedIdx = idx;
			cell.GetComponent<Image> ().sprite = Resources.Load <Sprite> ("UITexture/equip/equip_bag_1");

			updateAttributeData ();
			Vector3 targetScale = Vector3.one;
			targetScale.z = 1.1f;
			targetScale.x = 1.1f;
			targetScale.y = 1.1f;
			cell.transform.localScale = targetScale;
			Transform trs  = mCanvas.transform.Find ("img_equipgun_1");
			Image btn_sell_1 = trs.Find("btn_sell_1").GetComponent<Image>();
			Image btn_on_1 = trs.Find("btn_on_1").GetComponent<Image>();
			// Sell and take-off are reset to their active look, undoing the greying applied by
			// updateGetItem(true); they stay hidden in the bomb category.
			btn_sell_1.color = new Color (255, 255, 255);
			btn_sell_1.raycastTarget = true;
			btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_on_1");
			btn_on_1.color = Color.white;

			if (mListType != List_Cell.List_Cell_bomb) {
				btn_sell_1.gameObject.SetActive (true);
				btn_on_1.gameObject.SetActive (true);
			}

			Camera.main.SendMessage ("playClickSound"); 
			// updateSelected then decides which of the two buttons fits the highlighted item.
			updateSelected ();
		}

		/// <summary>
		/// Draws the detail panel from the highlighted list item, so mcurSelectedIdx must be a
		/// valid index for non-bomb categories. The image fades in from alpha 0 over 0.5 s.
		/// </summary>
		public void updateSelected()
		{
			Transform trs  = mCanvas.transform.Find ("img_equipgun_1");
			Image img_equipgun_1 = trs.GetComponent<Image> ();

			Text txt_equipgun_1 = trs.Find ("txt_equipgun_1").GetComponent <Text> ();

			Color c = Color.white;
			c.a = 0;
			img_equipgun_1.color = c;

			img_equipgun_1.DOFade(1,0.5f);
			Image btn_sell_1 = mCanvas.transform.Find("img_equipgun_1").Find("btn_sell_1").GetComponent<Image>();
			Image btn_on_1 = trs.Find("btn_on_1").GetComponent<Image>();
			Image temp = trs.Find ("pinji").GetComponent <Image> ();

			temp.gameObject.SetActive (true);
			switch(mListType)
			{

			case List_Cell.List_Cell_handgun:
			{
				playerWeapon wpd = mUnUsedHandGun [mcurSelectedIdx];
				structWeapon wp = Global.mWeapons[wpd.mWeaponId];
				img_equipgun_1.sprite = Resources.Load<Sprite>(wp.mIcon);
				txt_equipgun_1.text = wp.mName;
				// A worn item offers only take-off and an unworn one only sell, so a worn item
				// cannot be sold from here.
				if (wpd.mIsUsed) {
					btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(wp.mfenjiIcon);

			}
				break;
			case List_Cell.List_Cell_gunother0:
			{
					playerWeapon wpd = mUnUsedOtherGun [mcurSelectedIdx];
					structWeapon wp = Global.mWeapons[wpd.mWeaponId];

				img_equipgun_1.sprite = Resources.Load<Sprite>(wp.mIcon);
				txt_equipgun_1.text = wp.mName;
				if (wpd.mIsUsed) {
					btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");

					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(wp.mfenjiIcon);
			}
				break;
			case List_Cell.List_Cell_gunother1:
			{
					playerWeapon wpd = mUnUsedOtherGun [mcurSelectedIdx];
					structWeapon wp = Global.mWeapons[wpd.mWeaponId];
				img_equipgun_1.sprite = Resources.Load<Sprite>(wp.mIcon);
				txt_equipgun_1.text = wp.mName;
				if (wpd.mIsUsed) {
					btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
					temp.sprite = Resources.Load<Sprite>(wp.mfenjiIcon);
			}
				break;

			case List_Cell.List_Cell_toukui:
			{
				playerEquip  pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
				structEquip ed = pe.getEquipData();
				img_equipgun_1.sprite = Resources.Load<Sprite>(ed.mIcon);
				txt_equipgun_1.text = ed.mName;
				if (pe.mIsUsed) {
						btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(ed.mfenjiIcon);
			}
				break;
			case List_Cell.List_Cell_beixing:
			{
				playerEquip  pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
				structEquip ed = pe.getEquipData();
				img_equipgun_1.sprite = Resources.Load<Sprite>(ed.mIcon);
				txt_equipgun_1.text = ed.mName;
				if (pe.mIsUsed) {
						btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(ed.mfenjiIcon);
			}
				break;
			case List_Cell.List_Cell_shoutao:
			{
				playerEquip  pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO][mcurSelectedIdx]; 
				structEquip ed = pe.getEquipData();
				img_equipgun_1.sprite = Resources.Load<Sprite>(ed.mIcon);
				txt_equipgun_1.text = ed.mName;
				if (pe.mIsUsed) {
						btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(ed.mfenjiIcon);
			}
				break;
			case List_Cell.List_Cell_kuzi:
			{
				playerEquip  pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI][mcurSelectedIdx];
				structEquip ed = pe.getEquipData();
				img_equipgun_1.sprite = Resources.Load<Sprite>(ed.mIcon);
				txt_equipgun_1.text = ed.mName;
				if (pe.mIsUsed) {
						btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(ed.mfenjiIcon);
			}
				break;
			case List_Cell.List_Cell_xiezi:
			{
				playerEquip  pe = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx]; 
				structEquip ed = pe.getEquipData();
				img_equipgun_1.sprite = Resources.Load<Sprite>(ed.mIcon);
				txt_equipgun_1.text = ed.mName;
				if (pe.mIsUsed) {
						btn_on_1.sprite = Resources.Load <Sprite> ("UITexture/" + Global.mResRoottPath + "equip/equip_off_1");
					btn_on_1.gameObject.SetActive (true);
					btn_sell_1.gameObject.SetActive (false);
				} else {
					btn_on_1.gameObject.SetActive (false);
					btn_sell_1.gameObject.SetActive (true);
				}
				temp.sprite = Resources.Load<Sprite>(ed.mfenjiIcon);
			}
				break;
			// Bomb detail shows the purchase size of 3 that keyBuyBomb adds, not the owned count
			// shown in the list cell.
			case List_Cell.List_Cell_bomb:
				img_equipgun_1.color = Color.white;
				temp.gameObject.SetActive (false);
				if (mcurSelectedIdx == 0) {
					img_equipgun_1.sprite = Resources.Load <Sprite> ("UITexture/bom_1");
					if (Global.resType == res_Location.res_Location_cht)
					{
						txt_equipgun_1.text = "手榴彈 X3";
					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						txt_equipgun_1.text = "手榴弹 X3";
					}
					else
					{
						txt_equipgun_1.text =  "Grenade X3";
					}
				}
				else {
					img_equipgun_1.sprite = Resources.Load <Sprite> ("UITexture/bom_2");
					if (Global.resType == res_Location.res_Location_cht)
					{
						txt_equipgun_1.text = "減速彈 X3";
					}
					else if(Global.resType == res_Location.res_Location_ch)
					{
						txt_equipgun_1.text = "减速弹 X3";
					}
					else
					{
						txt_equipgun_1.text = "Cryo Grenade X3";
					}
				}
				break;
			}
		}

		/// <summary>
		/// Picks a stats layout by category: guns up to gunother1, equipment up to xiezi, and bombs
		/// last. The character panel shows the role's totals and the equipment panel the item's own
		/// values plus signed differences.
		/// </summary>
		public void updateAttributeData ()
		{
			if (mListType <= List_Cell.List_Cell_gunother1)
			{
				mCanvas.transform.Find ("txt_character data1").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata1").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_character data").gameObject.SetActive (true);
				mCanvas.transform.Find ("txt_equipmentdata").gameObject.SetActive (true);

				Text txt_hit22 = mCanvas.transform.Find ("txt_character data").Find ("img_hit").Find ("txt_hit22").GetComponent <Text> ();
				Text txt_speed22 = mCanvas.transform.Find ("txt_character data").Find ("img_speed").Find ("txt_speed22").GetComponent <Text> ();
				Text txt_replace22 = mCanvas.transform.Find ("txt_character data").Find ("img_replace").Find ("txt_replace22").GetComponent <Text> ();
				Text txt_number22 = mCanvas.transform.Find ("txt_character data").Find ("img_number").Find ("txt_number22").GetComponent <Text> ();

				// Role totals for the slot number given by (int)mListType; damage and fire rate
				// are read with true here and with false in the difference lines below.
				txt_hit22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getDamage((int)this.mListType, true);
				txt_speed22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getFireRate((int)this.mListType, true);
				txt_replace22.text =  "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getBulletTime((int)this.mListType);
				txt_number22.text ="" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getMaxBulletNum((int)this.mListType);
				Text txt_hit222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_hit2").Find ("txt_hit22").GetComponent<Text> ();
				float dmgTmp = 0;
				int[] roleUsingGuns = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon;
				// The item column uses the highlighted list gun when there is one, otherwise the
				// gun worn in the current slot; with neither, the value stays 0 and prints " -".
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						dmgTmp = mUnUsedHandGun [mcurSelectedIdx].getAtk ();
					} else {
						dmgTmp = mUnUsedOtherGun [mcurSelectedIdx].getAtk ();
					}
				} else {
					if (mListType == List_Cell.List_Cell_handgun) {
						if (roleUsingGuns [0] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [0]).getAtk ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother0) {
						if (roleUsingGuns [1] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [1]).getAtk ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother1) {
						if (roleUsingGuns [2] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [2]).getAtk ();
						}
					}
				}

				if (dmgTmp <= 0) {
					txt_hit222.text = " -";
				} else {
					txt_hit222.text = "" + dmgTmp;
				}
				
				Text txt_speed222 = (Text)mCanvas.transform.Find ("txt_equipmentdata").Find ("img_speed2").Find ("txt_speed22").GetComponent<Text> ();
				dmgTmp = 0;

				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						dmgTmp = mUnUsedHandGun [mcurSelectedIdx].getFireRate ();
					} else {
						dmgTmp = mUnUsedOtherGun [mcurSelectedIdx].getFireRate ();
					}
				} else {
					if (mListType == List_Cell.List_Cell_handgun) {
						if (roleUsingGuns [0] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [0]).getFireRate ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother0) {
						if (roleUsingGuns [1] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [1]).getFireRate ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother1) {
						if (roleUsingGuns [2] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [2]).getFireRate ();
						}
					}
				}

				if (dmgTmp <= 0) {
					txt_speed222.text = " -";
				} else {
					txt_speed222.text = "" + dmgTmp;
				}

				Text txt_replace222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_replace2").Find ("txt_replace22").GetComponent <Text> ();
				dmgTmp = 0;

				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						dmgTmp = mUnUsedHandGun [mcurSelectedIdx].getBulletTime ();
					} else {
						dmgTmp = mUnUsedOtherGun [mcurSelectedIdx].getBulletTime ();
					}
				} else {
					if (mListType == List_Cell.List_Cell_handgun) {
						if (roleUsingGuns [0] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [0]).getBulletTime ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother0) {
						if (roleUsingGuns [1] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [1]).getBulletTime ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother1) {
						if (roleUsingGuns [2] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [2]).getBulletTime ();
						}
					}
				}

				if (dmgTmp <= 0) {
					txt_replace222.text = " -";
				} else {
					txt_replace222.text = "" + dmgTmp;
				}

				
				Text txt_number222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_number2").Find ("txt_number22").GetComponent<Text> ();

				dmgTmp = 0;
				if (mcurSelectedIdx >= 0) {
					if (mListType == List_Cell.List_Cell_handgun) {
						dmgTmp = mUnUsedHandGun [mcurSelectedIdx].getMaxBulletNumInCharge ();
					} else {
						dmgTmp = mUnUsedOtherGun [mcurSelectedIdx].getMaxBulletNumInCharge ();
					}
				} else {
					if (mListType == List_Cell.List_Cell_handgun) {
						if (roleUsingGuns [0] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [0]).getMaxBulletNumInCharge ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother0) {
						if (roleUsingGuns [1] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [1]).getMaxBulletNumInCharge ();
						}
					} else if (mListType == List_Cell.List_Cell_gunother1) {
						if (roleUsingGuns [2] != -1) {
							dmgTmp = lormeRel.PlayerData.getWeaponByGetIdx (roleUsingGuns [2]).getMaxBulletNumInCharge ();
						}
					}
				}

				// The magazine line tests for exactly 0 where the other three test for 0 or less.
				if (dmgTmp == 0) {
					txt_number222.text = " -";
				} else {
					txt_number222.text = "" + dmgTmp;
				}

				Text txt_hit2 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_hit2").Find ("txt_hit2").GetComponent<Text> ();
				Text txt_speed2 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_speed2").Find ("txt_speed2").GetComponent<Text> ();
				Text txt_replace2 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_replace2").Find ("txt_replace2").GetComponent <Text> ();
				Text txt_number2 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_number2").Find ("txt_number2").GetComponent <Text> ();
				// Difference labels are shown only while a list item is highlighted.
				if (mcurSelectedIdx == -1) {
					txt_hit2.gameObject.SetActive (false);
					txt_speed2.gameObject.SetActive (false);
					txt_replace2.gameObject.SetActive (false);
					txt_number2.gameObject.SetActive (false);
				} else {
					txt_hit2.gameObject.SetActive (true);
					txt_speed2.gameObject.SetActive (true);
					txt_replace2.gameObject.SetActive (true);
					txt_number2.gameObject.SetActive (true);

					float tmpDmg = 0;
					float treloadTime = 0;
					float tfiretime = 0;
					int tmaxN = 0;

					// Worn weapon index in the current slot, with mListType's value 0 to 2 as the
					// slot number; it only gates the reload line.
					int idx = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[(int)mListType];
					
					if(mListType == List_Cell.List_Cell_handgun)
					{	
						// Each difference is the highlighted gun's value minus the role's value
						// for this slot; e.g. attack 120 against role damage 100 gives "+20" in
						// green.
						tmpDmg = mUnUsedHandGun [mcurSelectedIdx].getAtk () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getDamage((int)this.mListType,false);
						treloadTime = mUnUsedHandGun [mcurSelectedIdx].getBulletTime () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getBulletTime((int)this.mListType);
						tfiretime = mUnUsedHandGun [mcurSelectedIdx].getFireRate () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getFireRate((int)this.mListType,false);
						tmaxN = mUnUsedHandGun [mcurSelectedIdx].getMaxBulletNumInCharge () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getMaxBulletNum((int)this.mListType);
					}
					else
					{	
						tmpDmg = mUnUsedOtherGun [mcurSelectedIdx].getAtk () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getDamage((int)this.mListType,false);
						treloadTime = mUnUsedOtherGun [mcurSelectedIdx].getBulletTime () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getBulletTime((int)this.mListType);
						tfiretime = mUnUsedOtherGun [mcurSelectedIdx].getFireRate () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getFireRate((int)this.mListType,false);
						tmaxN = mUnUsedOtherGun [mcurSelectedIdx].getMaxBulletNumInCharge () - lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getMaxBulletNum((int)this.mListType);
					}
					if (tmpDmg > 0) {
						txt_hit2.color = Color.green;
						txt_hit2.text = "+" + tmpDmg;
					} else if (tmpDmg < 0) {
						txt_hit2.color = Color.red;
						txt_hit2.text = "" + tmpDmg;

					} else {
						txt_hit2.gameObject.SetActive (false);
					}

					// For reload time the colours are reversed: a longer time shows red with "+"
					// and a shorter one green, e.g. 1.5 against 2.0 gives "-0.5". A positive
					// difference with an empty slot matches no branch and the label keeps its
					// previous text.
					if (treloadTime > 0&&idx>=0) {
						txt_replace2.color = Color.red;
						txt_replace2.text = "+" + Mathf.Abs(treloadTime);
					} else if (treloadTime < 0) {
						txt_replace2.color = Color.green;
						txt_replace2.text = "" + treloadTime;
					}else if(treloadTime == 0){
						txt_replace2.gameObject.SetActive (false);
					}

					if (tfiretime > 0) {
						txt_speed2.color = Color.green;
						txt_speed2.text = "+" + tfiretime;
					} else if (tfiretime < 0) {
						txt_speed2.color = Color.red;
						txt_speed2.text = "" + tfiretime;
					} else {
						txt_speed2.gameObject.SetActive (false);
					}

					if (tmaxN > 0) {
						txt_number2.color = Color.green;
						txt_number2.text = "+" + tmaxN;
					} else if (tmaxN < 0) {
						txt_number2.color = Color.red;
						txt_number2.text = "" + tmaxN;
					} else {
						txt_number2.gameObject.SetActive (false);
					}
				}

			}
			else if (mListType < List_Cell.List_Cell_bomb)
			{
				mCanvas.transform.Find ("txt_character data1").gameObject.SetActive (true);
				mCanvas.transform.Find ("txt_equipmentdata1").gameObject.SetActive (true);

				mCanvas.transform.Find ("txt_character data").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata").gameObject.SetActive (false);
				Text txt_hit22 = mCanvas.transform.Find ("txt_character data1").Find ("img_health").Find ("txt_hit22").GetComponent <Text> ();
				Text txt_speed22 = mCanvas.transform.Find ("txt_character data1").Find ("img_movement").Find ("txt_speed22").GetComponent <Text> ();
				Text txt_replace22 = mCanvas.transform.Find ("txt_character data1").Find ("img_defense").Find ("txt_replace22").GetComponent <Text> ();

				txt_hit22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getRoleHp();
				txt_speed22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1);
				txt_replace22.text =  "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getDef();

				Text txt_hit222 = mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_health (1)").Find ("txt_hit22").GetComponent<Text> ();
				Text txt_speed222 = mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_movement (1)").Find ("txt_speed22").GetComponent<Text> ();
				Text txt_replace222 = mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_defense (1)").Find ("txt_replace22").GetComponent <Text> ();

				Text txt_hit2112  = mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_health (1)").Find ("txt_oft").GetComponent<Text> ();
				Text txt_speed2111 =  mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_movement (1)").Find ("txt_oft").GetComponent<Text> ();
				Text txt_replace2112 = mCanvas.transform.Find ("txt_equipmentdata1").Find ("img_defense (1)").Find ("txt_oft").GetComponent <Text> ();

				// pedl is the piece worn in this category's slot, or null when that slot is -1.
				playerEquip pedl = null;
				if (mListType == List_Cell.List_Cell_toukui && lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap >= 0) {
					pedl = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap);
				} else if (mListType == List_Cell.List_Cell_beixing && lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest >= 0) {
					pedl = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest);
				} else if (mListType == List_Cell.List_Cell_shoutao && lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves >= 0) {
					pedl = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
				} else if (mListType == List_Cell.List_Cell_kuzi && lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers >= 0) {
					pedl = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
				} else if (mListType == List_Cell.List_Cell_xiezi && lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots >= 0) {
					pedl = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
				}

				// pee is the highlighted list piece; with nothing highlighted it falls back to the
				// worn piece, so the panel then compares the worn piece with itself and all
				// differences come out zero and hidden.
				playerEquip pee = null;
				if (mListType == List_Cell.List_Cell_toukui && mcurSelectedIdx != -1) {
					pee = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_beixing && mcurSelectedIdx != -1) {
					pee = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_shoutao && mcurSelectedIdx != -1) {
					pee = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_kuzi && mcurSelectedIdx != -1) {
					pee = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
				} else if (mListType == List_Cell.List_Cell_xiezi && mcurSelectedIdx != -1) {
					pee = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
				}
				if (pee == null && mcurSelectedIdx == -1) {
					pee = pedl;
				}
				txt_hit222.gameObject.SetActive (true);
				txt_speed222.gameObject.SetActive (true);
				txt_replace222.gameObject.SetActive (true);
				if (pee == null) {
					txt_hit222.text = " -";
					txt_speed222.text = " -";
					txt_replace222.text = " -";

				} else {
					txt_hit222.text = "" + pee.getHp ();
					// MoveMole is shown as a percentage, e.g. 0.05 prints "5%".
					txt_speed222.text = "" + (pee.getEquipData ().MoveMole *100.0f) + "%";
					txt_replace222.text = "" + pee.getDef ();
				}

				// With no piece to show, the three difference labels are hidden and the method
				// ends.
				if(pee == null)
				{
					txt_hit2112.gameObject.SetActive (false);
					txt_speed2111.gameObject.SetActive (false);
					txt_replace2112.gameObject.SetActive (false);
										return;
				}
				txt_hit2112.gameObject.SetActive (true);
				txt_speed2111.gameObject.SetActive (true);
				txt_replace2112.gameObject.SetActive (true);
				float tmp =0.0f,tmp1=0.0f,tmp2=0.0f;
				if (pedl != null) {
					// Differences against the worn piece: hp 50 against 30 gives "+20" green, and
					// MoveMole 0.05 against 0.1 gives "-5%" red.
					tmp = pee.getHp () - pedl.getHp ();
					tmp1 = pee.getEquipData ().MoveMole - pedl.getEquipData ().MoveMole;
					tmp2 = pee.getDef () - pedl.getDef ();

					if (tmp > 0) {
						txt_hit2112.text = "" + "+" + tmp;
						txt_hit2112.color = Color.green;
					} else if (tmp < 0) {
						txt_hit2112.text = "" + tmp;
						txt_hit2112.color = Color.red;
					} else {
						txt_hit2112.gameObject.SetActive (false);
					}

					if (tmp1 > 0) {
						txt_speed2111.text = "" + "+" + (tmp1 * 100.0f) + "%";
						txt_speed2111.color = Color.green;
					} else if (tmp1 < 0) {
						txt_speed2111.text = "" + (tmp1 * 100.0f) + "%";
						txt_speed2111.color = Color.red;
					} else {
						txt_speed2111.gameObject.SetActive (false);
					}

					if (tmp2 > 0) {
						txt_replace2112.text = "" + "+" + tmp2;
						txt_replace2112.color = Color.green;
					} else if (tmp2 < 0) {
						txt_replace2112.text = "" + tmp2;
						txt_replace2112.color = Color.red;
					} else {
						txt_replace2112.gameObject.SetActive (false);
					}
				} 
				else
				{
					// With nothing worn the full values are the gain: hp and defense are shown
					// with "+" in green, and move speed is green only above zero, so 0 prints "0%"
					// in red.
					txt_hit2112.gameObject.SetActive (true);
					txt_speed2111.gameObject.SetActive (true);
					txt_replace2112.gameObject.SetActive (true);
					txt_hit2112.text = "+" + pee.getHp ();
					txt_hit2112.color = Color.green;
					if (pee.getEquipData ().MoveMole > 0) {
						txt_speed2111.text = "+" + (pee.getEquipData ().MoveMole * 100.0f) + "%";
						txt_speed2111.color = Color.green;
					} else {
						txt_speed2111.text = "" + (pee.getEquipData ().MoveMole * 100.0f) + "%";
						txt_speed2111.color = Color.red;
					}
					txt_replace2112.text = "+" + pee.getDef ();
					txt_replace2112.color = Color.green;

				}
			}
			else
			{



				// Bomb layout mixes panels: role totals from the equipment-style character panel,
				// and the weapon item panel showing fixed figures for the two bomb kinds with the
				// other lines blank and all difference labels hidden.
				mCanvas.transform.Find ("txt_character data1").gameObject.SetActive (true);
				mCanvas.transform.Find ("txt_equipmentdata1").gameObject.SetActive (false);

				mCanvas.transform.Find ("txt_character data").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata").gameObject.SetActive (true);
				Text txt_hit22 = mCanvas.transform.Find ("txt_character data1").Find ("img_health").Find ("txt_hit22").GetComponent <Text> ();
				Text txt_speed22 = mCanvas.transform.Find ("txt_character data1").Find ("img_movement").Find ("txt_speed22").GetComponent <Text> ();
				Text txt_replace22 = mCanvas.transform.Find ("txt_character data1").Find ("img_defense").Find ("txt_replace22").GetComponent <Text> ();

				txt_hit22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getRoleHp();
				txt_speed22.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1);
				txt_replace22.text =  "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getDef();

				Text txt_hit222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_hit2").Find ("txt_hit22").GetComponent<Text> ();
				if (mcurSelectedIdx == 0) {
					txt_hit222.text = "1500";
				} else {
					txt_hit222.text = "400";
				}

				Text txt_speed222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_speed2").Find ("txt_speed22").GetComponent <Text> ();
				txt_speed222.text = " -";
				Text txt_replace222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_replace2").Find ("txt_replace22").GetComponent <Text> ();
				txt_replace222.text = " -";

				Text txt_number222 = mCanvas.transform.Find ("txt_equipmentdata").Find ("img_number2").Find ("txt_number22").GetComponent <Text> ();
				txt_number222.text = " -";

				mCanvas.transform.Find ("txt_equipmentdata").Find ("img_hit2").Find ("txt_hit2").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata").Find ("img_speed2").Find ("txt_speed2").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata").Find ("img_replace2").Find ("txt_replace2").gameObject.SetActive (false);
				mCanvas.transform.Find ("txt_equipmentdata").Find ("img_number2").Find ("txt_number2").gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Shows the badge on each slot button whose slot is empty while the player owns something
		/// that fits it; weapon slots 2 and 3 check every gun type after HANDGUN up to 6.
		/// </summary>
		public void cheackPutOn()
		{
			PlayerRole pr = lormeRel.PlayerData.mListRole[lormeRel.PlayerData.mCurUsedPlayIdx];
			if (pr.mCurUsedCap == -1 &&lormeRel.PlayerData.isGetEquipByType (EQUIP_TYPE.EQUIP_TYPE_TOUKUI)) {
				mCanvas.transform.Find ("equip_btn_5").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_5").Find ("Image").gameObject.SetActive (false);
			}
			if (pr.mCurUsedVest == -1 && lormeRel.PlayerData.isGetEquipByType (EQUIP_TYPE.EQUIP_TYPE_CLOTH)) {
				mCanvas.transform.Find ("equip_btn_6").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_6").Find ("Image").gameObject.SetActive (false);
			}
			if (pr.mCurUsedGloves == -1 && lormeRel.PlayerData.isGetEquipByType (EQUIP_TYPE.EQUIP_TYPE_SHOUTAO)) {
				mCanvas.transform.Find ("equip_btn_7").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_7").Find ("Image").gameObject.SetActive (false);
			}
			if (pr.mCurUsedTrousers == -1 && lormeRel.PlayerData.isGetEquipByType (EQUIP_TYPE.EQUIP_TYPE_KUZI)) {
				mCanvas.transform.Find ("equip_btn_8").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_8").Find ("Image").gameObject.SetActive (false);
			}
			if (pr.mCurUsedBoots == -1 && lormeRel.PlayerData.isGetEquipByType (EQUIP_TYPE.EQUIP_TYPE_XIEZI)) {
				mCanvas.transform.Find ("equip_btn_9").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_9").Find ("Image").gameObject.SetActive (false);
			}

			if (pr.mCurUsedWeapon [0] == -1 && lormeRel.PlayerData.isGetWeaponType (GUN_TYPE.GUN_TYPE_HANDGUN, false)) {
				mCanvas.transform.Find ("equip_btn_1").Find ("Image").gameObject.SetActive (true);
			} else {
				mCanvas.transform.Find ("equip_btn_1").Find ("Image").gameObject.SetActive (false);
			}

				// Both badges are hidden first and each loop turns its badge on at the first owned
				// type, so the loops leave it hidden when nothing matches.
				mCanvas.transform.Find ("equip_btn_2").Find ("Image").gameObject.SetActive (false);
				mCanvas.transform.Find ("equip_btn_3").Find ("Image").gameObject.SetActive (false);

			if (pr.mCurUsedWeapon [1] == -1) {
				for (int i = (int)GUN_TYPE.GUN_TYPE_HANDGUN + 1; i <= 6; i++) {
					if (lormeRel.PlayerData.isGetWeaponType ((GUN_TYPE)i, false)) {
						mCanvas.transform.Find ("equip_btn_2").Find ("Image").gameObject.SetActive (true);
						break;
					}
				}
			}
			if (pr.mCurUsedWeapon [2] == -1) {
				for (int i = (int)GUN_TYPE.GUN_TYPE_HANDGUN + 1; i <= 6; i++) {
					if (lormeRel.PlayerData.isGetWeaponType ((GUN_TYPE)i, false)) {
						mCanvas.transform.Find ("equip_btn_3").Find ("Image").gameObject.SetActive (true);
						break;
					}
				}

			}
		}

		/// <summary>
		/// Takes off the item worn in the current category's slot. Gun cases refuse with a toast
		/// and error sound when the other two slots are empty, so one gun always stays worn;
		/// equipment cases expect their slot to hold a piece, which updateGetItem guarantees by
		/// hiding the button otherwise.
		/// </summary>
		public void keyPutOn()
		{	
			List_Cell state = mListType;
			switch (state) {
			case List_Cell.List_Cell_handgun: 
				{
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {

						if (Global.resType == res_Location.res_Location_cht)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上壹件裝備",Color.white, "UITexture/img_toastbg", 20);

						}
						else if(Global.resType == res_Location.res_Location_ch)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上一件裝备",Color.white, "UITexture/img_toastbg", 20);

						}
						else
						{
							ShowToast((RectTransform)mCanvas.transform,"At least carry one weapon", Color.white, "UITexture/img_toastbg", 20);
						}
					Camera.main.SendMessage ("playSoundError");
					return;
					}
					// Clearing the weapon's flag and setting the slot to -1 are done together,
					// then both gun lists and the slot icons are rebuilt.
					lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0]).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] = -1;
					updateWeapon ();
					updatePageWeaponIcon ();
					Camera.main.SendMessage ("playeSound", "ui_unequipWeapon");
				}
				break;
			case List_Cell.List_Cell_gunother0: 
				{
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] == -1) {
						if (Global.resType == res_Location.res_Location_cht)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上壹件裝備",Color.white, "UITexture/img_toastbg", 20);

						}
						else if(Global.resType == res_Location.res_Location_ch)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上一件裝备",Color.white, "UITexture/img_toastbg", 20);

						}
						else
						{
							ShowToast((RectTransform)mCanvas.transform,"At least carry one weapon", Color.white, "UITexture/img_toastbg", 20);
						}
					
					Camera.main.SendMessage("playSoundError"); 
					return;
					}
					// pw is the gun in slot 1, and mcurSelectedIdx must point into
					// mUnUsedOtherGun.
					playerWeapon pw =lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1]);
					// When the selected list gun is the one held in slot 2, slot 2 is cleared
					// instead. The gunother1 case mirrors this toward slot 1.
					if (pw != mUnUsedOtherGun[mcurSelectedIdx] && mUnUsedOtherGun[mcurSelectedIdx] == lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2])) {
						mUnUsedOtherGun[mcurSelectedIdx].mIsUsed = false;
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = -1;
					} else {
						pw.mIsUsed = false;
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = -1;
					}
					updateWeapon ();
					updatePageWeaponIcon ();
					Camera.main.SendMessage ("playeSound", "ui_unequipWeapon");
				}
				break;
			case List_Cell.List_Cell_gunother1: 
				{
					if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] == -1&&lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] == -1) {
						if (Global.resType == res_Location.res_Location_cht)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上壹件裝備",Color.white, "UITexture/img_toastbg", 20);

						}
						else if(Global.resType == res_Location.res_Location_ch)
						{
							ShowToast((RectTransform)mCanvas.transform,"至少需要帶上一件裝备",Color.white, "UITexture/img_toastbg", 20);

						}
						else
						{
							ShowToast((RectTransform)mCanvas.transform,"At least carry one weapon", Color.white, "UITexture/img_toastbg", 20);
						}
					
					Camera.main.SendMessage("playSoundError"); 
					return;
					}
					playerWeapon pw =lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2]);
					if (pw != mUnUsedOtherGun[mcurSelectedIdx] && mUnUsedOtherGun[mcurSelectedIdx] == lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1])) {
						mUnUsedOtherGun[mcurSelectedIdx].mIsUsed = false;
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = -1;
					} else {
						pw.mIsUsed = false;
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = -1;
					}

					updateWeapon ();
					updatePageWeaponIcon ();
					Camera.main.SendMessage ("playeSound", "ui_unequipWeapon");
				}
				break;
			case List_Cell.List_Cell_toukui: 
				{
					// The worn piece's flag is cleared and the slot set to -1, then the equipment
					// lists and the figure are rebuilt.
					lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap = -1;
					updateEquip ();
					updateRoleImage ();
					Camera.main.SendMessage ("playeSound", "ui_unequipArmour");
				}
				break;
			case List_Cell.List_Cell_beixing:
				{
					lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest = -1;
					updateEquip ();
					updateRoleImage ();
					Camera.main.SendMessage ("playeSound", "ui_unequipArmour");
				}
				break;
			case List_Cell.List_Cell_shoutao: 
				{
					lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves = -1;
					updateEquip ();
					updateRoleImage ();
					Camera.main.SendMessage ("playeSound", "ui_unequipArmour");
				}
				break;
			case List_Cell.List_Cell_kuzi: 
				{
					lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = -1;
					updateEquip ();
					updateRoleImage ();
					Camera.main.SendMessage ("playeSound", "ui_unequipArmour");
				}
				break;
			case List_Cell.List_Cell_xiezi: 
				{
					lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots).mIsUsed = false;
					lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots = -1;
					updateEquip ();
					updateRoleImage ();
					Camera.main.SendMessage ("playeSound", "ui_unequipArmour");
				}
				break;
			}
			// Shared tail for every case: reload the list, save, repaint both panels and badges,
			// then pulse the power text to 1.1 scale over 0.3 s and back to 1 starting after 0.3
			// s.
			mscroll.reloadData ();
			lormeRel.PlayerData.savtoFile ();
			updateGetItem ();
			updateAttributeData ();			
			cheackPutOn ();
			m_txtPower.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getPower();
			m_txtPower.transform.DOScale(1.1f,0.3f);
			m_txtPower.transform.DOScale(1f,0.3f).SetDelay(0.3f);
		}
		/// <summary>
		/// Highlighted row in the current list, -1 for none; in the bomb category 0 means Bomb1 and
		/// any other value Bomb2.
		/// </summary>
		int mcurSelectedIdx = -1;
		/// <summary>
		/// Cached handgun list, worn ones first, rebuilt by updateWeapon after any change to worn
		/// or owned guns.
		/// </summary>
		List<playerWeapon> mUnUsedHandGun = new System.Collections.Generic.List<playerWeapon> ();

		List<playerWeapon> mUnUsedOtherGun = new System.Collections.Generic.List<playerWeapon> ();
		/// <summary>
		/// Cached equipment lists per EQUIP_TYPE, worn pieces first, rebuilt by updateEquip; Start
		/// must create the five keys before first use.
		/// </summary>
		Dictionary<EQUIP_TYPE,List<playerEquip>> mUnUsedEquip = new Dictionary<EQUIP_TYPE, List<playerEquip>>();

		public void keySell()
		{
			// Selling needs a highlighted row; without one only the error sound plays.
			if (mcurSelectedIdx == -1) {
				Camera.main.SendMessage ("playSoundError");
				return;
			}
			// The dialog receives either wpData or eqpData for the highlighted item; in the bomb
			// category neither is set.
			SellDialog sell = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1")).GetComponent<SellDialog>();
			List_Cell state = mListType;
			switch (state) {
			case List_Cell.List_Cell_handgun: 
				{
					playerWeapon pwd = mUnUsedHandGun [mcurSelectedIdx];
					sell.wpData = pwd;
				}
				break;
			case List_Cell.List_Cell_gunother0: 
				{
					playerWeapon pwd = mUnUsedOtherGun [mcurSelectedIdx];
					sell.wpData = pwd;
				}
				break;
			case List_Cell.List_Cell_gunother1: 
				{
					playerWeapon pwd = mUnUsedOtherGun [mcurSelectedIdx];
					sell.wpData = pwd;
				}
				break;
			case List_Cell.List_Cell_toukui: 
				{
					playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mcurSelectedIdx];
					sell.eqpData = ped;
				}
				break;
			case List_Cell.List_Cell_beixing: 
				{
					playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mcurSelectedIdx];
					sell.eqpData = ped;
				}
				break;
			case List_Cell.List_Cell_shoutao: 
				{
					playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mcurSelectedIdx];
					sell.eqpData = ped;
				}
				break;
			case List_Cell.List_Cell_kuzi: 
				{
					playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mcurSelectedIdx];
					sell.eqpData = ped;
				}
				break;
			case List_Cell.List_Cell_xiezi: 
				{
					playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mcurSelectedIdx];
					sell.eqpData = ped;
				}
				break;
			}
			sell.mExitCallback += sellCallBack;
			Camera.main.SendMessage ("playClickSound"); 
		}

		/// <summary>
		/// Runs when the sell dialog closes; only a completed sale rebuilds the lists, drops the
		/// now invalid selection, reselects the worn item, reloads the scroll and repaints gold.
		/// </summary>
		public void sellCallBack(bool selled)
		{
			if (selled) {
				updateEquip ();
				updateWeapon ();

				mcurSelectedIdx = -1;
				keySelectedGetItem ();
				mscroll.reloadData ();
				updateGold ();
			}
		}




		ui_view mNextView = ui_view.ui_view_none;

		/// <summary>
		/// Starts leaving the screen: the tutorial overlay is destroyed, the object named
		/// "EventSystem" is deactivated so no input arrives during the fade, and the whole canvas
		/// fades out.
		/// </summary>
		public void actionExit()
		{
			if (mTeachPanel != null) {
				GameObject.Destroy (mTeachPanel.gameObject);
			}

			GameObject.Find ("EventSystem").SetActive (false);
			childrenFadeOut (mCanvas.GetComponent<RectTransform>());
		}

		private void childrenFadeOut(RectTransform trs)
		{

			// Fades each node to alpha 0 over 0.5 s, recursively; unlike the fade-in, inactive
			// nodes are included, and a node without an Image is treated as a Text.
			Image spr = trs.GetComponent<Image> ();
			if (spr) {
				
				Tweener myTween = spr.DOFade (0,0.5f);

				// Only the fade of the node named "body" triggers the view switch, so the exit
				// runs once.
				if (trs.gameObject.name == "body") {
					myTween.OnComplete(actionExitCallback);
				}
			} else {

				Text sprT = trs.GetComponent<Text> ();

				sprT.DOFade (0, 0.5f);
			}

			for (int i = 0; i < trs.childCount; i++) {
				childrenFadeOut (trs.GetChild (i) as RectTransform);
			}
		}

		private void actionExitCallback()
		{
			UIManager ui = Camera.main.GetComponent<UIManager>();

			// UIManager loads the view queued earlier, then mNextView is queued as the view to
			// follow it.
			ui.loadView ();
			ui.setNextView (mNextView);

		}




		/// <summary>
		/// Screen point where a list drag began; ListCellDrag measures the drag distance from it.
		/// </summary>
		Vector2 m_cellStartTouchPoint;
		Image mDragedImage;

		/// <summary>
		/// List row captured at drag start; the drop handler indexes the cached list with it, so
		/// the list must not be rebuilt between start and drop.
		/// </summary>
		int mDragCellIdx = 0;
		/// <summary>
		/// Arrow target kept for actionEndTeachArrow's repeated tween.
		/// </summary>
		Vector3 teachArrowPos = Vector3.zero;

		/// <summary>
		/// Local position of the body part holding the tutorial's target image, added in keyEquip
		/// to place the arrow.
		/// </summary>
		Vector3 postmp = Vector3.zero;

		void ListCellStartTouch(Vector2 worldPoint ,Vector2 localPoint,GameObject cell,int idx)
		{
			// Bombs cannot be dragged; the flag stops ListCellDrag from acting.
			if (mListType >= List_Cell.List_Cell_bomb) {
				cheackdrag = false;
				return;
			}
			// While a tutorial overlay exists, the drag icon is cloned under it so the icon draws
			// inside the overlay; each touch clones the current icon again, and the canvas DragImg
			// is restored when the equipment tutorial ends.
			if(mTeachPanel!=null){
			mDragedImage =  GameObject.Instantiate(mDragedImage,mTeachPanel.transform);
			}
			if (mListType <= List_Cell.List_Cell_gunother1) {
				playerWeapon pwd = null;
				if (mListType == List_Cell.List_Cell_handgun) {
					pwd = mUnUsedHandGun [idx];
				} else if (mListType == List_Cell.List_Cell_gunother0 || mListType == List_Cell.List_Cell_gunother1) {
					pwd = mUnUsedOtherGun [idx];
				} 
				// A worn gun or piece cannot start a drag, so an item already in a slot can never
				// be dropped into a second slot.
				if (pwd.mIsUsed)
				{
					cheackdrag = false;
					return;
				}

			} else if (mListType <= List_Cell.List_Cell_xiezi) {
				playerEquip ped = null;
				if (mListType == List_Cell.List_Cell_toukui) 
				{
					ped =mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [idx] ;
				}
				else if(mListType == List_Cell.List_Cell_beixing)
				{
					ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [idx];
				}
				else if(mListType == List_Cell.List_Cell_shoutao)
				{
					ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [idx] ;
				}
				else if(mListType == List_Cell.List_Cell_kuzi)
				{
					ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [idx] ;
				}
				else if(mListType == List_Cell.List_Cell_xiezi)
				{
					ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [idx];
				}
				if (ped.mIsUsed)
				{
					cheackdrag = false;
					return;
				}
			}
			m_cellStartTouchPoint = worldPoint;
			mDragCellIdx = idx;
			cheackdrag = true ;

		}
		bool cheackdrag = true;
		void ListCellDrag(Vector2 worldPoint)
		{
			// Set false at touch start for bombs or worn items, or by a sideways cancel below.
			if (cheackdrag == false) {
				return;
			}
			float widthDis = worldPoint.x - m_cellStartTouchPoint.x;
			float heightDis = worldPoint.y - m_cellStartTouchPoint.y;
			// Moving 200 pixels or more sideways before the icon shows cancels the drag for this
			// touch.
			if (!mDragedImage.gameObject.activeSelf && Global.absF (widthDis) >= 200.0f) {
				cheackdrag = false;

				return;
			}
			// The drag starts once vertical movement reaches 50 pixels while sideways stays under
			// 200 and the list can scroll; e.g. start (300, 400) and now (320, 460) gives 20 and
			// 60, so scrolling is disabled and the icon appears.
			if (Global.absF (widthDis) < 200.0f && Global.absF (heightDis) >= 50.0f && mscroll.isScrollEnable ()) {
				mscroll.disAbleScroll ();
				mDragedImage.gameObject.SetActive (true);
				if (mListType <= List_Cell.List_Cell_gunother1) {
					playerWeapon wdp = null;
					if (mListType == List_Cell.List_Cell_handgun) {
						wdp = mUnUsedHandGun [mDragCellIdx];
					} else {
						wdp = mUnUsedOtherGun [mDragCellIdx];
					}
					mDragedImage.sprite = Resources.Load<Sprite> (wdp.getWpData ().mIcon);
				} else if (mListType <= List_Cell.List_Cell_xiezi) {
					playerEquip ped = null;
					if (mListType == List_Cell.List_Cell_toukui) 
					{
						ped =mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mDragCellIdx] ;
					}
					else if(mListType == List_Cell.List_Cell_beixing)
					{
						ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mDragCellIdx];
					}
					else if(mListType == List_Cell.List_Cell_shoutao)
					{
						ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mDragCellIdx] ;
					}
					else if(mListType == List_Cell.List_Cell_kuzi)
					{
						ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mDragCellIdx] ;
					}
					else if(mListType == List_Cell.List_Cell_xiezi)
					{
						ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mDragCellIdx];
					}
					mDragedImage.sprite = Resources.Load<Sprite> (ped.getEquipData().mIcon);
				}					
			}
			// The icon is drawn 50 pixels right of the finger.
			Vector2 dfp =worldPoint;
			dfp.x +=50;
			if(mDragedImage.gameObject.activeSelf)
			mDragedImage.transform.position = dfp;

		}

		void ListCellTouchEnd(Vector2 worldPoint ,Vector2 localPoint,GameObject cell)
		{
			// A drop counts only if the icon was shown; scrolling is re-enabled either way.
			if (mDragedImage.gameObject.activeSelf) {
				mDragedImage.gameObject.SetActive (false);
				mscroll.activeScroll ();
				if (mListType == List_Cell.List_Cell_handgun) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_1");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					// The slot's hit box is built in screen pixels, assuming the canvas centre
					// maps to the screen centre, and doubled in size. E.g. scale 0.5, slot at
					// (-200, 100) of size (100, 100) on a 1280 by 720 canvas gives a 100 by 100
					// box from (490, 360).
					rec.size = tmp.sizeDelta*mCanvas.transform.localScale.x*2.0f;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x*mCanvas.transform.localScale.x - rec.width / 2.0f +  can.pixelRect.width / 2.0f;
					rec.y = posL.y*mCanvas.transform.localScale.y - rec.height / 2.0f + can.pixelRect.height / 2.0f;
					if (rec.Contains(worldPoint)) {
						
						// The gun held in the slot before the drop, if any, is released first so
						// only the new gun carries the worn flag.
						playerWeapon pw = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0]);
						if (pw != null) {
							pw.mIsUsed = false;
						}
						playerWeapon pwd = mUnUsedHandGun [mDragCellIdx];
						// The slot stores the weapon's mId, and the weapon records which role uses
						// it.
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [0] = pwd.mId;
						pwd.mIsUsed = true;
						pwd.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						Image img = tmp.Find ("img_gun").GetComponent<Image> ();
						img.sprite = Resources.Load<Sprite> (pwd.getWpData().mIcon);


						updateGetItem ();
					}
				} else if (mListType == List_Cell.List_Cell_gunother0) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_2");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta*mCanvas.transform.localScale.x*2.0f;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x*mCanvas.transform.localScale.x - rec.width / 2.0f  +  can.pixelRect.width / 2.0f;
					rec.y = posL.y*mCanvas.transform.localScale.y - rec.height / 2.0f  +  can.pixelRect.height / 2.0f;
					if (rec.Contains(worldPoint)) {
						playerWeapon pw = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1]);
						if (pw != null) {
							pw.mIsUsed = false;
						}
						playerWeapon pwd = mUnUsedOtherGun [mDragCellIdx];
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [1] = pwd.mId;
						pwd.mIsUsed = true;
						pwd.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						Image img = tmp.Find ("img_gun").GetComponent<Image> ();
						img.sprite = Resources.Load<Sprite> (pwd.getWpData().mIcon);
						updateGetItem ();

						// Dropping onto slot 2 finishes the weapon tutorial: the arrow's tweens
						// are killed, it switches to a looping animation, the overlay moves to the
						// back button with its text hidden, and misTeachBack arms keyBack's
						// report.
						if (!lormeRel.PlayerData.mIsTeachAddeuip && mTeachPanel!=null)
						{
							lormeRel.PlayerData.mIsTeachAddeuip = true;
							GuidView temp = mTeachPanel.gameObject.GetComponent<GuidView>();
							DG.Tweening.DOTween.Kill(temp.mArrow.transform,false);
							temp.mArrow.GetComponent<SkeletonGraphic> ().startingAnimation = "animation1";
							temp.mArrow.GetComponent<SkeletonGraphic> ().startingLoop = true;
							temp.mArrow.GetComponent<SkeletonGraphic>().Initialize(true);
							GameObject exit  = mCanvas.transform.Find("img_equipbg_1").Find("img_gold_1").Find("btn_gold_1").gameObject;
							temp.setTargetObject(exit,(RectTransform)mCanvas.transform,false);
							temp.mTxtPanel.SetActive(false);

							misTeachBack = true;
							androidMethd.onEvent ("teach", "tid,4");
							androidMethd.onEvent ("teach-1", "tid,4");
							androidMethd.onEvent ("teach-equipview-putonweaponp", "param,1");
						}


					}				
				} else if (mListType == List_Cell.List_Cell_gunother1) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_3");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta*mCanvas.transform.localScale.x*2.0f;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x*mCanvas.transform.localScale.x - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y*mCanvas.transform.localScale.y - rec.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)) {

						playerWeapon pw = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2]);
						if (pw != null) {
							pw.mIsUsed = false;
						}
						playerWeapon pwd = mUnUsedOtherGun [mDragCellIdx];
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [2] = pwd.mId;
						pwd.mIsUsed = true;
						pwd.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateWeapon ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						Image img = tmp.Find ("img_gun").GetComponent<Image> ();
						img.sprite = Resources.Load<Sprite> (pwd.getWpData().mIcon);
						updateGetItem ();
					}				
				} else if (mListType == List_Cell.List_Cell_toukui) {

					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_5");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					// The equipment slot box uses the unscaled local position and size, while the
					// body box beside it is scaled by the canvas; a drop inside either one equips
					// the piece.
					rec.size = tmp.sizeDelta;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x  - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y - rec.height / 2.0f + can.pixelRect.height / 2.0f;
					RectTransform tmp2 = (RectTransform)mCanvas.transform.Find("body");
					Vector2 posT2 = tmp2.localPosition;
					Rect rec2 = Rect.zero;
					rec2.size = tmp2.sizeDelta;
					rec2.size *= mCanvas.transform.localScale.x;
					rec2.x = posT2.x*mCanvas.transform.localScale.x - rec2.width / 2.0f + can.pixelRect.width / 2.0f;
					rec2.y = posT2.y*mCanvas.transform.localScale.y - rec2.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)||rec2.Contains(worldPoint)) {
						playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_TOUKUI] [mDragCellIdx];
						playerEquip pew = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						if (pew != null) {
							pew.mIsUsed = false;
						}
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap = ped.mId;
						ped.mIsUsed = true;
						ped.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						updateGetItem ();
						updateRoleImage ();


						// Dropping a piece finishes the equipment tutorial: the flag is stored
						// under "teachequip" and saved at once, the overlay destroyed and the drag
						// icon pointed back at the canvas DragImg, since the clone in use is gone
						// with the overlay.
						if (!lormeRel.PlayerData.mIsTeachEquip)
						{
							lormeRel.PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString("teachequip",lormeRel.PlayerData.mIsTeachEquip.ToString());
							PlayerPrefs.Save();
							GameObject.Destroy(mTeachPanel.gameObject);
							mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
					}					
				}
				else if (mListType == List_Cell.List_Cell_beixing) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_6");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y - rec.height / 2.0f +  can.pixelRect.height / 2.0f;
					RectTransform tmp2 = (RectTransform)mCanvas.transform.Find("body");
					Vector2 posT2 = tmp2.localPosition;
					Rect rec2 = Rect.zero;
					rec2.size = tmp2.sizeDelta;
					rec2.size *= mCanvas.transform.localScale.x;
 					rec2.x = posT2.x*mCanvas.transform.localScale.x - rec2.width / 2.0f + can.pixelRect.width / 2.0f;
					rec2.y = posT2.y*mCanvas.transform.localScale.y - rec2.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)||rec2.Contains(worldPoint)) {
						playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_CLOTH] [mDragCellIdx];
						playerEquip pew = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						if (pew != null) {
							pew.mIsUsed = false;
						}
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest = ped.mId;
						ped.mIsUsed = true;
						ped.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						updateGetItem ();
						updateRoleImage ();
						if (!lormeRel.PlayerData.mIsTeachEquip)
						{
							lormeRel.PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString("teachequip",lormeRel.PlayerData.mIsTeachEquip.ToString());
							PlayerPrefs.Save();
							GameObject.Destroy(mTeachPanel.gameObject);
							mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();

							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
					}					
				}else if (mListType == List_Cell.List_Cell_shoutao) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_7");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x  - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y  - rec.height / 2.0f + can.pixelRect.height / 2.0f;
					RectTransform tmp2 = (RectTransform)mCanvas.transform.Find("body");
					Vector2 posT2 = tmp2.localPosition;
					Rect rec2 = Rect.zero;
					rec2.size = tmp2.sizeDelta;
					rec2.size *= mCanvas.transform.localScale.x;
					rec2.x = posT2.x*mCanvas.transform.localScale.x - rec2.width / 2.0f + can.pixelRect.width / 2.0f;
					rec2.y = posT2.y*mCanvas.transform.localScale.y - rec2.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)||rec2.Contains(worldPoint)) {
						playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_SHOUTAO] [mDragCellIdx];
						playerEquip pew = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						if (pew != null) {
							pew.mIsUsed = false;
						}
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves = ped.mId;
						ped.mIsUsed = true;
						ped.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						updateGetItem ();
						updateRoleImage ();

						if (!lormeRel.PlayerData.mIsTeachEquip)
						{
							lormeRel.PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString("teachequip",lormeRel.PlayerData.mIsTeachEquip.ToString());
							PlayerPrefs.Save();
							GameObject.Destroy(mTeachPanel.gameObject);
							mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
					}					
				}
				else if (mListType == List_Cell.List_Cell_kuzi) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_8");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y - rec.height / 2.0f + can.pixelRect.height / 2.0f;
					RectTransform tmp2 = (RectTransform)mCanvas.transform.Find("body");
					Vector2 posT2 = tmp2.localPosition;
					Rect rec2 = Rect.zero;
					rec2.size = tmp2.sizeDelta;
					rec2.size *= mCanvas.transform.localScale.x;
					rec2.x = posT2.x*mCanvas.transform.localScale.x - rec2.width / 2.0f + can.pixelRect.width / 2.0f;
					rec2.y = posT2.y*mCanvas.transform.localScale.y - rec2.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)||rec2.Contains(worldPoint)) {
						playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_KUZI] [mDragCellIdx];
						playerEquip pew = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						if (pew != null) {
							pew.mIsUsed = false;
						}
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers = ped.mId;
						ped.mIsUsed = true;
						ped.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						updateGetItem ();
						updateRoleImage ();
						if (!lormeRel.PlayerData.mIsTeachEquip)
						{
							lormeRel.PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString("teachequip",lormeRel.PlayerData.mIsTeachEquip.ToString());
							PlayerPrefs.Save();
							GameObject.Destroy(mTeachPanel.gameObject);
							mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
					}					
				}else if (mListType == List_Cell.List_Cell_xiezi) {
					RectTransform tmp = (RectTransform)mCanvas.transform.Find ("equip_btn_9");
					Vector2 posL = tmp.localPosition;
					Rect rec = Rect.zero;
					rec.size = tmp.sizeDelta;
					Canvas can = mCanvas.GetComponent<Canvas> ();
					rec.x = posL.x - rec.width / 2.0f + can.pixelRect.width / 2.0f;
					rec.y = posL.y  - rec.height / 2.0f + can.pixelRect.height / 2.0f;
					RectTransform tmp2 = (RectTransform)mCanvas.transform.Find("body");
					Vector2 posT2 = tmp2.localPosition;
					Rect rec2 = Rect.zero;
					rec2.size = tmp2.sizeDelta;
					rec2.size *= mCanvas.transform.localScale.x;
					rec2.x = posT2.x*mCanvas.transform.localScale.x - rec2.width / 2.0f + can.pixelRect.width / 2.0f;
					rec2.y = posT2.y*mCanvas.transform.localScale.y - rec2.height / 2.0f + can.pixelRect.height / 2.0f;

					if (rec.Contains(worldPoint)||rec2.Contains(worldPoint)) {
						playerEquip ped = mUnUsedEquip [EQUIP_TYPE.EQUIP_TYPE_XIEZI] [mDragCellIdx];
						playerEquip pew = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						if (pew != null) {
							pew.mIsUsed = false;
						}
						lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots = ped.mId;
						ped.mIsUsed = true;
						ped.mUsedRoleId = lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mRoleId;
						updateEquip ();
						Camera.main.SendMessage ("playeSound", "ui_equipArmour");
						updateGetItem ();
						updateRoleImage ();
						if (!lormeRel.PlayerData.mIsTeachEquip)
						{
							lormeRel.PlayerData.mIsTeachEquip = true;
							PlayerPrefs.SetString("teachequip",lormeRel.PlayerData.mIsTeachEquip.ToString());
							PlayerPrefs.Save();
							GameObject.Destroy(mTeachPanel.gameObject);
							mDragedImage = mCanvas.transform.Find("DragImg").GetComponent<Image>();
							androidMethd.onEvent ("teach", "tid,7");
							androidMethd.onEvent ("teach-1", "tid,7");
							androidMethd.onEvent ("teach-equipview_putonquip", "param,1");
						}
					}					
				}
				// After any drop, the list, detail and stats panels are rebuilt and the selection
				// moved to the worn item.
				mscroll.reloadData ();
				updateGetItem ();
				keySelectedGetItem ();
				updateAttributeData ();

				// Achievement value 6 tracks the highest number of worn items reached and is
				// raised only when the current count exceeds it.
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getEquipedNum () > lormeRel.PlayerData.getAchiveValues (6)) {
					lormeRel.PlayerData.setAvhiveValue (6, lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getEquipedNum ());
				}
				cheackPutOn ();
				lormeRel.PlayerData.savtoFile ();
			}
			// The power text updates and pulses on every touch end, even when no drag happened.
			m_txtPower.text = "" + lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].getPower();
			m_txtPower.transform.DOScale(1.1f,0.3f);
			m_txtPower.transform.DOScale(1f,0.3f).SetDelay(0.3f);
		}

		void putOffStartTouch(Vector2 worldpoint ,Vector2 localpoint ,UIDragTools script)
		{
			// mUserData identifies the dragged slot: 0 to 2 are gun slots, 3 to 7 the cap, vest,
			// gloves, trousers and boots; a negative value or an empty slot disables take-off for
			// this touch.
			if (script.mUserData < 0) {
				enablePutoff = false;
				return;
			}

			putOffStartTouchPoint = worldpoint;
			if (script.mUserData <= 2) {
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [script.mUserData] < 0) {
					enablePutoff = false;
					return;
				} 
			}else
			{
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap == -1&&script.mUserData == 3) {
					enablePutoff = false;
					return;

				}
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest == -1&&script.mUserData == 4) {
					enablePutoff = false;
					return;

				}
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves == -1&&script.mUserData == 5) {
					enablePutoff = false;
					return;

				}
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers == -1&&script.mUserData == 6) {
					enablePutoff = false;
					return;

				}
				if (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots == -1&&script.mUserData == 7) {
					enablePutoff = false;
					return;

				}
			}
			enablePutoff = true;
		}
		/// <summary>
		/// Gate set by putOffStartTouch; false makes putOffDrag ignore the touch.
		/// </summary>
		bool enablePutoff = true;
		void putOffDrag(Vector2 worldpoint ,UIDragTools script)
		{
			if (!enablePutoff) {
				return;
			}
			// After 20 pixels of movement, the category switches to the dragged slot's when it
			// differs, so keyPutOn on release acts on that slot; for gun slots the slot number
			// equals the List_Cell value.
			if (Vector2.Distance (worldpoint, putOffStartTouchPoint) >= 20.0f) {
				if (script.mUserData != (int)mListType) {
					if (script.mUserData <= 2) {
						keyWeapon (script.mUserData);
					} else if (script.mUserData == 3) {
						keyEquip (0);
					} else if (script.mUserData == 4) {
						keyEquip (1);
					} else if (script.mUserData == 5) {
						keyEquip (2);
					} else if (script.mUserData == 6) {
						keyEquip (3);
					} else if (script.mUserData == 7) {
						keyEquip (4);
					}
				}
				// The icon shows the item worn in that slot and, unlike the list drag, follows the
				// finger without an offset.
				if (!mDragedImage.gameObject.activeSelf) {
					if (mListType <= List_Cell.List_Cell_gunother1) {
						playerWeapon pwd = lormeRel.PlayerData.getWeaponByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedWeapon [script.mUserData]);
						mDragedImage.sprite = Resources.Load<Sprite> (pwd.getWpData().mIcon);
					} else if (mListType <= List_Cell.List_Cell_xiezi) {
						playerEquip ped = null;
						if (mListType == List_Cell.List_Cell_toukui) 
						{
							ped = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedCap);
						}
						else if(mListType == List_Cell.List_Cell_beixing)
						{
							ped = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedVest);
						}
						else if(mListType == List_Cell.List_Cell_shoutao)
						{
							ped = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedGloves);
						}
						else if(mListType == List_Cell.List_Cell_kuzi)
						{
							ped = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedTrousers);
						}
						else if(mListType == List_Cell.List_Cell_xiezi)
						{
							ped = lormeRel.PlayerData.getEquipByGetIdx (lormeRel.PlayerData.mListRole [lormeRel.PlayerData.mCurUsedPlayIdx].mCurUsedBoots);
						}
						mDragedImage.sprite = Resources.Load<Sprite> (ped.getEquipData().mIcon);
					}
					mDragedImage.gameObject.SetActive (true);
				}
			}

			if(mDragedImage.gameObject.activeSelf)
				mDragedImage.transform.position = worldpoint;
		}

		void putOffTouchEnd(Vector2 worldpoint ,UIDragTools script)
		{
			// Release only counts when the icon was shown. Gun slots take the item off after 50
			// pixels of movement; equipment comes off when released left of x 133 or right of x
			// 265, in screen pixels.
			if (mDragedImage.gameObject.activeSelf) {
				mDragedImage.gameObject.SetActive (false);
				float dis = Vector2.Distance (worldpoint, putOffStartTouchPoint);
				if (script.mUserData < 3&&dis >= 50.0f) {
					keyPutOn ();
				} else if (script.mUserData >= 3) {
					if (worldpoint.x >= 265.0f || worldpoint.x <= 133.0f) {
						keyPutOn ();
					}
				}
			}
		}

		/// <summary>
		/// Screen point where a slot drag began, used for both the 20-pixel start and 50-pixel
		/// release thresholds.
		/// </summary>
		Vector2 putOffStartTouchPoint = Vector2.zero;
	}
}
