using UnityEngine;
using UnityEngine.UI;

namespace ixbeNex
{
    /// <summary>
    /// Shows up to three fragments just obtained; the opener fills the icons and texts and hides
    /// the unused slots. Closing calls mExitCallback (nothing is sold here) and destroys the dialog.
    /// </summary>
    public class SuipianDialog : MonoBehaviour
    {
        public Image mIcon1;
        public Image mIcon2;
        public Image mIcon3;
        public Text mText1;
        public Text mText2;
        public Text mText3;

        public SellDialog.dialogExit mExitCallback;

        void Start()
        {
            transform.Find("Canvas").Find("btn_ok").GetComponent<Button>().onClick.AddListener(keyExit);
        }

        public void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            if (mExitCallback != null)
            {
                mExitCallback(false);
            }
            Destroy(gameObject);
        }
    }
}
