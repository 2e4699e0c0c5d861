/*
 * Runs a social-media panel that slides in and offers share, invite and visit-page actions, each
 * paying a reward of 2 Diamond while its Global flag is still set. Start drops the panel in from
 * 500 units above and hides the reward label of every action whose flag is already cleared. share
 * and invite subscribe a handler on FaceBookUtils.FaceBookInstance before making the request, and
 * each handler removes itself once the result arrives; toFacebookWeb pays its reward right away,
 * before opening the page. Each reward path clears its flag, writes it to PlayerPrefs, adds
 * Diamond, saves, refreshes cityView when set and spawns the UI_watchad prefab with num 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ixbeNex;
using UnityEngine.UI;
namespace ixbeNex
{
    public class FaceBookDialog : BaseUI
    {
        /// <summary>
        /// Child named Canvas, found in Start; every toast and the exit tween use it, so the button
        /// handlers and callbacks rely on Start having run.
        /// </summary>
        GameObject mCanvas;
        /// <summary>
        /// Assigned by whoever opens the dialog and may stay null, in which case the reward paths
        /// skip the crystal refresh.
        /// </summary>
        [HideInInspector]
        public CityView cityView;

        void Start()
        {
            mCanvas = transform.Find("Canvas").gameObject;
            // The panel is first moved 500 up and then tweened down 500 over 0.5 s with OutBack,
            // so it settles where it was placed in the scene; e.g. a rest y of 0 starts at 500,
            // overshoots slightly and ends at 0.
            RectTransform imgbg = (RectTransform)mCanvas.transform.Find("img_contact_1");
            Vector3 pos = imgbg.localPosition;
            pos.y += 500;
            imgbg.localPosition = pos;
            imgbg.DOLocalMoveY(imgbg.localPosition.y - 500f, 0.5f).SetEase(Ease.OutBack);

            // A false flag means that reward is already claimed, so its label is hidden; each
            // button and label is found by its exact child name, which differs per button.
            if (!Global.mFaceBookinviteReward)
            {
                imgbg.Find("btn_contactbg3").Find("Text (1)").gameObject.SetActive(false);
            }
            if (!Global.mFaceBookShareReward)
            {
                imgbg.Find("btn_contactbg3 (1)").Find("Text").gameObject.SetActive(false);
            }
            if (!Global.mFaceBookWebReward)
            {
                imgbg.Find("btn_contactbg3 (2)").Find("Text (1)").gameObject.SetActive(false);
            }
        }

        public void share()
        {
            lormeRel.androidMethd.onEvent("share", "param,1");
            Camera.main.SendMessage("playClickSound");
            // The handler is attached before the request so it is in place when the result comes
            // back; shareCallBack removes itself, but a second click before that adds a second
            // subscription, and both copies run on the next result.
            FaceBookUtils.FaceBookInstance.mShareCallBack += shareCallBack;

            FaceBookUtils.FaceBookInstance.shareLink("https://play.google.com/store/apps/details?id=com.example.game", "title", "come with me attack the zombies", "https://images.example/share.jpg");
        }


        public void invite()
        {
            lormeRel.androidMethd.onEvent("invite", "param,1");
            Camera.main.SendMessage("playClickSound");
            FaceBookUtils.FaceBookInstance.mInviteCallBack += inviteSuccess;

            FaceBookUtils.FaceBookInstance.InviteFriends("https://fb.me/YOUR_APP_LINK_ID", "https://images.example/share.jpg");
        }
        /// <summary>
        /// The flag is checked before anything is paid, so a success that arrives after the reward
        /// was claimed only shows a Success toast, and a failure shows the result text as given.
        /// </summary>
        private void inviteSuccess(bool success, string result)
        {
            if (success)
            {
                if (Global.mFaceBookinviteReward)
                {
                    // Clearing the flag first means a second success in the same run falls into
                    // the plain Success branch and cannot pay twice; the stored value is the
                    // bool's string form.
                    Global.mFaceBookinviteReward = false;
                    PlayerPrefs.SetString("fbinvite", Global.mFaceBookinviteReward.ToString());
                    PlayerPrefs.Save();

                    lormeRel.PlayerData.Diamond += 2;
                    lormeRel.PlayerData.savtoFile();
                    lormeRel.androidMethd.onTdReward("fbinvite", 2);
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次邀請好友獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次邀请好友奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);
                    }
                    if(cityView!=null)
                    {
                        cityView.updateCrystal();
                    }
                    // The popup prefab is loaded from a path built on Global.mResRoottPath; its
                    // DialogGet.num of 2 matches the Diamond added above.
                    GameObject o = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
                    DialogGet diaGet = o.GetComponent<DialogGet>();
                    diaGet.num = 2;
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Success", Color.white, "UITexture/img_toastbg", 20);
                }

            }
            else
            {
                ShowToast((RectTransform)mCanvas.transform, result, Color.white, "UITexture/img_toastbg", 20);
            }
            
            // The handler is removed on success and on failure alike, so one subscription answers
            // one result.
            FaceBookUtils.FaceBookInstance.mInviteCallBack -= inviteSuccess;

        }

        /// <summary>
        /// Follows the same steps as inviteSuccess under its own PlayerPrefs key and event name;
        /// here the reward event is reported before PlayerData is saved.
        /// </summary>
        private void shareCallBack(bool success, string result)
        {
            if (success)
            {
                if (Global.mFaceBookShareReward)
                {
                    Global.mFaceBookShareReward = false;
                    PlayerPrefs.SetString("fbshre", Global.mFaceBookShareReward.ToString());
                    PlayerPrefs.Save();
                    lormeRel.PlayerData.Diamond += 2;
                    lormeRel.androidMethd.onTdReward("fbshare", 2);

                    lormeRel.PlayerData.savtoFile();
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast((RectTransform)mCanvas.transform, "每天首次分享奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time each day", Color.white, "UITexture/img_toastbg", 20);
                    }
                    if (cityView != null)
                    {
                        cityView.updateCrystal();
                    }
                    GameObject o = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
                    DialogGet diaGet = o.GetComponent<DialogGet>();
                    diaGet.num = 2;
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Success", Color.white, "UITexture/img_toastbg", 20);
                }

            }
            else
            {
                ShowToast((RectTransform)mCanvas.transform, result, Color.white, "UITexture/img_toastbg", 20);
            }
            
            FaceBookUtils.FaceBookInstance.mShareCallBack -= shareCallBack;
        }


        /// <summary>
        /// The panel rises 500 over 0.5 s with InBack, and the object is destroyed only in
        /// OnComplete, so it exists until the tween ends.
        /// </summary>
        public void exit()
        {
            Camera.main.SendMessage("playClickSound");
            RectTransform imgbg = (RectTransform)mCanvas.transform.Find("img_contact_1");
            Tweener tween = imgbg.DOLocalMoveY(imgbg.localPosition.y + 500f, 0.5f);
            tween.OnComplete(actionExitComplete);
            tween.SetEase(Ease.InBack);
        }

        void actionExitComplete()
        {
            Destroy(gameObject);
        }


        /// <summary>
        /// Unlike share and invite, nothing here waits for a result: the reward is paid on the
        /// button press, and the page is opened afterwards whether or not a reward was paid.
        /// </summary>
        public void toFacebookWeb()
        {
            if (Global.mFaceBookWebReward)
            {
                Global.mFaceBookWebReward = false;
                PlayerPrefs.SetString("fbWeb", Global.mFaceBookWebReward.ToString());
                PlayerPrefs.Save();
                lormeRel.PlayerData.Diamond += 2;
                lormeRel.androidMethd.onTdReward("ToFbWeb", 2);
                lormeRel.PlayerData.savtoFile();
                if (Global.resType == res_Location.res_Location_cht)
                {
                    ShowToast((RectTransform)mCanvas.transform, "首次前往主頁獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    ShowToast((RectTransform)mCanvas.transform, "首次前往主页奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                }
                else
                {
                    ShowToast((RectTransform)mCanvas.transform, "Reward 2 gold for the first time", Color.white, "UITexture/img_toastbg", 20);
                }
                if (cityView != null)
                {
                    cityView.updateCrystal();
                }
                // The popup comes one second after the toast; the coroutine runs on this object,
                // so destroying the dialog within that second stops it before the popup appears.
                StartCoroutine("showFbWebReward");
            }
            lormeRel.androidMethd.onEvent("reportBug", "param,1");
            Camera.main.SendMessage("playClickSound");
            lormeRel.androidMethd.toWeb("https://www.facebook.com/ExampleGamePage");
        }

        IEnumerator showFbWebReward()
        {
            yield return new WaitForSeconds(1.0f);
            GameObject o = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
            DialogGet diaGet = o.GetComponent<DialogGet>();
            diaGet.num = 2;
        }
    }
}
