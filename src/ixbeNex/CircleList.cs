/*
 * Lays out a scrollable list along a circular arc, placing item i at angle curAngle +
 * i·mDeltaAngle and creating only the items whose angle falls inside the visible window. Dragging
 * turns curAngle directly. Releasing starts a timed rotation that Update advances each frame,
 * either springing back into [maxAngle, 0], snapping to the nearest item slot, or bringing a
 * tapped item to angle 0. Items leaving the window are parked and queued for reuse, and
 * fcellAtIdx, by default a pooled item or a new copy of mObjectItem, supplies new ones. num only
 * changes in reoadData, so it has to be called after the item count changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace ixbeNex
{
    /// <summary>
    /// 圆形列表
    /// </summary>
    public class CircleList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// 滑动方向
        /// </summary>
        public enum Circle_Arrangement
        {
            Horizontal,
            Vertical
        }
        public delegate int NumberOfCell();
        public delegate void resetCellAtIdx(GameObject objCell, int idx);

        // tableview 委托
        public delegate GameObject objectCellAtIdx(CircleList tabview, int idx);
        /// <summary>
        /// Called with the cell and its index when press and release land on the same cell with no
        /// drag between them.
        /// </summary>
        public delegate void cellObClick(GameObject objcell, int idx);
        /// <summary>
        /// Receives each visible cell's angle in degrees after it is positioned; angle 0 is the
        /// point at the list's local origin.
        /// </summary>
        public delegate void cellRoateMove(GameObject objcell, int idx, float angle);

        /// <summary>
        /// Item count used until reoadData reads mGetCellNumber.
        /// </summary>
        private int num = 10;

        protected Dictionary<int, GameObject> mlistObj = new Dictionary<int, GameObject>();
        /// <summary>
        /// Index of the cell under the pointer at press time, or -1 when there is none or a drag
        /// has started.
        /// </summary>
        private int mSelectedIdx = -1;
        /// <summary>
        /// 滑动方向
        /// </summary>
        [Tooltip("滑动方向")]
        public Circle_Arrangement arrangement = Circle_Arrangement.Vertical;
        /// <summary>
        /// 列表item的预制体
        /// </summary>
        [Tooltip("列表item的预制体")]
        public GameObject mObjectItem;
        /// <summary>
        /// 每个item所占用的角度
        /// </summary>
        [Tooltip("每个item所占用的角度")]
        public float mDeltaAngle;
        /// <summary>
        /// 半径大小
        /// </summary>
        [Tooltip("半径大小")]
        public float mRadius;

        /// <summary>
        /// Cells that left the visible window, waiting to be handed out again by dequeueCell.
        /// </summary>
        protected Queue<GameObject> unUseItem = new Queue<GameObject>();
        public resetCellAtIdx mResetCell;
        public NumberOfCell mGetCellNumber;

        public cellObClick fcellTouched;
        public objectCellAtIdx fcellAtIdx;

        public cellRoateMove fmoveCallback;

        private float mMinShowAngle;
        private float mMaxShowAngle;

        private Vector2 mSize;
        private RectTransform mRectTransform;

        protected void Awake()
        {
            mRectTransform = gameObject.GetComponent<RectTransform>();
            mSize = mRectTransform.rect.size;

            if (arrangement == Circle_Arrangement.Vertical)
            {
                // With the center at (-mRadius, 0), the item at angle 0 sits at the local origin
                // (r·cos 0 − r = 0) and the arc bows to the left; the horizontal case bows
                // downward the same way.
                mCenterPoint = new Vector2(-mRadius, 0f);
            }
            else
            {
                mCenterPoint = new Vector2(0, -mRadius);
            }
            // Half the visible angle is the arc angle whose sine equals half the panel height (width
            // when horizontal) over the radius; for example height 400 and radius 400 give
            // asin(0.5) = 30 degrees. The extra mDeltaAngle on each side keeps items alive just
            // past the edges.
            float mMinShowAngle = Mathf.Asin((arrangement == Circle_Arrangement.Vertical ? mSize.y : mSize.x) / 2 / mRadius);
            float mShowAngle = Mathf.Rad2Deg * mMinShowAngle;
            // The bounds are in degrees; a 30-degree half angle with mDeltaAngle 10 gives a window
            // of -40 to 40.
            this.mMinShowAngle = -mShowAngle - mDeltaAngle;
            this.mMaxShowAngle = mShowAngle + mDeltaAngle;

            // Registers the default provider; AddCellAtIndexDelegate replaces it.
            fcellAtIdx += cellAtIndex;
        }

        public GameObject  dequeueCell()
        {
            GameObject objcell = null;
            if (unUseItem.Count > 0)
            {
                objcell = unUseItem.Dequeue();
            }
            // Returns null when the pool is empty, so callers must create a cell themselves.
            return objcell;
        }

        public void AddCellAtIndexDelegate(objectCellAtIdx callback)
        {
            // Dropping all current subscribers, the default cellAtIndex included, leaves the
            // callback as the only provider, so its return value is the one updatePos uses.
            if (fcellAtIdx != null)
            {
                fcellAtIdx = null;
            }

            fcellAtIdx += callback;
        } 
        // 绑定机制。
        private GameObject cellAtIndex(CircleList listview, int idx)
        {
            GameObject objectCell = listview.dequeueCell();
            if (objectCell == null)
            {
                objectCell = GameObject.Instantiate(mObjectItem);

            } 
            return objectCell;
        }

        /// <summary>
        /// 刷新表格数据
        /// </summary>
        public void reoadData(bool withAnima = false)
        {
            // Stops any running rotation so Update does not move the rebuilt list.
            mRotateBackSpd = 0;
            mrotateTime = 0;
            if (mGetCellNumber != null)
            {
                num = mGetCellNumber();
            }

            // Destroy takes effect at the end of the frame, so childCount below still counts these
            // cells; every child, the pooled cells included, is destroyed.
            foreach (var vs in mlistObj)
            {
                GameObject.Destroy(vs.Value);
            }
            if (mRectTransform.childCount > 0)
            {

                var totalList = new Queue<GameObject>();
                for (int i = 0; i < mRectTransform.childCount; i++)
                {
                    totalList.Enqueue(mRectTransform.GetChild(i).gameObject);
                }

                while (totalList.Count > 0)
                {
                    var obj = totalList.Dequeue();
                    GameObject.Destroy(obj);
                }
            }
            // Clearing the pool stops dequeueCell from returning objects already scheduled for
            // destruction.
            unUseItem.Clear();
            mlistObj.Clear();
            curAngle = 0;
            // maxAngle is the lowest curAngle allowed; with 10 items, mDeltaAngle 10 and
            // mMaxShowAngle 40 it is -100 + 20 = -80, where item 9 sits at angle 10.
            maxAngle = -num * mDeltaAngle + mMaxShowAngle / 2;

            updatePos();

            if( withAnima)
            {  
                curAngle = mMaxShowAngle;

                // The entry animation starts the list at mMaxShowAngle with a speed that covers
                // mMaxShowAngle − 1.5·mDeltaAngle in 0.5 seconds; for 40 and 10 that is -50
                // degrees per second.
                mRotateBackSpd = -(mMaxShowAngle - mDeltaAngle * 3 / 2F) / 0.5F;
                mrotateTime = 0.5f;
            }
        }


        void Start()
        { 
        }
        public GameObject getCellAtIdx(int idx)
        {
            if (mlistObj.ContainsKey(idx))
            {
                return mlistObj[idx];
            }
            return null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A new press cancels any running rotation so the list stops under the finger.
            mSelectedIdx = -1;
            mStartPoint = eventData.position;
            mrotateTime = 0;
            mRotateBackSpd = 0;
            foreach (var vs in mlistObj)
            {
                var rect = vs.Value.GetComponent<RectTransform>();
                Vector2 localpos;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.pressPosition, eventData.pressEventCamera, out localpos))
                {
                    // The test measures from the cell's pivot, so it matches the cell's rect when
                    // the pivot is centered.
                    if (Mathf.Abs(localpos.x) <= rect.rect.width / 2)
                    {
                        if (Mathf.Abs(localpos.y) <= rect.rect.height / 2)
                        {
                            mSelectedIdx = vs.Key;
                            break;
                        }
                    }

                }
            }
        } 

        public void OnPointerUp(PointerEventData eventData)
        {
            mrotateTime = 0;
            // Out of range after a drag, the list springs back at 90 degrees per second; for
            // example, curAngle 18 takes 0.2 seconds to return to 0.
            if (curAngle < maxAngle)
            {
                mRotateBackSpd = 90;
                mrotateTime = Mathf.Abs(maxAngle - curAngle) / mRotateBackSpd;
            }
            else if(curAngle > 0)
            {
                mRotateBackSpd = -90;
                mrotateTime = Mathf.Abs(0 - curAngle) / Mathf.Abs(mRotateBackSpd);
            }
            else
            {
                if(arrangement == Circle_Arrangement.Vertical)
                {
                   float offdetY = eventData.position.y - mStartPoint.y;
                   // mStartPoint is updated on every drag event, so this is the pointer movement
                   // since the last drag step, used as a fling speed in degrees per second; a tap
                   // with no movement gives 0 and only snaps.
                   mRotateBackSpd =  -offdetY;
                }
                else
                {
                    float offdetX = eventData.position.x - mStartPoint.x;
                    mRotateBackSpd = -offdetX;
                }
                float yy = (curAngle + mRotateBackSpd * 0.5f) / mDeltaAngle;
                // Projects half a second of fling and rounds half away from zero to a slot:
                // curAngle -23, mDeltaAngle 10 and a speed of -8 give yy = -2.7, iii = -3, target
                // -30 and a speed of -14 for 0.5 seconds.
                int iii = (int)(yy + 0.5f);
                if(yy < 0)
                {
                    iii = (int)(yy - 0.5f);
                }
              
                mRotateBackSpd = (iii * mDeltaAngle - curAngle) / 0.5f;
                mrotateTime = 0.5f;
            }

            // Only a press that began on a cell and saw no drag can select.
            if(mSelectedIdx == -1)
            {
                return;
            } 

            int selectedIdx = -1;
            foreach (var vs in mlistObj)
            {
                var rect = vs.Value.GetComponent<RectTransform>();
                Vector2 localpos;
                // The press point is tested again against the cells at release; the selection
                // stands only if the same cell is found.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.pressPosition, eventData.pressEventCamera, out localpos))
                {
                    if (Mathf.Abs(localpos.x) <= rect.rect.width / 2)
                    {
                        if (Mathf.Abs(localpos.y) <= rect.rect.height / 2)
                        {
                            selectedIdx = vs.Key;
                            break;
                        }
                    }

                }
            }

            if (selectedIdx == mSelectedIdx )
            {
                if (fcellTouched != null)
                {
                    fcellTouched(mlistObj[mSelectedIdx], mSelectedIdx);
                }
                //选中的角度
                var angle = selectedIdx * mDeltaAngle + curAngle;
                // Overrides the snap so the chosen cell rotates to angle 0 in 0.5 seconds; cell 3
                // with mDeltaAngle 10 at curAngle -20 sits at 10, giving -20 degrees per second.
                mRotateBackSpd = (0 - angle) / 0.5F;
                mrotateTime = 0.5f;

            }

           
        }

        private float curAngle = 0;
        private float maxAngle = 0;
        private Vector2 mStartPoint;
        private Vector2 mCenterPoint;
        private Vector2 mCellSize;
        /// <summary>
        /// Degrees per second applied by Update; 0 means no rotation is running.
        /// </summary>
        private float mRotateBackSpd;
        /// <summary>
        /// Seconds left in the current timed rotation.
        /// </summary>
        private float mrotateTime;
        private void Update()
        {
            if (mRotateBackSpd != 0)
            {
                curAngle += mRotateBackSpd * Time.deltaTime;
                mrotateTime -= Time.deltaTime;
                // The rotation stops once its time runs out, after this frame's step has been
                // applied.
                if (mrotateTime <= 0)
                {
                    mRotateBackSpd = 0;
                }

              
                // Clamps to [maxAngle, 0], so timed rotation never leaves that range, unlike
                // OnDrag.
                if (curAngle < maxAngle)
                {
                    mrotateTime = 0;
                    mRotateBackSpd = 0;
                    curAngle = maxAngle;
                }
                else if (curAngle > 0)
                {
                    curAngle = 0;
                    mrotateTime = 0;
                    mRotateBackSpd = 0;
                }
                updatePos();
            }
        }



        public void OnDrag(PointerEventData eventData)
        {

            if (arrangement == Circle_Arrangement.Vertical)
            {
                // Ten pixels of pointer movement turn the list one degree, and moving up lowers
                // curAngle; dragging does not clamp, and OnPointerUp springs back.
                float offdetY = (eventData.position.y - mStartPoint.y) / 10;
                curAngle -= offdetY;
            }
            else
            {
                float offdetX = (eventData.position.x - mStartPoint.x) / 10;
                curAngle -=  offdetX;
            }
            mStartPoint = eventData.position;
            // Any drag cancels a pending tap selection.
            mSelectedIdx = -1;
            updatePos();

        }

        public void updatePos()
        {

            for (int i = 0; i < num; i++)
            {
                var temp = curAngle + mDeltaAngle * (i);

                // Cells outside the window are recycled, and cells not yet created there are
                // skipped.
                if (temp > mMaxShowAngle || temp < mMinShowAngle)
                {
                    //判断是否存在
                    if (mlistObj.ContainsKey(i))
                    {
                        var poolcell = mlistObj[i];

                        // The cell is moved far outside the list rather than deactivated before
                        // being pooled.
                        poolcell.GetComponent<RectTransform>().localPosition = new Vector2(100000, 100000);
                        unUseItem.Enqueue(poolcell);
                        mlistObj.Remove(i);
                    }
                    continue;
                }

                RectTransform objtrans = null;
                GameObject objcell = null;
                if (!mlistObj.ContainsKey(i))
                {
                    // A pooled or new cell from the provider; reparenting makes its localPosition
                    // relative to the list.
                    objcell = fcellAtIdx(this, i);
                    objcell.transform.parent = gameObject.transform;

                    objtrans = objcell.GetComponent<RectTransform>();
                    mCellSize = objtrans.rect.size;
                    mlistObj.Add(i, objcell);
                }
                else
                {
                    objcell = mlistObj[i];
                    objtrans = objcell.GetComponent<RectTransform>();
                }

                if (arrangement == Circle_Arrangement.Vertical)
                {
                    //位置反着来的
                    float x = mRadius * Mathf.Cos(temp * Mathf.Deg2Rad);
                    float y = -mRadius * Mathf.Sin(temp * Mathf.Deg2Rad);
                    Vector3 pos = Vector3.zero;
                    // Radius 400 at 30 degrees gives x = 346.4 − 400 = -53.6 and y = -200, so
                    // larger angles move down and bend left.
                    pos.x = x + mCenterPoint.x;
                    pos.y = y + mCenterPoint.y;
                    objtrans.localPosition = pos;
                }
                else
                {
                    float y = mRadius * Mathf.Cos(temp * Mathf.Deg2Rad);
                    float x = -mRadius * Mathf.Sin(temp * Mathf.Deg2Rad);
                    Vector3 pos = Vector3.zero;
                    // Horizontal mirrors this: larger angles move left and bend down.
                    pos.x = x + mCenterPoint.x;
                    pos.y = y + mCenterPoint.y;
                    objtrans.localPosition = pos;
                }
                

                if (fmoveCallback != null)
                {
                    // Called on every position update for each visible cell, so per-angle effects
                    // such as scaling can follow the rotation.
                    fmoveCallback(objcell, i, temp);
                }

            }


        }


    }
}
