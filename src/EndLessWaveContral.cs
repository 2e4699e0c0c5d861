/*
 * Spawns endless-mode monsters from one spawn point, wave by wave. setWave selects the wave config
 * and resets all state. Update then issues up to mLoopNum batches, mWaveDelta seconds apart. It
 * releases each batch's monsters one at a time, mMonsterDelta seconds apart, taking them from the
 * object pool and copying the wave's drop settings onto each. Batches in flight are tracked in
 * three parallel lists that share one index.
 */
using System;
using System.Collections.Generic;
using lormeRel;
using UnityEngine;

public class EndLessWaveContral: MonoBehaviour
{
    /// <summary>
    /// Per-wave drop settings; Update copies each field onto the spawned monster's
    /// MonsterData.mDrop, except that the money range becomes one random amount per monster.
    /// </summary>
    [Serializable]
	public class DropData
    {
        [Tooltip("掉落宝箱的概率")]
        public int mBoxRdm;
        [Tooltip("掉落宝箱ID")]
        public int mBoxId = -1;
        [Tooltip("掉落子弹的概率")]
        public int mBulletRdm;
        [Tooltip("掉落手榴弹的概率")]
        public int mBomb1Rdm;
        [Tooltip("掉落减速弹的概率")]
        public int mBomb2Rdm;
        [Tooltip("掉落钱的概率")]
        public int mMoneyRdm;
        [Tooltip("掉落钱的数量下限")]
        public int mMinMoneyNum;
        [Tooltip("掉落钱的数量上线")]
        public int mMaxMoneyNum;
        [Tooltip("掉落血包的概率")]
        public int mHpRdm;
        [Tooltip("掉落核弹的概率")]
        public int mNuclearRdm;
        [Tooltip("掉落冰弹的概率")]
        public int mIceBombRdm;
        [Tooltip("掉落旋转射弹的概率")]
        public int mRotateShootRdm;
        [Tooltip("掉落枪支的概率")]
        public int mGunRdm;
       
        [Tooltip("掉落散射弹的概率")]
        public int mBufferBulletRdm;
        [Tooltip("掉落子母弹的概率")]
        public int mBuffer2BulletRdm;
        [Tooltip("掉落枪支的id")]
        public int mDropGunIdx=-1;
    }
    
    /// <summary>
    /// One wave's rules: how many batches it issues, the gap between batches, the batch size range,
    /// the gap between monsters in a batch and the prefab names a batch may draw from.
    /// </summary>
    [Serializable]
    public class WaveData
    {
		[Tooltip("每次出怪物的间隔")]
        public float mWaveDelta;
        [Tooltip("每次出怪物最小数量")]
        public int mMinMonserNum;
        [Tooltip("每次出怪物最大数量")]
        public int mMaxMonserNum;
        [Tooltip("怪物出现的间隔")]
        public float mMonsterDelta;
        [Tooltip("当前出怪的逻辑循环次数")]
        public int mLoopNum;
        [Tooltip("掉落数据")]
        public DropData mDrop;
        [Tooltip("可出的怪物")]
		public List<string> enabledMonster = new List<string>();
    }

	[Tooltip("此出怪点的波数")]
    public  List<WaveData> waves = new List<WaveData>();
    /// <summary>
    /// Wave numbers past the end of waves are mapped to a random wave starting at this index (see
    /// setWave).
    /// </summary>
    [Tooltip("WaveData的循环点")]
    public int mLoopWaveIdx;

    /// <summary>
    /// Name lists still being released, one per active batch; entry i lines up with
    /// mMonsterTiming[i] and mMonsterIdx[i], so the three lists are always added to and removed
    /// from together.
    /// </summary>
    List<List<string>> mCurActivedMonsters = new List<List<string>>();
    /// <summary>
    /// Holds the first list rolled for the current wave; later batches of that wave reuse it, so
    /// the wave repeats one monster sequence until setWave clears it.
    /// </summary>
    List<List<string>> mCurActivedMonsters2 = new List<List<string>>();
    List<float> mMonsterTiming = new List<float>();
    List<int> mMonsterIdx = new List<int>();
    
    [Tooltip("地图脚本")]
    public EndlessMap mEndlessMap;
    [Tooltip("是否为boss波")]
    public bool mIsBossWave;

