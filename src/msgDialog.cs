/*
 * Pops a message panel open by growing its height, then its width, and closes it in reverse before
 * calling mExitCallback and destroying itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class msgDialog : MonoBehaviour {
	public Text mText;
	public GameObject mRoot;
	public RectTransform mBg;

	public delegate void exitCallBack();

	public exitCallBack mExitCallback;

	void Start () {
		Vector3 smallscale = Vector3.zero;
		smallscale.x = 0.05f;
		mBg.localScale = smallscale;
		mBg.DOScaleY(1,0.3f);
		Tweener t1 = mBg.DOScaleX(1,0.3f);
		t1.SetEase (Ease.InOutQuint);
		t1.SetDelay (0.2f);
	}

	void Update () {

	}

	public void keyExit(){
		// Width shrinks at once while height follows 0.2s later, and exit runs only when the
		// height tween ends.
		Tweener t1 = mBg.DOScaleY(0,0.3f);
		Tweener t2 = mBg.DOScaleX(0.02f,0.3f);
		t2.SetEase (Ease.InOutQuint);
		t1.SetDelay (0.2f);
		t1.OnComplete (exit);
		Camera.main.SendMessage ("playClickSound");
	}
	void exit(){
		if (mExitCallback != null) {
			mExitCallback ();
		}
		Destroy (gameObject);
	}

}
