/*
 * Plays a two-page ending. Image 1 fades in while text 1's authored text is typed out, then page 2
 * replaces page 1 the same way, and finally everything fades and the object is destroyed,
 * unloading unused assets. Timeline: 1 + 12 + 2 = 15 s until step 2, then 1 + 18 + 2 = 21 s until
 * step 3, and destruction 1 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndingView : MonoBehaviour {

    public Image m_img1;
    public Image m_img2;
    public Text m_text1;
    public Text m_text2;
	void Start () {
        m_img1.DOFade(1.0f, 2.0f);
        string str = m_text1.text;
        m_text1.text = "";
        Tweener tweener=m_text1.DOText(str, 12f);
        tweener.SetDelay(1.0f);
        tweener.SetEase(Ease.Linear);
        tweener.OnComplete(()=> { Invoke("actionStep2",2.0f); });
	}
    void actionStep2()
    {
        m_img1.DOFade(0.0f, 1.0f);
        m_img2.DOFade(1.0f, 2.0f);
        m_text2.gameObject.SetActive(true);
        m_text1.gameObject.SetActive(false); 
        string str = m_text2.text;
        m_text2.text = "";
        Tweener tweener = m_text2.DOText(str, 18f);
        tweener.SetEase(Ease.Linear);
        tweener.SetDelay(1.0f);
        tweener.OnComplete(() => { Invoke("actionStep3", 2.0f); });
    }
    void actionStep3()
    {
        m_img2.DOFade(0.0f, 1.0f);
        m_text2.DOFade(0.0f, 1.0f);
        Destroy(gameObject, 1.0f);
    }
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

}
