/*
 * Keeps a health bar and a name and level plate positioned over one target role on screen. Start
 * points the bar at this object's Image, sets the target fill to full and caches the target's
 * RoleManager, after which other code feeds UpdateBlood, setPlayerName and setPlayerLevel. Each
 * frame Update hides everything once the battle's game time runs out. Otherwise it sets the bar
 * and plate to alpha 0 or 1 depending on whether the role and the local player are in a mask,
 * eases the fill toward the target and moves both widgets over the role.
 */
using UnityEngine;
using UnityEngine.UI;
using Evdanor.RoleControllers;

public class HPProgress : MonoBehaviour
{
    /// <summary>
    /// Target fill in the range 0 to 1, written only by UpdateBlood; Start replaces the initial 0.5
    /// with 1.
    /// </summary>
    private float m_tagBlood = 0.5f;
    public Transform m_tagTrans;
    public Canvas m_canvas;
    public Image img;
    /// <summary>
    /// Fill actually shown; it starts at 0, so the bar visibly grows to full after spawning.
    /// </summary>
    private float m_curBlood;
    public GameObject bg;
    private RoleManager m_rm;
	void Start () {
        img=GetComponent<Image>();
        UpdateBlood(1);
        m_rm = m_tagTrans.GetComponent<RoleManager>();
	}
	
	/// <summary>
	/// Values outside 0 to 1 are only logged and the previous target is kept, so 1.2 or -0.1
	/// changes nothing.
	/// </summary>
	public void UpdateBlood (float blood) {
        if (0<=blood&&1>=blood)
        {
            m_tagBlood = blood;
        }else
        {
            Debug.Log("传入错误血量值!!!");
        }
	}

    public void setPlayerName(string playername)
    {
        bg.transform.Find("txtName").GetComponent<Text>().text = playername;
    }
    public void setPlayerLevel(int level)
    {
        bg.transform.Find("TextLevel").GetComponent<Text>().text = level+"";
        Image image_bg = bg.transform.Find("Image").GetComponent<Image>();
        // Level bands pick the plate background: 1 or less, 2 to 3, 4 to 6, 7 to 9, and 10 and up;
        // level 5 loads pvpbattle_bg5.
        if (level <= 1)
        {
            image_bg.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_bg_4_0");
        }else if (level <= 3) { 
            image_bg.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_bg4");
        }else if (level <= 6) { 
            image_bg.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_bg5"); 
        }else if (level <= 9) { 
            image_bg.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_bg6"); 
        }else 
            image_bg.sprite = Resources.Load<Sprite>("UITexture/pvp_battle/pvpbattle_bg7");
    }

    public void setVisiable(bool visiable)
    {
        m_canvas.gameObject.SetActive(visiable);

    }

    /// <summary>
    /// Converts the role's world position to screen pixels, subtracts half the canvas size to get
    /// an offset from the canvas center, then lifts it 60 pixels. On a 1280x720 canvas a role at
    /// screen point (640, 360) gives (0, 60).
    /// </summary>
    private void UpdatePosition()
    {
        Vector3 tagPos = m_tagTrans.position;
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(tagPos);
        screenPoint.x -= m_canvas.pixelRect.width / 2;
        screenPoint.y -= m_canvas.pixelRect.height / 2;
        screenPoint.y += 60;
        ((RectTransform)transform).anchoredPosition = screenPoint;
        ((RectTransform)bg.transform).anchoredPosition = screenPoint;
    }
	void Update () {
        // Nothing is updated until a BattleView exists.
        if (BattleView.s_instance == null)
        {
            return;
        }
        if (BattleView.s_instance.m_GameTime <= 0)
        {
            setVisiable(false);
            return;
        }
        if (m_rm != null)
        {
            Color color = img.color;
            // AI roles can always be hidden; among players only roles not owned by this client
            // can, so the local role's bar is never faded here.
            if (m_rm.m_isAI) 
            {
                // Hide when the role is in a mask but the local player is not; the alpha checks
                // make each switch happen once rather than every frame.
                if (m_rm.InMask && color.a > 0 && !RoleManager.s_LocalInstance.InMask)
                {
                    color.a = 0;
                    img.color = color;
                    Image mImage = bg.GetComponent<Image>();
                    Color colorx = mImage.color;
                    colorx.a = 0;
                    mImage.color = colorx;
                    bg.transform.Find("txtName").GetComponent<Text>().color = colorx;
                    bg.transform.Find("TextLevel").GetComponent<Text>().color = colorx;
                    bg.transform.Find("Image").GetComponent<Image>().color = colorx;
                }else if ((!m_rm.InMask && color.a == 0) || (m_rm.InMask && color.a == 0 && RoleManager.s_LocalInstance.InMask))
                {
                    color.a = 1;
                    img.color = color;
                    Image mImage = bg.GetComponent<Image>();
                    Color colorx = mImage.color;
                    colorx.a = 1;
                    mImage.color = colorx;
                    bg.transform.Find("txtName").GetComponent<Text>().color = colorx;
                    bg.transform.Find("TextLevel").GetComponent<Text>().color = colorx;
                    bg.transform.Find("Image").GetComponent<Image>().color = colorx;
                }
            }else
            {
                if (!m_rm.photonView.isMine&&m_rm.InMask && color.a > 0 && !RoleManager.s_LocalInstance.InMask)
                {
                    color.a = 0;
                    img.color = color;
                    Image mImage = bg.GetComponent<Image>();
                    Color colorx = mImage.color;
                    colorx.a = 0;
                    mImage.color = colorx;
                    bg.transform.Find("txtName").GetComponent<Text>().color = colorx;
                    bg.transform.Find("TextLevel").GetComponent<Text>().color = colorx;
                    bg.transform.Find("Image").GetComponent<Image>().color = colorx;
                }
                else if ((!m_rm.photonView.isMine && !m_rm.InMask && color.a == 0) || (!m_rm.photonView.isMine && m_rm.InMask && color.a == 0 && RoleManager.s_LocalInstance.InMask))
                {
                    color.a = 1;
                    img.color = color;
                    Image mImage = bg.GetComponent<Image>();
                    Color colorx = mImage.color;
                    colorx.a = 1;
                    mImage.color = colorx;
                    bg.transform.Find("txtName").GetComponent<Text>().color = colorx;
                    bg.transform.Find("TextLevel").GetComponent<Text>().color = colorx;
                    bg.transform.Find("Image").GetComponent<Image>().color = colorx;
                }
            }
        }
        // Moves 10% of the remaining gap per frame: going from 0 toward 1 the fill reads 0.1,
        // 0.19, then 0.271.
        m_curBlood = Mathf.Lerp(m_curBlood, m_tagBlood, 0.1f);
        img.fillAmount = m_curBlood;
        UpdatePosition();
    }
}
