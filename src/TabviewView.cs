/*
 * Keeps a scrolling list on a Unity ScrollRect with only the cells that overlap the viewport as
 * live objects. Cells that leave the view are parked far off-screen and queued for reuse. The
 * owner supplies the count, the size for each index and the cell objects through events.
 * reloadData sizes the content from the summed cell sizes and rebuilds the visible set. Each
 * scroll change calls updateCellMove, which compares the content position with the previous one to
 * pick a direction, recycles cells that left and requests newly visible ones, while pointer down
 * and up hit-test live cells to report taps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabviewView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Overwritten in Awake by the ScrollRect on this same object, so an inspector value here is
    /// replaced.
    /// </summary>
    public ScrollRect mScrollRect;
    /// <summary>
    /// The view's own rect; its width and height are the visible window against which cells are
    /// recycled or created.
    /// </summary>
    private RectTransform mRectTransform;
    /// <summary>
    /// Cell shrunk by the press effect, restored and set back to null on pointer up.
    /// </summary>
    private RectTransform mTouchedRect;

    [Tooltip("是否有点击效果")]
    public bool mShowClickEft = true;
    /// <summary>
    /// Scale of the touched cell before the press effect, put back on release.
    /// </summary>
    private Vector3 mScrcScale;
    /// <summary>
    /// Index of the live cell hit on pointer down, or -1 for none; any scroll change resets it, so
    /// dragging the list cancels a tap.
    /// </summary>
    private int mPointDownIdx = -1;

    /// <summary>
    /// Cell positions are re-summed from index 0 on every update, so sizes returned for an index
    /// must stay the same until the next reloadData.
    /// </summary>
    public delegate Vector2 tabeCellSize(int idx);              //    获取cell大小
    public delegate int cellNumberCountForTabview();//  获得cell的数量
    /// <summary>
    /// The returned object must carry a RectTransform, because it is reparented under the scroll
    /// content and positioned by its centre.
    /// </summary>
    public delegate GameObject objectCellAtIdx(TabviewView tabview, int idx);    //  idx位置的cell对象
    public delegate void onTabCellTouched(GameObject cell, int idx);           //  cell点击事件
    public delegate void OnCellStartTouch(Vector2 worldpoint, Vector2 localpoint, GameObject Cell, int idx);//触摸cell开始
    public delegate void OnCellDrag(Vector2 worldpoint);//拖动cell
    public delegate void OnCellEndTouch(Vector2 worldpoint, Vector2 localpoint, GameObject Cell);//触摸cell结束
    /// <summary>
    /// In the shown code only the axis matters: both Horizontal values lay cells out along x, both
    /// Vertical values along y.
    /// </summary>
    public enum Arrangement
	{
        Horizontal, //左右
        Vertical, //up--down
        Vertical_Circle, //down--up
        Horizontal_Circle, //right--left
    }

    //初始化排列方式
    public Arrangement arrangement;
    public event tabeCellSize fCellSize;
    public event cellNumberCountForTabview fCellNumber;
    public event objectCellAtIdx fcellAtIndex;
    public event onTabCellTouched fcellTouched;
    public event OnCellStartTouch fCellStartTouch;
    public event OnCellDrag fCellDrag;
    public event OnCellEndTouch fCellEndTouch;
    //cell列表
    private float mTabViewWidth = 0.0f;
    /// <summary>
    /// Width and height are read once in Awake; mTabViewHeight is the value used to set the y of
    /// horizontal cells.
    /// </summary>
    private float mTabViewHeight = 0.0f;
    private Vector2 mCellSize;

    private int mCellNum = 0;
    private int mCellObjectNum = 0;

    //缓存变量:页面位置和范围
    private float mContentOffset = 0.0f;
    /// <summary>
    /// Maps an index to its live cell; only cells currently laid out in the view are keys here.
    /// </summary>
    protected Dictionary<int, GameObject> mCellList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Parked cells, still children of the content but moved to (100000, 100000); dequeueCell hands
    /// them back in FIFO order.
    /// </summary>
    protected Queue<GameObject> unUseItem = new Queue<GameObject>();
    // Use this for initialization
    protected void Awake()
	{
        mRectTransform = this.gameObject.GetComponent<RectTransform>();
        mScrollRect = this.GetComponent<ScrollRect>();
        // Clears any listeners already on the ScrollRect so that OnValueChanged is the only one
        // reacting to scroll changes.
        mScrollRect.onValueChanged.RemoveAllListeners();
        mScrollRect.onValueChanged.AddListener(OnValueChanged);
        mTabViewWidth = mRectTransform.rect.width;
        mTabViewHeight = mRectTransform.rect.height;
        //设置v锚点和中心点
        if (arrangement == Arrangement.Horizontal || arrangement == Arrangement.Horizontal_Circle)
		{
            // Pivot (0, 0.5) makes horizontal content grow from its left edge; (0, 1) makes
            // vertical content grow down from its top, which the positions computed in
            // updateCellMove rely on.
            mScrollRect.content.pivot = new Vector2(0, 0.5f);
        }
        else
		{
            mScrollRect.content.pivot = new Vector2(0, 1);
        }

        //偏移量设置为0
        mContentOffset = 0.0f;
    }
    // Use this for initialization
    void Start()
    {
        // Caches the count only if a handler is already subscribed by Start; reloadData queries it
        // again.
        if (this.fCellNumber != null)
        {
            mCellNum = fCellNumber();
        }
    }

    /// <summary>
    /// Resets the stored offset, refreshes the count, resizes the content and then rebuilds all
    /// cells, in that order, so the rebuild uses the new count and size.
    /// </summary>
    public void reloadData()
    {
        mContentOffset = 0.0f;

        if (this.fCellNumber != null)
        {
            mCellNum = fCellNumber();
        }

        //更据cell的数量改变content的大小
        SetUpdateContentSize();

        createDefaultList();
    }

    /// <summary>
    /// Returns null when nothing is parked, so a caller building cells must then create a new
    /// object itself.
    /// </summary>
    public GameObject dequeueCell()
    {
        GameObject tabCell = null;
        if (unUseItem.Count >0)
        {
            tabCell = unUseItem.Dequeue();
        }

        return tabCell;
    }

    private void SetUpdateContentSize()
    {
        // With zero or fewer cells the content keeps its current size.
        if (mCellNum <= 0)
        {
            return;
        }

        if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
        {
            float w = 0;

            for (int i = 0; i < mCellNum; ++i)
            {
                Vector2 size = this.fCellSize(i);
                w += size.x;
            }
            //将X的大小改为cell的长度
            w -= this.mRectTransform.rect.width;
            this.mScrollRect.content.sizeDelta = new Vector2(w, mScrollRect.content.sizeDelta.y);
        }
        else
        {
            float h = 0.0f;

            for (int i = 0; i < mCellNum; ++i)
            {
                Vector2 size = this.fCellSize(i);
                h += size.y;
            }

            // The content height is the plain sum of the cell heights, e.g. three cells of 80 give
            // 240.
            mScrollRect.content.sizeDelta = new Vector2(mScrollRect.content.sizeDelta.x, h);
        }
    }

    public void createDefaultList()
    {
        // Destroys the live cells; the loop below also destroys every remaining child of the
        // content, parked cells included, because parked cells stay parented there.
        foreach (KeyValuePair<int, GameObject> item in mCellList)
        {
            Destroy(item.Value);
        }

        if (mScrollRect.content.childCount > 0)
        {
            // Children are gathered into a queue first and destroyed afterwards.
            Queue<GameObject> QueueGameObject = new Queue<GameObject>();
            for (int i = 0; i < mScrollRect.content.childCount; ++i)
            {
                QueueGameObject.Enqueue(mScrollRect.content.GetChild(i).gameObject);
            }
            while (QueueGameObject.Count > 0)
            {
                Destroy(QueueGameObject.Dequeue());
            }

        }
        // With both collections empty, the next updateCellMove sees no live cells, forces the
        // forward pass and fills the view from index 0.
        unUseItem.Clear();
        mCellList.Clear();

        ////更新cell移动
        updateCellMove();
    }

    //设置offset的值
    public void setOffSet(float oft)
    {
        // Writes only the scroll-axis component of the content position, then lays the cells out
        // again for that position.
        Vector2 off = this.mScrollRect.content.anchoredPosition;
        if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
        {
            off.x = oft;
        }
        else
        {
            off.y = oft;
        }

        this.mScrollRect.content.anchoredPosition = off;

        updateCellMove();
    }

    //在滑动期间，cell的消失或显示的逻辑如下
    //  从左往右移动：cell按照top放死，当cell的最大值的小于父空间左边的位置时，cell消失
    //  从右往左移动：存在cell还没显示那么cell就按照同 top显示，直到排满整个屏幕
    private void updateCellMove()
    {
        // In the Windows editor the count is queried again on every update, so this branch needs
        // an fCellNumber handler.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            mCellNum = fCellNumber();
        }

        if (mCellNum <= 0)
        {
            return;
        }

        // Exactly one of these flags ends up deciding the pass: either flag true runs the forward
        // pass, both false run the backward pass.
        bool bLeftToRight = true;
        bool bTopToBottom = true;

        //判断方向
        if (this.arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
        {
            float x = this.mScrollRect.content.anchoredPosition.x;
            // A larger x means the content moved right and earlier cells come into view, so the
            // backward pass runs; e.g. previous offset -50, now -30, difference 20.
            if ((x - this.mContentOffset) > 0)
            {
                bLeftToRight = false;
            }

            // With no live cells the forward pass always runs, so a first fill starts from index
            // 0.
            if (this.mCellList.Count == 0)
            {
                bLeftToRight = true;
            }

            this.mContentOffset = x;
            bTopToBottom = false;
        }
        else
        {
            float y = this.mScrollRect.content.anchoredPosition.y;
            // A smaller y means the content moved down and earlier cells come into view; e.g.
            // previous 200, now 150 selects the backward pass.
            if ((y - this.mContentOffset) < 0)
            {
                bTopToBottom = false;
            }

            if (this.mCellList.Count == 0)
            {
                bTopToBottom = true;
            }
            this.mContentOffset = y;
            bLeftToRight = false;
        }
        //当前视图显示的最大值的cell编号理论上大于等于这个算出来的编号
        int curindex = 0;
        //校验位置
        float fsize = 0.0f;
        // Forward pass: recycle cells that left through the start edge of the view, then add cells
        // at the far end.
        if (bLeftToRight || bTopToBottom)
        {
            //进入就先删掉超出范围的cell
            for (int i = 0; i < mCellNum; ++i)
            {
                if (!mCellList.ContainsKey(i))
                {
                    continue;
                }
                GameObject obj = mCellList[i];
                Vector2 size = this.fCellSize(i);
                RectTransform rect = obj.GetComponent<RectTransform>();
                if (arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                {
                    //删除左边超出范围的cell
                    if (rect.localPosition.x + size.x / 2 + mContentOffset <= 0)
                    {
                        // The parked position keeps the cell out of sight while it stays a child
                        // of the content.
                        rect.localPosition = new Vector2(100000, 100000);
                        unUseItem.Enqueue(obj);
                        mCellList.Remove(i);
                    }
                }
                else
                {
                    //删除最上边超出范围的cell
                    if (rect.localPosition.y - size.y / 2 + mContentOffset > 0)
                    {
                        rect.localPosition = new Vector2(100000, 100000);
                        unUseItem.Enqueue(obj);
                        mCellList.Remove(i);
                    }
                }

                // Ends as the highest index that was live when the pass began, whether or not it
                // was just recycled.
                curindex = i;
            }

            if (curindex >= 0)
            {
                // fsize becomes the end edge of cell curindex while it is live, else its start
                // edge, e.g. widths 100 and 120 with curindex 1 live give 220.
                for (int i = 0; i <= curindex; ++i)
                {
                    if (i == curindex && !mCellList.ContainsKey(i))
                    {
                        break;
                    }
                    Vector2 size = fCellSize(i);
                    if (arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                    {
                        fsize += size.x;
                    }
                    else
                    {
                        fsize += size.y;
                    }
                }
            }

            float tempfsize = 0;

            // Walks from curindex to the end; tempfsize adds the sizes of the cells passed so far,
            // so visibleX or visibleY is each missing cell's start edge.
            for (int i = curindex; i < mCellNum; ++i)
            {
                if (mCellList.ContainsKey(i))
                {
                    continue;
                }

                Vector2 size = this.fCellSize(i);

                if (arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                {
                    float visibleX = fsize + tempfsize;
                    // A cell is created when its start edge plus the offset lies within the view
                    // width; e.g. width 400, offset -100, start 450 gives 350.
                    if (visibleX + mContentOffset <= mRectTransform.rect.width)
                    {
                        GameObject obj = this.fcellAtIndex(this, i);
                        RectTransform rect = obj.GetComponent<RectTransform>();
                        // The local scale is saved and restored around reparenting, since
                        // assigning parent keeps the world transform.
                        Vector3 vec = rect.localScale;
                        rect.parent = this.mScrollRect.content;
                        rect.localScale = vec;
                        // x is the cell centre along the content; y is the same for every cell,
                        // minus half the view height.
                        rect.localPosition = new Vector2(visibleX + size.x / 2, -mTabViewHeight / 2);
                        mCellList.Add(i, obj);
                    }
                    tempfsize += size.x;
                }
                else
                {
                    float visibleY = fsize + tempfsize;

                    // A cell is created when its top distance minus the offset is still within the
                    // view height.
                    if (visibleY - mContentOffset <= mRectTransform.rect.height)
                    {
                        GameObject obj = this.fcellAtIndex(this, i);
                        RectTransform rect = obj.GetComponent<RectTransform>();
                        Vector3 vec = rect.localScale;
                        rect.parent = this.mScrollRect.content;
                        rect.localScale = vec;
                        // The expression reduces to -(visibleY + size.y / 2), the cell centre
                        // below the content top; e.g. start 160 and height 80 give y -200.
                        rect.localPosition = new Vector2(size.x / 2, mRectTransform.rect.height - visibleY - size.y / 2 - mRectTransform.rect.height);
                        mCellList.Add(i, obj);
                    }
                    tempfsize += size.y;
                }
            }
        }
        else
        {
            //从右往左移动
            for (int i = mCellNum - 1; i >= 0; --i)
            {
                if (!mCellList.ContainsKey(i))
                {
                    continue;
                }
                GameObject obj = mCellList[i];
                Vector2 size = this.fCellSize(i);
                RectTransform rect = obj.GetComponent<RectTransform>();
                if (arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                {
                    //删除右边超出范围的cell
                    if (rect.localPosition.x - size.x / 2 + mContentOffset > mRectTransform.rect.width)
                    {
                        rect.localPosition = new Vector2(100000, 100000);
                        unUseItem.Enqueue(obj);
                        mCellList.Remove(i);
                    }
                    fsize += size.x;
                }
                else
                {
                    //删除最下面超出范围的cell
                    if (rect.localPosition.y + size.y / 2 + mContentOffset + mRectTransform.rect.height <= 0)
                    {
                        rect.localPosition = new Vector2(100000, 100000);
                        unUseItem.Enqueue(obj);
                        mCellList.Remove(i);
                        fsize += size.y;
                    }
                }

                // Ends as the lowest index that was live when the pass began.
                curindex = i;
            }
            // From curindex down to 0, missing cells are placed by summing the sizes from index 0
            // up to i, so each placement costs a walk proportional to its index.
            for (int i = curindex; i >= 0; --i)
            {
                if (mCellList.ContainsKey(i))
                {
                    continue;
                }
                Vector2 size = this.fCellSize(i);
                if (arrangement == Arrangement.Horizontal || this.arrangement == Arrangement.Horizontal_Circle)
                {
                    float visibleX = 0;
                    for (int j = 0; j <= i; ++j)
                    {
                        visibleX += fCellSize(j).x;
                    }
                    // visibleX is the cell's end edge; e.g. widths of 100, i = 2 gives 300, and
                    // offset -250 gives 50, so the cell is created with centre 250.
                    if ((visibleX + mContentOffset) >= 0)
                    {
                        GameObject obj = this.fcellAtIndex(this, i);
                        RectTransform rect = obj.GetComponent<RectTransform>();
                        rect.parent = this.mScrollRect.content;
                        rect.localPosition = new Vector2(visibleX - size.x / 2, -mTabViewHeight / 2);
                        mCellList.Add(i, obj);
                    }
                }
                else
                {
                    float visibleY = 0;
                    for (int j = 0; j <= i; ++j)
                    {
                        visibleY += fCellSize(j).y;
                    }
                    // visibleY is the cell's bottom distance from the content top; e.g. heights of
                    // 80, i = 3 gives 320, offset 250 gives -70, so it is created at y -280.
                    if ((mContentOffset - visibleY) <= 0)
                    {
                        GameObject obj = this.fcellAtIndex(this, i);
                        RectTransform rect = obj.GetComponent<RectTransform>();
                        rect.parent = this.mScrollRect.content;
                        rect.localPosition = new Vector2(size.x / 2, mRectTransform.rect.height - visibleY + size.y / 2 - mRectTransform.rect.height);
                        mCellList.Add(i, obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any change of scroll value, including a drag that started on a cell, clears the pending tap.
    /// </summary>
    protected void OnValueChanged(Vector2 vt2)
    {
        //更新cell移动
        updateCellMove();
        mPointDownIdx = -1;
    }

    /// <summary>
    /// The press position is mapped into each live cell's local space; a point within half the
    /// cell's width and height of its pivot is a hit, and the lowest hit index wins.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        mPointDownIdx = -1;
        for (int i = 0; i < mCellNum; ++i)
        {
            if (!mCellList.ContainsKey(i))
            {
                continue;
            }

            GameObject obj = mCellList[i];
            
            RectTransform rect = obj.GetComponent<RectTransform>();
            Vector2 localpoint = Vector2.zero;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.pressPosition, eventData.pressEventCamera, out localpoint))
            {
                if (Mathf.Abs(localpoint.x) > rect.rect.width / 2
                    || Mathf.Abs(localpoint.y) > rect.rect.height / 2)
                {
                    continue;
                }

                mPointDownIdx = i;
                mTouchedRect = rect;
                mScrcScale = rect.localScale;
                if (mShowClickEft)
                {
                    // The press effect shrinks the cell to 90% of its scale until release.
                    rect.localScale = rect.localScale * 0.9f;
                }
                if (fCellStartTouch != null)
                {
                    fCellStartTouch(eventData.position, localpoint, obj, i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns null for any index that is not currently live, even if it lies within the count.
    /// </summary>
    public GameObject getCellAtIdx(int idx)
    {
        if (mCellList.ContainsKey(idx))
        {
            return mCellList[idx];
        }
        return null;
    }

    /// <summary>
    /// Every drag position is forwarded, whether or not a cell was pressed.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (fCellDrag != null)
        {
            fCellDrag(eventData.position);
        }
    }

    /// <summary>
    /// OnPointerUp turns scrolling back on, so this disabled state lasts only until the next
    /// release.
    /// </summary>
    public void disAbleScroll()
    {
        this.mScrollRect.enabled = false;
    }

    public bool isScrollEnable()
    {
        return this.mScrollRect.enabled;
    }

    public void activeScroll()
    {
        this.mScrollRect.enabled = true;
    }

    /// <summary>
    /// Restores the press effect, turns scrolling on again, and hit-tests with the press position
    /// rather than the release position.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!this.mScrollRect.enabled)
        {
            this.mScrollRect.enabled = true;
        }
        if (mShowClickEft)
        {
            if(mTouchedRect!=null)
            {
                mTouchedRect.localScale = mScrcScale;
                mTouchedRect = null;
            }
        }
        //查找触摸到的cell
        GameObject hitobj = null;
        Vector2 localpoint = Vector2.zero;
        int hitidx = -1;
        for (int i = 0; i < mCellNum; ++i)
        {
            if (!mCellList.ContainsKey(i))
            {
                continue;
            }

            GameObject obj = mCellList[i];

            RectTransform rect = obj.GetComponent<RectTransform>();
            Vector2 vpoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.pressPosition, eventData.pressEventCamera, out vpoint))
            {
                if (Mathf.Abs(vpoint.x) > rect.rect.width / 2
                    || Mathf.Abs(vpoint.y) > rect.rect.height / 2)
                {
                    continue;
                }
                hitidx = i;
                localpoint = vpoint;
                hitobj = obj;
                break;
            }
        }

        // Sent on every release; with no hit the cell is null and the local point stays zero.
        if(fCellEndTouch!=null)
        {
            fCellEndTouch(eventData.position, localpoint, hitobj);
        }

        // A tap is reported only when the press hit a cell, no scroll change came in between, and
        // the release hit test finds the same index; both tests use the press position, so they
        // differ only if cells moved or were recycled.
        if(mPointDownIdx == -1)
        {
            return;
        }

        if (hitidx!=mPointDownIdx)
        {
            return;
        }
        if(fcellTouched!=null)
        {
            fcellTouched(mCellList[mPointDownIdx], mPointDownIdx);
        }
    }
}
