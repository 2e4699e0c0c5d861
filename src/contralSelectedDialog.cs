/*
 * A slide-in dialog for choosing automatic or custom aiming, stored in Global.mAutoContral. It
 * drops in from 500 units above its authored position and slides back up on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ContralSelectedDialog : MonoBehaviour {

    public Button mAutoAimBtn;
    public Button mCustomAimBtn;
    public RectTransform mBg;
    public RectTransform mSelected; 

    void Start()
    {
        flush();
        Vector2 pos = mBg.localPosition;
        pos.y +=500;
        mBg.localPosition =pos;
        mBg.DOLocalMoveY(pos.y - 500, 0.3f).SetEase(Ease.OutBack);
    }
    public void keySetAutoAim(bool auto)
    {
        Global.mAutoContral = auto;
        flush();
        Camera.main.SendMessage("playClickSound");
    }

    public void keyExit()
    {
        Vector2 pos = mBg.localPosition;
        // Destroy waits for the tween's OnComplete, so the object outlives the 0.3 s slide.
        mBg.DOLocalMoveY(pos.y+500, 0.3f).OnComplete(()=> { Destroy(gameObject); });
        Camera.main.SendMessage("playClickSound");
    }
    void flush()
    {
        // The active mode's button is disabled and given the ready_control_2 sprite, while the
        // other stays clickable with ready_control_3. mSelected moves to x -160 for auto or 146.3
        // for custom.
        if (Global.mAutoContral)
        {
            mAutoAimBtn.interactable = false;
            mCustomAimBtn.interactable = true;
            mAutoAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_2");
            mCustomAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_3");
            mSelected.localPosition = new Vector2(-160f, 26.8f);
        }else
        {
            mAutoAimBtn.interactable = true;
            mCustomAimBtn.interactable = false;
            mAutoAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_3");
            mCustomAimBtn.image.sprite = Resources.Load<Sprite>("UITexture/pvp_ready/ready_control_2");
            mSelected.localPosition = new Vector2(146.3f, 26.8f);
        }
    }
}
