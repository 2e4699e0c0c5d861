/*
 * Turns pointer input on a round UI pad into a direction and a length: a press places the stick
 * handle, a drag moves it clamped to mRadius, and release or disabling recentres it. Positions are
 * in the pad's local space, so m_dir is a unit vector or zero and mLen runs from zero to mRadius
 * while dragging. Listeners hear onActive on press, onMove with m_dir on every drag event, and
 * onDisActive on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using lormeRel;

public class JoyStick
	: 	MonoBehaviour,IPointerDownHandler,IDragHandler,IPointerUpHandler
{	
	public GameObject mStick;
	float mRadius;
	RectTransform selfTransform = null;
	RectTransform stickTransform = null;
	Vector2 originPosition;
	public Vector2 m_dir;
	bool mIsActive;
	float mLen;

	public event stickOnActive onActive;
	public event stickMove onMove;
	public event stickOnDisActive onDisActive;
	/// <summary>
	/// Reports only whether onActive has a subscriber; onMove and onDisActive are not checked.
	/// </summary>
	public bool hasDelegate(){
		if (onActive != null)
			return true;
		return false;
	}
	public bool isActive{
			get{
			return mIsActive;
			}
			set{
				mIsActive = value;
			}
	}
	void Start () {
		selfTransform = this.GetComponent<RectTransform>();
		originPosition = selfTransform.anchoredPosition;
		stickTransform = mStick.GetComponent<RectTransform>();
		// Room the handle can travel while staying inside the pad: a 200-wide pad with an 80-wide
		// handle gives 100 - 40 = 60.
		mRadius = selfTransform.sizeDelta.x / 2.0f - stickTransform.sizeDelta.x / 2.0f;
		m_dir = Vector2.zero;
		mLen = 0;
		isActive = false;
	}

	public float getLength(){
		return mLen;
	}
	public float Radius(){
		return mRadius;
	}
	public float getPointRadius(){
		return stickTransform.sizeDelta.x/2;
	}

	public void OnPointerDown(PointerEventData eventData){

		Vector2 pos;
		// The press point is not clamped here, so mLen can exceed mRadius until the first drag.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(selfTransform, eventData.pressPosition, eventData.pressEventCamera, out pos);
		stickTransform.anchoredPosition = pos;
		m_dir = pos.normalized;
		mLen = pos.magnitude;
		isActive = true;
		if (onActive != null) {
			onActive.Invoke ();
		}
	}
	void OnDisable(){
		if (mStick == null) {
			return;
		}
		if(mStick.GetComponent<RectTransform>()== null || stickTransform == null){
			return;
		}
		stickTransform.anchoredPosition = Vector2.zero;
		m_dir = Vector2.zero;
		mLen = 0;
		// onDisActive fires only if the stick was active, so disabling an idle stick stays silent;
		// OnPointerUp instead fires it on every release.
		if (isActive && onDisActive != null) {
			onDisActive.Invoke();
		}
		isActive = false;
	}
	public void DisActive()
	{
		if (mStick == null) {
			return;
		}
		if (mStick.GetComponent<RectTransform> () == null || stickTransform == null) {
			return;
		}
		stickTransform.anchoredPosition = Vector2.zero;
		m_dir = Vector2.zero;
		mLen = 0;
		if (isActive && onDisActive != null) {
			onDisActive.Invoke();
		}
		isActive = false;
	}

	public void OnPointerUp(PointerEventData eventData){
		RectTransform sticTransform = mStick.GetComponent<RectTransform>();
		stickTransform.anchoredPosition = Vector2.zero;
		m_dir = Vector2.zero;
		mLen = 0;
		if (onDisActive != null) {
			onDisActive.Invoke();
		}
		isActive = false;
	}

	public void OnDrag(PointerEventData eventData){
		Vector2 pos;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(selfTransform, eventData.position, eventData.pressEventCamera, out pos)) {
			// Clamping keeps the direction: a point at (90,0) with radius 60 becomes (60,0) and
			// mLen 60.
			if (pos.magnitude > mRadius) {
				pos = pos.normalized * mRadius;
			}
			stickTransform.anchoredPosition = pos;
			m_dir = pos.normalized;
			mLen = pos.magnitude;
		} else {
			m_dir = Vector2.zero;
			mLen = 0;
		}
		if (onMove != null) {
			onMove.Invoke (m_dir);
		}
	}

}
