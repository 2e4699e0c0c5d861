/*
 * Sells physical power either for 5 diamonds or, up to twice, for watching a reward video, with
 * the video count kept in the PlayerPrefs key phyads. It uses the same opening and closing tweens
 * and child layout as BuyDialog, plus an ads button that appears with the buy button only while
 * the count is below 2. A paid or rewarded purchase adds 5 power, saves PlayerData, notifies
 * buyCallback and pops up the GetPhy panel. Closing also notifies buyCallback and then destroys
 * the dialog without changing the global game state.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using lormeRel;
using ixbeNex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ixbeNex;

public class BuyPowerDialog : BaseUI
{
	public delegate void buySuccessCallBck(buyType type);

	private Canvas mCanvas;

	public buySuccessCallBck buyCallback;

	/// <summary>
	/// Not assigned in this class; showGetPhy and DisGetPhy scale this background and toggle
	/// GetPhyPanel, so both fields must be set.
	/// </summary>
	public RectTransform GetPhyBg;

	public RectTransform GetPhyPanel;

	private void Start()
	{
		mCanvas = base.transform.Find("Canvas").GetComponent<Canvas>();
		RectTransform rectTransform = (RectTransform)mCanvas.transform.Find("img_equipbox_1");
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
		Button component = mCanvas.transform.Find("btn_sell2").GetComponent<Button>();
		Transform transform = mCanvas.transform.Find("txt_equipgun_1");
		component.onClick.AddListener(keyBuy);
		component.gameObject.SetActive(false);
		transform.gameObject.SetActive(false);
		t.OnComplete(actionIn);
		Button component2 = mCanvas.transform.Find("btnads").GetComponent<Button>();
		component2.onClick.AddListener(keyAds);
		component2.gameObject.SetActive(false);
		// Once the video limit is used up, the ads button never appears, so the buy button is
		// moved to x = 0.
		if (PlayerPrefs.GetInt("phyads") >= 2)
		{
			Vector3 localPosition = component.transform.localPosition;
			localPosition.x = 0f;
			component.transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// A request past the limit gets an error sound and a toast. Otherwise adsPhy is subscribed and
	/// AdsScript is asked for a video, whose result comes back through adsPhy.
	/// </summary>
	public void keyAds()
	{
		if (PlayerPrefs.GetInt("phyads") >= 2)
		{
			Camera.main.SendMessage("playSoundError");
			ShowToast((RectTransform)mCanvas.transform, "only twice pre game.", Color.white, "UITexture/toast_0");
			return;
		}
		androidMethd.onEvent("power_adsrequest", "param,1");
		Camera.main.SendMessage("playClickSound");
		AdsScript.mVideoCallback += adsPhy;
		AdsScript.RequestVideo("");
	}

	/// <summary>
	/// Resets AdsScript.hasVideoView and calls AdsScript.clearDelegate whenever the dialog is
	/// destroyed, including while a video is still pending.
	/// </summary>
	private void OnDestroy()
	{
		AdsScript.hasVideoView = false;
		AdsScript.clearDelegate();
	}

	/// <summary>
	/// On success it grants 5 power and raises phyads by one (1 becomes 2, which hides the ads
	/// button from then on), then saves both stores. On failure it shows a message dialog whose
	/// exit toggles this one. In both cases adsPhy then unsubscribes itself, so the next keyAds
	/// does not leave two subscriptions that both fire.
	/// </summary>
	private void adsPhy(bool success, string param)
	{
		if (success)
		{
			PlayerData.Phy += 5;
			androidMethd.onEvent("ads_reward_success", "view,buyPowerDialog");
			if (buyCallback != null)
			{
				buyCallback(buyType.buyType_phy);
			}
			int @int = PlayerPrefs.GetInt("phyads");
			PlayerPrefs.SetInt("phyads", @int + 1);
			PlayerPrefs.Save();
			PlayerData.savtoFile();
			showGetPhy();
		}
		else
		{
			Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI_msgDialog")).GetComponent<msgDialog>().mExitCallback += msgdilaohexit;
			androidMethd.onEvent("ads_reward_faild", "view,buyPowerDialog");
		}
		AdsScript.mVideoCallback -= adsPhy;
	}

	/// <summary>
	/// Turning the GameObject off and on sends OnDisable and OnEnable to its components; Start does
	/// not run again.
	/// </summary>
	private void msgdilaohexit()
	{
		base.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
	}

	private void actionIn()
	{
		RectTransform component = mCanvas.GetComponent<RectTransform>();
		RectTransform component2 = component.Find("btn_sell2").GetComponent<RectTransform>();
		RectTransform component3 = component.Find("txt_equipgun_1").GetComponent<RectTransform>();
		component2.gameObject.SetActive(true);
		component3.gameObject.SetActive(true);
		// Shown only while fewer than two rewarded videos have been counted.
		if (PlayerPrefs.GetInt("phyads") < 2)
		{
			mCanvas.transform.Find("btnads").gameObject.SetActive(true);
		}
	}

	private void keyBuy()
	{
		Camera.main.SendMessage("playClickSound");
		// Fixed cost and reward: 5 diamonds buy 5 power, and a short balance opens the shop and
		// changes nothing.
		int num = 5;
		if (PlayerData.Diamond < num)
		{
			Camera.main.SendMessage("playSoundError");
			ShopDialog shopDialog = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
			shopDialog.mCallBack = (ShopDialog.BuyCallBack)System.Delegate.Combine(shopDialog.mCallBack, new ShopDialog.BuyCallBack(shopdialogCallBack));
			shopDialog.setInitToast("need more gold");
			return;
		}
		PlayerData.Diamond -= num;
		PlayerData.Phy += 5;
		if (Global.resType == res_Location.res_Location_ch)
		{
			ShowToast((RectTransform)mCanvas.transform, "体力 +5", Color.white, "UITexture/toast_0");
		}
		else
		{
			ShowToast((RectTransform)mCanvas.transform, "physical power +5", Color.white, "UITexture/toast_0");
		}
		androidMethd.onPurchase("phyPower", 5, 1f);
		androidMethd.onEvent("phyPower", "param,1;view,buydialog");
		PlayerData.savtoFile();
		if (buyCallback != null)
		{
			buyCallback(buyType.buyType_phy);
		}
		showGetPhy();
	}

	/// <summary>
	/// After the shop, notifies the listener and toggles the dialog off and on, the same way
	/// msgdilaohexit does.
	/// </summary>
	private void shopdialogCallBack()
	{
		if (buyCallback != null)
		{
			buyCallback(buyType.buyType_phy);
		}
		base.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Opens the reward panel from zero height to full height over 0.3 s.
	/// </summary>
	private void showGetPhy()
	{
		GetPhyPanel.gameObject.SetActive(value: true);
		GetPhyBg.localScale = new Vector3(1f, 0f, 1f);
		GetPhyBg.DOScaleY(1f, 0.3f);
	}

	/// <summary>
	/// Public, so it can be bound from outside this class; it shrinks the background and hides the
	/// panel once that tween ends.
	/// </summary>
	public void DisGetPhy()
	{
		Camera.main.SendMessage("playClickSound");
		GetPhyBg.DOScaleY(0f, 0.3f).OnComplete(delegate
		{
			GetPhyPanel.gameObject.SetActive(value: false);
		});
	}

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
		component.Find("btnads").gameObject.SetActive(value: false);
		t.OnComplete(actionExitComplete);
		Camera.main.SendMessage("playClickSound");
		// buyCallback also fires on close, with buyType_phy, even when nothing was bought.
		if (buyCallback != null)
		{
			buyCallback(buyType.buyType_phy);
		}
	}

	/// <summary>
	/// Unlike BuyDialog, leaves Global.mGameState unchanged.
	/// </summary>
	private void actionExitComplete()
	{
		Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
	}
}
