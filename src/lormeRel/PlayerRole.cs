/*
 * Holds one player character's saved state and works out its combat numbers from it. Level,
 * Experience, SkillPoint, Hp and MoveSpd each live in a value field paired with a key field: every
 * set draws a fresh random key and stores value XOR key, and every get XORs the pair back. Skill
 * levels go through a fixed linear transform instead. writeData and readData stream the same
 * fields in the same order, so the two must change together. The stat getters resolve the equipped
 * weapon and armour slots through PlayerData and the static tables in Global. They add per-piece
 * values plus a set bonus, which applies only when enough pieces share one buffer id.
 */
using UnityEngine;
using System.Collections.Generic;
namespace lormeRel
{
    /** 玩家角色类. */
    public class PlayerRole
    {
        /// <summary>
        /// Identifier written first in the save record; in this class only writeData and readData
        /// touch it.
        /// </summary>
        public int mRoleId;
        /// <summary>
        /// Key into Global.mRoledata; getRoleData and every skill lookup use it, so it must name a
        /// valid entry before those are called.
        /// </summary>
        public int mRoleDataId;
        /// <summary>
        /// Paired with mLevelKey: this field holds the level XOR the key, not the plain level, so
        /// read and write it only through the Level property.
        /// </summary>
        private int mLevel;
        private int mLevelKey;
        /// <summary>
        /// Same XOR pairing as mLevel, for the Experience property.
        /// </summary>
        private int mExperience;
        private int mExperienceKey;
        /// <summary>
        /// Same pairing, for SkillPoint; the constructor does not set it, and while both fields are
        /// still zero the getter returns 0.
        /// </summary>
        private int mSkillPoint;
        private int mSkillPointKey;
        /// <summary>
        /// Three weapon slots. Each entry is an index for PlayerData.getWeaponByGetIdx, and -1
        /// marks an empty slot. The wpidx parameters of the weapon getters pick a slot here, so
        /// they must be 0 to 2.
        /// </summary>
        public int[] mCurUsedWeapon = new int[3] { -1, -1, -1 };
        /// <summary>
        /// The five armour slots use the same rule: an index for PlayerData.getEquipByGetIdx, or -1
        /// when nothing is worn. Every stat and set-bonus method visits them in the same order:
        /// cap, vest, gloves, trousers, boots.
        /// </summary>
        public int mCurUsedCap = -1;
        public int mCurUsedVest = -1;
        public int mCurUsedGloves = -1;
        public int mCurUsedTrousers = -1;
        public int mCurUsedBoots = -1;
        /// <summary>
        /// Hp and MoveSpd use the same value XOR key pairing; until setRoleDataId or readData
        /// assigns them, both fields are zero and the getters return 0.
        /// </summary>
        private int mHp;
        private int mHpKey;
        private int mMoveSpd;
        private int mMoveSpdKey;

        /** 普通级别. */
        private int[] mNormalSkillLevel = new int[5];

        /** 特殊级别. */
        private int[] mSpecialSkillLevel = new int[5];

        /** 构造函数. */
        public PlayerRole()
        {
            // Goes through the properties so each stat gets its own random key. The skill setters
            // store level 0 as 735 rather than 0, so the arrays are never left in their raw
            // all-zero state.
            Level = 0;
            Experience = 0;
            for (int i = 0; i < 5; i++)
            {
                this.setNormalSkillLevel(i, 0);
                this.setSpecialSkillLevel(i, 0);
            }
        }

        /** 写入存档. */
        public void writeData(System.IO.BinaryWriter bw, int key)
        {
            // Record layout, all as 32-bit ints: role id, data id, then Level, Experience and
            // SkillPoint (each XORed with the caller's key). Next come three weapon slots, five
            // armour slots, ten skill levels alternating normal and special, and finally MoveSpd
            // and Hp. That is 25 ints, or 100 bytes, and readData expects exactly this order.
            bw.Write(this.mRoleId);
            bw.Write(this.mRoleDataId);
            // The properties return plain values, so the file holds value XOR the caller's key,
            // not the masked in-memory field. For example, Level 3 with key 5 is written as 6.
            bw.Write(this.Level ^ key);
            bw.Write(this.Experience ^ key);
            bw.Write(this.SkillPoint ^ key);
            for (int i = 0; i < 3; i++)
            {
                bw.Write(this.mCurUsedWeapon[i]);
            }

            bw.Write(this.mCurUsedCap);
            bw.Write(this.mCurUsedVest);
            bw.Write(this.mCurUsedGloves);
            bw.Write(this.mCurUsedTrousers);
            bw.Write(this.mCurUsedBoots);
            for (int i = 0; i < 5; i++)
            {
                // The decoded levels are written, not the stored level * 23 + 735 form. The pairs
                // interleave, so slot i's normal level comes just before its special level.
                bw.Write(this.getNormalSkillLevel(i));
                bw.Write(this.getSpecialSkillLevel(i));
            }

            // MoveSpd and Hp are written without the key, and readData reads them back raw to
            // match.
            bw.Write(this.MoveSpd);
            bw.Write(this.Hp);
        }

