/*
 * Shows an aim tutorial overlay. It pauses the game on Start and resumes it on keyExit, hiding the
 * arrow and stick and fading out before destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class EndlessAimTeach : MonoBehaviour {

    public Image imgteach;
    public Image imgtextbg;
	public GameObject arrow;
	public GameObject stick;
	private float	mtime;
	// Use this for initialization
	void Start () {
        Color color = imgteach.color;
        color.a = 0.0f;
        imgteach.DOFade(1.0f, 0.3f);
		mtime = 0.0f;
		imgtextbg.transform.localScale = new Vector3(1, 0, 1);
		imgtextbg.transform.DOScaleY(1.0f, 0.3f);
		Global.mGameState = Game_State.Game_State_Pause;
	}
	
	// Update is called once per frame
	void Update () {
		mtime += Time.deltaTime;	
	}

    public void keyExit()
    {
		// Taps in the first 0.5 s are ignored, which is after the 0.3 s opening tweens have
		// finished.
		if (mtime < 0.5f)
			return; 
		arrow.SetActive(false); 
		stick.SetActive(false); 
		Global.mGameState = Game_State.Game_State_Runing;
        Camera.main.SendMessage("playClickSound");
        imgteach.DOFade(0.0f, 0.5f);
        imgtextbg.transform.DOScaleY(0.0f, 0.5f);
        Destroy(gameObject, 0.5f);
    }
}
