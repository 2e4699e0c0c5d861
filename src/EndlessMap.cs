/*
 * Runs endless-mode waves. Start splits the wave controllers into boss and normal pools, and each
 * wave activates a random set of normal controllers plus, every third wave, one boss controller.
 * addMonsterNum counts spawns against the current wave's limit and clears mEnableAciveMonster once
 * the limit is reached. Update then starts the next wave when MapScript reports no monsters left
 * and calls showNextWave on Global.mbattleui.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndlessMap : MonoBehaviour
{
    [TooltipAttribute("所有的波数控制器")]
    public List<EndLessWaveContral> mWaveContrals = new List<EndLessWaveContral>();
    [TooltipAttribute("波数控制器的数量")]
    public int mWaveContralNum = 1 ;
    [TooltipAttribute("每波出怪的数量限制")]
    public List<int> mMonsterNumLimitInWaves = new List<int>();
    [TooltipAttribute("出怪限制的循环id")]
    public int mMonsterNumLimitLoopIdx;
    private List<EndLessWaveContral> mActivedWaveContrals = new List<EndLessWaveContral>();
    private List<EndLessWaveContral> mBossWaveContral = new List<EndLessWaveContral>();
    private List<EndLessWaveContral> mNormalWaveContral = new List<EndLessWaveContral>();
    private int mCurWaveIdx;
    [HideInInspector]
    public bool mEnableAciveMonster = true;
    private int mCurWaveMonsterNum;
    private int mMonsterNumLimitIdx;
    [HideInInspector]
    public MapScript mMapScrip;
    // Use this for initialization
    void Start()
    {
        mMapScrip = this.GetComponent<MapScript>();
        for (int i = 0; i < mWaveContrals.Count; i++)
        {
            if (mWaveContrals[i].mIsBossWave)
                mBossWaveContral.Add(mWaveContrals[i]);
            else
                mNormalWaveContral.Add(mWaveContrals[i]);
        }
        mActivedWaveContrals.Clear();
        activeWaveContrals();
    }

    void activeWaveContrals()
    {
        mCurWaveMonsterNum = 0;
        for (int i = 0; i < mWaveContrals.Count; i++)
        {
            mWaveContrals[i].gameObject.SetActive(false);
        }
        mActivedWaveContrals.Clear();
        mEnableAciveMonster = true;
        // Draws random normal controllers until mWaveContralNum distinct ones are active, so the
        // normal pool needs at least that many entries for this loop to finish.
        while (mActivedWaveContrals.Count < mWaveContralNum)
        {
            int totalNum = mNormalWaveContral.Count;
            int idx = UnityEngine.Random.Range(0, totalNum);
            if (!mActivedWaveContrals.Contains(mNormalWaveContral[idx]))
            {
                mActivedWaveContrals.Add(mNormalWaveContral[idx]);
                mNormalWaveContral[idx].gameObject.SetActive(true);
                mNormalWaveContral[idx].setWave(mCurWaveIdx);
            }
        }
        // Boss controllers join at wave indices 3, 6, 9 and so on, set up with mCurWaveIdx / 4 in
        // integer division: wave 6 passes 1 and wave 9 passes 2.
        if (mCurWaveIdx > 0 && mCurWaveIdx % 3 == 0)
        {
            int totalNum = mBossWaveContral.Count;
            int idx = UnityEngine.Random.Range(0, totalNum);
            mActivedWaveContrals.Add(mBossWaveContral[idx]);
            mBossWaveContral[idx].gameObject.SetActive(true);
            mBossWaveContral[idx].setWave(mCurWaveIdx/4);
        }
        // Past the end of the limit list, the limit index is picked at random from
        // mMonsterNumLimitLoopIdx up to Count - 2, because the integer Random.Range excludes its
        // maximum. With 10 limits and a loop id of 5, that gives 5 to 8.
        if (mCurWaveIdx >= mMonsterNumLimitInWaves.Count)
        {
            mMonsterNumLimitIdx = UnityEngine.Random.Range(mMonsterNumLimitLoopIdx, mMonsterNumLimitInWaves.Count - 1);
        }
        else
        {
            mMonsterNumLimitIdx = mCurWaveIdx;
        }
        mCurWaveIdx++;
    }
    // Update is called once per frame
    void Update()
    {
        if(!mEnableAciveMonster&& mMapScrip.mMonsters.Count == 0)
        {
            activeWaveContrals();
            Global.mbattleui.showNextWave();
        }
    }

    public void addMonsterNum()
    {
        mCurWaveMonsterNum++;
        // mMonsterNumLimitIdx is set in activeWaveContrals, so this compares against the limit
        // chosen for the wave that is currently running.
        if (mCurWaveMonsterNum >= mMonsterNumLimitInWaves[mMonsterNumLimitIdx])
        {
            mEnableAciveMonster = false;
        }
    }
}
