/*
 * Shows a pop-up that sells one consumable, chosen by mBuyType, for diamonds: grenades, cryo
 * grenades, health packs or physical power, with texts picked by Global.resType. Start plays the
 * opening scale tween, fills in the icon, title and price for the chosen type and logs an
 * analytics event. The buy button and its text appear only once that tween finishes. keyBuy either
 * spends the diamonds, grants the item, saves PlayerData and notifies buyCallback, or opens the
 * shop prefab when the balance is too low. keyExit plays the closing tween, after which the game
 * state is set back to running and the dialog destroys itself.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using Facebook.Unity;
using lormeRel;
using ixbeNex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ixbeNex;

public class BuyDialog : BaseUI
{
	/// <summary>
	/// Signature for buyCallback: it receives mBuyType after a purchase, or buyType_bomb when the
	/// call is relayed from the shop.
	/// </summary>
	public delegate void buySuccessCallBck(buyType type);

	/// <summary>
	/// Set in Start, and every other method finds its children through it, so none of them may run
	/// before Start.
	/// </summary>
	private Canvas mCanvas;

	/// <summary>
	/// Read in Start and keyBuy, so the creator must assign it before Start runs; for a value
	/// outside the four handled types, Start leaves the prefab's texts and sprites unchanged.
	/// </summary>
	[HideInInspector]
	public buyType mBuyType;

	public buySuccessCallBck buyCallback;

	private void Start()
	{
		mCanvas = base.transform.Find("Canvas").GetComponent<Canvas>();
		RectTransform rectTransform = (RectTransform)mCanvas.transform.Find("img_equipbox_1");
		// Opening animation: the box starts at scale (0.05, 0, 0) and Y grows to 1 at once over
		// 0.3 s. X follows after a 0.2 s delay with InOutQuint, so the box first opens as a thin
		// vertical bar and then widens.
		Vector3 localScale = Vector3.zero;
		localScale.x = 0.05f;
		rectTransform.localScale = localScale;
		rectTransform.DOScaleY(1f, 0.3f);
		Tweener t = rectTransform.DOScaleX(1f, 0.3f);
		t.SetEase(Ease.InOutQuint);
		t.SetDelay(0.2f);
		mCanvas.transform.Find("img_equipbox_1").Find("btn_equipboxback_1")
			.GetComponent<Button>()
			.onClick.AddListener(keyExit);
		// The buy button and item text stay hidden until the X tween completes and actionIn shows
		// them, so they cannot be clicked before the box is fully open.
		Button component = mCanvas.transform.Find("btn_sell2").GetComponent<Button>();
		Transform transform = mCanvas.transform.Find("txt_equipgun_1");
		component.onClick.AddListener(keyBuy);
		component.gameObject.SetActive(false);
		transform.gameObject.SetActive(false);
		t.OnComplete(actionIn);
		Image component2 = mCanvas.transform.Find("img_equipbox_1").Find("imgtite").GetComponent<Image>();
		Image component3 = mCanvas.transform.Find("img_equipbox_1").Find("img_mission_bg").GetComponent<Image>();
		Text component4 = transform.GetComponent<Text>();
		Text component5 = component.transform.Find("txt_sell").GetComponent<Text>();
		// Each branch sets the backdrop sprite, the item text, the price label and an analytics
		// event; cht and ch pick the two Chinese texts, and any other value gets English.
		if (mBuyType == buyType.buyType_bomb)
		{
			component3.sprite = Resources.Load<Sprite>("UITexture/bom_3");
			if (Global.resType == res_Location.res_Location_cht)
			{
				component4.text = "手榴彈 X3";
			}
			else if (Global.resType == res_Location.res_Location_ch)
			{
				component4.text = "手榴弹 X3";
			}
			else
			{
				component4.text = "Grenade X3";
			}
			component5.text = "10";
			// Only the two grenade types replace the title image; the HP and power branches keep
			// the prefab's sprite.
			component2.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_4");
			androidMethd.onEvent("BuyItemDialog", "param,Grenade");
		}
		else if (mBuyType == buyType.buyType_bomb1)
		{
			component3.sprite = Resources.Load<Sprite>("UITexture/bom_4");
			if (Global.resType == res_Location.res_Location_cht)
			{
				component4.text = "減速彈 X3";
			}
			else if (Global.resType == res_Location.res_Location_ch)
			{
				component4.text = "减速弹 X3";
			}
			else
			{
				component4.text = "Cryo Grenade X3";
			}
			component5.text = "10";
			component2.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_5");
			androidMethd.onEvent("BuyItemDialog", "param,Cryo Grenade");
		}
		else if (mBuyType == buyType.buyType_hp)
		{
			component3.sprite = Resources.Load<Sprite>("UITexture/firstaid/firstaid_2");
			if (Global.resType == res_Location.res_Location_cht)
			{
				component4.text = "獲得 3血包:每個恢復 40% HP";
			}
			else if (Global.resType == res_Location.res_Location_ch)
			{
				component4.text = "获得 3血包:每个恢复 40% HP";
			}
			else
			{
				component4.text = "Get 3 Remedy:Recovery 40% HP";
			}
			component5.text = "10";
			androidMethd.onEvent("BuyItemDialog", "param,HP");
		}
		else if (mBuyType == buyType.buyType_phy)
		{
			component3.sprite = Resources.Load<Sprite>("UITexture/item_bg_16");
			// Power has no cht branch, so that setting falls through to the English text here.
			if (Global.resType == res_Location.res_Location_ch)
			{
				component4.text = "体力 X 10";
			}
			else
			{
				component4.text = "physical power X 10";
			}
			component5.text = "10";
			androidMethd.onEvent("BuyItemDialog", "param,physicalpower");
		}
	}

	/// <summary>
	/// Completion handler for the opening X tween: it reveals the buy button and the item text.
	/// </summary>
	private void actionIn()
	{
		RectTransform component = mCanvas.GetComponent<RectTransform>();
		RectTransform component2 = component.Find("btn_sell2").GetComponent<RectTransform>();
		RectTransform component3 = component.Find("txt_equipgun_1").GetComponent<RectTransform>();
		component2.gameObject.SetActive(true);
		component3.gameObject.SetActive(true);
	}

	/// <summary>
	/// Passes the completion of the shop opened by keyBuy on to buyCallback, always with
	/// buyType_bomb.
	/// </summary>
	private void shopdialogCallBack()
	{
		if (buyCallback != null)
		{
			buyCallback(buyType.buyType_bomb);
		}
	}

	private void keyBuy()
	{
		Camera.main.SendMessage("playClickSound");
		// The price is 10 diamonds for every type; for power, which has no branch below, num keeps
		// its initial 10.
		int num = 10;
		if (mBuyType == buyType.buyType_bomb)
		{
			num = 10;
		}
		else if (mBuyType == buyType.buyType_bomb1)
		{
			num = 10;
		}
		else if (mBuyType == buyType.buyType_hp)
		{
			num = 10;
		}
		// When the balance is short, nothing is charged or granted; the shop prefab is opened
		// instead, with its callback chained to shopdialogCallBack.
		if (PlayerData.Diamond < num)
		{
			Camera.main.SendMessage("playSoundError");
			ShopDialog shopDialog = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
			shopDialog.mCallBack = (ShopDialog.BuyCallBack)System.Delegate.Combine(shopDialog.mCallBack, new ShopDialog.BuyCallBack(shopdialogCallBack));
			shopDialog.setInitToast("need more gold");
			return;
		}
		// Each branch adds 3 of the item (10 for power), records the purchase and shows a toast on
		// this canvas.
		PlayerData.Diamond -= num;
		if (mBuyType == buyType.buyType_bomb)
		{
			PlayerData.Bomb1 += 3;
			androidMethd.onPurchase("bomb1", 3, 3.3333333f);
			if (Global.resType == res_Location.res_Location_cht)
			{
				ShowToast((RectTransform)mCanvas.transform, "手榴彈 +3", Color.white, "UITexture/toast_0");
			}
			else if (Global.resType == res_Location.res_Location_ch)
			{
				ShowToast((RectTransform)mCanvas.transform, "手榴弹 +3", Color.white, "UITexture/toast_0");
			}
			else
			{
				ShowToast((RectTransform)mCanvas.transform, "Grenade +3", Color.white, "UITexture/toast_0");
			}
			androidMethd.onEvent("buyBomb1", "param,1;view,buydialog");
		}
		else if (mBuyType == buyType.buyType_bomb1)
		{
			PlayerData.Bomb2 += 3;
			androidMethd.onPurchase("bomb2", 3, 3.3333333f);
			androidMethd.onEvent("buyBomb2", "param,1;view,buydialog");
			if (Global.resType == res_Location.res_Location_cht)
			{
				ShowToast((RectTransform)mCanvas.transform, "減速彈 +3", Color.white, "UITexture/toast_0");
			}
			else if (Global.resType == res_Location.res_Location_ch)
			{
				ShowToast((RectTransform)mCanvas.transform, "减速弹 +3", Color.white, "UITexture/toast_0");
			}
			else
			{
				ShowToast((RectTransform)mCanvas.transform, "Cryo Grenade +3", Color.white, "UITexture/toast_0");
			}
		}
		else if (mBuyType == buyType.buyType_hp)
		{
			PlayerData.HpNum += 3;
			androidMethd.onPurchase("HP", 3, 3.3333333f);
			androidMethd.onEvent("buyHP", "param,1;view,buydialog");
			// HP uses one toast for both Chinese settings because the text is the same in both.
			if (Global.resType == res_Location.res_Location_ch || Global.resType == res_Location.res_Location_cht)
			{
				ShowToast((RectTransform)mCanvas.transform, "血包 +3", Color.white, "UITexture/toast_0");
			}
			else
			{
				ShowToast((RectTransform)mCanvas.transform, "Remedy +3", Color.white, "UITexture/toast_0");
			}
		}
		else if (mBuyType == buyType.buyType_phy)
		{
			PlayerData.Phy += 10;
			if (Global.resType == res_Location.res_Location_ch)
			{
				ShowToast((RectTransform)mCanvas.transform, "体力 +10", Color.white, "UITexture/toast_0");
			}
			else
			{
				ShowToast((RectTransform)mCanvas.transform, "physical power +10", Color.white, "UITexture/toast_0");
			}
			androidMethd.onPurchase("phyPower", 10, 1f);
			androidMethd.onEvent("phyPower", "param,1;view,buydialog");
		}
		// PlayerData is saved and already updated by the time buyCallback runs.
		PlayerData.savtoFile();
		if (buyCallback != null)
		{
			buyCallback(mBuyType);
		}
	}

	/// <summary>
	/// Closing animation: the EventSystem child is disabled first so no more clicks reach the
	/// dialog. X shrinks to 0.02 at once and Y shrinks to 0 after 0.2 s; when the Y tween ends,
	/// actionExitComplete runs.
	/// </summary>
	private void keyExit()
	{
		base.transform.Find("EventSystem").gameObject.SetActive(value: false);
		RectTransform component = mCanvas.GetComponent<RectTransform>();
		RectTransform component2 = component.Find("img_equipbox_1").GetComponent<RectTransform>();
		Tweener t = component2.DOScaleY(0f, 0.3f);
		component2.DOScaleX(0.02f, 0.3f).SetEase(Ease.InOutQuint);
		t.SetDelay(0.2f);
		RectTransform component3 = component.Find("btn_sell2").GetComponent<RectTransform>();
		RectTransform component4 = component.Find("txt_equipgun_1").GetComponent<RectTransform>();
		component3.gameObject.SetActive(value: false);
		component4.gameObject.SetActive(value: false);
		t.OnComplete(actionExitComplete);
		Camera.main.SendMessage("playClickSound");
	}

	/// <summary>
	/// Resumes the game by setting mGameState to running, then destroys the dialog and releases
	/// assets that are no longer referenced.
	/// </summary>
	private void actionExitComplete()
	{
		Global.mGameState = Game_State.Game_State_Runing;
		Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
	}
}
