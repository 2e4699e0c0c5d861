/*
 * Slides a rating prompt down from 500 units above its place and counts each showing in
 * Global.m_ratecount; rating grants 5 Diamond, saves, and sets the rate key in PlayerPrefs to 1.
 */
using UnityEngine;
using DG.Tweening;

public class RateView : MonoBehaviour {

	public delegate void RateExit();

	public RectTransform mBg;
	public RateExit exitCallBack;

	void Start () {
		Vector3 pos = mBg.localPosition;
		pos.y += 500f;
		mBg.localPosition = pos;
		mBg.DOLocalMoveY(pos.y -500, 0.5f).SetEase(Ease.OutBack);
		lormeRel.androidMethd.onEvent ("showRateView", "param,1");
		Global.m_ratecount ++;
	}
	public void keyToRate(){
		lormeRel.PlayerData.Diamond += 5;
		lormeRel.PlayerData.savtoFile ();
		lormeRel.androidMethd.Rate ();
		Camera.main.SendMessage ("playClickSound");
		lormeRel.androidMethd.onEvent ("rate", "param,1");

		lormeRel.androidMethd.onTdReward ("rate", 5);
		PlayerPrefs.SetInt ("rate", 1);
		// Destroy takes effect at the end of the frame, so the lines after it still run and the
		// callback fires on both exits.
		Destroy (gameObject);
		Resources.UnloadUnusedAssets ();
		if (exitCallBack != null) {
			exitCallBack ();
		}
	}

	public void KeyExit(){
		Destroy(gameObject);
		if (exitCallBack != null) {
			exitCallBack ();
		}
		Camera.main.SendMessage ("playClickSound");
		Resources.UnloadUnusedAssets ();
	}
}
