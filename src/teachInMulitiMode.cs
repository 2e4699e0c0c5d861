/*
 * Runs a step-by-step tutorial overlay: each Touched call advances idx, and updateTeach moves a
 * clip rectangle, an arrow and a caption, then logs an analytics event. Global.m_showMulitiTeach1
 * links two runs. The first run walks steps 0–3, saves "teachmuliti", destroys the overlay and
 * sets the flag. A later instance that starts with the flag set shows only a closing message.
 */
using lormeRel;
using UnityEngine;
using UnityEngine.UI;
using ixbeNex;
using DG.Tweening;

/*
 * 多人对战教程  
 * 
 * */

public class teachInMulitiMode : MonoBehaviour {

	public RectTransform m_Clip;
	public GuideHighlightMask m_mask;
	public Text m_text;
	public Image m_textBg;
	public Transform m_Arrow;
	/// <summary>
	/// Steps 0–3 are the guided steps; 9 and 10 belong to the closing message.
	/// </summary>
	private int idx = 0;
	/// <summary>
	/// True while a scale tween runs, so that Update refreshes the mask clip every frame.
	/// </summary>
	private bool mUpdateclip=false;
	void Awake()
	{
		if(Global.m_showMulitiTeach1)
		{
			// Any idx above 3 with the flag set reaches the closing-message branch.
			idx = 10;
		}
	}
	void Start () {
		updateTeach ();
	}
	public void Touched()
	{
		mUpdateclip = false;
		idx++;
		updateTeach ();
	}
	void Update()
	{
		if (mUpdateclip)
			m_mask.setUpdateClip ();
	}
	void updateTeach()
	{
		if (idx == 0) {
			m_text.text = "In this mode,you need play agains other player. To get better rank and reward";
			m_Clip.sizeDelta = new Vector2 (1, 1);
			m_Clip.localPosition = new Vector2 (1000, 1000);
			m_mask.canvas = GameObject.Find ("Canvas").GetComponent<Canvas>();
			m_Arrow.gameObject.SetActive (false);
			androidMethd.onEvent ("muliti_teach_0","param,1");
		} else if (idx == 1) {
			m_text.text = "This area shows your ID and level,Tap it you can see your record";
			m_Clip.sizeDelta = new Vector2 (246, 69);
			m_Clip.localPosition = new Vector2 (-349,228);
			m_Arrow.gameObject.SetActive (true);
			m_Arrow.transform.localPosition = new Vector2 (-349,228);
			// Starts the clip 20 times larger and tweens it down to normal size over 0.5 s.
			m_Clip.localScale = new Vector2 (20, 20);
			Tweener tw1 = m_Clip.DOScale (Vector2.one, 0.5f);
			mUpdateclip = true;
			tw1.OnComplete (() => {
				mUpdateclip = false;
			});
			androidMethd.onEvent ("muliti_teach_1","param,1");
		} else if (idx == 2) {
			m_text.text = "This area shows equip and gun you may rent, Tap to rent and then put it on here";
			m_Clip.sizeDelta = new Vector2 (377, 450);
			m_Clip.localPosition = new Vector2 (-357,-41);
			m_Arrow.transform.localPosition = new Vector2 (-357,-41);
			m_Clip.localScale = new Vector2 (20, 20);
			Tweener tw1 = m_Clip.DOScale (Vector2.one, 0.5f);
			mUpdateclip = true;
			tw1.OnComplete (() => {
				mUpdateclip = false;
			});
			androidMethd.onEvent ("muliti_teach_2","param,1");
		} else if (idx == 3) {
			m_text.text = "Now,let's take a practice,here";
			m_Clip.sizeDelta = new Vector2 (277, 295);
			m_Clip.localPosition = new Vector2 (336, 30);
			m_Arrow.transform.localPosition = new Vector2 (336, 30);
			m_Clip.localScale = new Vector2 (20, 20);
			Tweener tw1 = m_Clip.DOScale (Vector2.one, 0.5f);
			mUpdateclip = true;
			tw1.OnComplete (() => {
				mUpdateclip = false;
				m_mask.disTouch=false;
			});
			androidMethd.onEvent ("muliti_teach_3","param,1");
		} else if (Global.m_showMulitiTeach1) {
			// Set to 9, so the next Touched makes it 10, which ends the closing message.
			idx=9;
			m_text.text = "All the tutorial is over,why not try a online battle?";
			m_Clip.sizeDelta = new Vector2 (1, 1);
			m_Clip.localPosition = new Vector2 (1000, 1000);
			m_Arrow.gameObject.SetActive (false);
			Global.m_showMulitiTeach1 = false;
		}  else {
			if (idx == 10)
			{
				idx =10;
				PlayerPrefs.SetInt ("teachmuliti",1);
				PlayerPrefs.Save ();
				Destroy (this.gameObject);
				Global.m_showMulitiTeach1 = false;
				// The popup opens only if "rate" isn't stored yet; its exit callback logs a click
				// event if the key then exists.
				if(!PlayerPrefs.HasKey("rate"))
				{
					GameObject go=Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"UI_appraise"));
					androidMethd.onEvent ("Rate_popup_PVP","param,1");//当选择评价时
					go.GetComponent<RateView>().exitCallBack+=()=>{
						if(PlayerPrefs.HasKey("rate"))
						{
							androidMethd.onEvent ("Rate_click_PVP","param,1");//当评论成功时
						}
					};
				}
				return;
			}
			PlayerPrefs.SetInt ("teachmuliti",1);
			PlayerPrefs.Save ();
			Destroy (this.gameObject);
			Global.m_showMulitiTeach1 = true;
			return;
		}
		m_mask.disTouch=true;
		m_mask.setClip (m_Clip, true);
	}
}