        /** 读取存档. */
        public void readData(System.IO.BinaryReader br, int key)
        {
            // Must mirror writeData field for field. If the stream ends early, BinaryReader
            // throws, and the fields already assigned keep their new values.
            this.mRoleId = br.ReadInt32();
            this.mRoleDataId = br.ReadInt32();
            // XORing again with the same key undoes the write step: 6 read back with key 5 gives
            // 3. The property setter then draws a new in-memory key, unrelated to the file key.
            this.Level = br.ReadInt32() ^ key;
            this.Experience = br.ReadInt32() ^ key;
            this.SkillPoint = br.ReadInt32() ^ key;
            for (int i = 0; i < 3; i++)
            {
                this.mCurUsedWeapon[i] = br.ReadInt32();
            }

            this.mCurUsedCap = br.ReadInt32();
            this.mCurUsedVest = br.ReadInt32();
            this.mCurUsedGloves = br.ReadInt32();
            this.mCurUsedTrousers = br.ReadInt32();
            this.mCurUsedBoots = br.ReadInt32();
            for (int i = 0; i < 5; i++)
            {
                // Levels go back through the setters so they are re-encoded into the stored form
                // before any getter reads them.
                this.setNormalSkillLevel(i, br.ReadInt32());
                this.setSpecialSkillLevel(i, br.ReadInt32());
            }

            // Assigned directly from the file, not through setRoleDataId, so the saved Hp and
            // MoveSpd are kept rather than reset to the role table's base values.
            this.MoveSpd = br.ReadInt32();
            this.Hp = br.ReadInt32();
        }

        /// <summary>
        /// 技能点.
        /// </summary>
        /// <value>The skill point.</value>
        public int SkillPoint
        {
            get
            {
                // XOR with the same key reverses the set: 12 stored with key 40000 becomes 12 ^
                // 40000, and XORing that with 40000 returns 12.
                return this.mSkillPoint ^ this.mSkillPointKey;
            }

            set
            {
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so the key
                // runs from 0 to 65534 and only the low 16 bits of the value change. A new key is
                // drawn on every assignment.
                this.mSkillPointKey = UnityEngine.Random.Range(0, 65535);
                this.mSkillPoint = value ^ this.mSkillPointKey;
            }
        }

        #region 技能相关
        /** 设置普通技能级别. */
        public void setNormalSkillLevel(int idx, int level)
        {
            // Stored as level * 23 + 735 and decoded by the getter: level 2 is stored as 781, and
            // (781 - 735) / 23 gives 2. idx must be 0 to 4, or the array access throws.
            this.mNormalSkillLevel[idx] = (level * 23 + 735);
        }

        /** 获取普通技能级别. */
        public int getNormalSkillLevel(int idx)
        {
            // Exact inverse of the setter for any level written through it, negatives included: -1
            // is stored as 712 and decodes as -23 / 23 = -1.
            return (this.mNormalSkillLevel[idx] - 735) / 23;
        }

        /** 设置特殊技能级别. */
        public void setSpecialSkillLevel(int idx, int level)
        {
            this.mSpecialSkillLevel[idx] = (level * 23 + 735);
        }

        /** 获取特殊技能级别. */
        public int getSpecialSkillLevel(int idx)
        {
            return (this.mSpecialSkillLevel[idx] - 735) / 23;
        }

        /// <summary>
        /// 获取普通技能的信息
        /// </summary>
        /// <returns>The normal skill.</returns>
        /// <param name="idx">Index.</param>
        public structSkill getNormalSkill(int idx)
        {
            // idx is a slot 0 to 4 in the role's normal skill list. The id found there keys
            // Global.mSkills, and the same slot index picks the level in getNormalSkillLevel.
            roleData data = this.getRoleData();
            int normalSkillId = data.mNormalSkill[idx];

            return Global.mSkills[normalSkillId];
        }

