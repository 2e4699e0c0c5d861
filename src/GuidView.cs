/*
 * Guides attention to one UI object: a clip rectangle starts at fifteen times the target's size
 * and tweens down onto it, an arrow tweens to the same spot, and a text panel unfolds afterwards.
 * setTargetObject caches the mask component, canvas and target, so it must run before updateClip,
 * which replays the animation on the cached target. While the clip tween runs, mUpdateclip makes
 * Update refresh the mask each frame until clipScaleEnd clears it and reopens touches.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GuidView : MonoBehaviour {

	public GameObject mArrow;
	public Text mDescrib;
	public GameObject mTxtPanel;
	public GameObject mClip;
	ixbeNex.GuideHighlightMask mMaskPanel;

	GameObject mTarget;
	Canvas m_Canvas;

	bool mUpdateclip = false;

	void Start () {
	}

	public void setTargetObject(GameObject obj,RectTransform mCanvas,bool hastweener = false){

		ixbeNex.GuideHighlightMask maskPanel = this.GetComponent<ixbeNex.GuideHighlightMask>();
		mMaskPanel = maskPanel;

		Canvas mcanvas = mCanvas.GetComponent<Canvas>();
		m_Canvas = mcanvas;

		mTarget = obj;
		RectTransform clip = (RectTransform)mClip.transform;
		bool hasit = DOTween.IsTweening (obj.transform);
		// Touches stay blocked until the clip tween completes in clipScaleEnd; a caller that passes
		// hastweener runs that tween later through updateClip.
		mMaskPanel.disTouch = true;
        if (!hasit && !hastweener)
        {
            mClip.transform.position = obj.transform.position;
            Rect rt = ((RectTransform)mClip.transform).rect;
            // The scale is a ratio of sizes: a 200x100 target over a 100x100 clip gives (2,1,1),
            // so the clip starts at (30,15,1) and shrinks to (2,1,1) over 0.5s after the delatTime
            // delay.
            float w = ((RectTransform)obj.transform).rect.width / rt.width;
            float h = ((RectTransform)obj.transform).rect.height / rt.height;
            Vector3 targetScale = new Vector3(w, h, 1);
            clip.localScale = targetScale * 15;

            Tweener tweener = clip.DOScale(targetScale, 0.5f);
            tweener.SetDelay(delatTime);
            tweener.OnComplete(clipScaleEnd);

            mUpdateclip = true;

            maskPanel.setClip(clip, true);

            Vector2 pos;
            // The clip's world position goes to screen space and back into the canvas's local
            // space so the arrow's local move lands on the clip; if the conversion fails the arrow
            // stays put.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mcanvas.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(mcanvas.worldCamera, clip.position), mcanvas.worldCamera, out pos))
            {
                Vector3 targetPos = new Vector3(pos.x, pos.y, 0);
                RectTransform arrowTransform = (RectTransform)mArrow.transform;
                Tweener tweener2 = arrowTransform.DOLocalMove(targetPos, 0.5f);
                tweener2.SetDelay(delatTime);
            }
		}else{
			
			// A target already being tweened, or a caller that will call updateClip, gets the mask
			// without the shrink animation; touches reopen here only when no later updateClip is
			// expected.
			maskPanel.setClip (clip,false);
			if (!hastweener) {
				mMaskPanel.disTouch = false;
			}
		}
	}

	void clipScaleEnd(){
		mUpdateclip = false;
		mMaskPanel.disTouch = false;
	}

	void Update(){
		if(mUpdateclip){
			mMaskPanel.setUpdateClip ();
		}
	}
	public void setTextPanelPos(Vector2 pos){
		RectTransform rts = (RectTransform)mTxtPanel.transform;
		rts.localPosition = pos;
	}
	/// <summary>
	/// Delay in seconds shared by the clip, arrow and text tweens.
	/// </summary>
	float delatTime = 0.5f;
	public void updateClip(){
		mClip.transform.position = mTarget.transform.position;
		Rect rt = ((RectTransform)mClip.transform).rect;
		float w = ((RectTransform)mTarget.transform).rect.width/rt.width;
		float h = ((RectTransform)mTarget.transform).rect.height/rt.height;
		Vector3 targetScale = new Vector3(w,h,1);
		RectTransform clip = (RectTransform)mClip.transform;
		clip.localScale = targetScale*15;
		Tweener t1 = clip.DOScale(targetScale,0.5f);
		t1.SetDelay (delatTime);
		t1.OnComplete (clipScaleEnd);
		mUpdateclip = true;

		// Unlike setTargetObject this only marks the mask dirty, relying on the clip passed to
		// setClip earlier.
		mMaskPanel.SetAllDirty();

		Vector2 pos;
		if( RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Canvas.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(m_Canvas.worldCamera, clip.position), m_Canvas.worldCamera, out pos)){
			
			Vector3 targetPos = new Vector3(pos.x,pos.y,0);
			RectTransform arrowTransform = (RectTransform)mArrow.transform;
			Tweener t2 = arrowTransform.DOLocalMove(targetPos,0.5f);
			t2.SetDelay (delatTime);
		}
	}

	public void setDescrib(string msg,float delay = 0){
		if (mDescrib != null) {
			mDescrib.text = msg;
			RectTransform t1 = (RectTransform)mTxtPanel.transform;
			t1.localScale = new Vector3 (1, 0, 1);

			Tweener t2 = t1.DOScaleY (1,0.3f);

			// With no extra delay the text starts at 1.0s while the clip tween runs (0.5s delay
			// plus 0.5s tween, so as it lands) and at 1.5s otherwise.
			float fdelay = 0.5f  + delatTime;
			fdelay += delay;
			if (!mUpdateclip) {
				fdelay += 0.5f;
			}
			t2.SetDelay (fdelay);
		}
	}

}
