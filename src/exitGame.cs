/*
 * Shows an exit popup promoting one uninstalled app, chosen in turn by a counter persisted in
 * PlayerPrefs, and falls back to the native exit dialog when none qualifies. The static hasView
 * flag keeps one popup at a time: a second instance destroys itself in Start, and OnDestroy or
 * keyExit clears the flag. Each button logs an event, then quits, closes, opens the promoted
 * listing or shows more games.
 */
using UnityEngine;
using DG.Tweening;

public class exitGame : MonoBehaviour {
	public Transform m_root;
	public Transform m_root2;
	string m_url;

	public static bool hasView = false;
	void Start() {

		if(hasView){
			Destroy(gameObject); return;
		}


		m_root2.localScale = Vector3.zero;
		m_root2.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBack);
		UnityEngine.UI.Image img = m_root.GetComponent<UnityEngine.UI.Image>();

		string[] urls = new string[]{"com.calletia.fangkong","com.calletia.killplane2","com.calletia.mht2gp","com.calletia.fungames.bouncecutiejumpfever","com.calletia.monster.gp"};
		string[] imgUrls = new string[]{"UITexture/hutui/img_cs","UITexture/hutui/img_kp","UITexture/hutui/img_mh2","UITexture/hutui/img_pj","UITexture/hutui/img_mh1"};
		int[] num = new int[] {3,1,1,1,1};

		int sum = 0;
		int remainder = 6;
		int num2 = 0;
		// Only the first four entries take part; their weights total 6, with entry 0 owning three
		// slots and a separate image per slot, and installed entries give up their slots. With
		// nothing installed, counts 0 to 2 pick entry 0 (image suffix 0, 1, 2), 3 picks entry 1, 4
		// entry 2, 5 entry 3.
		for (int i = 0; i < 4; i++) {
			sum +=num [i];
	
			if (!lormeRel.androidMethd.isInstallGame (urls [i])) {
				if (lormeRel.PlayerData.m_exitViewCount < sum) {
					if (i == 0) {
						img.sprite = Resources.Load<Sprite> (imgUrls [i] + lormeRel.PlayerData.m_exitViewCount);
					} else {
						img.sprite = Resources.Load<Sprite> (imgUrls [i]);
					}
					m_url = urls [i];
					num2 = i;
					break;
				}
			} else {
				sum -=num[i];
				remainder -=num[i];
			}
		}
		// Installed entries from the chosen one onwards are removed as well, so remainder ends as
		// the slot total of uninstalled entries and the counter wraps to 0 on reaching it.
		for(int i = num2;i< 4;i++){
		if (lormeRel.androidMethd.isInstallGame (urls [i])) {
				remainder -=num[i];
			}
		}

		if (string.IsNullOrEmpty (m_url)) {
			lormeRel.androidMethd.showExitGameDialog ();
			Destroy (gameObject);
			lormeRel.PlayerData.m_exitViewCount = 0;
		}else {
			lormeRel.androidMethd.onEvent ("exitGame_show", "param,"+m_url);
		hasView = true;
		lormeRel.PlayerData.m_exitViewCount++;
		if(lormeRel.PlayerData.m_exitViewCount >= remainder)
			lormeRel.PlayerData.m_exitViewCount=0;
		PlayerPrefs.SetInt("exitviewCount",lormeRel.PlayerData.m_exitViewCount);
		PlayerPrefs.Save();
		}
	}


	void OnDestroy(){
		hasView = false;
	}

	public void keyExitGame(){
		lormeRel.androidMethd.onEvent ("exitGame_quitgame_click", "param,1");
		Camera.main.SendMessage ("playClickSound");
		// Player data is saved only when Global.mNeedLoad is false.
		if(!Global.mNeedLoad)
			lormeRel.PlayerData.savtoFile ();
		
		Application.Quit ();
	}

	public void keyExit(){
		lormeRel.androidMethd.onEvent ("exitGame_exit_click", "param,1");
		Camera.main.SendMessage ("playClickSound");
		Destroy (this.gameObject);
		hasView = false;
	}

	public void keyPlay(){
		Camera.main.SendMessage ("playClickSound");
		lormeRel.androidMethd.onEvent ("exitGame_hutui_click", "param,"+m_url);
		lormeRel.androidMethd.toGooglePlay (m_url);
	}

	public void keyMoreGame(){
		Camera.main.SendMessage ("playClickSound");
		lormeRel.androidMethd.onEvent ("exitGame_moregame_click", "param,1");
		lormeRel.androidMethd.moreGame ();
	}
}
