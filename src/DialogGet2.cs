/*
 * Shows a reward panel with one to three icons chosen by m_typeNum. It plays a Spine effect that
 * hides itself when it completes, then after 1.1 s pops the panel in and switches on a second
 * effect. keyExit shrinks the panel, destroys it and calls back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class DialogGet2 : MonoBehaviour
{
    public RectTransform bg;
    public delegate void exitCallback();

    public exitCallback mCallback;
	public int m_typeNum = 1;

    public Image m_icon1;
    public Image m_icon2;
    public Image m_icon3;
    public Text m_txt1;
    public Text m_txt2;
    public Text m_txt3;
    public SkeletonGraphic m_spineAction;
    public SkeletonGraphic m_spineAction2;
    void Start()
    {
        bg.localScale = Vector3.zero;
        // Type 1 hides icons 2 and 3, and type 2 hides icon 3 and places icons 1 and 2 at x 50 and
        // -50. Any other value keeps all three icons in their authored places.
        if (m_typeNum == 1)
        {
            m_icon2.gameObject.SetActive(false);
            m_icon3.gameObject.SetActive(false);
        }
		if (m_typeNum == 2)
		{
			m_icon3.gameObject.SetActive(false);
			Vector3 po = m_icon1.transform.localPosition;
			Vector3 po2=m_icon2.transform.localPosition;
			po.x = 50.0f;
			po2.x = -50.0f;
			m_icon1.transform.localPosition = po;
			m_icon2.transform.localPosition = po2;
		}

		m_spineAction.AnimationState.Complete+=(TrackEntry trackEntry) => {
			m_spineAction.gameObject.SetActive(false);
		};
		// The pop to 0.8 scale and the Invoke below both wait 1.1 s, so the panel and the second
		// effect appear together. Invoke looks the method up by its string name.
		Tweener tween=bg.DOScale(Vector3.one*0.8f, 0.3f);
		tween.SetEase(Ease.OutBack);
		tween.SetDelay(1.1f);
		Invoke("seteftActive",1.1f);
    }

	void seteftActive()
	{
		m_spineAction2.gameObject.SetActive(true);
	}

    public void keyExit()
    {
        Camera.main.SendMessage("playClickSound");
        bg.DOScaleY(0.0f, 0.5f);
        Destroy(gameObject, 0.5f);
        if (mCallback != null)
            mCallback();
    }
}
