/*
 * Plays a scripted dialogue sequence, one frame per tap. Each frame opens a speaker panel in the
 * upper or lower half, sets its portrait and name, and types out its text with DOTween. The next
 * pointer release either finishes the running tweens or moves on to the next frame. The game state
 * is set to paused while the sequence shows and back to running after its last frame; then the end
 * callback receives the cinema id, an optional object is activated and this object destroys
 * itself. setCinemaId must run before Start, because Start immediately shows the first frame of
 * mCurCinema.
 */
using DG.Tweening;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ixbeNex
{
    public class CinemaView : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Receives the mId of the cinema that just finished.
        /// </summary>
        public delegate void CinemaEndCallback(int idx);
        RectTransform mCanvas;
        bool mStartShow;
        lormeRel.Cinema mCurCinema;
        int mCinemaFrameIdx;
        RectTransform mUpRoot;
        RectTransform mDownRoot;
        /// <summary>
        /// True from the start of a frame until its typing tween completes; while it is set, a tap
        /// finishes the animation instead of advancing.
        /// </summary>
        bool mDoAction;
        public CinemaEndCallback mEndCallBack;
        public GameObject mActiveObjAfterEnd;
        // Use this for initialization
        void Start()
        {
            Global.mGameState = Game_State.Game_State_Pause;
            mCanvas = transform.Find("Canvas") as RectTransform;
            mCinemaFrameIdx = 0;
            mStartShow = false;
            mDoAction = false;


            mUpRoot = mCanvas.Find("ContentUpBg") as RectTransform;
            mDownRoot = mCanvas.Find("ContentDownBg") as RectTransform;
            nextCinema();
        }
        public void setCinemaId(int id)
        {
            // Only the frame counter and flags are reset here; Start, not this method, shows the
            // first frame.
            mCurCinema = Global.mCiname[id];
            mCinemaFrameIdx = 0;
            mStartShow = false;
            mDoAction = false;
        }
        void nextCinema()
        {
            if (mDoAction)
            {
                // CompleteAll jumps every active DOTween tween to its end, so the text appears in
                // full; the frame index was already advanced, so the following tap shows the next
                // frame.
                DOTween.CompleteAll();
                mDoAction = false;
                return;
            }
            if (mCinemaFrameIdx >= mCurCinema.mFrames.Count)
            {
                Global.mGameState = Game_State.Game_State_Runing;
                if (mEndCallBack != null)
                {
                    mEndCallBack(mCurCinema.mId);
                }

                if (mActiveObjAfterEnd != null)
                {
                    mActiveObjAfterEnd.SetActive(true);
                }

                Destroy(gameObject);

                return;
            }
            mDoAction = true;
            var cameFrame = mCurCinema.mFrames[mCinemaFrameIdx];
            RectTransform root = null;
            if (cameFrame.mPos == 0)
            {
                root = mUpRoot;
                mUpRoot.gameObject.SetActive(true);
                mDownRoot.gameObject.SetActive(false);
            }
            else
            {
                root = mDownRoot;
                mUpRoot.gameObject.SetActive(false);
                mDownRoot.gameObject.SetActive(true);
            }

            // Vector3.up has zero X scale, so the panel starts collapsed and DOScaleX below opens
            // it horizontally over 0.2 seconds.
            root.localScale = Vector3.up;
            Image headImage = root.Find("head").GetComponent<Image>();
            Text name = root.Find("name").GetComponent<Text>();
            Text content = root.Find("content").GetComponent<Text>();

            string[] icoTypes = {
                "UITexture/box_npc6",
                "UITexture/box_npc7",
                "UITexture/box_npc8",
                "UITexture/box_npc9",
            };
            if (cameFrame.mHeadIcon.Contains("box_role"))
            {
                // The stored headicon value indexes icoTypes, so it has to be 0 to 3; when the key
                // is absent GetInt gives 0.
                int number = PlayerPrefs.GetInt("headicon");
                headImage.sprite = Resources.Load<Sprite>(icoTypes[number]);
            }
            else
            {
                headImage.sprite = Resources.Load<Sprite>(cameFrame.mHeadIcon);
            }

            var playerName = PlayerPrefs.GetString("PlayerName");
            if (cameFrame.mName == "Jack")
            {
                name.text = playerName;
            }
            else {
                name.text = cameFrame.mName;
            }


            if (cameFrame.mContent.Contains("Jack"))
            { 
                // Replace writes back into the frame held by the shared cinema data, so the
                // player's name stays substituted if that cinema is shown again.
                cameFrame.mContent= cameFrame.mContent.Replace("Jack", playerName);
            }
            content.text = "";
            root.DOScaleX(1, 0.2f);

            // Typing takes 2 seconds and starts after the 0.2-second panel opening; its completion
            // is what lets the next tap advance.
            var tween = content.DOText(cameFrame.mContent, 2);
            tween.SetDelay(0.2f);
            tween.OnComplete(ActionCompelte);

            headImage.color = Color.gray;
            // Ten 0.1-second loops from gray to white make the portrait flash for about one
            // second.
            headImage.DOColor(Color.white, 0.1f).SetLoops(10);
            ++mCinemaFrameIdx;
        }
        private void ActionCompelte()
        {
            mDoAction = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            nextCinema();

            Camera.main.SendMessage("playClickSound");
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }


    }
}
