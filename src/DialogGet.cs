/*
 * Pops up a reward dialog showing "x " plus num, with an optional icon loaded from Resources. num
 * and mRewardicom must be set before Start runs, and keyExit shrinks the dialog and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogGet : MonoBehaviour
{
	public RectTransform bg;
    [HideInInspector]
    public string mRewardicom;

    public delegate void exitCallback();

    public exitCallback mCallback;
	[HideInInspector]
	public int	num = 2;
    public Text txtNum;
	// Use this for initialization
	void Start()
	{       
		// Vector3.right is (1,0,0), so the panel grows from flat to full size over 0.5 s.
		bg.localScale = Vector3.right;
		txtNum.text = "x " + num;
		bg.DOScale(Vector3.one, 0.5f);
		Image img = txtNum.transform.Find("img_gold_1").GetComponent<Image>();
        if (mRewardicom != null && mRewardicom.Length > 0)
        {
            img.sprite = Resources.Load<Sprite>(mRewardicom);
            img.SetNativeSize();
        }
	}

    
    public void keyExit()
    {
        Camera.main.SendMessage("playClickSound");
        bg.DOScaleY(0.0f, 0.5f);
        Destroy(gameObject, 0.5f);
        // The callback fires at once, before the 0.5 s shrink has finished.
        if (mCallback != null)
            mCallback();
    }

}