        /** 获取技能是否打开了. */
        public bool cheachSkillIsOpen(int skillIdx)
        {
            // skillIdx is compared with the skill ids in slots 0 to 4, checking the normal list
            // before the special one within each slot. The first slot that matches decides the
            // answer, so an id listed twice is judged only by its first match, and an id in
            // neither list is not open.
            roleData data = this.getRoleData();
            for (int i = 0; i < 5; i++)
            {
                if (data.mNormalSkill[i] == skillIdx)
                {
                    // Open means a level above 0, so a new role, whose levels the constructor sets
                    // to 0, has every skill closed.
                    if (this.getNormalSkillLevel(i) > 0)
                    {
                        return true;
                    }

                    return false;
                }
                else if (data.mSpecilSkill[i] == skillIdx)
                {
                    if (this.getSpecialSkillLevel(i) > 0)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }

        /** 获取技能级别. */
        public int getSkillLevel(int skillIdx)
        {
            // Same scan order as cheachSkillIsOpen, but it returns the matched slot's level. -1
            // means the id is in neither list, which lets callers tell a missing skill from one at
            // level 0.
            roleData data = this.getRoleData();
            for (int i = 0; i < 5; i++)
            {
                if (data.mNormalSkill[i] == skillIdx)
                {
                    return this.getNormalSkillLevel(i);
                }
                else if (data.mSpecilSkill[i] == skillIdx)
                {
                    return this.getSpecialSkillLevel(i);
                }
            }

            return -1;
        }

        /// <summary>
        ///  获取特殊技能信息.
        /// </summary>
        /// <returns>The special skill.</returns>
        /// <param name="idx">Index.</param>
        public structSkill getSpecialSkill(int idx)
        {
            roleData data = this.getRoleData();
            // idx picks a slot in the special list, which pairs with getSpecialSkillLevel the same
            // way the normal list pairs with its getter.
            int specialSkillId = data.mSpecilSkill[idx];

            return Global.mSkills[specialSkillId];
        }

        /// <summary>
        /// 获取普通技能的描述
        /// </summary>
        /// <returns>The normal skill des data.</returns>
        /// <param name="idx">Index.</param>
        public string getNormalSkillDesData(int idx)
        {
            // Fills the description template for the stored level: each of %A, %B and %C becomes
            // base value plus coefficient times level. With Values1 10, Values1coe 2.5 and level
            // 3, %A becomes 17.5.
            structSkill normalSkill = this.getNormalSkill(idx);
            string des = normalSkill.mDescrib;
            string str = ""; 
            // Only this first step reads des; if the template has no %A, str takes des unchanged
            // so the %B and %C steps still work on it.
            if (des.Contains("%A"))
            {
                float datavalue = normalSkill.Values1 + normalSkill.Values1coe * this.getNormalSkillLevel(idx);
                // string.Replace swaps every occurrence of the placeholder. The float becomes text
                // through its default formatting, which follows the current culture's number
                // format.
                str = des.Replace("%A", "" + datavalue);
            }
            else
            {
                str = des;
            }

            if (str.Contains("%B"))
            {
                // Each placeholder has its own base and coefficient pair, and the checks are
                // independent, so a template may use any subset of the three.
                float datavalue = normalSkill.Values2 + normalSkill.Values2coe * this.getNormalSkillLevel(idx);
                str = str.Replace("%B", "" + datavalue);

            }

            if (str.Contains("%C"))
            {
                float datavalue = normalSkill.Values3 + normalSkill.Values3coe * this.getNormalSkillLevel(idx);
                str = str.Replace("%C", "" + datavalue);

            }

            return str;
        }

        /// <summary>
        /// 获取普通技能的描述
        /// </summary>
        /// <returns>The normal skill des data.</returns>
        /// <param name="idx">Index.</param>
        public string getNormalSkillDesDataByLevel(int idx, int level)
        {
            // Same substitution as getNormalSkillDesData, but with the caller's level instead of
            // the stored one, so text for any level can be produced without changing the role.
            structSkill normalSkill = this.getNormalSkill(idx);
            string des = normalSkill.mDescrib;
            string str = "";

            if (des.Contains("%A"))
            {
                // At level 0 the value is just Values1; the coefficient scales linearly from
                // there.
                float datavalue = normalSkill.Values1 + normalSkill.Values1coe * level;
                str = des.Replace("%A", "" + datavalue);
            }
            else
            {
                str = des;
            }

            if (str.Contains("%B"))
            {
                float datavalue = normalSkill.Values2 + normalSkill.Values2coe * level;
                str = str.Replace("%B", "" + datavalue);

            }

            if (str.Contains("%C"))
            {
                float datavalue = normalSkill.Values3 + normalSkill.Values3coe * level;
                str = str.Replace("%C", "" + datavalue);

            }

            return str;
        }

        /// <summary>
        /// 获取特殊技能描述
        /// </summary>
        /// <returns>The special skill des data.</returns>
        /// <param name="idx">Index.</param>
        public string getSpecialSkillDesData(int idx)
        {
            // Mirrors getNormalSkillDesData over the special list, reading the level from the same
            // slot index idx.
            structSkill specialSkill = this.getSpecialSkill(idx);
            string des = specialSkill.mDescrib;
            string str = "";
            if (des.Contains("%A"))
            {
                float datavalue = specialSkill.Values1 + specialSkill.Values1coe * this.getSpecialSkillLevel(idx);
                str = des.Replace("%A", "" + datavalue);
            }
            else
            {
                str = des;
            }

            if (str.Contains("%B"))
            {
                float datavalue = specialSkill.Values2 + specialSkill.Values2coe * this.getSpecialSkillLevel(idx);
                str = str.Replace("%B", "" + datavalue);
            }

            if (str.Contains("%C"))
            {
                float datavalue = specialSkill.Values3 + specialSkill.Values3coe * this.getSpecialSkillLevel(idx);
                str = str.Replace("%C", "" + datavalue);
            }

            return str;
        }

        /// <summary>
        /// 获取特殊技能描述
        /// </summary>
        /// <returns>The special skill des data.</returns>
        /// <param name="idx">Index.</param>
        public string getSpecialSkillDesDataByLevel(int idx, int level)
        {
            // Special-list version of the by-level text; the stored special level is not read.
            structSkill specialSkill = this.getSpecialSkill(idx);
            string des = specialSkill.mDescrib;
            string str = "";
            if (des.Contains("%A"))
            {
                float datavalue = specialSkill.Values1 + specialSkill.Values1coe * level;
                str = des.Replace("%A", "" + datavalue);
            }
            else
            {
                str = des;
            }

            if (str.Contains("%B"))
            {
                float datavalue = specialSkill.Values2 + specialSkill.Values2coe * level;
                str = str.Replace("%B", "" + datavalue);
            }

            if (str.Contains("%C"))
            {
                float datavalue = specialSkill.Values3 + specialSkill.Values3coe * level;
                str = str.Replace("%C", "" + datavalue);
            }

            return str;
        }
#endregion
        /// <summary>
        /// 设置角色元数据.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void setRoleDataId(int id)
        {
            // Besides the id, this resets Hp and MoveSpd to the table's base values, so calling it
            // after readData replaces the restored values. mRoleDataId is assigned before the
            // table lookup.
            mRoleDataId = id;
            roleData rd = Global.mRoledata[id];
            Hp = rd.HP;
            MoveSpd = rd.MoveSpd;
        }

        /// <summary>
        /// 获取角色元数据.
        /// </summary>
        /// <returns></returns>
        public roleData getRoleData()
        {
            // Looked up on every call rather than cached, so a change to mRoleDataId takes effect
            // at the next skill or data query.
            return Global.mRoledata[mRoleDataId];
        }

        /// <summary>
        /// 角色生命值.
        /// </summary>
        /// <value>The hp.</value>
        public int Hp
        {
            get
            {
                // Same key XOR decoding as the other paired properties.
                return mHpKey ^ mHp;
            }

            set
            {
                mHpKey = UnityEngine.Random.Range(0, 65535);
                mHp = mHpKey ^ value;
            }
        }

        /// <summary>
        /// 角色移动速度.
        /// </summary>
        /// <value>The move speed.</value>
        public int MoveSpd
        {
            get
            {
                return mMoveSpdKey ^ mMoveSpd;
            }

            set
            {
                mMoveSpdKey = UnityEngine.Random.Range(0, 65535);
                mMoveSpd = mMoveSpdKey ^ value;
            }
        }

        /// <summary>
        /// 下一级等级所需的经验值.
        /// </summary>
        /// <returns>The level exp.</returns>
        public int nextLevelExp()
        {
           // Computes 4 * (Level + 1)^4 + 200: level 0 needs 204, level 1 needs 264 and level 2
           // needs 524.
           return 4 * (Level + 1) * (Level + 1) * (Level + 1) * (Level + 1) + 200;
        }

        /// <summary>
        /// 角色等级.
        /// </summary>
        /// <value>The level.</value>
        public int Level
        {
            get
            {
                return mLevelKey ^ mLevel;
            }

            set
            {
                // Also used by Level++ in addExp, which reads the decoded value, adds one and
                // writes it back under a new key.
                mLevelKey = UnityEngine.Random.Range(0, 65535);
                mLevel = value ^ mLevelKey;
            }
        }

        /**
        \brief
            获取等级阶层.
        */
        public int getJunjie()
        {
            // Level 5 gives 5 / 2 - 1 = 1. Levels 0 to 3 clamp to 0, and Level 40 gives 19, which
            // clamps to 18, so the result always lies between 0 and 18.
            int jj = Level / 2 - 1;

            if (jj < 0)
            {
                jj = 0;
            }

            if (jj > 18)
            {
                jj = 18;
            }

            return jj;
        }

        /// <summary>
        /// 添加经验值，并检测是否升级.
        /// </summary>
        /// <returns><c>true</c>, if exp was added, <c>false</c> otherwise.</returns>
        /// <param name="exp">Exp.</param>
        public bool addExp(int exp)
        {
            // The threshold is taken at the current level, before the experience is added.
            int neededExp = this.nextLevelExp();
            Experience += exp;
            bool isUpdateLevel = false;

            // 如果经验值达到升级级别，则升级
            if (Experience >= neededExp)
            {
                // At most one level is gained per call. The remainder is kept, and addExp(0)
                // re-checks it at the new level, so a large gain chains levels. At Level 0, adding
                // 500 gives 500 ≥ 204, so Level becomes 1 with 296 left. Then 296 ≥ 264 gives
                // Level 2 with 32 left, and 32 < 524 stops.
                Level++;

                // Called once per level gained, with the new level, before the spent experience is
                // subtracted.
                androidMethd.EventLevel(Level);

                // 进入一下一级等级
                Experience -= neededExp;

                // The nested call's result is dropped; this call already reports true, so the
                // return only says whether at least one level was gained.
                addExp(0);
                isUpdateLevel = true;
            }

            return isUpdateLevel;
        }

        /// <summary>
        /// 角色经验.
        /// </summary>
        /// <value>The exp.</value>
        public int Experience
        {
            get
            {
                // Same key XOR decoding as Level.
                return mExperienceKey ^ mExperience;
            }

            set
            {
                mExperienceKey = UnityEngine.Random.Range(0, 65535);
                mExperience = value ^ mExperienceKey;
            }
        }

        /// <summary>
        /// 获取角色移动速度.
        /// </summary>
        /// <returns></returns>
        public float getMoveSpeed(int wpidx)
        {
            // 默认速度
            float spd = this.MoveSpd / 100.0f;
            // Sums fractional modifiers: each worn piece's MoveMole plus the move-speed set bonus,
            // applied as spd * (1 + moveMole). Then the weapon's MoveMole takes its share away.
            // For example, MoveSpd 500 gives 5.0, an armour total of 0.1 gives 5.5, and a weapon
            // MoveMole of 0.2 gives 5.5 - 1.1 = 4.4.
            float moveMole = 0.0f;

            // 计算装备增加的速度
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                moveMole += equip.getEquipData().MoveMole;
            }

            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                moveMole += equip.getEquipData().MoveMole;
            }

            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                moveMole += equip.getEquipData().MoveMole;
            }           

            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                moveMole += equip.getEquipData().MoveMole;
            }

            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                moveMole += equip.getEquipData().MoveMole;
            }

            // 计算装备套装增加或减少的速度
            moveMole += this.getEquipBufferMoveSpd();

            // 在装备中加上装备移动速度
            spd += spd * moveMole;

            // 未指定武器则直接返回
            if (wpidx == -1)
            {
                return spd;
            }

            // wpidx -1 skips the weapon step entirely; otherwise it must be a slot from 0 to 2,
            // and an empty slot also returns the armour-adjusted speed.
            int wpid = this.mCurUsedWeapon[wpidx];

            // 武器为空则直接返回
            if (wpid == -1)
            {
                return spd;
            }

            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpid);
            spd -= spd * wp.getWpData().MoveMole;

            return spd;
        }

        /// <summary>
        /// 获取角色生命值.
        /// </summary>
        /// <returns>The role hp.</returns>
        public float getRoleHp()
        {
            // Base Hp plus each worn piece's getHp and the HP set bonus; a role with no armour
            // returns just Hp.
            float blood = 0;

            // 计算装备加成的生命值
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                blood += equip.getHp();
            }

            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                blood += equip.getHp();
            }

            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                blood += equip.getHp();
            }

            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                blood += equip.getHp();
            }

            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                blood += equip.getHp();
            }

            blood += this.getEquipBufferHp();

            return this.Hp + blood;
        }

        /// <summary>
        /// 获取角色战斗力.
        /// </summary>
        public int getPower()
        {
            // Total HP plus the best single weapon's damage times fire rate, both including their
            // set bonuses. A GUN_TYPE_SANDANG weapon counts six times. With HP 1000, one weapon at
            // 20 * 2 = 40 and a GUN_TYPE_SANDANG one at 10 * 1 * 6 = 60, the result is 1060; the
            // cast to int drops any fraction.
            float maxWeaponPower = 0;

            for (int i = 0; i < 3; i++)
            {
                // An empty slot yields damage 0 and fire rate 0, so its product is 0. The six-fold
                // multiplier applies only when the lookup returns a weapon.
                float power = this.getDamage(i) * this.getFireRate(i);
                playerWeapon wp = PlayerData.getWeaponByGetIdx(this.mCurUsedWeapon[i]);
                if (wp != null && wp.getWpData().mGunType == GUN_TYPE.GUN_TYPE_SANDANG)
                {
                    power *= 6.0f;
                }

                // Keeps the maximum, not the sum, so extra weapon slots never add up; starting
                // from 0 means a slot must score above 0 to count.
                if (power > maxWeaponPower)
                {
                    maxWeaponPower = power;
                }
            }


            return (int)(this.getRoleHp() + maxWeaponPower);
        }

        /// <summary>
        /// 获取与装备对应的套装生命值加成.
        /// </summary>
        /// <returns>The equip buffer hp.</returns>
        public float getEquipBufferHp()
        {
            // buffers holds each slot's buffer id and ids its equipment data id, both -1 for empty
            // slots, in cap-to-boots order. dic counts how many worn pieces share each buffer id.
            int[] buffers = new int[] { -1, -1, -1, -1, -1 };
            int[] ids = new int[] { -1, -1, -1, -1, -1 };
            Dictionary<int, int> dic = new Dictionary<int, int>();

            if (mCurUsedCap != -1)
            {
                buffers[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mBufferId;
                // The cap is the first entry, so it is added directly; each later slot increments
                // an existing count or adds a new one.
                dic.Add(buffers[0], 1);
                ids[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mId;
            }

            if (mCurUsedVest != -1)
            {
                buffers[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mBufferId;
                ids[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mId;
                if (dic.ContainsKey(buffers[1]))
                {
                    dic[buffers[1]]++;
                }
                else
                {
                    dic.Add(buffers[1], 1);
                }
            }


            if (mCurUsedGloves != -1)
            {
                buffers[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mBufferId;
                ids[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mId;
                if (dic.ContainsKey(buffers[2]))
                {
                    dic[buffers[2]]++;
                }
                else
                {
                    dic.Add(buffers[2], 1);
                }
            }

            if (mCurUsedTrousers != -1)
            {
                buffers[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mBufferId;
                ids[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mId;
                if (dic.ContainsKey(buffers[3]))
                {
                    dic[buffers[3]]++;
                }
                else
                {
                    dic.Add(buffers[3], 1);
                }
            }

            if (mCurUsedBoots != -1)
            {
                buffers[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mBufferId;
                ids[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mId;
                if (dic.ContainsKey(buffers[4]))
                {
                    dic[buffers[4]]++;
                }
                else
                {
                    dic.Add(buffers[4], 1);
                }
            }

            int mostSame = -1;
            // A buffer id must be shared by more than num pieces, so at least three of the five
            // here, and only one id can reach that. For example, cap, vest and gloves with buffer
            // 7 plus trousers with 3 give {7:3, 3:1}, and 7 wins.
            int num = 2;
            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (kv.Value > num)
                {
                    mostSame = kv.Key;
                    num = kv.Value;
                }
            }

            // -1 means no set qualified; a negative buffer id is also skipped by this check. The
            // bonus comes from the first slot, in cap-to-boots order, carrying the winning id. It
            // is read from Global.mEquips by that piece's equipment data id and indexed by the HP
            // buffer type.
            if (mostSame >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (buffers[i] == mostSame)
                    {
                        return Global.mEquips[ids[i]].mBufferData[(int)BUFFER_TYPE.BUFFER_TYPE_HP];
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// 获取与装备对应的套装防御力加成.
        /// </summary>
        /// <returns>The equip buffer defense.</returns>
        public float getEquipBufferDefense()
        {
            // Same slot scan and counting as getEquipBufferHp; only the buffer type read at the
            // end differs.
            int[] buffers = new int[] { -1, -1, -1, -1, -1 };
            int[] ids = new int[] { -1, -1, -1, -1, -1 };
            Dictionary<int, int> dic = new Dictionary<int, int>();

            if (mCurUsedCap != -1)
            {
                buffers[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mBufferId;
                dic.Add(buffers[0], 1);
                ids[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mId;
            }

            if (mCurUsedVest != -1)
            {
                buffers[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mBufferId;
                ids[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mId;
                if (dic.ContainsKey(buffers[1]))
                {
                    dic[buffers[1]]++;
                }
                else
                {
                    dic.Add(buffers[1], 1);
                }
            }


            if (mCurUsedGloves != -1)
            {
                buffers[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mBufferId;
                ids[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mId;
                if (dic.ContainsKey(buffers[2]))
                {
                    dic[buffers[2]]++;
                }
                else
                {
                    dic.Add(buffers[2], 1);
                }
            }

            if (mCurUsedTrousers != -1)
            {
                buffers[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mBufferId;
                ids[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mId;
                if (dic.ContainsKey(buffers[3]))
                {
                    dic[buffers[3]]++;
                }
                else
                {
                    dic.Add(buffers[3], 1);
                }
            }

            if (mCurUsedBoots != -1)
            {
                buffers[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mBufferId;
                ids[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mId;
                if (dic.ContainsKey(buffers[4]))
                {
                    dic[buffers[4]]++;
                }
                else
                {
                    dic.Add(buffers[4], 1);
                }
            }

            int mostSame = -1;
            // Same threshold as the HP bonus: more than two pieces must share one buffer id.
            int num = 2;
            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (kv.Value > num)
                {
                    mostSame = kv.Key;
                    num = kv.Value;
                }
            }

            if (mostSame >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (buffers[i] == mostSame)
                    {
                        return Global.mEquips[ids[i]].mBufferData[(int)BUFFER_TYPE.BUFFER_TYPE_DEFENSE];
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// 获取与装备对应的套装移动速度增减.
        /// </summary>
        /// <returns>The equip buffer move spd.</returns>
        public float getEquipBufferMoveSpd()
        {
            // Same scan again; this version differs in both its threshold and the buffer type
            // read.
            int[] buffers = new int[] { -1, -1, -1, -1, -1 };
            int[] ids = new int[] { -1, -1, -1, -1, -1 };
            Dictionary<int, int> dic = new Dictionary<int, int>();

            if (mCurUsedCap != -1)
            {
                buffers[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mBufferId;
                dic.Add(buffers[0], 1);
                ids[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mId;
            }

            if (mCurUsedVest != -1)
            {
                buffers[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mBufferId;
                ids[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mId;
                if (dic.ContainsKey(buffers[1]))
                {
                    dic[buffers[1]]++;
                }
                else
                {
                    dic.Add(buffers[1], 1);
                }
            }


            if (mCurUsedGloves != -1)
            {
                buffers[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mBufferId;
                ids[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mId;
                if (dic.ContainsKey(buffers[2]))
                {
                    dic[buffers[2]]++;
                }
                else
                {
                    dic.Add(buffers[2], 1);
                }
            }

            if (mCurUsedTrousers != -1)
            {
                buffers[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mBufferId;
                ids[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mId;
                if (dic.ContainsKey(buffers[3]))
                {
                    dic[buffers[3]]++;
                }
                else
                {
                    dic.Add(buffers[3], 1);
                }
            }

            if (mCurUsedBoots != -1)
            {
                buffers[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mBufferId;
                ids[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mId;
                if (dic.ContainsKey(buffers[4]))
                {
                    dic[buffers[4]]++;
                }
                else
                {
                    dic.Add(buffers[4], 1);
                }
            }

            int mostSame = -1;
            // Threshold 4 means the set needs all five armour slots sharing one buffer id,
            // stricter than the HP and defense bonuses. Four matching pieces give a count of 4,
            // which is not above 4, so 0 is returned.
            int num = 4;
            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (kv.Value > num)
                {
                    mostSame = kv.Key;
                    num = kv.Value;
                }
            }

            if (mostSame >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (buffers[i] == mostSame)
                    {
                        return Global.mEquips[ids[i]].mBufferData[(int)BUFFER_TYPE.BUFFER_TYPE_MOVESPD];
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// 获取与装备对应的套装攻击力增减.
        /// </summary>
        /// <returns>The equip buffer damage.</returns>
        public float getEquipBufferDamage()
        {
            // Same scan as the move-speed bonus, with the same all-five threshold, reading the
            // damage buffer type.
            int[] buffers = new int[] { -1, -1, -1, -1, -1 };
            int[] ids = new int[] { -1, -1, -1, -1, -1 };
            Dictionary<int, int> dic = new Dictionary<int, int>();

            if (mCurUsedCap != -1)
            {
                buffers[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mBufferId;
                dic.Add(buffers[0], 1);
                ids[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mId;
            }

            if (mCurUsedVest != -1)
            {
                buffers[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mBufferId;
                ids[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mId;
                if (dic.ContainsKey(buffers[1]))
                {
                    dic[buffers[1]]++;
                }
                else
                {
                    dic.Add(buffers[1], 1);
                }
            }


            if (mCurUsedGloves != -1)
            {
                buffers[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mBufferId;
                ids[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mId;
                if (dic.ContainsKey(buffers[2]))
                {
                    dic[buffers[2]]++;
                }
                else
                {
                    dic.Add(buffers[2], 1);
                }
            }

            if (mCurUsedTrousers != -1)
            {
                buffers[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mBufferId;
                ids[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mId;
                if (dic.ContainsKey(buffers[3]))
                {
                    dic[buffers[3]]++;
                }
                else
                {
                    dic.Add(buffers[3], 1);
                }
            }

            if (mCurUsedBoots != -1)
            {
                buffers[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mBufferId;
                ids[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mId;
                if (dic.ContainsKey(buffers[4]))
                {
                    dic[buffers[4]]++;
                }
                else
                {
                    dic.Add(buffers[4], 1);
                }
            }

            int mostSame = -1;
            // All five pieces must match; the value is a flat amount that getDamage adds to weapon
            // attack.
            int num = 4;
            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (kv.Value > num)
                {
                    mostSame = kv.Key;
                    num = kv.Value;
                }
            }

            if (mostSame >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (buffers[i] == mostSame)
                    {
                        return Global.mEquips[ids[i]].mBufferData[(int)BUFFER_TYPE.BUFFER_TYPE_DAMAGE];
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// 获取与装备对应的套装射速增减.
        /// </summary>
        /// <returns>The equip buffer fir rate.</returns>
        public float getEquipBufferFirRate()
        {
            // Same scan once more, reading the fire-rate buffer type.
            int[] buffers = new int[] { -1, -1, -1, -1, -1 };
            int[] ids = new int[] { -1, -1, -1, -1, -1 };
            Dictionary<int, int> dic = new Dictionary<int, int>();

            if (mCurUsedCap != -1)
            {
                buffers[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mBufferId;
                dic.Add(buffers[0], 1);
                ids[0] = PlayerData.getEquipByGetIdx(mCurUsedCap).getEquipData().mId;
            }

            if (mCurUsedVest != -1)
            {
                buffers[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mBufferId;
                ids[1] = PlayerData.getEquipByGetIdx(mCurUsedVest).getEquipData().mId;
                if (dic.ContainsKey(buffers[1]))
                {
                    dic[buffers[1]]++;
                }
                else
                {
                    dic.Add(buffers[1], 1);
                }
            }


            if (mCurUsedGloves != -1)
            {
                buffers[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mBufferId;
                ids[2] = PlayerData.getEquipByGetIdx(mCurUsedGloves).getEquipData().mId;
                if (dic.ContainsKey(buffers[2]))
                {
                    dic[buffers[2]]++;
                }
                else
                {
                    dic.Add(buffers[2], 1);
                }
            }

            if (mCurUsedTrousers != -1)
            {
                buffers[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mBufferId;
                ids[3] = PlayerData.getEquipByGetIdx(mCurUsedTrousers).getEquipData().mId;
                if (dic.ContainsKey(buffers[3]))
                {
                    dic[buffers[3]]++;
                }
                else
                {
                    dic.Add(buffers[3], 1);
                }
            }

            if (mCurUsedBoots != -1)
            {
                buffers[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mBufferId;
                ids[4] = PlayerData.getEquipByGetIdx(mCurUsedBoots).getEquipData().mId;
                if (dic.ContainsKey(buffers[4]))
                {
                    dic[buffers[4]]++;
                }
                else
                {
                    dic.Add(buffers[4], 1);
                }
            }

            int mostSame = -1;
            // All five pieces must match; the value is added flat in getFireRate.
            int num = 4;
            foreach (KeyValuePair<int, int> kv in dic)
            {
                if (kv.Value > num)
                {
                    mostSame = kv.Key;
                    num = kv.Value;
                }
            }

            if (mostSame >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (buffers[i] == mostSame)
                    {
                        return Global.mEquips[ids[i]].mBufferData[(int)BUFFER_TYPE.BUFFER_TYPE_FIRERATE];
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// 获取角色防御力.
        /// </summary>
        /// <returns>The defense.</returns>
        public float getDef()
        {
            // Sum of each worn piece's getDef plus the defense set bonus; there is no base
            // defense, so a role with no armour has 0.
            float def = 0;

            // 计算装备加成的防御力
            if (mCurUsedCap != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedCap);
                def += equip.getDef();
            }

            if (mCurUsedVest != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedVest);
                def += equip.getDef();
            }

            if (mCurUsedGloves != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedGloves);
                def += equip.getDef();
            }

            if (mCurUsedTrousers != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedTrousers);
                def += equip.getDef();
            }

            if (mCurUsedBoots != -1)
            {
                playerEquip equip = PlayerData.getEquipByGetIdx(mCurUsedBoots);
                def += equip.getDef();
            }

            def += this.getEquipBufferDefense();

            return def;
        }

        /// <summary>
        /// 获取角色射击伤害.
        /// </summary>
        /// <returns>The damage.</returns>
        /// <param name="wpidx">Wpidx.</param>
        public float getDamage(int wpidx, bool withequipbuf = true)
        {
            // wpidx must be 0 to 2. An empty slot returns 0 without a PlayerData lookup, and
            // withequipbuf false leaves out the damage set bonus.
            int wpid = this.mCurUsedWeapon[wpidx];
            if (wpid == -1)
            {
                return 0.0f;
            }

            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpid);

            if (withequipbuf)
            {
                // The set bonus is added, not multiplied: attack 20 with a bonus of 5 gives 25.
                return wp.getAtk() + this.getEquipBufferDamage();
            }

            return wp.getAtk();
        }

        /// <summary>
        /// 获取角色子弹时间.
        /// </summary>
        /// <returns>The bullet time.</returns>
        /// <param name="wpidx">Wpidx.</param>
        public float getBulletTime(int wpidx)
        {
            // An empty slot returns 0; no set bonus applies to this value.
            int wpid = mCurUsedWeapon[wpidx];
            if (wpid == -1)
            {
                return 0.0f;
            }

            return PlayerData.getWeaponByGetIdx(wpid).getBulletTime();
        }

        /// <summary>
        /// 获取角色射速.
        /// </summary>
        /// <returns>The fire rate.</returns>
        /// <param name="wpidx">Wpidx.</param>
        public float getFireRate(int wpidx, bool withbuffer = true)
        {
            // An empty slot gives 0, which also zeroes that slot's product in getPower.
            int wpid = this.mCurUsedWeapon[wpidx];

            if (wpid == -1)
            {
                return 0.0f;
            }

            playerWeapon wp = PlayerData.getWeaponByGetIdx(wpid);

            if (withbuffer)
            {
                // Flat add: fire rate 2 with a bonus of 0.5 gives 2.5; withbuffer false returns
                // only the weapon's own rate.
                return wp.getFireRate() + this.getEquipBufferFirRate();
            }

            return wp.getFireRate();
        }

        /// <summary>
        /// 获取角色弹夹上限.
        /// </summary>
        /// <returns>The max bullet num.</returns>
        /// <param name="wpidx">Wpidx.</param>
        public int getMaxBulletNum(int wpidx)
        {
            // Capacity comes straight from the weapon with no set bonus; an empty slot gives 0.
            int wpid = this.mCurUsedWeapon[wpidx];
            if (wpid == -1)
            {
                return 0;
            }
            return PlayerData.getWeaponByGetIdx(wpid).getMaxBulletNumInCharge();
        }

        /** 获取装备数量. */
        public int getEquipedNum()
        {
            // Counts slots holding 0 or more. The stat methods test against -1 instead, so any
            // negative value counts as empty here.
            int num = 0;

            if (this.mCurUsedCap >= 0)
            {
                num++;
            }

            if (this.mCurUsedVest >= 0)
            {
                num++;
            }

            if (this.mCurUsedGloves >= 0)
            {
                num++;
            }

            if (this.mCurUsedTrousers >= 0)
            {
                num++;
            }

            if (this.mCurUsedBoots >= 0)
            {
                num++;
            }

            return num;
        }
    }
}
