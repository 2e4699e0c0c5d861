/*
 * Holds the player's saved progress as static state: owned weapons, equipment and roles, rented
 * items, fragment counts, achievement values, currencies, level stars and scores, and tutorial
 * flags. Most integer counters are kept XOR-masked in memory. Each setter draws a new random key
 * and stores the value XORed with it, and each getter XORs again to recover the value. savtoFile
 * writes everything to pdata.assets in a fixed order, XORing selected fields with a per-save key
 * written in clear. readDataFromReader reads the same order and stops early at several
 * end-of-stream checks, filling defaults for later sections, so shorter files still load.
 * Sale-item data is kept in a separate file through saveSaleItem and readSaleItem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace lormeRel
{
    /// <summary>
    /// Every member is static, so there is one shared set of player data per process. A load
    /// appends to the collections unless its cloud flag clears them first.
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// Keyed by playerWeapon.mId. addWeapon and readDataFromReader use that id as the key, so
        /// ids must be unique.
        /// </summary>
        public static Dictionary<int, playerWeapon> mListWeapon = new Dictionary<int, playerWeapon>();
        /// <summary>
        /// Keyed by playerEquip.mId, with the same max-plus-one id scheme as the weapons in
        /// addEquip.
        /// </summary>
        public static Dictionary<int, playerEquip> mListEquip = new Dictionary<int, playerEquip>();
        public static List<PlayerRole> mListRole = new List<PlayerRole>();
        /// <summary>
        /// Masked fragment counts. Each index needs an entry here and in suipianNumKey before
        /// getSuiPianNum can read it.
        /// </summary>
        public static Dictionary<int, int> mSuipianNum = new Dictionary<int, int>();
        /// <summary>
        /// Masked achievement values, paired by index with mAchiveValuesKey. Nothing in this class
        /// allocates either array, so both must exist with matching lengths before they are read,
        /// set or saved.
        /// </summary>
        public static int[] mAchiveValues;
        public static int[] mAchiveValuesKey;
        public static Dictionary<int, int> suipianNumKey = new Dictionary<int, int>();
        /// <summary>
        /// Rented items, looked up by the pair (m_ItemId, m_Type) rather than by m_id.
        /// </summary>
        public static List<NetRentItem> mListRendItem = new List<NetRentItem>();
        /// <summary>
        /// Linear scan that returns true on the first entry matching both id and type. An empty
        /// list gives false.
        /// </summary>
        public static bool isItemRended(int id, byte type)
        {
            for (int i = 0; i < mListRendItem.Count; i++)
            {
                if (mListRendItem[i].m_Type != type || mListRendItem[i].m_ItemId != id)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same match as isItemRended, but returns the first matching entry, or null when none
        /// matches.
        /// </summary>
        public static NetRentItem getRentItem(int id, byte type)
        {
            for (int i = 0; i < mListRendItem.Count; i++)
            {
                if (mListRendItem[i].m_Type != type || mListRendItem[i].m_ItemId != id)
                {
                    continue;
                }
                return mListRendItem[i];
            }
            return null;
        }

        /// <summary>
        /// The new m_id is one more than the largest existing m_id, so ids 2 and 5 give 6. An empty
        /// list gives 1. No check prevents a second entry for the same item and type; the lookups
        /// above find the earlier one.
        /// </summary>
        public static void addRendItem(int mid, byte type)
        {
            int maxId = 0;
            for (int i = 0; i < mListRendItem.Count; i++)
            {
                if (mListRendItem[i].m_id > maxId)
                {
                    maxId = mListRendItem[i].m_id;
                }
            }
            maxId += 1;
            NetRentItem newItem = new NetRentItem();
            newItem.m_id = maxId;
            newItem.m_ItemId = mid;
            newItem.m_Type = type;
            // Start time is the number of seconds since the Unix epoch in UTC, kept as a double
            // with its fraction.
            TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            newItem.m_startTime = ts.TotalSeconds;
            mListRendItem.Add(newItem);
        }

        /// <summary>
        /// The first call for an index adds both the key and the masked value. Later calls draw a
        /// new key and re-mask. For example, num 7 with key 5 stores 2, and getSuiPianNum gives 2^5
        /// = 7.
        /// </summary>
        public static void setSuiPianNum(int idx, int num)
        {
            if (!suipianNumKey.ContainsKey(idx))
            {
                suipianNumKey.Add(idx, UnityEngine.Random.Range(0, 65535));
                mSuipianNum.Add(idx, num ^ suipianNumKey[idx]);
                return;
            }
            suipianNumKey[idx] = UnityEngine.Random.Range(0, 65535);
            mSuipianNum[idx] = num ^ suipianNumKey[idx];
        }

        /// <summary>
        /// Throws KeyNotFoundException if setSuiPianNum was never called for idx.
        /// </summary>
        public static int getSuiPianNum(int idx)
        {
            return mSuipianNum[idx] ^ suipianNumKey[idx];
        }

        /// <summary>
        /// Skips the update when the current unmasked value is negative, so such an entry cannot be
        /// changed through this method. Otherwise it re-masks the value, and when the value reaches
        /// the target in Global.mAchives it raises Global.hasAchivement. Index 18 never raises the
        /// flag.
        /// </summary>
        public static void setAvhiveValue(int idx, int value)
        {
            if (getAchiveValues(idx) < 0)
            {
                return;
            }
            mAchiveValuesKey[idx] = UnityEngine.Random.Range(0, 65535);
            mAchiveValues[idx] = mAchiveValuesKey[idx] ^ value;

            if (value >= Global.mAchives[idx].Values && idx != 18)
            {
                Global.hasAchivement = true;
            }
        }

        public static int getAchiveValues(int idx)
        {
            return mAchiveValuesKey[idx] ^ mAchiveValues[idx];
        }
        /// <summary>
        /// Masked pair behind WujinScore. The score is loaded from and kept in PlayerPrefs, not in
        /// the binary file.
        /// </summary>
        private static int mWujinScore = 0;
        private static int mWujinScorekey = 0;

        public static int WujinScore
        {
            get
            {
                return mWujinScore ^ mWujinScorekey;
            }
            set
            {
                mWujinScorekey = UnityEngine.Random.Range(0, 65535);
                mWujinScore = value ^ mWujinScorekey;
            }
        }
        /// <summary>
        /// The reward day and last year, month and day are written XORed with the per-save key.
        /// </summary>
        public static int mLastYear = 0;
        public static int mLastMonth = 0;
        public static int mLastDay = 0;

        public static bool mCanGetDailyReward = false;
        public static int mCurYear = 0;
        public static int mCurMonth = 0;
        public static int mCurDay = 0;
        public static string m_netTime = "";
        public static int mRewardDay = 0;
        /// <summary>
        /// 游戏教程：0 基本玩法
        /// 1 添加装备
        /// 2 升级
        /// </summary>
        public static bool mIsTeachGame0 = false;
        public static bool mIsTeachAddeuip = false;
        public static bool mIsTeachUpgrade = false;

        public static bool mIsTeachChangeGun = false;
        /// <summary>
        /// Loaded from the PlayerPrefs key "teachequip" rather than from the binary file.
        /// </summary>
        public static bool mIsTeachEquip = false;

        public static int m_exitViewCount = 0;
        /// <summary>
        /// Level ids start at -1. They are restored from the save file or picked by
        /// getEnableTaskLevel.
        /// </summary>
        public static int mTaskLevelId0 = -1;
        public static int mTaskLevelId1 = -1;
        public static float mTaskLevelTime0 = 0;
        public static float mTaskLevelTime1 = 0;
        public static double mExitTime = 0;
        public static int mNormalLevelNum = 0;
        public static bool misGetFbLoginGift = false;
        /// <summary>
        /// Keyed by level index, and each list holds three ints. savtoFile reads indices 0 to
        /// Global.mLevelData.Count-1, so each of them must exist; readDataFromReader pads missing
        /// ones.
        /// </summary>
        public static Dictionary<int, List<int>> mStarNum = new Dictionary<int, List<int>>();
        /// <summary>
        /// One score per level index. Levels added after the last save are padded with -1.
        /// </summary>
        public static List<int> mLevelScore = new List<int>();
        public static int mCurUsedPlayIdx = 0;
        /// <summary>
        /// Each private value below is paired with a key field and read or written only through the
        /// matching property.
        /// </summary>
        static private int mHpNum = 0;
        static private int mHpNumKey = 0;
        static private int mActivityItemNum = 0;
        static private int mActivityItemKey = 0;
        static private int mCurOpenLevel = 0;
        static private int mCurOpenLevelKey = 0;
        static private int mGold;
        static private int mGoldkey = 0;
        public static int mCurFightLevel = 0;
        static private int mDiamond;
        static private int mDiamondKey = 0;
        static private int mBomb1Num = 0;
        static private int mBomb1NumKey = 0;
        static private int mBomb2Num = 0;
        static private int mBomb2NumKey = 0;
        /// <summary>
        /// Unlike the other masked pairs these are public, so writing them directly bypasses the
        /// Phy property's re-masking.
        /// </summary>
        public static int mcurPhy = 0;
        public static int mcurPhykey = 0;
        /// <summary>
        /// Defaults to 360 when the save file ends before this field.
        /// </summary>
        public static float mPhyTime = 0.0f;
        public static int m_MulityPlayNum = 0;
        public static int m_MulityFirstRankNum = 0;
        public static int m_MulityHighestScore = 0;
        public static int m_MulityKillNum = 0;

        public static int m_curMulityUsedHandgun = 0;
        public static int m_curMulityUsedOtherGunIdx = 4;
        /// <summary>
        /// Multiplayer loadout. It is always saved and read as exactly five ints, so the array must
        /// keep length five.
        /// </summary>
        public static int[] m_curMulityUsedEquip = { 3, 0, 6, 9, 12 };
        /// <summary>
        /// Every property from here to Phy uses the same scheme: set draws a key in 0..65534 and
        /// stores key XOR value, and get XORs back. For example, value 100 with key 37 stores 65,
        /// and 65^37 gives 100.
        /// </summary>
        public static int HpNum
        {
            get
            {
                return mHpNumKey ^ mHpNum;
            }
            set
            {
                mHpNumKey = UnityEngine.Random.Range(0, 65535);
                mHpNum = mHpNumKey ^ value;
            }
        }

        public static int ActivityItem
        {
            get
            {
                return mActivityItemKey ^ mActivityItemNum;
            }
            set
            {
                mActivityItemKey = UnityEngine.Random.Range(0, 65535);
                mActivityItemNum = mActivityItemKey ^ value;
            }
        }
        /// <summary>
        /// getEnableTaskLevel compares against this, and loadDataFromFile uses it to mark the
        /// bullet-buying tutorial as done.
        /// </summary>
        public static int OpenedLevel
        {
            get
            {
                return mCurOpenLevel ^ mCurOpenLevelKey;
            }
            set
            {
                mCurOpenLevelKey = UnityEngine.Random.Range(0, 65535);
                mCurOpenLevel = mCurOpenLevelKey ^ value;
            }
        }
        public static int Gold
        {
            get
            {
                return mGold ^ mGoldkey;
            }
            set
            {
                mGoldkey = UnityEngine.Random.Range(0, 65535);
                mGold = mGoldkey ^ value;
            }
        }

        public static int Diamond
        {
            get
            {
                return mDiamond ^ mDiamondKey;
            }
            set
            {
                mDiamondKey = UnityEngine.Random.Range(0, 65535);
                mDiamond = mDiamondKey ^ value;
            }
        }

        public static int Bomb1
        {
            get
            {
                return mBomb1Num ^ mBomb1NumKey;
            }
            set
            {
                mBomb1NumKey = UnityEngine.Random.Range(0, 65535);
                mBomb1Num = mBomb1NumKey ^ value;
            }
        }
        public static int Bomb2
        {
            get
            {
                return mBomb2Num ^ mBomb2NumKey;
            }
            set
            {
                mBomb2NumKey = UnityEngine.Random.Range(0, 65535);
                mBomb2Num = mBomb2NumKey ^ value;
            }
        }
        public static int Phy
        {
            get
            {
                return mcurPhy ^ mcurPhykey;
            }
            set
            {
                mcurPhykey = UnityEngine.Random.Range(0, 65535);
                mcurPhy = mcurPhykey ^ value;
            }
        }
        /// <summary>
        /// The new key is one more than the highest existing key, or 1 when the list is empty. The
        /// weapon starts unequipped with no role (-1). Reserve ammo is five times the weapon's
        /// BulletNUm, so 30 gives 150.
        /// </summary>
        public static playerWeapon addWeapon(int wpidx)
        {
            int maxid = 0;
            foreach (KeyValuePair<int, playerWeapon> val in mListWeapon)
            {
                if (val.Key > maxid)
                {
                    maxid = val.Key;
                }
            }
            maxid++;
            playerWeapon newwp = new playerWeapon();
            newwp.mId = maxid;
            newwp.mIsUsed = false;
            newwp.mUsedRoleId = -1;
            newwp.mWeaponId = wpidx;
            structWeapon stwp = Global.mWeapons[wpidx];
            newwp.BulletNum = stwp.BulletNUm * 5;
            // Runs after mWeaponId is set because the charger size depends on which weapon this
            // is.
            newwp.BulletNumInCharger = newwp.getMaxBulletNumInCharge();
            mListWeapon.Add(newwp.mId, newwp);
            return newwp;
        }


        /// <summary>
        /// True if any owned instance has this weapon id, whether equipped or not.
        /// </summary>
        public static bool isGetWeapon(int wpid)
        {
            foreach (KeyValuePair<int, playerWeapon> val in mListWeapon)
            {
                if (val.Value.mWeaponId == wpid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both the used flag and the gun type must match. The default false looks for an
        /// unequipped weapon of the type.
        /// </summary>
        public static bool isGetWeaponType(GUN_TYPE gtype, bool used = false)
        {
            foreach (KeyValuePair<int, playerWeapon> val in mListWeapon)
            {
                if (val.Value.mIsUsed == used && val.Value.getWpData().mGunType == gtype)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool isGetEquip(int eqpid)
        {
            foreach (KeyValuePair<int, playerEquip> val in mListEquip)
            {
                if (val.Value.mEquipId == eqpid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the equipment table's type, regardless of whether the item is in use.
        /// </summary>
        public static bool isGetEquipByType(EQUIP_TYPE equipType)
        {
            foreach (KeyValuePair<int, playerEquip> val in mListEquip)
            {
                if (val.Value.getEquipData().mEquipTpe == equipType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same id scheme as addWeapon. The item starts unused with no role.
        /// </summary>
        public static playerEquip addEquip(int epidx)
        {
            int maxid = 0;
            foreach (KeyValuePair<int, playerEquip> val in mListEquip)
            {
                if (val.Key > maxid)
                {
                    maxid = val.Key;
                }
            }
            maxid++;
            playerEquip newep = new playerEquip();
            newep.mId = maxid;
            newep.mIsUsed = false;
            newep.mUsedRoleId = -1;
            newep.mEquipId = epidx;
            mListEquip.Add(newep.mId, newep);
            return newep;
        }

        /// <summary>
        /// mRoleId is the list count before the append, so it equals the new role's index.
        /// </summary>
        public static PlayerRole addRole(int idx = 0)
        {
            PlayerRole newRole = new PlayerRole();
            newRole.setRoleDataId(idx);
            newRole.mRoleId = mListRole.Count;
            mListRole.Add(newRole);
            return newRole;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public static playerWeapon getWeaponByGetIdx(int idx)
        {
            if (!mListWeapon.ContainsKey(idx))
            {
                return null;
            }
            return mListWeapon[idx];
        }
        public static playerEquip getEquipByGetIdx(int idx)
        {
            if (!mListEquip.ContainsKey(idx))
            {
                return null;
            }
            return mListEquip[idx];
        }

        /// <summary>
        /// Collects the level keys of the given type whose mTaskOpenByLevel is at most OpenedLevel,
        /// then picks one at random; the int Random.Range excludes its maximum, so any index is
        /// valid. level_reward1 fills slot 0 and every other type fills slot 1. With no level table
        /// or no candidates, nothing changes.
        /// </summary>
        public static void getEnableTaskLevel(level_Type type)
        {
            List<int> mInttemp = new List<int>();
            if (Global.mLevelData == null)
            {
                return;
            }
            foreach (KeyValuePair<int, LevelData> val in Global.mLevelData)
            {
                if (val.Value.mType == (int)type && val.Value.mTaskOpenByLevel <= OpenedLevel)
                {
                    mInttemp.Add(val.Key);
                }
            }
            if (mInttemp.Count <= 0)
            {
                return;
            }
            if (type == level_Type.level_reward1)
                mTaskLevelId0 = mInttemp[UnityEngine.Random.Range(0, mInttemp.Count)];
            else
            {
                mTaskLevelId1 = mInttemp[UnityEngine.Random.Range(0, mInttemp.Count)];
            }
        }

        /// <summary>
        /// Wraps the bytes in a stream so a cloud save goes through the same reader as the local
        /// file. iscloude makes the reader clear the collections first.
        /// </summary>
        public static void loadDataFromDataBuffer(byte[] data, bool iscloude = false)
        {
            BinaryReader mBr = new BinaryReader(new MemoryStream(data));
            readDataFromReader(mBr, iscloude);
        }

        /// <summary>
        /// The PlayerPrefs settings load first, whether or not the file exists; bool.Parse throws
        /// if a stored string is not "True" or "False". With no file, mAdsNum becomes 15 and false
        /// is returned, leaving the other fields as they were.
        /// </summary>
        public static bool loadDataFromFile()
        {
            Global.mAdsNum = PlayerPrefs.GetInt("AdsNum");
            Global.mFaceBookShareReward = bool.Parse(PlayerPrefs.GetString("fbshre", "False"));
            mIsTeachEquip = bool.Parse(PlayerPrefs.GetString("teachequip", "False"));
            Global.mFaceBookinviteReward = bool.Parse(PlayerPrefs.GetString("fbinvite", "False"));
            Global.mFaceBookWebReward = bool.Parse(PlayerPrefs.GetString("fbWeb", "True"));
            Global.mBuySth = bool.Parse(PlayerPrefs.GetString("buysth", "False"));
            Global.mAutoContral = bool.Parse(PlayerPrefs.GetString("contral", "True"));
            Global.mIsTeachedBuyBullet = bool.Parse(PlayerPrefs.GetString("mIsTeachedBuyBullet", "False"));
            WujinScore = PlayerPrefs.GetInt("wujinScore");
            m_exitViewCount = PlayerPrefs.GetInt("exitviewCount");

            FileStream fs = FileUtils.getFileStream(Global.mWritePath + "pdata.assets");
            if (fs == null)
            {
                Global.mAdsNum = 15;
                return false;
            }
            BinaryReader br = new BinaryReader(fs);

            readDataFromReader(br);
            fs.Close();
            fs.Dispose();
            // A player who has opened at least level 3 is treated as having finished the
            // bullet-buying tutorial.
            if (OpenedLevel >= 3 && !Global.mIsTeachedBuyBullet)
            {
                Global.mIsTeachedBuyBullet = true;
            }
            return true;
        }
        /// <summary>
        /// Reads fields in exactly the order savtoFile writes them, so both methods must change
        /// together. Without isClode the collections are appended to, and the dictionaries must be
        /// empty because Add throws on an existing key.
        /// </summary>
        public static void readDataFromReader(BinaryReader br, bool isClode = false)
        {
            mExitTime = br.ReadDouble();
            mCanGetDailyReward = br.ReadBoolean();
            mIsTeachGame0 = br.ReadBoolean();
            mIsTeachAddeuip = br.ReadBoolean();
            mIsTeachUpgrade = br.ReadBoolean();
            mTaskLevelId0 = br.ReadInt32();
            mTaskLevelId1 = br.ReadInt32();
            mTaskLevelTime0 = br.ReadSingle();
            mTaskLevelTime1 = br.ReadSingle();
            // Number of levels at save time. It sizes both the star section and the score section.
            int mStarNumCount = br.ReadInt32();
            // Per-save key written in clear. Each masked field below is XORed back, so with key
            // 1000 a stored 540 becomes 500.
            int tempKey = br.ReadInt32();
            mRewardDay = br.ReadInt32() ^ tempKey;
            mLastYear = br.ReadInt32() ^ tempKey;
            mLastMonth = br.ReadInt32() ^ tempKey;
            mLastDay = br.ReadInt32() ^ tempKey;
            if (isClode)
            {
                mStarNum.Clear();
            }
            for (int i = 0; i < mStarNumCount; i++)
            {
                mStarNum.Add(i, new List<int>(3));
                mStarNum[i].Add(br.ReadInt32());
                mStarNum[i].Add(br.ReadInt32());
                mStarNum[i].Add(br.ReadInt32());
            }
            // Pads levels added to the table since the save. For example, 20 saved levels with 25
            // now adds indices 20 to 24 with zero stars.
            if (Global.mLevelData.Count > mStarNumCount)
            {
                int tempLeveldataLen = Global.mLevelData.Count - mStarNumCount;
                for (int i = 0; i < tempLeveldataLen; i++)
                {
                    mStarNum.Add(i + mStarNumCount, new List<int>(3));
                    mStarNum[i + mStarNumCount].Add(0);
                    mStarNum[i + mStarNumCount].Add(0);
                    mStarNum[i + mStarNumCount].Add(0);
                }
            }

            mCurUsedPlayIdx = br.ReadInt32();
            // The file key is removed here, then each property setter re-masks the value with its
            // own new random key.
            Gold = br.ReadInt32() ^ tempKey;
            HpNum = br.ReadInt32() ^ tempKey;
            OpenedLevel = br.ReadInt32() ^ tempKey;
            Diamond = br.ReadInt32() ^ tempKey;
            Bomb1 = br.ReadInt32() ^ tempKey;
            Bomb2 = br.ReadInt32() ^ tempKey;
            if (isClode)
            {
                mLevelScore.Clear();
            }
            for (int i = 0; i < mStarNumCount; i++)
            {
                mLevelScore.Add(br.ReadInt32());
            }
            // Padded scores use -1, unlike the zero padding for stars.
            if (Global.mLevelData.Count > mStarNumCount)
            {
                int tempLeveldataLen = Global.mLevelData.Count - mStarNumCount;
                for (int i = 0; i < tempLeveldataLen; i++)
                {
                    mLevelScore.Add(-1);
                }
            }
            if (isClode)
            {
                mListWeapon.Clear();
                mListEquip.Clear();
                mListRole.Clear();
            }
            // Each weapon, equipment and role record decodes its own masked fields with the same
            // file key.
            int templen = br.ReadInt32();
            for (int i = 0; i < templen; i++)
            {
                playerWeapon newpw = new playerWeapon();
                newpw.readData(br, tempKey);
                mListWeapon.Add(newpw.mId, newpw);
            }
            int templen1 = br.ReadInt32();
            for (int i = 0; i < templen1; i++)
            {
                playerEquip newe = new playerEquip();
                newe.readData(br, tempKey);
                mListEquip.Add(newe.mId, newe);
            }
            int templen2 = br.ReadInt32();
            for (int i = 0; i < templen2; i++)
            {

                PlayerRole mPlayer = new PlayerRole();
                mPlayer.readData(br, tempKey);
                mListRole.Add(mPlayer);
            }
            mIsTeachChangeGun = br.ReadBoolean();
            misGetFbLoginGift = br.ReadBoolean();
            // From here each section is optional. When the stream ends, the method returns and the
            // later fields keep their current values or get the defaults set below.
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                return;
            }
            templen = br.ReadInt32();
            for (int i = 0; i < templen; i++)
            {
                // Values go through setAvhiveValue, so the array guard and the achievement flag
                // apply during loading too.
                setAvhiveValue(i, br.ReadInt32());
            }
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                // With no fragment section, every fragment in Global.mSuiPians is set to zero so
                // each index exists.
                for (int i = 0; i < Global.mSuiPians.Count; i++)
                {
                    setSuiPianNum(i, 0);
                }
                return;
            }
            else
            {
                templen = br.ReadInt32();
                for (int i = 0; i < templen; i++)
                {
                    int tt = br.ReadInt32();
                    // Negative stored counts are clamped to zero.
                    if (tt < 0)
                    {
                        tt = 0;
                    }
                    setSuiPianNum(i, tt);
                }
                // Fragments added to the table since the save are set to zero.
                if (templen < Global.mSuiPians.Count)
                {
                    for (int i = templen; i < Global.mSuiPians.Count; i++)
                    {
                        setSuiPianNum(i ,0);
                    }
                }
            }
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                // With no stamina section, stamina defaults to 10 with a timer of 360.
                Phy = 10;
                mPhyTime = 360;
                return;
            }
            else
            {
                Phy = br.ReadInt32();
                mPhyTime = br.ReadSingle();
            }
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                ActivityItem = 0;
                br.Close();
                return;
            }
            else
            {
                ActivityItem = br.ReadInt32();
            }
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                return;
            }
            // Multiplayer stats, read in the same order savtoFile writes them.
            m_MulityFirstRankNum = br.ReadInt32();
            m_MulityHighestScore = br.ReadInt32();
            m_MulityKillNum = br.ReadInt32();
            m_MulityPlayNum = br.ReadInt32();
            if (isClode)
            {
                mListRendItem.Clear();
            }
            // The count variable is reused for the rented-item list.
            templen2 = br.ReadInt32();
            for (int i = 0; i < templen2; i++)
            {
                NetRentItem newe = new NetRentItem();
                newe.readData(br);
                mListRendItem.Add(newe);
            }

            m_curMulityUsedHandgun = br.ReadInt32();
            m_curMulityUsedOtherGunIdx = br.ReadInt32();
            for (int i = 0; i < 5; i++)
            {
                m_curMulityUsedEquip[i] = br.ReadInt32();
            }

            // Online time and the gift index are the last optional fields.
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                return;
            }
            Global.m_onLineTimeAllDay = br.ReadSingle();
            Global.m_curGetGiftIdx = br.ReadInt32();

            br.Close();
        }
        /// <summary>
        /// Writes the count, then an int id and a double time for each sale item from two parallel
        /// lists. mCurSaleItemTime must have at least as many entries as mCurSaleItem.
        /// </summary>
        public static void saveSaleItem()
        {
            BinaryWriter mBw = FileUtils.CreateFileWithBinary(Global.mWritePath + "pdata_1.assets");
            mBw.Write(Global.mCurSaleItem.Count);
            for (int i = 0; i < Global.mCurSaleItem.Count; i++)
            {
                mBw.Write(Global.mCurSaleItem[i]);
                mBw.Write(Global.mCurSaleItemTime[i]);
            }
            mBw.Write(Global.m_playerPayNumber);
            mBw.Write(Global.m_zhongjilibaoTime);
            mBw.Flush();
            mBw.Close();
        }

        /// <summary>
        /// Appends to the Global sale lists without clearing them. The final double is optional,
        /// and a file without it leaves m_zhongjilibaoTime unchanged.
        /// </summary>
        public static void readSaleItem()
        {
            FileStream fs = FileUtils.getFileStream(Global.mWritePath + "pdata_1.assets");
            if (fs == null)
            {
                return;
            }
            BinaryReader br = new BinaryReader(fs);
            int templen = br.ReadInt32();
            for (int i = 0; i < templen; i++)
            {
                Global.mCurSaleItem.Add(br.ReadInt32());
                Global.mCurSaleItemTime.Add(br.ReadDouble());
            }
            Global.m_playerPayNumber = br.ReadInt32();
            if (br.BaseStream.Position >= br.BaseStream.Length)
            {
                br.Close();
                fs.Close();
                fs.Dispose();
                return;
            }
            Global.m_zhongjilibaoTime = br.ReadDouble();
            br.Close();
            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// Draws a new file key for each save and stamps mExitTime with the current UTC epoch
        /// seconds before writing.
        /// </summary>
        public static void savtoFile()
        {
            int tkey = UnityEngine.Random.Range(0, 65535);
            TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            mExitTime = ts.TotalSeconds;
            BinaryWriter mBw = FileUtils.CreateFileWithBinary(Global.mWritePath + "pdata.assets");
            mBw.Write(mExitTime);
            mBw.Write(mCanGetDailyReward);
            mBw.Write(mIsTeachGame0);
            mBw.Write(mIsTeachAddeuip);
            mBw.Write(mIsTeachUpgrade);
            mBw.Write(mTaskLevelId0);
            mBw.Write(mTaskLevelId1);
            mBw.Write(mTaskLevelTime0);
            mBw.Write(mTaskLevelTime1);
            // The level count is taken from the current table, so mStarNum and mLevelScore must
            // hold at least that many entries.
            mBw.Write(Global.mLevelData.Count);
            // The key is written in clear before the masked fields so readDataFromReader can
            // unmask them.
            mBw.Write(tkey);
            mBw.Write(mRewardDay ^ tkey);
            mBw.Write(mLastYear ^ tkey);
            mBw.Write(mLastMonth ^ tkey);
            mBw.Write(mLastDay ^ tkey);

            for (int i = 0; i < Global.mLevelData.Count; i++)
            {
                List<int> temp = mStarNum[i];
                mBw.Write(temp[0]);
                mBw.Write(temp[1]);
                mBw.Write(temp[2]);
            }
            mBw.Write(mCurUsedPlayIdx);
            // Each property unmasks its value, which is then XORed with the file key for storage.
            mBw.Write(Gold ^ tkey);
            mBw.Write(HpNum ^ tkey);
            mBw.Write(OpenedLevel ^ tkey);
            mBw.Write(Diamond ^ tkey);
            mBw.Write(Bomb1 ^ tkey);
            mBw.Write(Bomb2 ^ tkey);

            for (int i = 0; i < Global.mLevelData.Count; i++)
            {
                mBw.Write(mLevelScore[i]);
            }
            mBw.Write(mListWeapon.Count);
            foreach (KeyValuePair<int, playerWeapon> val in mListWeapon)
            {
                val.Value.writeData(mBw, tkey);
            }
            mBw.Write(mListEquip.Count);
            foreach (KeyValuePair<int, playerEquip> pq in mListEquip)
            {
                pq.Value.writeData(mBw, tkey);
            }
            mBw.Write(mListRole.Count);
            for (int i = 0; i < mListRole.Count; i++)
            {
                mListRole[i].writeData(mBw, tkey);
            }
            mBw.Write(mIsTeachChangeGun);
            mBw.Write(misGetFbLoginGift);

            // Achievement and fragment values are written unmasked. mSuipianNum is read by index 0
            // to Count-1, so its keys must be contiguous from zero.
            mBw.Write(mAchiveValues.Length);
            for (int i = 0; i < mAchiveValues.Length; i++)
            {
                mBw.Write(getAchiveValues(i));
            }
            mBw.Write(mSuipianNum.Count);
            for (int i = 0; i < mSuipianNum.Count; i++)
            {
                mBw.Write(getSuiPianNum(i));
            }
            // Stamina, its timer and the activity item count are written without the file key.
            mBw.Write(Phy);
            mBw.Write(mPhyTime);
            mBw.Write(ActivityItem);

            mBw.Write(m_MulityFirstRankNum);
            mBw.Write(m_MulityHighestScore);
            mBw.Write(m_MulityKillNum);
            mBw.Write(m_MulityPlayNum);
            //出租的武器列表
            mBw.Write(mListRendItem.Count);
            for (int i = 0; i < mListRendItem.Count; i++)
            {
                mListRendItem[i].writeData(mBw);
            }
            mBw.Write(m_curMulityUsedHandgun);
            mBw.Write(m_curMulityUsedOtherGunIdx);
            for (int i = 0; i < 5; i++)
            {
                // Writes exactly five equipment slots to match the fixed-size read.
                mBw.Write(m_curMulityUsedEquip[i]);
            }

            mBw.Write(Global.m_onLineTimeAllDay);
            mBw.Write(Global.m_curGetGiftIdx);

            mBw.Flush();
            mBw.Close();
        }

    }
}
