/*
 * A popup where the player enters a name and picks a head icon. On start it fills the field with
 * the saved name, or makes one from Global.m_names plus an optional random letter. It gives that
 * name to Photon, slides the panel in from above and selects icon 0. keyExit refuses an empty
 * field, saves the chosen icon index, runs the exit callback and destroys the popup.
 */
using System;
using DG.Tweening;
using ixbeNex;
using UnityEngine;

public class InputName : BaseUI
{
    public delegate void exitCallBack();
    public UnityEngine.UI.InputField _inputField;

    GameObject m_curSelected;
    int m_curSelectedIdx;
    public GameObject m_rootBg;
    /// <summary>
    /// Start reads this key and SetPlayerName writes it.
    /// </summary>
    static string playerNamePrefKey = "PlayerName";

    public exitCallBack mExitCallback;

    // Start is called before the first frame update
    void Start()
    {
        // If _inputField is null, this stays empty and Photon's player name is set to "".
        string headicon = "";
        
        if (_inputField != null)
        {
            if (PlayerPrefs.HasKey(playerNamePrefKey))
            {
                headicon = PlayerPrefs.GetString(playerNamePrefKey);

                _inputField.text = headicon;
            }
            else
            {
                // Range(0, 40) yields 0 to 39, so Global.m_names needs at least 40 entries.
                string first = Global.m_names[UnityEngine.Random.Range(0, 40)];
                string names = "abcdeghijklmnopqrstuvwxyz";
                int count = UnityEngine.Random.Range(0, 2);
                for (int i = 0; i < count; i++)
                {
                    first += names[UnityEngine.Random.Range(0, 25)];
                }
                headicon = first;

                _inputField.text = headicon;
            }
        }

        PhotonNetwork.playerName = headicon;

        Transform t = m_rootBg.transform;
        // The panel is raised 600 units, then tweened back to its original y over 0.5 seconds. For
        // example, y 0 starts at 600 and settles at 0, and OutBack overshoots slightly first.
        Vector3 p = t.localPosition;
        p.y += 600;
        t.localPosition = p;
        float posy = p.y - 600;
        t.DOLocalMoveY(posy, 0.5f).SetEase(Ease.OutBack);

        keySelectedHeadIcon(0);
    }

    public void keySelectedHeadIcon(int idx)
    {
        // Hides the previous marker first so only one icon shows as selected.
        if (m_curSelected != null) m_curSelected.SetActive(false);
        // Expects children named "iconbg" plus the index, each holding a "seleted" child.
        GameObject go = m_rootBg.transform.Find("iconbg" + idx).Find("seleted").gameObject;
        m_curSelected = go;
        m_curSelected.SetActive(true);
        m_curSelectedIdx = idx;
        Camera.main.SendMessage("playClickSound");
    }

    public void SetPlayerName()
    {
        string name = _inputField.text;
        // Photon gets the name with a trailing space, while the saved preference keeps it without
        // one.
        PhotonNetwork.playerName = name + " ";
        PlayerPrefs.SetString(playerNamePrefKey, name);
    }

    public void keyExit()
    {
        if(string.IsNullOrEmpty(_inputField.text))
        {
            ShowToast(transform.parent as RectTransform, "Please input your name", Color.white, "UITexture/img_toastbg", 20);
            return;
        }

        PlayerPrefs.SetInt("headicon", m_curSelectedIdx);
        PlayerPrefs.Save();

        // Invoked before Destroy so the callback runs while this popup still exists.
        if (mExitCallback != null) mExitCallback.Invoke();
        Destroy(this.gameObject);
    }
}
