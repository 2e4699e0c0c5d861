/*
 * Shows a stats panel for the role selected by PlayerData.mCurUsedPlayIdx, with a banner ad while
 * it is open. Start slides the panel down from 450 units above its place and fills in level,
 * defence, HP, move speed, highest damage, the experience bar and power. keyExit removes the
 * banner and destroys the panel.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using lormeRel;
using ixbeNex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ixbeNex;

public class CharacterInfo : MonoBehaviour
{
	private Transform mCanvas;

	private RectTransform mRoot;

	private void Start()
	{
		mCanvas = base.transform.Find("Canvas");
		AdsScript.showBanner();
		mRoot = (RectTransform)mCanvas.Find("img_infobg_1");
		Vector3 localPosition = mRoot.localPosition;
		localPosition.y += 450f;
		mRoot.localPosition = localPosition;
		mRoot.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutBack);
		mRoot.Find("btn_info_1").GetComponent<Button>().onClick
			.AddListener(keyExit);
		// The level is shown one higher than the stored value, so a stored 0 reads "LV. 1".
		mRoot.Find("txt_lv_1").GetComponent<Text>().text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
		Text component = mRoot.Find("txt_equipmentdata").Find("img_number2").Find("txt_number22")
			.GetComponent<Text>();
		Text component2 = mRoot.Find("txt_equipmentdata").Find("img_replace2").Find("txt_replace22")
			.GetComponent<Text>();
		Text component3 = mRoot.Find("txt_equipmentdata").Find("img_speed2").Find("txt_speed22")
			.GetComponent<Text>();
		Text component4 = mRoot.Find("txt_equipmentdata").Find("img_hit2").Find("txt_hit22")
			.GetComponent<Text>();
		// Highest damage over indices 0 to 2, with equipment bonuses, each value truncated to int;
		// because the maximum starts at 0, the panel shows 0 if every value is 0 or below.
		float num = 0f;
		for (int i = 0; i < 3; i++)
		{
			int num2 = (int)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getDamage(i, withequipbuf: true);
			if ((float)num2 > num)
			{
				num = num2;
			}
		}
		component.text = $"{PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getDef()}";
		component2.text = $"{PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getRoleHp()}";
		component3.text = $"{PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getMoveSpeed(-1)}";
		component4.text = $"{num}";
		// The bar fill is Experience divided by nextLevelExp as floats; for example, 30 of 120
		// gives 0.25.
		mRoot.Find("role_blood_2").GetComponent<Image>().fillAmount = (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience / (float)PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
		mRoot.Find("txt_equipmentdata").Find("combat").GetComponent<Text>().text = $"{PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].getPower()}";
	}

	private void Update()
	{
	}

	private void keyExit()
	{
		// Hides the banner shown in Start before the panel is destroyed.
		AdsScript.DisBanner();
		Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
		Camera.main.SendMessage("playClickSound");
	}
}
