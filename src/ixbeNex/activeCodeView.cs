using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// The activation code dialog of the city. The game holds no list of codes, so every code
    /// typed is refused; closing calls mRewardCallBack so the city refreshes its currencies.
    /// </summary>
    public class activeCodeView : BaseUI
    {
        public delegate void rewardCallBack();
        public rewardCallBack mRewardCallBack;

        private Transform mCanvas;

        void Start()
        {
            mCanvas = transform.Find("Canvas");
            mCanvas.Find("btn_ok").GetComponent<Button>().onClick.AddListener(keyOk);
            mCanvas.Find("btn_close").GetComponent<Button>().onClick.AddListener(keyExit);
        }

        public void keyOk()
        {
            string code = mCanvas.Find("InputField").GetComponent<InputField>().text;
            Camera.main.SendMessage("playSoundError");
            ShowToast((RectTransform)mCanvas, code.Trim().Length == 0 ? "please enter a code" : "invalid code", Color.white, "UITexture/img_toastbg", 20);
        }

        public void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            if (mRewardCallBack != null)
            {
                mRewardCallBack();
            }
            Destroy(gameObject);
        }
    }
}