    private int mCurWaveIdx;
    private bool mInLoopWaves;
    private float mWaveDelta;
    /// <summary>
    /// Batches already issued for the current wave, compared against mLoopNum.
    /// </summary>
    private int mWaveDateLoopIdx;
    int mMonsterLevel;
    void Awake()
    {
        // Every name in every wave is registered with the pool, 5 each, because Update later
        // fetches monsters from the pool by these names.
        for (int i = 0; i < waves.Count;i++)
        {
            for (int k = 0; k < waves[i].enabledMonster.Count; k++)
            {
                GameObjectPool.getInstance().addPrefab(waves[i].enabledMonster[k], 5);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // The first batch comes 3 seconds after start; setWave restores the same lead-in.
        mWaveDelta = 3.0f;
    }
    // Update is called once per frame
    void Update()
    {
        // Idle while the map has spawning off, or once all batches are issued and none is still
        // releasing; waves must be non-empty, since waves[mCurWaveIdx] is read here.
        if (!mEndlessMap.mEnableAciveMonster || (mWaveDateLoopIdx >= waves[mCurWaveIdx].mLoopNum && mCurActivedMonsters.Count <= 0))
        {
            return;
        }
        // Above 30 the method returns before any timer is decremented, so every countdown freezes
        // until the count drops.
        if (Global.mWujinMonsterNum > 30) return;
        mWaveDelta -= Time.deltaTime;
        if (mWaveDelta <= 0.0f && mWaveDateLoopIdx < waves[mCurWaveIdx].mLoopNum)
        {
            mWaveDelta = waves[mCurWaveIdx].mWaveDelta;
            mWaveDateLoopIdx++;
            // After the first batch, later batches reuse the stored list rather than rolling a new
            // one.
            if (mCurActivedMonsters2.Count>0)
            {
                mCurActivedMonsters.Add(mCurActivedMonsters2[0]);
                mMonsterTiming.Add(waves[mCurWaveIdx].mMonsterDelta);
                mMonsterIdx.Add(0);
            }
            else
            {
                int num = UnityEngine.Random.Range(waves[mCurWaveIdx].mMinMonserNum, waves[mCurWaveIdx].mMaxMonserNum);
                List<string> nameList = new List<string>();
                for (int i = 0; i < num; i++)
                {
                    // The integer upper bound is exclusive, so every enabled monster can be picked.
                    int monsterIdx = UnityEngine.Random.Range(0, waves[mCurWaveIdx].enabledMonster.Count);
                    nameList.Add(waves[mCurWaveIdx].enabledMonster[monsterIdx]);
                }
                mMonsterTiming.Add(waves[mCurWaveIdx].mMonsterDelta);
                // The same list object goes into both collections, so the template survives after
                // the batch is removed from mCurActivedMonsters.
                mCurActivedMonsters2.Add(nameList);
                mCurActivedMonsters.Add(nameList);
                mMonsterIdx.Add(0);
            }
        }
        // A batch's first monster appears only after one full mMonsterDelta; a delta of 0.5 with
        // three names spawns them at about 0.5, 1.0 and 1.5 seconds.
        for (int i = 0; i < mMonsterTiming.Count;i++)
        {
            mMonsterTiming[i] -= Time.deltaTime;
            if (mMonsterTiming[i] <= 0.0f)
            {
                string monsterName = mCurActivedMonsters[i][mMonsterIdx[i]];
                GameObject monster = GameObjectPool.getInstance().getObject(transform.parent, monsterName);
                monster.transform.position = transform.position;
                MonsterData monsterData = monster.GetComponent<MonsterData>();
                monsterData.mLevel = this.mMonsterLevel;
                monsterData.mDrop.mBoxId = waves[mCurWaveIdx].mDrop.mBoxId;
                monsterData.mDrop.mBoxRdm = waves[mCurWaveIdx].mDrop.mBoxRdm;
                monsterData.mDrop.mBulletRdm = waves[mCurWaveIdx].mDrop.mBulletRdm;
                monsterData.mDrop.mBomb1Rdm = waves[mCurWaveIdx].mDrop.mBomb1Rdm;
                monsterData.mDrop.mBomb2Rdm = waves[mCurWaveIdx].mDrop.mBomb2Rdm;
                monsterData.mDrop.mMoneyRdm = waves[mCurWaveIdx].mDrop.mMoneyRdm;
                // Money is rolled per monster, so monsters of one batch can drop different
                // amounts.
                monsterData.mDrop.mMoneyNum = UnityEngine.Random.Range(waves[mCurWaveIdx].mDrop.mMinMoneyNum, waves[mCurWaveIdx].mDrop.mMaxMoneyNum);
                monsterData.mDrop.mHpRdm = waves[mCurWaveIdx].mDrop.mHpRdm;
                monsterData.mDrop.mNuclearRdm = waves[mCurWaveIdx].mDrop.mNuclearRdm;
                monsterData.mDrop.mIceBombRdm = waves[mCurWaveIdx].mDrop.mIceBombRdm;
                monsterData.mDrop.mRotateShootRdm = waves[mCurWaveIdx].mDrop.mRotateShootRdm;
                monsterData.mDrop.mGunRdm = waves[mCurWaveIdx].mDrop.mGunRdm;
                monsterData.mDrop.mDropGunIdx = waves[mCurWaveIdx].mDrop.mDropGunIdx;
                monsterData.mDrop.mBufferBulletRdm = waves[mCurWaveIdx].mDrop.mBufferBulletRdm;
                monsterData.mDrop.mBuffer2BulletRdm = waves[mCurWaveIdx].mDrop.mBuffer2BulletRdm;

                MonsterAi monsterAi = monster.GetComponent<MonsterAi>();
                monsterAi.resetData();
                // The Contains check keeps a monster already in the map's list from being added
                // twice.
                if (!Global.mcurActivedMap.mMonsters.Contains(monsterAi))
                {
                    Global.mcurActivedMap.mMonsters.Add(monsterAi);
                }
                monster.GetComponent<CircleCollider2D>().enabled=true;
                monster.GetComponent<BoxCollider2D>().enabled = true;
                monsterAi.wakeUp();
                mMonsterIdx[i]++;
                mMonsterTiming[i] = waves[mCurWaveIdx].mMonsterDelta;
                mEndlessMap.addMonsterNum();
                // If spawning was switched off by this spawn, the frame ends here and cleanup is
                // skipped; the guard at the top then keeps everything paused.
                if (!mEndlessMap.mEnableAciveMonster)
                {
                    return;
                }
            }
        }
        var removeList = new List<int>();
        for (int i = 0; i < mMonsterIdx.Count;i++ )
        {
            if (mMonsterIdx[i] >= mCurActivedMonsters[i].Count)
            {
                removeList.Add(i);
            }
        }
        // Removing from the highest index down keeps the remaining indices valid; finished batches
        // 0 and 2 are removed as 2, then 0.
        for (int i = removeList.Count - 1; i >= 0; i--)
        {
            mCurActivedMonsters.RemoveAt(removeList[i]);
            mMonsterTiming.RemoveAt(removeList[i]);
            mMonsterIdx.RemoveAt(removeList[i]);
        }
    }

    public void setWave(int wave)
    {
        mCurWaveIdx = wave;
        // Level grows with the requested wave number, before the wrap below: 3 per wave in game
        // mode 0 on a level of type 3, else 2; wave 4 gives 12 or 8.
        if (Global.mGameMode == 0 && Global.mLevelData[PlayerData.mCurFightLevel].mType ==3)
        {
            mMonsterLevel = wave * 3;
        }
        else
        {
            mMonsterLevel = wave * 2;
        }

		// Past the configured waves, a wave from the loop segment starting at mLoopWaveIdx is
		// chosen at random.
		if (mCurWaveIdx >= waves.Count)
		{
			mInLoopWaves = true;
			mCurWaveIdx = UnityEngine.Random.Range(mLoopWaveIdx, waves.Count - 1);
		}
        
        mWaveDelta = 3.0f;
        // Clearing the template too makes the new wave roll a fresh batch list.
        mCurActivedMonsters.Clear();
        mCurActivedMonsters2.Clear();
        mMonsterTiming.Clear();
        mMonsterIdx.Clear();
        mWaveDateLoopIdx = 0;
    }
}
