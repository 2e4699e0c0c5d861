/*
 * Shows the PlayerData.Phy value against a fixed cap of 10 as a fill bar, a "Phy / 10" label and
 * an mm:ss timer built from PlayerData.mPhyTime. The bar is set at start and again only when
 * Global.mUpdatePhy is raised, while the label and timer are rebuilt every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using lormeRel;


public class updatePhy : MonoBehaviour {

    public Image progress;
    public Text mTime;
    public Text mNum;
    // Use this for initialization
    void Start () {
        progress.fillAmount = PlayerData.Phy / 10.0f;
        updateTime();
    }
	
	// Update is called once per frame
	void Update () {
        if (Global.mUpdatePhy)
        {
            // Clearing the flag makes each raise redraw the bar once.
            Global.mUpdatePhy = false;
            progress.fillAmount = PlayerData.Phy / 10.0f;
        }
        updateTime();
    }
    void updateTime()
    {
        // The cast applies before the division, so 125.7 seconds becomes 125, giving m=2, s=5 and
        // "02:05".
        int m = (int)PlayerData.mPhyTime / 60;
        int s = (int)PlayerData.mPhyTime % 60;
        string temp = "";
        if (m < 10)
            temp += "0";
        temp += m;
        temp += ":";
        if (s < 10)
            temp += "0";
        temp += s;
        mTime.text = temp;
        mNum.text = PlayerData.Phy + " / " + 10;
        Color color = mNum.color;
        // At or above the cap the count turns green and the timer is hidden; below it the count is
        // white and the timer shows.
        if (PlayerData.Phy >= 10)
        {
            color.r = 0;
            color.b = 0;
            color.g = 1;
            mNum.color = color;
            mTime.gameObject.SetActive(false);
        }
        else
        {
            color.r = 1;
            color.b = 1;
            color.g = 1;
            mNum.color = color;
            mTime.gameObject.SetActive(true);
        }
    }
}
