/*
 * Runs a treasure-box opening dialog. Start drops the box animation into place and rolls every
 * reward up front through getRewardData, which passes each item to PlayerData.addWeapon or
 * addEquip and then saves. The player then reveals the rewards one at a time (KeyOpenBox) or in
 * batches of up to ten (keyOpenAll). Either way a Spine "open" animation plays, and its Complete
 * event (openBoxComplete) shows one reward in a spawned SellDialog or lays out a batch on
 * m_Panel2. The handlers share the reward lists, the opened counter m_OpenedBoxNum and the batch
 * offset m_openIdx. Once all boxes are opened, rewardDialogCallBack either swaps in a queued
 * second box set or animates the dialog out and calls the exit callback.
 */
using UnityEngine;
using Spine;
using System;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
namespace ixbeNex
{
public class OpenBoxDialog : BaseUI {
    /// <summary>
    /// Called with no arguments by keyExit, which the closing tween in rewardDialogCallBack
    /// schedules.
    /// </summary>
    public delegate void exitCallBack();
    public exitCallBack mExitCallback;
    [HideInInspector]
    public int m_BoxIdx;
    /// <summary>
    /// Number of boxes in the current set. The open-all button is offered only when this is 5 or
    /// more.
    /// </summary>
    [HideInInspector]
    public int m_BoxNum = 1;
    [Tooltip("宝箱动画")]
    public SkeletonGraphic m_Animation;
    [HideInInspector]
    public GameObject m_LastViewObject;
    [Tooltip("退出按钮")]
    public Button m_ExitBtn;
    public Button m_OpenBtn;
    public Button m_OpenAll;
    public Text m_NumText;
    /// <summary>
    /// Count of boxes revealed so far. openBoxComplete uses it minus one as the index of the reward
    /// to show after a single open.
    /// </summary>
    public int m_OpenedBoxNum = 0;
    //连续解锁第二个箱子数据
    [HideInInspector]
    public int m_BoxNum2 = 0;
    [HideInInspector]
    public int m_BoxIdx2 = -1;
    /// <summary>
    /// Parallel lists: entry i of rewardlist, rewardtype (0 equip, 1 weapon) and soundlist describe
    /// the same reward, so they must grow together.
    /// </summary>
    List<object> rewardlist = new List<object>();
    List<int> rewardtype = new List<int>();
    List<string> soundlist = new List<string>();
    List<object> rewardlist2 = new List<object>();
    List<int> rewardtype2 = new List<int>();
    List<string> soundlist2 = new List<string>();
    /// <summary>
    /// Expects children named Image0 through Image9, each with "icon" and "pj" children. Find
    /// returns null for a missing name, and the next member access then throws.
    /// </summary>
    public GameObject m_Panel2;
    public GameObject EventSystemObject;
    /// <summary>
    /// Index into rewardlist of the first reward in the batch that openBoxComplete lays out in
    /// open-all mode.
    /// </summary>
    private int m_openIdx = 0;
    /// <summary>
    /// Set by keyOpenAll so that openBoxComplete takes the batch-panel branch. It is cleared when
    /// the second set is swapped in.
    /// </summary>
    private bool openall;
    void Start () {
        m_ExitBtn.gameObject.SetActive(false);
        // Fires for every completed animation, including each loop of the looping close and
        // standby tracks. openBoxComplete therefore filters on the animation name.
        m_Animation.AnimationState.Complete += openBoxComplete;
        m_NumText.text = m_OpenedBoxNum + " / " + m_BoxNum;
        if (m_BoxIdx == 0)
        {
            m_Animation.AnimationState.SetAnimation(0, "close1", true);
        }
        else if(m_BoxIdx== 1 || m_BoxIdx == 4)
        {
            m_Animation.AnimationState.SetAnimation(0, "close2", true);
        }
        else if(m_BoxIdx == 2 || m_BoxIdx == 5)
        {
            m_Animation.AnimationState.SetAnimation(0, "close3", true);
        }else if(m_BoxIdx==3)
        {
            m_Animation.AnimationState.SetAnimation(0, "close4", true);
        }

        // The box starts 500 units above its placed position and slides back down over 0.5
        // seconds.
        Vector3 orpos = m_Animation.transform.localPosition;
        orpos.y += 500;
        m_Animation.transform.localPosition = orpos;
        m_Animation.transform.DOLocalMoveY(orpos.y-500,0.5f);
        // Slots are hidden by zero scale rather than deactivation, so the open-all layout can
        // tween them up to full size.
        for (int i = 0; i < 10; i++)
        {
            m_Panel2.transform.Find("Image" + i).localScale = Vector3.zero;
        }
        //生成奖励数据
        getRewardData(m_BoxNum,m_BoxIdx,rewardlist, rewardtype, soundlist);
        if (m_BoxNum2 > 0 && m_BoxIdx2 >= 0)
        {
            getRewardData(m_BoxNum2, m_BoxIdx2, rewardlist2, rewardtype2, soundlist2);
        }
        // Saved after both sets are rolled, so the second set's grants are included.
        lormeRel.PlayerData.savtoFile();
        if (m_BoxNum >= 5)
        {
            m_OpenAll.gameObject.SetActive(true);
        }
        else
        {
            m_OpenAll.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For each of num boxes: roll 1..99 and walk m_DropGroupRdm, summing weights; the first index
    /// whose running total reaches the roll is the group. For example, weights {70,25,5} and roll
    /// 80 give 70 &lt; 80, then 95 &gt;= 80, so group 1. If the weights never reach the roll, the
    /// group stays -1 and that box adds nothing to the lists. A length mismatch or failed item pick
    /// returns from the whole method, so the remaining boxes are not rolled.
    /// </summary>
    private void getRewardData(int num, int boxid, List<object> rewardlist, List<int> typelist, List<string> sdlist)
    {
        // Record whether group 2 or group 1 came up on an earlier box of this call. The guarantees
        // below check them.
        bool getEquipireward = false;
        bool getwpreward = false;
        for (int i = 0; i < num; i++)
        {
            BoxData.DataInfo df = BoxData.s_Instance.df[boxid];
            int rdmvalue = UnityEngine.Random.Range(1, 100);
            int count = 0;
            int dropgroupidx = -1;
            for (int o = 0; o < df.m_DropGroupRdm.Length; o++)
            {
                count += df.m_DropGroupRdm[o];
                if (count >= rdmvalue)
                {
                    dropgroupidx = o;
                    break;
                }
            }
            // Guarantee for sets of five or more: if box type 2 has not produced group 2 by the
            // last box, that box is forced into group 2. The next two checks do the same for type
            // 1 with group 1 and for types 4 and 5 with group 2.
            if (boxid == 2 && num >= 5 && i == num - 1 && !getEquipireward)
            {
                dropgroupidx = 2;
            }
            if (boxid == 1 && num >= 5 && i == num - 1 && !getwpreward)
            {
                dropgroupidx = 1;
            }
            if (boxid == 4 || boxid == 5)
            {
                if (num >= 5 && i == num - 1 && !getEquipireward)
                {
                    dropgroupidx = 2;
                }
            }

            if (dropgroupidx == 0)
            {
                // Second roll 1..99 against the first entry of m_DropTypeRdmA. A roll at or below
                // it gives a weapon, otherwise an equip; a value of 30 gives weapons on rolls
                // 1..30.
                int dropgpTypetdm = UnityEngine.Random.Range(1, 100);
                if (df.m_DropTypeRdmA[0] >= dropgpTypetdm)
                {
                    //掉武器
                    if (df.m_DropWeaponIdxA.Length != df.m_DropWeaponRdmA.Length)
                    {
                        return;
                    }
                    // dropgroupidx is reused to hold the item roll. The group branch is already
                    // chosen, so overwriting it does not change the else-if chain.
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropwpidx = -1;
                    for (int o = 0; o < df.m_DropWeaponRdmA.Length; o++)
                    {
                        count += df.m_DropWeaponRdmA[o];
                        if (count >= dropgroupidx)
                        {
                            dropwpidx = df.m_DropWeaponIdxA[o];
                            break;
                        }
                    }

                    // Still -1 when the weights sum below the roll.
                    if (dropwpidx < 0)
                    {
                        Debug.LogError("dropwpidx < 0");
                        return;
                    }
                    lormeRel.playerWeapon wp = lormeRel.PlayerData.addWeapon(dropwpidx);
                    lormeRel.androidMethd.onEvent("getWeapon-buyBox", "name," + wp.getWpData().mName + ";boxid," + m_BoxIdx);
                    
                    // Type code 1 marks a weapon. openBoxComplete uses it to decide which cast to
                    // apply to the rewardlist entry.
                    rewardlist.Add(wp);
                    typelist.Add(1);
                }
                else
                {
                    //掉装备
                    if (df.m_DropEquipIdxA.Length != df.m_DropEquipRdmA.Length)
                    {
                        Debug.LogError("df.m_DropEquipIdxA.Length!=df.m_DropEquipRdmA");
                        return;
                    }
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropequipidx = -1;
                    for (int o = 0; o < df.m_DropEquipRdmA.Length; o++)
                    {
                        count += df.m_DropEquipRdmA[o];
                        if (count >= dropgroupidx)
                        {
                            dropequipidx = df.m_DropEquipIdxA[o];
                            break;
                        }
                    }
                    if (dropequipidx < 0)
                    {
                        Debug.LogError("dropepidx < 0");
                        return;
                    }
                    lormeRel.playerEquip equip = lormeRel.PlayerData.addEquip(dropequipidx);
                    lormeRel.androidMethd.onEvent("getEquip-buyBox", "name," + equip.getEquipData().mName + ";boxid," + m_BoxIdx);
                    rewardlist.Add(equip);
                    // Type code 0 marks an equip.
                    typelist.Add(0);
                }
                // Every group-0 reward gets the "drop_bad" sound, whether weapon or equip.
                sdlist.Add("drop_bad");
            }
            else if (dropgroupidx == 1)
            {
                // The flag is set as soon as the group is chosen, before the item pick, so the
                // guarantee counts as met even if the pick later returns early.
                getwpreward = true;
                int dropgpTypetdm = UnityEngine.Random.Range(1, 100);
                if (df.m_DropTypeRdmB[0] >= dropgpTypetdm)
                {
                    //掉武器
                    if (df.m_DropWeaponIdxB.Length != df.m_DropWeaponRdmB.Length)
                    {
                        Debug.LogError("df.m_DropWeaponIdxB.Length!=df.m_DropWeaponRdmB");
                        return;
                    }
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropwpidx = -1;
                    for (int o = 0; o < df.m_DropWeaponRdmB.Length; o++)
                    {
                        count += df.m_DropWeaponRdmB[o];
                        if (count >= dropgroupidx)
                        {
                            dropwpidx = df.m_DropWeaponIdxB[o];
                            break;
                        }
                    }

                    if (dropwpidx < 0)
                    {
                        Debug.LogError("dropwpidx < 0");
                        return;
                    }
                    lormeRel.playerWeapon wp = lormeRel.PlayerData.addWeapon(dropwpidx);
                    lormeRel.androidMethd.onEvent("getWeapon-buyBox", "name," + wp.getWpData().mName + ";boxid," + m_BoxIdx);
                    rewardlist.Add(wp);
                    typelist.Add(1);
                }
                else
                {
                    //掉装备
                    if (df.m_DropEquipIdxB.Length != df.m_DropEquipRdmB.Length)
                    {
                        Debug.LogError("df.m_DropEquipIdxB.Length!=df.m_DropEquipRdmB");
                        return;
                    }
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropequipidx = -1;
                    for (int o = 0; o < df.m_DropEquipRdmB.Length; o++)
                    {
                        count += df.m_DropEquipRdmB[o];
                        if (count >= dropgroupidx)
                        {
                            dropequipidx = df.m_DropEquipIdxB[o];
                            break;
                        }
                    }
                    if (dropequipidx < 0)
                    {
                        Debug.LogError("dropepidx < 0");
                        return;
                    }
                    lormeRel.playerEquip equip = lormeRel.PlayerData.addEquip(dropequipidx);
                    lormeRel.androidMethd.onEvent("getEquip-buyBox", "name," + equip.getEquipData().mName + ";boxid," + m_BoxIdx);
                    rewardlist.Add(equip);
                    typelist.Add(0);
                }
                // Group 1 earns the "drop_good" sound only from box type 2.
                if (boxid == 2)
                {
                    sdlist.Add("drop_good");
                }
                else
                {
                    sdlist.Add("drop_bad");
                }
            }
            else if (dropgroupidx == 2)
            {
                // Marks group 2 as reached for the guarantee checks above; every group-2 reward
                // plays "drop_good".
                getEquipireward = true;
                int dropgpTypetdm = UnityEngine.Random.Range(1, 100);
                if (df.m_DropTypeRdmC[0] >= dropgpTypetdm)
                {
                    //掉武器
                    if (df.m_DropWeaponIdxC.Length != df.m_DropWeaponRdmC.Length)
                    {
                        Debug.LogError("df.m_DropWeaponIdxC.Length!=df.m_DropWeaponRdmC");
                        return;
                    }
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropwpidx = -1;
                    for (int o = 0; o < df.m_DropWeaponRdmC.Length; o++)
                    {
                        count += df.m_DropWeaponRdmC[o];
                        if (count >= dropgroupidx)
                        {
                            dropwpidx = df.m_DropWeaponIdxC[o];
                            break;
                        }
                    }

                    if (dropwpidx < 0)
                    {
                        Debug.LogError("dropwpidx < 0");
                        return;
                    }
                    lormeRel.playerWeapon wp = lormeRel.PlayerData.addWeapon(dropwpidx);
                    lormeRel.androidMethd.onEvent("getWeapon-buyBox", "name," + wp.getWpData().mName + ";boxid," + m_BoxIdx);
                    rewardlist.Add(wp);
                    typelist.Add(1);
                }
                else
                {
                    //掉装备
                    if (df.m_DropEquipIdxC.Length != df.m_DropEquipRdmC.Length)
                    {
                        Debug.LogError("df.m_DropEquipIdxC.Length!=df.m_DropEquipRdmC");
                        return;
                    }
                    dropgroupidx = UnityEngine.Random.Range(1, 100);
                    count = 0;
                    int dropequipidx = -1;
                    for (int o = 0; o < df.m_DropEquipRdmC.Length; o++)
                    {
                        count += df.m_DropEquipRdmC[o];
                        if (count >= dropgroupidx)
                        {
                            dropequipidx = df.m_DropEquipIdxC[o];
                            break;
                        }
                    }
                    if (dropequipidx < 0)
                    {
                        Debug.LogError("dropepidx < 0");
                        return;
                    }
                    lormeRel.playerEquip equip = lormeRel.PlayerData.addEquip(dropequipidx);
                    lormeRel.androidMethd.onEvent("getEquip-buyBox", "name," + equip.getEquipData().mName + ";boxid," + m_BoxIdx);
                    rewardlist.Add(equip);
                    typelist.Add(0);
                }
                sdlist.Add("drop_good");
            }
        }
    }
    /// <summary>
    /// Starts the open animation and advances the counter at once. The reward appears only when the
    /// animation completes, at index m_OpenedBoxNum - 1. Both buttons are hidden so no new open can
    /// start before openBoxComplete decides which to show again.
    /// </summary>
    public void KeyOpenBox()
    {
        Camera.main.SendMessage("playClickSound");
        if (m_BoxIdx == 0)
        {
            m_Animation.AnimationState.SetAnimation(0, "open1", false);
        }
        else if(m_BoxIdx == 1 || m_BoxIdx == 4)
        {
            m_Animation.AnimationState.SetAnimation(0, "open2", false);
        }
        else if(m_BoxIdx == 2 || m_BoxIdx == 5)
        {
            m_Animation.AnimationState.SetAnimation(0, "open3", false);
        }else if(m_BoxIdx == 3)
        {
            m_Animation.AnimationState.SetAnimation(0, "open4", false);
        }
        m_OpenedBoxNum++;
        m_NumText.text = m_OpenedBoxNum + " / " + m_BoxNum;

        m_OpenBtn.gameObject.SetActive(false);
        m_OpenAll.gameObject.SetActive(false);


        Camera.main.SendMessage("playeSound", "openbox");


    }
    /// <summary>
    /// Reveals up to ten rewards at once. With 12 rewards and none opened, leftbox is 10 and the
    /// counter becomes 10. openBoxComplete then sets m_openIdx to 10. A second press gives leftbox
    /// 12 - 10 = 2; since 10 &gt;= 2, m_openIdx stays 10 and the counter becomes 12.
    /// </summary>
    public void keyOpenAll()
    {
        openall = true;
        Camera.main.SendMessage("playClickSound");
        if (m_BoxIdx == 0)
        {
            m_Animation.AnimationState.SetAnimation(0, "open1", false);
        }
        else if (m_BoxIdx == 1 || m_BoxIdx == 4)
        {
            m_Animation.AnimationState.SetAnimation(0, "open2", false);
        }
        else if (m_BoxIdx == 2 || m_BoxIdx == 5)
        {
            m_Animation.AnimationState.SetAnimation(0, "open3", false);
        }else if (m_BoxIdx == 3)
        {
            m_Animation.AnimationState.SetAnimation(0, "open4", false);
        }

        // Rewards left after the current batch offset, capped at the ten panel slots.
        int leftbox = rewardlist.Count - m_openIdx;
        if (leftbox > 10)
        {
            leftbox = 10;
        }
        if (m_OpenedBoxNum >= leftbox)
        {
            m_openIdx = m_OpenedBoxNum;
            m_OpenedBoxNum = rewardlist.Count;
        }
        else
        {
            m_OpenedBoxNum = leftbox;
        }
        m_NumText.text = m_OpenedBoxNum + " / " + m_BoxNum;
        m_OpenBtn.gameObject.SetActive(false);
        m_OpenAll.gameObject.SetActive(false);
        Camera.main.SendMessage("playeSound", "openbox");
    }
    /// <summary>
    /// Does nothing when no callback is assigned.
    /// </summary>
    public void keyExit()
    {
        if (mExitCallback != null)
        {
            mExitCallback();
        }
    }
    /// <summary>
    /// Closes the batch panel, runs the same follow-up as a single-reward dialog, then re-zeroes
    /// the slot scales for the next batch.
    /// </summary>
    public void keyKeepReward()
    {
        m_Panel2.SetActive(false);
        rewardDialogCallBack(false);
        for (int i = 0; i < 10; i++)
        {
            m_Panel2.transform.Find("Image" + i).localScale = Vector3.zero;
        }
        Camera.main.SendMessage("playClickSound");
    }
    /// <summary>
    /// Also subscribed as the SellDialog exit callback. When every box in the set is opened, it
    /// either swaps in the second set or plays the closing sequence. In all cases it recentres the
    /// panel slots and resets the closed animation for the current m_BoxIdx, which is the new one
    /// after a swap.
    /// </summary>
    void rewardDialogCallBack(bool issell)
    {
        if (m_OpenedBoxNum >= m_BoxNum)
        {
            if (m_BoxNum2 > 0)
            {
                openall = false;
                m_BoxNum = m_BoxNum2;
                m_BoxNum2 = 0;
                m_BoxIdx = m_BoxIdx2;
                m_BoxIdx2 = -1;
                m_OpenedBoxNum = 0;
                m_openIdx = 0;
                m_NumText.text = m_OpenedBoxNum + " / " + m_BoxNum;
                m_ExitBtn.gameObject.SetActive(false);
                m_OpenBtn.gameObject.SetActive(true);
                if (m_BoxNum >= 5)
                {
                    m_OpenAll.gameObject.SetActive(true);
                }
                // The second-set lists are assigned by reference, not copied. They replace the
                // first set, so the indices in openBoxComplete restart at zero.
                rewardlist = rewardlist2;
                rewardtype = rewardtype2;
                soundlist = soundlist2;
            }
            else
            {
                // Closing sequence: after 0.5 s the box rises 500 units over 0.5 s, then keyExit
                // runs. Destroy waits 1.1 s, so the 1.0 s tween finishes first.
                Vector3 orpos = m_Animation.transform.localPosition;
                m_Animation.transform.localPosition = orpos;
                Tweener to =  m_Animation.transform.DOLocalMoveY(orpos.y+500, 0.5f);
                to.SetDelay(0.5f);
                to.OnComplete(keyExit);
                // Only the root fade gets the 0.5 s delay. The recursive calls use the default
                // delay of 0.
                childrenFadeOut(transform, 0.5f);
                Destroy(gameObject,1.1f);
            }
        }
        for (int i = 0; i < 10; i++)
        {
            m_Panel2.transform.Find("Image" + i).localPosition = Vector3.zero;
        }

        if (m_BoxIdx == 0)
        {
            m_Animation.AnimationState.SetAnimation(0, "close1", true);
        }
        else if(m_BoxIdx== 1 || m_BoxIdx == 4)
        {
            m_Animation.AnimationState.SetAnimation(0, "close2", true);
        }
        else if(m_BoxIdx == 2 || m_BoxIdx == 5)
        {
            m_Animation.AnimationState.SetAnimation(0, "close3", true);
        }
        else if(m_BoxIdx == 3)
        {
            m_Animation.AnimationState.SetAnimation(0, "close4", false);
        }
    }
    /// <summary>
    /// Fades every transform in the tree to zero alpha over 0.5 s. Nodes without an Image use their
    /// Text, so every node must carry one of the two or GetComponent returns null and the call
    /// throws.
    /// </summary>
    void childrenFadeOut(Transform trs,float delay = 0)
    {
        Image im = trs.GetComponent<Image>();
       
       
        if (im)
        {
            Tweener to = im.DOFade(0, 0.5f);
            to.SetDelay(delay);
        }
        else
        {
            Tweener to = trs.GetComponent<Text>().DOFade(0, 0.5f);
            to.SetDelay(delay);
        }
        for(int i = 0; i < trs.childCount; i++)
        {
            childrenFadeOut(trs.GetChild(i));
        }
    }
    /// <summary>
    /// Reacts only to the four open animations. Completions of the close and standby animations
    /// fall through unchanged.
    /// </summary>
    void openBoxComplete(TrackEntry entry)
    {
        if (entry.animation.name == "open1" || entry.animation.name == "open2" || entry.animation.name == "open3" || entry.animation.name == "open4")
        {
            if (!openall)
            {
                // Builds a reward popup from the prefab, hides its title, shows its description,
                // and hooks its exit to rewardDialogCallBack.
                GameObject eqpUI = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_equipbox 1"));
                eqpUI.transform.Find("Canvas").Find("img_equipbox_1").Find("rewardtitle").gameObject.SetActive(false);
                eqpUI.transform.Find("Canvas").Find("img_equipbox_1").Find("TextDes").gameObject.SetActive(true);
                SellDialog dg = eqpUI.GetComponent<SellDialog>();
                dg.DisSell();
                dg.mExitCallback += rewardDialogCallBack;

                // KeyOpenBox has already incremented the counter, so the box just opened is at
                // index m_OpenedBoxNum - 1.
                if (rewardtype[m_OpenedBoxNum - 1] == 0)
                {
                    lormeRel.playerEquip select = (lormeRel.playerEquip)rewardlist[m_OpenedBoxNum - 1];
                    dg.eqpData = select;
                }
                else
                {
                    lormeRel.playerWeapon select = (lormeRel.playerWeapon)rewardlist[m_OpenedBoxNum - 1];
                    dg.wpData = select;
                }
                Camera.main.SendMessage("playeSound", soundlist[m_OpenedBoxNum - 1]);
                // Deactivating and reactivating each object runs its OnDisable and OnEnable
                // handlers again.
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                eqpUI.SetActive(false);
                eqpUI.SetActive(true);
            }
            else
            {
                m_Panel2.SetActive(true);
                // Same batch size as keyOpenAll: rewards after m_openIdx, at most ten.
                int leftbox = rewardlist.Count - m_openIdx;
                if (leftbox > 10)
                {
                    leftbox = 10;
                }
                for (int i = m_openIdx; i < leftbox + m_openIdx; i++)
                {
                    Transform trans = m_Panel2.transform.Find("Image" + (i - m_openIdx));
                    trans.localScale = Vector3.zero;
                    trans.gameObject.SetActive(true);
                    Image im = trans.Find("icon").GetComponent<Image>();
                    Image pj = trans.Find("pj").GetComponent<Image>();
                    if (rewardtype[i] == 0)
                    {
                        lormeRel.playerEquip select = (lormeRel.playerEquip)rewardlist[i];
                        im.sprite = Resources.Load<Sprite>(select.getEquipData().mIcon);
                        pj.sprite = Resources.Load<Sprite>(select.getEquipData().mfenjiIcon);
                        im.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    else
                    {
                        lormeRel.playerWeapon select = (lormeRel.playerWeapon)rewardlist[i];
                        im.sprite = Resources.Load<Sprite>(select.getWpData().mIcon);
                        pj.sprite = Resources.Load<Sprite>(select.getWpData().mfenjiIcon);
                        im.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                    }
                    // Five columns 190 apart starting at -380 (-380, -190, 0, 190, 380). For 2–4
                    // rewards, integer math shifts the row toward centre: 3 rewards add 190 to
                    // give -190, 0, 190, and 4 rewards add 95.
                    float pos_x = -380 + ((i - m_openIdx) % 5) * 190;
                    if (leftbox > 1 && leftbox < 5)
                    {
                        pos_x += 190 * (5 - leftbox) / 2;
                    }
                    // For 6–9 rewards, the entries with i >= 5 are shifted; 7 rewards add 190*3/2
                    // = 285.
                    if (leftbox > 5 && leftbox < 10)
                    {
                        if (i >= 5)
                        {
                            pos_x += 190 * (10 - leftbox) / 2;
                        }
                    }
                    
                    // Two rows at y 98 and -80 when the full list has more than five rewards;
                    // otherwise one row at y 0.
                    float pos_y = 98;
                    if (rewardlist.Count > 5)
                    {
                        if ((i - m_openIdx) >= 5)
                        {
                            pos_y = -80;
                        }
                        else
                        {
                            pos_y = 98;
                        }
                    }else
                    {
                        pos_y = 0;
                    }
                    Tweener to = trans.DOLocalMove(new Vector3(pos_x, pos_y, 0), 0.3f);
                    Tweener to2 = trans.DOScale(Vector3.one, 0.3f);
                    // Each slot starts 0.1 s after the previous one, so the icons pop in one after
                    // another.
                    to.SetDelay((i- m_openIdx) * 0.1f);
                    to2.SetDelay((i - m_openIdx) * 0.1f);


                }
                // Slots past this batch are deactivated so leftovers from a larger earlier batch
                // disappear.
                for (int i = leftbox; i < 10; i++)
                {
                    m_Panel2.transform.Find("Image" + i).gameObject.SetActive(false);
                }

                m_openIdx = leftbox;
                // The batch plays "drop_good" if any reward in the whole set earned it, otherwise
                // "drop_bad".
                if (soundlist.Contains("drop_good"))
                {
                    Camera.main.SendMessage("playeSound", "drop_good");
                }
                else
                {
                    Camera.main.SendMessage("playeSound", "drop_bad");
                }
            }
            // Returns the box to its idle loop for the current type.
            if (m_BoxIdx == 0)
            {
                m_Animation.AnimationState.SetAnimation(0, "standby1", true);
            }
            else if(m_BoxIdx == 1 || m_BoxIdx == 4)
            {
                m_Animation.AnimationState.SetAnimation(0, "standby2", true);
            }
            else if(m_BoxIdx == 2 || m_BoxIdx == 5)
            {
                m_Animation.AnimationState.SetAnimation(0, "standby3", true);
            }
            else if(m_BoxIdx == 3)
            {
                m_Animation.AnimationState.SetAnimation(0, "standby4", true);
            }
      
            // When the set is finished the exit button stays hidden. Otherwise the open button is
            // withheld while m_openIdx is at least 10 and below m_BoxNum, and open-all is shown
            // again for sets of five or more.
            if (m_OpenedBoxNum >= m_BoxNum)
            {
                m_ExitBtn.gameObject.SetActive(false);
            }
            else
            {
                if (m_openIdx >= 10 && m_openIdx < m_BoxNum)
                {
                    m_OpenBtn.gameObject.SetActive(false);
                }
                else
                {
                    m_OpenBtn.gameObject.SetActive(true);
                }
                if(m_BoxNum >=5 )
                {
                    m_OpenAll.gameObject.SetActive(true);
                }
            }
        }
    }
}
}
