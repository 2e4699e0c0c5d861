using System.Collections.Generic;

namespace lormeRel {
    /// <summary>
    /// A row of weapon.xml (Weapons/Gun), filled by GameLoder.initData and kept in Global.mWeapons.
    /// </summary>
    public struct structWeapon {
        public int mId;
        public string mName;
        public float Atk;
        public float Penetration;
        public float FireRate;
        public int BulletNUm;
        public float BulletTime;
        public float MoveMole;
        public GUN_TYPE mGunType;
        public float mCrit;
        public float mContinueDamage;
        public float DisDefense;
        public float mAtkDistance;
        public string mDescrib;
        public string mSpineTexture;
        public string mIcon;
        public float AtkCoe;
        public float BulletTimeCoe;
        public float FireRateCoe;
        public int BulletNUmCoe;
        public int AtkGold;
        // Below 0 the weapon is hidden from the arsenal.
        public int BuyType;
        public int Price;
        public int SellGold;
        public string mBulletPrefab;
        public string mShootSound;
        public string mLoadBulletSound;
        // Fragment ids needed to craft it, with the count of each kept XOR-masked like the save.
        public int[] mNeedSuiPianIdx;
        public int[] suipianNum;
        public int[] suipianNumKey;
        public string mfenjiIcon;
        public int xingji;

        public void setSuipianNum(int i, int num) {
            suipianNumKey[i] = UnityEngine.Random.Range(0, 65535);
            suipianNum[i] = num ^ suipianNumKey[i];
        }

        public int GetSuiPianeNum(int i) {
            return suipianNum[i] ^ suipianNumKey[i];
        }

        // Enough of every fragment to craft it now.
        public bool enableHeCheng() {
            return GameTables.enoughSuiPian(mNeedSuiPianIdx, suipianNum, suipianNumKey);
        }
    }

    /// <summary>
    /// A row of equip.xml (Equips/Item), kept in Global.mEquips.
    /// </summary>
    public struct structEquip {
        public int mId;
        public string mName;
        public float Defense;
        public float MoveMole;
        public float AddHp;
        public EQUIP_TYPE mEquipTpe;
        public string mDescrib;
        public string mSpineTexture;
        public string mIcon;
        public float DefenseCoe;
        public float HpCoe;
        public int HpGold;
        public int Price;
        public int SellGold;
        public int BuyType;
        public int[] mNeedSuiPianIdx;
        public int[] suipianNum;
        public int[] suipianNumKey;
        public string mfenjiIcon;
        public int xingji;
        public string mRoleIcon;
        // The set this piece belongs to; mBufferData is indexed by BUFFER_TYPE.
        public int mBufferId;
        public float[] mBufferData;
        public string mBufferStr;

        public void setSuipianNum(int i, int num) {
            suipianNumKey[i] = UnityEngine.Random.Range(0, 65535);
            suipianNum[i] = num ^ suipianNumKey[i];
        }

        public int GetSuiPianeNum(int i) {
            return suipianNum[i] ^ suipianNumKey[i];
        }

        public bool enableHeCheng() {
            return GameTables.enoughSuiPian(mNeedSuiPianIdx, suipianNum, suipianNumKey);
        }
    }

    static class GameTables {
        // The player holds at least the masked count of each needed fragment.
        internal static bool enoughSuiPian(int[] ids, int[] nums, int[] keys) {
            for (int i = 0; i < ids.Length; i++) {
                if (PlayerData.getSuiPianNum(ids[i]) < (nums[i] ^ keys[i])) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// A skill; each value grows by its coefficient a level (ValuesN + ValuesNcoe * level).
    /// </summary>
    public struct structSkill {
        public int mId;
        public string mDescrib;
        public string mDescrib2;
        public float Values1;
        public float Values1coe;
        public float Values2;
        public float Values2coe;
        public float Values3;
        public float Values3coe;
        public int mMaxLevel;
        public List<int> mlockList;
        public List<int> mlockListLevel;
    }

    /// <summary>
    /// A row of box.xml (Boxs/Item): what a box or a killed monster drops, with the weights.
    /// </summary>
    public struct structBox {
        public int mId;
        public string mName;
        public string mDescrib;
        public int[] mDropWps;
        public int[] mWpsRdm;
        public int[] mDropEps;
        public int[] mEpsRdm;
        public string mPrefab;
        public string mAnimaName;
        // PROP_ITEM values with their weights.
        public int[] mDropType;
        public int[] mDropTypeRdm;
        public int minNormalNum;
        public int maxNormalNum;
        public int minGoldNum;
        public int maxGoldNum;
        public int minBulletNum;
        public int maxBulletNum;
        public int[] mSuipianIdx;
        public int[] mSuipianRdm;
        public int[][] mSuipianNum;
        public int mSuipTypeMinNum;
    }

    /// <summary>
    /// A row of shop.xml (Shop/Item); Price is in cents for real-money items.
    /// </summary>
    public struct shopData {
        public int mId;
        public string mName;
        public string mDescrib;
        public int Price;
        public payType mPayType;
        public string mIcon;
        public string mIcon2;
        public int mPageIdx;
        public string mPriceIcon;
        public string mPriceIcon2;
        public int Price2;
    }

    /// <summary>
    /// A row of role.xml (Roles/Item).
    /// </summary>
    public struct roleData {
        public int mId;
        public string mName;
        public string mDescrib;
        public int HP;
        public int MoveSpd;
        public int[] mNormalSkill;
        public int[] mSpecilSkill;
        public string mPrefab;
    }

    /// <summary>
    /// A buffer bought before an endless run (wujinBuffer.xml, Buffers/Item).
    /// </summary>
    public struct wujingBufferData {
        public int mId;
        public string mName;
        public string mDescrib;
        public int Price;
        public string mIcon;
    }

    /// <summary>
    /// A fragment (suipian.xml, SuiPian/Item); mPtype 0 is priced in gold.
    /// </summary>
    public struct suiPianData {
        public int mId;
        public string mName;
        public string mDescrib;
        public int Level;
        public string mIcon;
        public string mDropAction;
        public int Price;
        public int mPtype;
    }

    /// <summary>
    /// A row of level.xml (Levels/Item); mType is a level_Type.
    /// </summary>
    public struct LevelData {
        public int mId;
        public string mName;
        public int ExpNum;
        public float ExpNumCoe;
        public int Gold;
        public int GoldCoe;
        public int mPower;
        public int OpenLevel;
        public int mType;
        public int mTaskOpenByLevel;
        public List<int> mTaskIds;
        public string mIcon;
        public string mDescrib;
        public string mPrefab;
        public float mTimeLimit;
        public string mMusic;
        public int[] suipianIdx;
        public int mStarNum;
        public int RewardId;
        public int mrewardType;
    }

    /// <summary>
    /// A row of achivement.xml (Achivement/Item); Values is the target.
    /// </summary>
    public struct AchivementData {
        public int mId;
        public string mName;
        public string mDescrib;
        public int mRewardType;
        public int RewadrNum;
        public string mIcon;
        public int Values;
    }
}
