using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// Achievements screen. Each row of Global.mAchives shows its name, describ and progress
    /// against Values; a reached row is claimed once for its reward, then holds a negative value.
    /// </summary>
    public class AchivementView : BaseUI
    {
        GameObject mCanvas;
        ScrollList mList;

        void Start()
        {
            mCanvas = transform.Find("Canvas").gameObject;
            mCanvas.transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(keyBack);

            mList = mCanvas.transform.Find("ListView").GetComponent<ScrollList>();
            // The list's default data callbacks are replaced by this view's own.
            mList.fCellNumber -= mList.cellNumber;
            mList.fCellNumber += ListCellNum;
            mList.fcellAtIndex -= mList.tabCellAtIndex;
            mList.fcellAtIndex += listCellAtIdx;
            mList.reloadData();
        }

        int ListCellNum()
        {
            return Global.mAchives.Count;
        }

        GameObject listCellAtIdx(TabviewView tbv, int idx)
        {
            GameObject cell = tbv.dequeueCell();
            if (cell == null)
            {
                cell = GameObject.Instantiate(mList.mCellItem);
            }
            Button btn = cell.transform.Find("btn_get").GetComponent<Button>();
            ShopCellData data = cell.GetComponent<ShopCellData>();
            // The listener is added once per cell and claims the row the cell shows now.
            if (data == null)
            {
                data = cell.AddComponent<ShopCellData>();
                btn.onClick.AddListener(() => { keyGet(data.mCllItemIdx); });
            }
            data.mCllItemIdx = idx;

            AchivementData achive = Global.mAchives[idx];
            int value = PlayerData.getAchiveValues(idx);
            cell.transform.Find("icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(achive.mIcon);
            cell.transform.Find("name").GetComponent<Text>().text = achive.mName;
            cell.transform.Find("describ").GetComponent<Text>().text = achive.mDescrib;
            // A claimed row (negative) shows as full; only a reached, unclaimed one can be claimed.
            cell.transform.Find("progress").GetComponent<Text>().text = (value < 0 ? achive.Values : value) + "/" + achive.Values;
            btn.gameObject.SetActive(value >= achive.Values);
            return cell;
        }

        /// <summary>
        /// Claims row idx: rewardType 0 pays PlayerData.Gold (cash), any other PlayerData.Diamond
        /// (gold), as BuyType does in the arsenal. An unreached or claimed row pays nothing.
        /// </summary>
        public void keyGet(int idx)
        {
            AchivementData achive = Global.mAchives[idx];
            if (PlayerData.getAchiveValues(idx) < achive.Values)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            if (achive.mRewardType == 0)
            {
                PlayerData.Gold += achive.RewadrNum;
            }
            else
            {
                PlayerData.Diamond += achive.RewadrNum;
            }
            PlayerData.setAvhiveValue(idx, -1);

            // The red dot stays while another row is reached and unclaimed (18 never raises it).
            Global.hasAchivement = false;
            for (int i = 0; i < Global.mAchives.Count; i++)
            {
                if (i != 18 && PlayerData.getAchiveValues(i) >= Global.mAchives[i].Values)
                {
                    Global.hasAchivement = true;
                }
            }
            PlayerData.savtoFile();
            mList.reloadData();
            Camera.main.SendMessage("playClickSound");
        }

        public void keyBack()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_city);
            // Input stays off while the list fades; the city brings its own EventSystem.
            GameObject.Find("EventSystem").SetActive(false);
            mList.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(actionExitCallBack);
            Camera.main.SendMessage("playClickSound");
        }

        void actionExitCallBack()
        {
            Camera.main.GetComponent<UIManager>().loadView();
        }
    }
}
