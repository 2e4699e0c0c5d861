/*
 * Feeds TabviewView a fixed item count and size set in the inspector, and builds cells by reusing
 * dequeued ones or cloning mCellItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollList : TabviewView {

	[Tooltip("列表的item对象")]
	public GameObject mCellItem;
	[Tooltip("列表item大小")]
	public Vector2 mCellItemSize;

	// 需要手动在inspector设置
	[Tooltip("列表的item数量")]
	public int mCellItemNum;

	//为列表项赋值的回调接口
	public updateCell mUpdateCell = null;
	public delegate void updateCell(GameObject obj);

	void Awake(){
		base.Awake ();
		// Registers count, size and cell factory with the base view once base.Awake has run.
		fCellNumber += cellNumber;
		fCellSize += cellSize;
		fcellAtIndex += tabCellAtIndex;
	}

	//返回总的列表项
	public int cellNumber(){
		return mCellItemNum;
	}
	//设置一个列表项的大小
	public Vector2 cellSize(int idx){
		return mCellItemSize;
	}

	//供编辑器使用
	public void registerDelegateOnEditor() {

	}

	//tableView已经做了重用 如果reuseCell为空 则由我们来构造一个新的cell
	public GameObject tabCellAtIndex(TabviewView tvb, int idx) {
		// A recycled cell keeps whatever content it last showed; a new one is a fresh copy of
		// mCellItem.
		GameObject cell = tvb.dequeueCell ();
		if (cell == null) {
			cell = GameObject.Instantiate (mCellItem);
		}
		return cell;

	}
}
