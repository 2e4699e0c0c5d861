/*
 * Three buttons lead to two ends: relife revives mBulletUi.mPlayer and closes the dialog, while
 * keyExit shows the mission failed screen and closes it. A diamond revive pays mPrice at once, or
 * opens the shop when the player has too few; a video revive waits for AdsScript's callback. The
 * opener must set mBulletUi before any button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// The revive offer after the hero dies, while the game is in Game_State_HeroDie: diamonds or a
    /// rewarded video bring the hero back; giving up fails the mission.
    /// </summary>
    public class ui_relifeDialog : BaseUI
    {
        public BattleUi mBulletUi;

        // Diamonds a revive costs, the same as a pack of grenades or remedies.
        const int mPrice = 10;

        void Start()
        {
            Transform canvas = transform.Find("Canvas");
            canvas.Find("btn_relife").GetComponent<Button>().onClick.AddListener(keyRelife);
            canvas.Find("btn_video").GetComponent<Button>().onClick.AddListener(keyVideo);
            canvas.Find("btn_exit").GetComponent<Button>().onClick.AddListener(keyExit);
            canvas.Find("btn_relife").Find("txt_price").GetComponent<Text>().text = mPrice + "";
        }

        public void keyRelife()
        {
            Camera.main.SendMessage("playClickSound");
            // With 7 diamonds against a price of 10 nothing is paid and the dialog stays open, so
            // the player can buy and press again.
            if (PlayerData.Diamond < mPrice)
            {
                Camera.main.SendMessage("playSoundError");
                ShopDialog shopDialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>();
                // The shop's callback refreshes the battle UI's crystal count.
                shopDialog.mCallBack += mBulletUi.updateCrystal;
                shopDialog.setInitToast("need more gold");
                return;
            }
            PlayerData.Diamond -= mPrice;
            // The payment is saved before the revive.
            PlayerData.savtoFile();
            androidMethd.onUse("relife", mPrice);
            mBulletUi.updateCrystal();
            relife();
        }

        public void keyVideo()
        {
            // A press while a video is already showing is ignored.
            if (AdsScript.hasVideoView)
            {
                return;
            }
            Camera.main.SendMessage("playClickSound");
            AdsScript.clearDelegate();
            AdsScript.mVideoCallback += adsBack;
            AdsScript.RequestVideo("");
        }

        void adsBack(bool success, string paltom)
        {
            // Unsubscribing first means a later video result cannot revive the hero again.
            AdsScript.mVideoCallback -= adsBack;
            if (!success)
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/UI_msgDialog"));
                return;
            }
            // Video revives are counted separately from paid ones.
            Global.mVideoRelifeNum++;
            relife();
        }

        void relife()
        {
            mBulletUi.mPlayer.relife();
            Destroy(gameObject);
        }

        public void keyExit()
        {
            Camera.main.SendMessage("playClickSound");
            mBulletUi.showMissionFaild();
            Destroy(gameObject);
        }
    }
}
