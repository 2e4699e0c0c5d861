/*
 * Defines binary records for rented items, weapons and equipment, each written and read field by
 * field with BinaryWriter and BinaryReader. In memory, weapon and equipment levels and weapon
 * bullet counts are XORed with a fresh random key per value. They are written XORed with a
 * caller-supplied key, so readData needs that same key and the same field order. Stats and prices
 * combine a level with base values and coefficients looked up by id in Global.mWeapons or
 * Global.mEquips.
 */
using UnityEngine;
namespace lormeRel
{
    public class NetRentItem
    {
        public int m_id;
        public int m_ItemId;
        public byte m_Type;
        public double m_startTime;

        /// <summary>
        /// Field order is the byte layout: a 4-byte id, a 4-byte item id, 1 type byte and an 8-byte
        /// double, 17 bytes in all. readData reads them back in the same order.
        /// </summary>
        public void writeData(System.IO.BinaryWriter bw)
        {
            bw.Write(m_id);
            bw.Write(m_ItemId);
            bw.Write(m_Type);
            bw.Write(m_startTime);
        }

        public void readData(System.IO.BinaryReader br)
        {
            m_id = br.ReadInt32();
            m_ItemId = br.ReadInt32();
            m_Type = br.ReadByte();
            m_startTime = br.ReadDouble();
        }
    }
    public class playerWeapon
    {
        public int mId;
        public int mWeaponId;
        public bool mIsUsed;
        public int mUsedRoleId;

        /// <summary>
        /// Each value field is paired with a key field: the stored field holds value XOR key, and
        /// the key changes on every set.
        /// </summary>
        private int mBulletNum;
        private int mBulletNumKey;
        private int mBulletInCharger;
        private int mBulletInChargerKey;

        /// <summary>
        /// Holds one masked level per weapon_attr_idx entry, indexed by the enum's integer value.
        /// </summary>
        private int[] mLevel = new int[(int)weapon_attr_idx.weapon_attr_idx_count];
        private int[] mLevelKey = new int[(int)weapon_attr_idx.weapon_attr_idx_count];

        public playerWeapon()
        {
            // Going through setLevel gives each level its own random key.
            for (int i = 0; i < (int)weapon_attr_idx.weapon_attr_idx_count; ++i)
            {
                setLevel(i, 0);
            }
        }

        /// <summary>
        /// Writes id, weapon id, used flag and role id, then every level, then the total and
        /// charger bullet counts. The last two groups are XORed with key, so a level of 5 with key
        /// 3 is written as 6.
        /// </summary>
        public void writeData(System.IO.BinaryWriter bw, int key)
        {
            bw.Write(mId);
            bw.Write(mWeaponId);
            bw.Write(mIsUsed);
            bw.Write(mUsedRoleId);
            for (int i = 0; i < (int)weapon_attr_idx.weapon_attr_idx_count; ++i)
            {
                bw.Write(getLevel(i) ^ key);
            }

            bw.Write(BulletNum ^ key);
            bw.Write(BulletNumInCharger ^ key);
        }

        /// <summary>
        /// Needs the key used by writeData, since XOR undoes itself: 6 XOR 3 gives back 5. That
        /// value is then re-masked with a new random key by setLevel or the property setter.
        /// </summary>
        public void readData(System.IO.BinaryReader br, int key)
        {
            mId = br.ReadInt32();
            mWeaponId = br.ReadInt32();
            mIsUsed = br.ReadBoolean();
            mUsedRoleId = br.ReadInt32();

            for (int i = 0; i < (int)weapon_attr_idx.weapon_attr_idx_count; ++i)
            {
                setLevel(i, br.ReadInt32() ^ key);

            }

            BulletNum = br.ReadInt32() ^ key;
            BulletNumInCharger = br.ReadInt32() ^ key;

        }

