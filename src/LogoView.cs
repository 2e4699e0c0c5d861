/*
 * Fades the logo image in from fully transparent over five seconds, then loads UIScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class LogoView : MonoBehaviour {

	public Image imgLogo;

	void Start () {
		Color a = imgLogo.color;
		a.a = 0;
		imgLogo.color = a;

		imgLogo.DOFade (1,5).OnComplete (changeView);
	}

	void changeView(){
		SceneManager.LoadScene ("UIScene");
	}

}