        /// <summary>
        /// The getter unmasks the value. The setter draws a key from 0 to 65534, because the
        /// integer Random.Range excludes its upper bound, and stores value XOR key.
        /// </summary>
        public int BulletNum 
        {
            get
            {
                return mBulletNum ^ mBulletNumKey;
            }
            set
            {
                mBulletNumKey = Random.Range(0, 65535);
                mBulletNum = value ^ mBulletNumKey;
            }
        }
        public int BulletNumInCharger 
        {
            get
            {
                return mBulletInCharger ^ mBulletInChargerKey;
            }
            set
            {
                mBulletInChargerKey = Random.Range(0, 65535);
                mBulletInCharger = value ^ mBulletInChargerKey;
            }
        }
        /// <summary>
        /// Gives the base bullet count plus the coefficient times the bulletNum level. The ByLevel
        /// variants apply the same formula to a given level instead of the stored one.
        /// </summary>
        public int getMaxBulletNumInCharge()
        {
            structWeapon _data = getWpData();
            return _data.BulletNUm + _data.BulletNUmCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletNum);
        }
        public int getMaxBulletNumInChargeByLevel(int level)
        {
            structWeapon _data = getWpData();
            return _data.BulletNUm + _data.BulletNUmCoe * level;
        }
        public int getLevel(int idx)
        {
            return mLevel[idx] ^ mLevelKey[idx];
        }
        public void setLevel(int idx, int value)
        {
            // Raises the max_lv_weapon achievement value only when this weapon is in the player's
            // list, the new level beats the recorded one and Global.mNeedLoad is false.
            if (PlayerData.mListWeapon.ContainsKey(mId) && value > PlayerData.getAchiveValues((int)en_Achivement.max_lv_weapon) && !Global.mNeedLoad)
            {
                PlayerData.setAvhiveValue((int)en_Achivement.max_lv_weapon, value);
            }

            mLevelKey[idx] = Random.Range(0, 65535);
            mLevel[idx] = value ^ mLevelKey[idx];
        }

        /// <summary>
        /// Uses the same linear pattern: atk level 3 with Atk 10 and AtkCoe 2 gives 16.
        /// </summary>
        public float getAtk()
        {
            structWeapon _wpData = getWpData();
            return _wpData.Atk + _wpData.AtkCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_atk);
        }
        public float getAtkByLevel(int level)
        {
            structWeapon _wpData = getWpData();
            return _wpData.Atk + _wpData.AtkCoe * level;
        }

        public float getBulletTime()
        {
            structWeapon _data = getWpData();
            return _data.BulletTime + _data.BulletTimeCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_bulletTime);
        }
        public float getBulletTimeByLevel(int level)
        {
            structWeapon _data = getWpData();
            return _data.BulletTime + _data.BulletTimeCoe * level;
        }

        public float getFireRate()
        {
            structWeapon _data = getWpData();
            return _data.FireRate + _data.FireRateCoe * getLevel((int)weapon_attr_idx.weapon_attr_idx_rps);
        }
        public float getFireRateByLecel(int level)
        {
            structWeapon _data = getWpData();
            return _data.FireRate + _data.FireRateCoe * level;
        }

        /// <summary>
        /// Indexes Global.mWeapons by mWeaponId, so every stat and price method relies on that
        /// table holding this id.
        /// </summary>
        public structWeapon getWpData()
        {
            return Global.mWeapons[mWeaponId];
        }


        public int getUpGradePrice(weapon_attr_idx idx)
        {
            return getUpGradePriceByLevel(idx, getLevel((int)idx));
        }
        /// <summary>
        /// Gives the price for going from curlevel to the next level: at curlevel 2 the factor is
        /// 0.12*3*3+1 = 2.08, so AtkGold 100 costs 208.
        /// </summary>
        public int getUpGradePriceByLevel(weapon_attr_idx idx, int curlevel)
        {
            int _curlevel = curlevel + 1;
            return (int)((0.12f * _curlevel * _curlevel + 1) * getWpData().AtkGold);
        }
        /// <summary>
        /// Adds 20% of what the atk upgrades cost to SellGold. At atk level 2 with AtkGold 100, the
        /// upgrades cost 112 and 148, so 260 * 0.2 = 52 is added.
        /// </summary>
        public int getSellPrice()
        {

            int _oldGold = 0;
            int _oldlv = getLevel((int)weapon_attr_idx.weapon_attr_idx_atk);
            for (int i = 0; i < _oldlv; ++i)
            {
                _oldGold += getUpGradePriceByLevel(weapon_attr_idx.weapon_attr_idx_atk, i);
            }
            return getWpData().SellGold + (int)(_oldGold * 0.2f);
        }
    }

    public class playerEquip
    {
        public int mId;
        public int mEquipId;
        public bool mIsUsed;
        public int mUsedRoleId;
        private int[] mLevel = new int[(int)equip_attr_idx.equip_attr_idx_count];
        private int[] mLevelKey = new int[(int)equip_attr_idx.equip_attr_idx_count];


        /// <summary>
        /// Sets the def, hp and spell levels through SetLevel so each gets its own random key.
        /// </summary>
        public playerEquip()
        {
            SetLevel((int)equip_attr_idx.equip_attr_idx_def, 0);
            SetLevel((int)equip_attr_idx.equip_attr_idx_hp, 0);
            SetLevel((int)equip_attr_idx.equip_attr_idx_spell, 0);
        }

        /// <summary>
        /// Uses the same layout as playerWeapon.writeData, minus the bullet counts; each level is
        /// XORed with key.
        /// </summary>
        public void writeData(System.IO.BinaryWriter bw, int key)
        {
            bw.Write(mId);
            bw.Write(mEquipId);
            bw.Write(mIsUsed);
            bw.Write(mUsedRoleId);
            for (int i = 0; i < (int)equip_attr_idx.equip_attr_idx_count; ++i)
            {
                bw.Write(Level(i) ^ key);
            }
        }
        public void readData(System.IO.BinaryReader br, int key)
        {
            mId = br.ReadInt32();
            mEquipId = br.ReadInt32();
            mIsUsed = br.ReadBoolean();
            mUsedRoleId = br.ReadInt32();
            for (int i = 0; i < (int)equip_attr_idx.equip_attr_idx_count; ++i)
            {
                SetLevel(i, br.ReadInt32() ^ key);
            }
        }

        public structEquip getEquipData()
        {
            return Global.mEquips[mEquipId];
        }

        public float getHp()
        {
            return getEquipData().AddHp + getEquipData().HpCoe * Level((int)equip_attr_idx.equip_attr_idx_hp);
        }
        public float getHpByLevel(int level)
        {
            return getEquipData().AddHp + getEquipData().HpCoe * level;
        }

        public float getDef()
        {
            return getEquipData().Defense + getEquipData().DefenseCoe * Level((int)equip_attr_idx.equip_attr_idx_def);
        }
        public float getDefByLevel(int level)
        {
            return getEquipData().Defense + getEquipData().DefenseCoe * level;
        }

        public void SetLevel(int idx, int value)
        {
            // Unlike playerWeapon.setLevel, this raises max_lv_equip without checking that the
            // item is in the player's list.
            if (value > PlayerData.getAchiveValues((int)en_Achivement.max_lv_equip) && !Global.mNeedLoad)
            {
                PlayerData.setAvhiveValue((int)en_Achivement.max_lv_equip, value);
            }

            mLevelKey[idx] = UnityEngine.Random.Range(0, 65535);
            mLevel[idx] = value ^ mLevelKey[idx];
        }
        public int Level(int idx)
        {
            return mLevel[idx] ^ mLevelKey[idx];
        }

        /// <summary>
        /// Prices the next level quadratically from HpGold: at level 1 the factor is 0.12*2*2+1 =
        /// 1.48.
        /// </summary>
        public int getUpgradePrice(equip_attr_idx idx)
        {
            int _curlevel = Level((int)idx) + 1;
            return (int)((0.12f * _curlevel * _curlevel + 1) * getEquipData().HpGold);
        }
        /// <summary>
        /// Prices linearly as (curlevel + 1) * HpGold, so curlevel 2 with HpGold 10 costs 30.
        /// </summary>
        public int getUpgradePriceByLevel(equip_attr_idx idx, int curlevel)
        {
            return (curlevel + 1) * getEquipData().HpGold;
        }

        /// <summary>
        /// Sums the linear prices for the hp levels below the current one: at level 3 with HpGold
        /// 10 that is 10+20+30 = 60, adding 12 to SellGold.
        /// </summary>
        public int getSellPrice()
        {
            int _oldGold = 0;
            int _oldlv = Level((int)equip_attr_idx.equip_attr_idx_hp);
            for (int i = 0; i < _oldlv; ++i)
            {
                _oldGold += getUpgradePriceByLevel(equip_attr_idx.equip_attr_idx_hp, i);
            }
            return getEquipData().SellGold + (int)(_oldGold * 0.2f);
        }
    }
} 
