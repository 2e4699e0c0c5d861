/*
 * Builds the game's static data tables at startup and then prepares the player's save. initData
 * first sets the read and write paths for the running platform and replaces each Global table with
 * a new empty dictionary. It then takes the XML text assets one at a time: it loads the asset from
 * Resources, parses each item element's attributes into a record, adds the record keyed by its id,
 * and unloads the asset. After the tables it sets bullet prices and sale counts from constants and
 * sizes the achievement arrays from the loaded table. Finally it asks PlayerData to load the save,
 * and when that fails it writes default preferences and a starting profile. The tables must be
 * filled before the save step, because that step reads their counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;
namespace lormeRel {
    /// <summary>
    /// Holds only the static initData entry point; the class keeps no state of its own and writes
    /// everything into Global and PlayerData.
    /// </summary>
    public class GameLoder {
        /// <summary>
        /// No try/catch surrounds any of the loads. A missing file, missing attribute or malformed
        /// number throws straight out of this method, and every table after the failing one stays
        /// empty.
        /// </summary>
        static public void initData() {
            // On Android the streaming path is a jar:file URL into the package's assets folder
            // rather than a plain directory. iOS uses the Raw folder and Windows editor or player
            // the StreamingAssets folder. Any other platform leaves both Global paths unchanged.
            if (Application.platform == RuntimePlatform.Android) {
                Global.mWritePath = Application.persistentDataPath + "/";
                Global.StreamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets/";
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                Global.mWritePath = Application.persistentDataPath + "/";
                Global.StreamingAssetsPath = Application.dataPath + "/Raw/";
            } else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                Global.mWritePath = Application.persistentDataPath + "/";
                Global.StreamingAssetsPath = Application.dataPath + "/StreamingAssets/";
            }

            // Fresh dictionaries replace any earlier tables before filling. Every loader below
            // uses Dictionary.Add, so a duplicate id inside one XML file throws ArgumentException.
            Global.mWeapons = new Dictionary<int, structWeapon>();//武器
            Global.mEquips = new Dictionary<int, structEquip>();//装备
            Global.mSkills = new Dictionary<int, structSkill>();//技能表
            Global.mBox = new Dictionary<int, structBox>();//id-->盒子数据
            Global.mRoledata = new Dictionary<int, roleData>();//角色
            Global.mLevelData = new Dictionary<int, LevelData>();//关卡
            Global.mStarTasks = new Dictionary<int, levelStarTast>();//准星任务ID-->星级任务详细
            Global.mShopDatas = new Dictionary<int, shopData>();//商城数据
            Global.mCiname = new Dictionary<int, Cinema>();//开场剧情数据
            Global.mAchives = new Dictionary<int, AchivementData>();
            Global.mSuiPians = new Dictionary<int, suiPianData>();
            Global.mWujinBuffer = new Dictionary<int, wujingBufferData>();
            //加载武器
            TextAsset weapon_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "weapon");
            // Resources.Load above returns null when the asset is missing, and reading .text then
            // throws NullReferenceException. The Global.mResRoottPath prefix selects which copy of
            // this table is read.
            XmlDocument weapon_xml_doc = new XmlDocument();
            weapon_xml_doc.LoadXml(weapon_xml.text);
            // The root element must be named Weapons. SelectSingleNode returns null for any other
            // name, and the SelectNodes call on it then throws.
            if (weapon_xml_doc.HasChildNodes) {
                XmlNode weapons = weapon_xml_doc.SelectSingleNode("Weapons");
                XmlNodeList xmlNodeList = weapons.SelectNodes("Gun");
                // Only direct Gun children are read; child elements with other names are skipped.
                foreach (XmlNode node in xmlNodeList) {
                    structWeapon weapon = new structWeapon();
                    // Integers go through Convert.ToInt32 without a culture. Fractional values
                    // pass InvariantCulture, so a '.' decimal separator parses the same on any
                    // device locale: atk="1.5" gives 1.5f everywhere.
                    weapon.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    weapon.mName = node.Attributes["name"].Value;
                    weapon.Atk = (float)Convert.ToDouble(node.Attributes["atk"].Value, CultureInfo.InvariantCulture);
                    weapon.Penetration = (float)Convert.ToDouble(node.Attributes["penetration"].Value, CultureInfo.InvariantCulture);
                    weapon.FireRate = (float)Convert.ToDouble(node.Attributes["FireRate"].Value, CultureInfo.InvariantCulture);
                    weapon.BulletNUm = Convert.ToInt32(node.Attributes["bulletNumber"].Value);
                    weapon.BulletTime = (float)Convert.ToDouble(node.Attributes["bulletTime"].Value, CultureInfo.InvariantCulture);
                    weapon.MoveMole = (float)Convert.ToDouble(node.Attributes["moveMole"].Value, CultureInfo.InvariantCulture);
                    // gunType is parsed as a 16-bit integer and cast straight to GUN_TYPE. A
                    // number with no matching enum member is kept as it is, without error.
                    weapon.mGunType = (GUN_TYPE)Convert.ToInt16(node.Attributes["gunType"].Value);
                    weapon.mCrit = (float)Convert.ToDouble(node.Attributes["crit"].Value, CultureInfo.InvariantCulture);
                    weapon.mContinueDamage = (float)Convert.ToDouble(node.Attributes["damageForTime"].Value, CultureInfo.InvariantCulture);
                    weapon.DisDefense = (float)Convert.ToDouble(node.Attributes["disDefense"].Value, CultureInfo.InvariantCulture);
                    weapon.mAtkDistance = (float)Convert.ToDouble(node.Attributes["atkRange"].Value, CultureInfo.InvariantCulture);
                    weapon.mDescrib = node.Attributes["describ"].Value;
                    weapon.mSpineTexture = node.Attributes["spinTexture"].Value;
                    weapon.mIcon = node.Attributes["icon"].Value;
                    weapon.AtkCoe = (float)Convert.ToDouble(node.Attributes["atkmole"].Value, CultureInfo.InvariantCulture);
                    weapon.BulletTimeCoe = (float)Convert.ToDouble(node.Attributes["btmole"].Value, CultureInfo.InvariantCulture);
                    weapon.FireRateCoe = (float)Convert.ToDouble(node.Attributes["rpsmole"].Value, CultureInfo.InvariantCulture);
                    weapon.BulletNUmCoe = Convert.ToInt32(node.Attributes["btnmole"].Value);
                    weapon.AtkGold = Convert.ToInt32(node.Attributes["atkgold"].Value);
                    weapon.BuyType = Convert.ToInt32(node.Attributes["buyType"].Value);
                    weapon.Price = Convert.ToInt32(node.Attributes["Price"].Value);
                    weapon.SellGold = Convert.ToInt32(node.Attributes["sellgold"].Value);
                    weapon.mBulletPrefab = node.Attributes["bulletPrefab"].Value;
                    weapon.mShootSound = node.Attributes["shootSound"].Value;
                    weapon.mLoadBulletSound = node.Attributes["reloadBulletSound"].Value;
                    // suipianId is a comma list, so "3,7" gives mNeedSuiPianIdx {3, 7}. Its length
                    // also sizes suipianNum and suipianNumKey, so the ids fix how many slots
                    // exist. An empty attribute still splits into one empty entry, which
                    // Convert.ToInt32 rejects with FormatException.
                    string[] arridx = node.Attributes["suipianId"].Value.Split(',');

                    weapon.mNeedSuiPianIdx = new int[arridx.Length];
                    weapon.suipianNum = new int[arridx.Length];
                    weapon.suipianNumKey = new int[arridx.Length];

                    for (int i = 0; i < arridx.Length; i++) {
                        weapon.mNeedSuiPianIdx[i] = Convert.ToInt32(arridx[i]);
                    }

                    // The counts list is meant to match the id list one for one. A mismatch is
                    // only logged; loading carries on and passes one index per entry in
                    // suipianNum's attribute.
                    arridx = node.Attributes["suipianNum"].Value.Split(',');
                    if (arridx.Length != weapon.suipianNum.Length) {
                        Debug.LogError("weapon xml file error arridx.Length!=weapon.suipianNum.Length");
                    }

                    for (int i = 0; i < arridx.Length; i++) {
                        // Each count is stored through setSuipianNum by index rather than written
                        // straight into the array.
                        weapon.setSuipianNum(i, Convert.ToInt32(arridx[i]));
                    }


                    weapon.mfenjiIcon = node.Attributes["fenjiIcon"].Value;
                    // xingji is the last character of fenjiIcon read as a number, so "icon_3"
                    // yields 3. A name ending in a non-digit throws FormatException, and an empty
                    // name makes Substring throw ArgumentOutOfRangeException.
                    weapon.xingji = Convert.ToInt32(weapon.mfenjiIcon.Substring(weapon.mfenjiIcon.Length - 1, 1));

                    // The record is added only after every field parses, so a failure part-way
                    // through an item adds nothing for that item.
                    Global.mWeapons.Add(weapon.mId, weapon);
                }
            }
            // The text asset is released once parsed; only the records in Global.mWeapons remain.
            UnityEngine.Resources.UnloadAsset(weapon_xml);


            //加载碎片
            TextAsset xml_suipian = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "suipian");
            // The root must be SuiPian with Item children. Attribute names are case-sensitive and
            // differ between files: this table uses Icon and price, where the weapon table uses
            // icon and Price.
            XmlDocument doc_suipian = new XmlDocument();
            doc_suipian.LoadXml(xml_suipian.text);
            if (doc_suipian.HasChildNodes) {
                XmlNode suipianRoot = doc_suipian.SelectSingleNode("SuiPian");
                XmlNodeList xmlNodeList = suipianRoot.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    suiPianData data = new suiPianData();
                    data.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    data.mName = node.Attributes["name"].Value;
                    data.mDescrib = node.Attributes["describ"].Value;
                    data.Level = Convert.ToInt32(node.Attributes["Level"].Value);
                    data.mIcon = node.Attributes["Icon"].Value;
                    data.mDropAction = node.Attributes["dropAction"].Value;
                    data.Price = Convert.ToInt32(node.Attributes["price"].Value);
                    // priceType is stored as a plain integer in mPtype, with no enum cast.
                    data.mPtype = Convert.ToInt32(node.Attributes["priceType"].Value);
                    Global.mSuiPians.Add(data.mId, data);

                }
            }
            UnityEngine.Resources.UnloadAsset(xml_suipian);



            //加载武器buffer
            TextAsset xml_wujinBuffer = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "wujinBuffer");
            // Read from the Buffers root; each Item becomes a flat record with an integer Price
            // and a string icon.
            XmlDocument doc_wujinBuffer = new XmlDocument();
            doc_wujinBuffer.LoadXml(xml_wujinBuffer.text);
            if (doc_wujinBuffer.HasChildNodes) {
                XmlNode bufferRoot = doc_wujinBuffer.SelectSingleNode("Buffers");
                XmlNodeList xmlNodeList = bufferRoot.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    wujingBufferData data = new wujingBufferData();
                    data.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    data.mName = node.Attributes["name"].Value;
                    data.mDescrib = node.Attributes["describ"].Value;
                    data.Price = Convert.ToInt32(node.Attributes["Price"].Value);
                    data.mIcon = node.Attributes["Icon"].Value;
                    Global.mWujinBuffer.Add(data.mId, data);
                }
            }
            UnityEngine.Resources.UnloadAsset(xml_wujinBuffer);


            //加载装备
            TextAsset equip_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "equip");
            // Equipment is parsed the same way as weapons: the same suipianId/suipianNum pairing,
            // the same logged-only length check and the same xingji rule from fenjiIcon's last
            // character.
            XmlDocument equip_xml_doc = new XmlDocument();
            equip_xml_doc.LoadXml(equip_xml.text);
            if (equip_xml_doc.HasChildNodes) {
                XmlNode equips = equip_xml_doc.SelectSingleNode("Equips");
                XmlNodeList xmlNodeList = equips.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    structEquip equip = new structEquip();
                    equip.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    equip.mName = node.Attributes["name"].Value;
                    equip.Defense = (float)Convert.ToDouble(node.Attributes["defense"].Value, CultureInfo.InvariantCulture);
                    equip.MoveMole = (float)Convert.ToDouble(node.Attributes["moveMole"].Value, CultureInfo.InvariantCulture);
                    equip.AddHp = (float)Convert.ToDouble(node.Attributes["addHp"].Value, CultureInfo.InvariantCulture);
                    // equipType, like gunType, is parsed as a 16-bit integer and cast to
                    // EQUIP_TYPE unchecked.
                    equip.mEquipTpe = (EQUIP_TYPE)Convert.ToInt16(node.Attributes["equipType"].Value);
                    equip.mDescrib = node.Attributes["describ"].Value;
                    equip.mSpineTexture = node.Attributes["spinetexture"].Value;
                    equip.mIcon = node.Attributes["icon"].Value;
                    equip.DefenseCoe = (float)Convert.ToDouble(node.Attributes["defmole"].Value, CultureInfo.InvariantCulture);
                    equip.HpCoe = (float)Convert.ToDouble(node.Attributes["hpmole"].Value, CultureInfo.InvariantCulture);
                    equip.HpGold = Convert.ToInt32(node.Attributes["hpGold"].Value);
                    equip.Price = Convert.ToInt32(node.Attributes["Price"].Value);
                    equip.SellGold = Convert.ToInt32(node.Attributes["sellGold"].Value);
                    equip.BuyType = Convert.ToInt32(node.Attributes["buyType"].Value);

                    string[] arridx = node.Attributes["suipianId"].Value.Split(',');
                    equip.mNeedSuiPianIdx = new int[arridx.Length];
                    equip.suipianNum = new int[arridx.Length];
                    equip.suipianNumKey = new int[arridx.Length];
                    for (int i = 0; i < arridx.Length; i++) {
                        equip.mNeedSuiPianIdx[i] = Convert.ToInt32(arridx[i]);
                    }

                    arridx = node.Attributes["suipianNum"].Value.Split(',');
                    if (arridx.Length != equip.suipianNum.Length) {
                        Debug.LogError("equip xml file error arridx.Length!=weapon.suipianNum.Length");
                    }

                    for (int i = 0; i < arridx.Length; i++) {
                        equip.setSuipianNum(i, Convert.ToInt32(arridx[i]));
                    }

                    equip.mfenjiIcon = node.Attributes["fenjiIcon"].Value;
                    equip.xingji = Convert.ToInt32(equip.mfenjiIcon.Substring(equip.mfenjiIcon.Length - 1, 1));

                    equip.mRoleIcon = node.Attributes["RoleIcon"].Value;
                    // bufferIdx is a single integer. buffer is a comma list of floats parsed
                    // invariantly, so "0.1,2" gives {0.1f, 2f}. Nothing here ties the list's
                    // length to bufferIdx or to bufferDes.
                    equip.mBufferId = Convert.ToInt32(node.Attributes["bufferIdx"].Value);

                    string[] arrbuffer = node.Attributes["buffer"].Value.Split(',');
                    equip.mBufferData = new float[arrbuffer.Length];
                    for (int i = 0; i < arrbuffer.Length; i++) {
                        equip.mBufferData[i] = Convert.ToSingle(arrbuffer[i], CultureInfo.InvariantCulture);
                    }
                    equip.mBufferStr = node.Attributes["bufferDes"].Value;

                    Global.mEquips.Add(equip.mId, equip);
                }
            }
            UnityEngine.Resources.UnloadAsset(equip_xml);
            //加载宝箱
            equip_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "box");
            // The box table reuses the equip variables. The equip asset was already unloaded, so
            // the variable now holds the box asset, and that asset is the one released after this
            // loop.
            equip_xml_doc = new XmlDocument();
            equip_xml_doc.LoadXml(equip_xml.text);
            if (equip_xml_doc.HasChildNodes) {
                XmlNode boxs = equip_xml_doc.SelectSingleNode("Boxs");
                XmlNodeList xmlNodeList = boxs.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    structBox box = new structBox();
                    box.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    box.mName = node.Attributes["name"].Value;
                    box.mDescrib = node.Attributes["describ"].Value;
                    // string.Split always returns an array of at least one element, so each of
                    // these drop arrays is always allocated. An empty attribute gives one empty
                    // entry, and Convert.ToInt32 throws on it. Nothing checks these lists against
                    // each other's lengths.
                    string[] arr = node.Attributes["dropweapon"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mDropWps = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mDropWps[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    arr = node.Attributes["weaponRdm"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mWpsRdm = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mWpsRdm[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    arr = node.Attributes["dropEquip"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mDropEps = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mDropEps[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    arr = node.Attributes["equipRdm"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mEpsRdm = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mEpsRdm[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    // prefabName and AnimaName are stored as plain strings.
                    box.mPrefab = node.Attributes["prefabName"].Value;
                    box.mAnimaName = node.Attributes["AnimaName"].Value;
                    arr = node.Attributes["dropType"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mDropType = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mDropType[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    arr = node.Attributes["typeRdm"].Value.Split(',');
                    if (arr != null && arr.Length > 0) {
                        box.mDropTypeRdm = new int[arr.Length];
                        for (int i = 0; i < arr.Length; i++) {
                            box.mDropTypeRdm[i] = Convert.ToInt32(arr[i]);
                        }
                    }
                    // normalNum, goldNum and bulletNum each hold a min,max pair, so "2,5" sets min
                    // 2 and max 5. A value without a comma leaves one element, and arr[1] then
                    // throws IndexOutOfRangeException.
                    arr = node.Attributes["normalNum"].Value.Split(',');
                    box.minNormalNum = Convert.ToInt32(arr[0]);
                    box.maxNormalNum = Convert.ToInt32(arr[1]);
                    arr = node.Attributes["goldNum"].Value.Split(',');
                    box.minGoldNum = Convert.ToInt32(arr[0]);
                    box.maxGoldNum = Convert.ToInt32(arr[1]);
                    arr = node.Attributes["bulletNum"].Value.Split(',');
                    box.minBulletNum = Convert.ToInt32(arr[0]);
                    box.maxBulletNum = Convert.ToInt32(arr[1]);

                    // suipianIdx fixes the length of mSuipianIdx, mSuipianRdm and the jagged
                    // mSuipianNum. The two lists after it are checked against that length, but a
                    // mismatch is only logged. If either list is longer, writing past the end
                    // throws IndexOutOfRangeException.
                    arr = node.Attributes["suipianIdx"].Value.Split(',');
                    box.mSuipianIdx = new int[arr.Length];
                    box.mSuipianRdm = new int[arr.Length];
                    box.mSuipianNum = new int[arr.Length][];
                    for (int i = 0; i < arr.Length; i++) {
                        box.mSuipianIdx[i] = Convert.ToInt32(arr[i]);
                    }

                    string[] arr_rdm = node.Attributes["suipianRdm"].Value.Split(',');
                    if (arr_rdm.Length != box.mSuipianIdx.Length) {
                        Debug.LogError("box.xml error arr_rdm.Length!=box.mSuipianIdx.Length");
                    }
                    for (int i = 0; i < arr_rdm.Length; i++) {
                        box.mSuipianRdm[i] = Convert.ToInt32(arr_rdm[i]);
                    }

                    string[] arr_num = node.Attributes["suipianNum"].Value.Split(',');
                    if (arr_num.Length != box.mSuipianIdx.Length) {
                        Debug.LogError("box.xml error arr_num.Length!=box.mSuipianIdx.Length");
                    }
                    for (int i = 0; i < arr_num.Length; i++) {
                        // Each suipianNum entry packs two numbers as tens and units: 25 gives {2,
                        // 5}, 7 gives {0, 7} and 123 gives {12, 3}. The second value is therefore
                        // always 0 to 9 for non-negative input.
                        int j = Convert.ToInt32(arr_num[i]);
                        int low = j / 10;
                        int high = j % 10;
                        box.mSuipianNum[i] = new int[2];
                        box.mSuipianNum[i][0] = low;
                        box.mSuipianNum[i][1] = high;
                    }

                    // suipianMinTypeNum is a single integer, read after all the list fields.
                    box.mSuipTypeMinNum = Convert.ToInt32(node.Attributes["suipianMinTypeNum"].Value);

                    Global.mBox.Add(box.mId, box);
                }
            }
            UnityEngine.Resources.UnloadAsset(equip_xml);
            //加载技能
            TextAsset skill_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "skill");
            // Skills read three value/coefficient float pairs, parsed invariantly, plus an integer
            // maxLevel.
            XmlDocument skill_xml_doc = new XmlDocument();
            skill_xml_doc.LoadXml(skill_xml.text);
            if (skill_xml_doc.HasChildNodes) {
                XmlNode skills = skill_xml_doc.SelectSingleNode("Skills");
                XmlNodeList xmlNodeList = skills.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    structSkill skill = new structSkill();
                    skill.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    skill.mDescrib = node.Attributes["describ"].Value;
                    skill.mDescrib2 = node.Attributes["describ2"].Value;
                    skill.Values1 = (float)Convert.ToDouble(node.Attributes["values1"].Value, CultureInfo.InvariantCulture);
                    skill.Values1coe = (float)Convert.ToDouble(node.Attributes["values1coe"].Value, CultureInfo.InvariantCulture);
                    skill.Values2 = (float)Convert.ToDouble(node.Attributes["values2"].Value, CultureInfo.InvariantCulture);
                    skill.Values2coe = (float)Convert.ToDouble(node.Attributes["values2coe"].Value, CultureInfo.InvariantCulture);
                    skill.Values3 = (float)Convert.ToDouble(node.Attributes["values3"].Value, CultureInfo.InvariantCulture);
                    skill.Values3coe = (float)Convert.ToDouble(node.Attributes["values3coe"].Value, CultureInfo.InvariantCulture);
                    skill.mMaxLevel = Convert.ToInt32(node.Attributes["maxLevel"].Value);
                    // lockList and lockListLevel pair up: skill lockList[i] must reach level
                    // lockListLevel[i] first; -1 locks nothing.
                    skill.mlockList = new List<int>();
                    skill.mlockListLevel = new List<int>();
                    foreach (string id in node.Attributes["lockList"].Value.Split(',')) {
                        skill.mlockList.Add(Convert.ToInt32(id));
                    }
                    // The two lock lists are filled independently, with no check that their
                    // lengths agree.
                    foreach (string level in node.Attributes["lockListLevel"].Value.Split(',')) {
                        skill.mlockListLevel.Add(Convert.ToInt32(level));
                    }
                    Global.mSkills.Add(skill.mId, skill);
                }
            }
            UnityEngine.Resources.UnloadAsset(skill_xml);
            //加载角色
            TextAsset role_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/role");
            // The role table is loaded from xmlData/role without the mResRoottPath prefix, so the
            // same file is read whatever the prefix is. The shop table below is loaded the same
            // way.
            XmlDocument role_xml_doc = new XmlDocument();
            role_xml_doc.LoadXml(role_xml.text);
            if (role_xml_doc.HasChildNodes) {
                XmlNode roles = role_xml_doc.SelectSingleNode("Roles");
                XmlNodeList xmlNodeList = roles.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    roleData role = new roleData();
                    role.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    role.mName = node.Attributes["name"].Value;
                    role.mDescrib = node.Attributes["describ"].Value;
                    // HP and MoveSpd go through ToInt32, so a fractional value in the XML throws
                    // FormatException.
                    role.HP = Convert.ToInt32(node.Attributes["HP"].Value);
                    role.MoveSpd = Convert.ToInt32(node.Attributes["MoveSpd"].Value);
                    // normalSkill and SpecilSkill are comma lists of integers, so "1,2,3" gives
                    // {1, 2, 3}.
                    string[] arr = node.Attributes["normalSkill"].Value.Split(',');
                    role.mNormalSkill = new int[arr.Length];
                    for (int i = 0; i < arr.Length; i++) {
                        role.mNormalSkill[i] = Convert.ToInt32(arr[i]);
                    }

                    arr = node.Attributes["SpecilSkill"].Value.Split(',');
                    role.mSpecilSkill = new int[arr.Length];
                    for (int i = 0; i < arr.Length; i++) {
                        role.mSpecilSkill[i] = Convert.ToInt32(arr[i]);
                    }

                    role.mPrefab = node.Attributes["prefabName"].Value;

                    Global.mRoledata.Add(role.mId, role);
                }
            }
            UnityEngine.Resources.UnloadAsset(role_xml);
            //加载关卡
            TextAsset level_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "level");
            // Levels are read from the Levels root. Each Item mixes integer, float and list
            // fields.
            XmlDocument level_xml_doc = new XmlDocument();
            level_xml_doc.LoadXml(level_xml.text);
            if (level_xml_doc.HasChildNodes) {
                XmlNode levels = level_xml_doc.SelectSingleNode("Levels");
                XmlNodeList xmlNodeList = levels.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    LevelData level = new LevelData();
                    level.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    level.mName = node.Attributes["name"].Value;
                    level.ExpNum = Convert.ToInt32(node.Attributes["expnum"].Value);
                    // expcoe is parsed as a float, but goldcoe goes through ToInt32. A value like
                    // "1.5" is accepted for the first and throws for the second.
                    level.ExpNumCoe = Convert.ToSingle(node.Attributes["expcoe"].Value, CultureInfo.InvariantCulture);
                    level.Gold = Convert.ToInt32(node.Attributes["gold"].Value);
                    level.GoldCoe = Convert.ToInt32(node.Attributes["goldcoe"].Value);
                    level.mPower = Convert.ToInt32(node.Attributes["diamond"].Value);
                    level.OpenLevel = Convert.ToInt32(node.Attributes["openLevel"].Value);
                    level.mType = Convert.ToInt32(node.Attributes["type"].Value);
                    
                    level.mTaskOpenByLevel = Convert.ToInt32(node.Attributes["tasklevelOpen"].Value);
                    // taskIds becomes a List and suipian an int array. Both take every
                    // comma-separated entry in order.
                    string[] arr = node.Attributes["taskIds"].Value.Split(',');
                    level.mTaskIds = new List<int>();
                    for (int i = 0; i < arr.Length; i++) {
                        level.mTaskIds.Add(Convert.ToInt32(arr[i]));
                    }
                    level.mIcon = node.Attributes["icon"].Value;
                    level.mDescrib = node.Attributes["describ"].Value;
                    level.mPrefab = node.Attributes["prefab"].Value;
                    level.mTimeLimit = Convert.ToSingle(node.Attributes["levelTime"].Value, CultureInfo.InvariantCulture);
                    level.mMusic = node.Attributes["bgmusic"].Value;
                    arr = node.Attributes["suipian"].Value.Split(',');
                    level.suipianIdx = new int[arr.Length];
                    for (int i = 0; i < arr.Length; i++) {
                        level.suipianIdx[i] = Convert.ToInt32(arr[i]);
                    }
                    level.mStarNum = Convert.ToInt32(node.Attributes["starNum"].Value);
                    level.RewardId = Convert.ToInt32(node.Attributes["rwid"].Value);
                    level.mrewardType = Convert.ToInt32(node.Attributes["rwtp"].Value);



                    Global.mLevelData.Add(level.mId, level);
                    // Only a level whose type equals level_normal adds to
                    // PlayerData.mNormalLevelNum. This method never resets that counter, so
                    // counting starts from whatever value it already held.
                    if (level.mType == (int)level_Type.level_normal) {//常规关卡计数
                        PlayerData.mNormalLevelNum++;
                    }
                }

            }
            UnityEngine.Resources.UnloadAsset(level_xml);
            //加载星级任务
            TextAsset xml_star_task = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "levelTask");
            // Star tasks are flat records with integer type and value fields, keyed by id.
            XmlDocument doc_task_star = new XmlDocument();
            doc_task_star.LoadXml(xml_star_task.text);
            if (doc_task_star.HasChildNodes) {
                XmlNode tasks = doc_task_star.SelectSingleNode("Tasks");
                XmlNodeList xmlNodeList = tasks.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    levelStarTast task = new levelStarTast();
                    task.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    task.mDescrib = node.Attributes["describ"].Value;
                    task.mType = Convert.ToInt32(node.Attributes["type"].Value);
                    task.mValue = Convert.ToInt32(node.Attributes["value"].Value);
                    Global.mStarTasks.Add(task.mId, task);
                }

            }
            UnityEngine.Resources.UnloadAsset(xml_star_task);
            //加载商城
            level_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/shop");
            // The shop variables reuse the level ones, and the level asset was already unloaded.
            level_xml_doc = new XmlDocument();
            level_xml_doc.LoadXml(level_xml.text);
            if (level_xml_doc.HasChildNodes) {
                XmlNode levels = level_xml_doc.SelectSingleNode("Shop");
                XmlNodeList xmlNodeList = levels.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    shopData data = new shopData();
                    data.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    data.mName = node.Attributes["name"].Value;
                    data.mDescrib = node.Attributes["describ"].Value;
                    data.Price = Convert.ToInt32(node.Attributes["price"].Value);
                    data.mPayType = (payType)Convert.ToInt32(node.Attributes["payType"].Value);
                    // icon holds one name or two separated by a comma. "a,b" sets mIcon to "a" and
                    // mIcon2 to "b"; "a" sets mIcon only and leaves mIcon2 at its default. Entries
                    // after the second are ignored.
                    string icon= node.Attributes["icon"].Value;
                    string[] t = icon.Split(',');
                    data.mIcon = icon;
                    if (t.Length > 1) {
                        data.mIcon = t[0];
                        data.mIcon2 = t[1];
                    }
                    data.mPageIdx = Convert.ToInt32(node.Attributes["pageIdx"].Value);
                    // piceImg follows the same one-or-two rule for mPriceIcon and mPriceIcon2,
                    // using an if/else instead of a preset.
                    string priceImg = node.Attributes["piceImg"].Value;
                    string[] t2 = priceImg.Split(',');
                    if (t2.Length > 1) {
                        data.mPriceIcon = t2[0];
                        data.mPriceIcon2 = t2[1];
                    } else {
                        data.mPriceIcon = priceImg;
                    }
                    // SalePrice is stored as Price2, next to the normal price.
                    data.Price2 = Convert.ToInt32(node.Attributes["SalePrice"].Value);
                    Global.mShopDatas.Add(data.mId, data);
                }

            }
            UnityEngine.Resources.UnloadAsset(level_xml);
            //剧情
            level_xml = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "cinema");
            // The cinema table also reuses the level variables. Its root is Cinemas with Cinema
            // children rather than Item.
            level_xml_doc = new XmlDocument();
            level_xml_doc.LoadXml(level_xml.text);
            if (level_xml_doc.HasChildNodes) {
                XmlNode levels = level_xml_doc.SelectSingleNode("Cinemas");
                XmlNodeList xmlNodeList = levels.SelectNodes("Cinema");
                foreach (XmlNode node in xmlNodeList) {
                    // Frames are read from each Cinema's frame children in document order, so
                    // mFrames keeps the XML order. A Cinema with no frame children gets an empty
                    // list.
                    XmlNodeList frames = ((XmlElement)node).SelectNodes("frame");
                    Cinema cine = new Cinema();
                    cine.mFrames = new List<CinameFrame>();
                    cine.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    foreach (XmlNode fnode in frames) {
                        CinameFrame frame = new CinameFrame();
                        frame.mHeadIcon = fnode.Attributes["headicon"].Value;
                        frame.mName = fnode.Attributes["name"].Value;
                        frame.mContent = fnode.Attributes["content"].Value;
                        // pos is the only numeric frame field; the other frame attributes are
                        // strings.
                        frame.mPos = Convert.ToInt32(fnode.Attributes["pos"].Value);
                        cine.mFrames.Add(frame);
                    }
                    Global.mCiname.Add(cine.mId, cine);
                }

            }
            UnityEngine.Resources.UnloadAsset(level_xml);
            //成就数据
            TextAsset xml_Achive = UnityEngine.Resources.Load<TextAsset>("xmlData/" + Global.mResRoottPath + "achivement");
            // Achievements come from the Achivement root. Each record's integer fields go through
            // ToInt32.
            XmlDocument doc_Achive = new XmlDocument();
            doc_Achive.LoadXml(xml_Achive.text);
            if (doc_Achive.HasChildNodes) {
                XmlNode tasks = doc_Achive.SelectSingleNode("Achivement");
                XmlNodeList xmlNodeList = tasks.SelectNodes("Item");
                foreach (XmlNode node in xmlNodeList) {
                    AchivementData task = new AchivementData();
                    task.mId = Convert.ToInt32(node.Attributes["id"].Value);
                    task.mName = node.Attributes["name"].Value;
                    task.mDescrib = node.Attributes["describ"].Value;
                    task.mRewardType = Convert.ToInt32(node.Attributes["rewardType"].Value);
                    task.RewadrNum = Convert.ToInt32(node.Attributes["rewardNum"].Value);
                    task.mIcon = node.Attributes["icon"].Value;
                    task.Values = Convert.ToInt32(node.Attributes["Values"].Value);
                    Global.mAchives.Add(task.mId, task);
                }

            }
            UnityEngine.Resources.UnloadAsset(xml_Achive);
            //子弹出售

            Global.setBulletPrice((int)BULLET_TYPE.BulletBoom, 150);
            // Bullet prices and sale counts are set from constants here rather than from XML. Each
            // BULLET_TYPE is cast to its integer value to serve as the setter's index.
            Global.setBulletPrice((int)BULLET_TYPE.BulletCrit, 200);
            Global.setBulletPrice((int)BULLET_TYPE.BulletPenetration, 250);
            Global.setBulletPrice((int)BULLET_TYPE.BulletLightning, 250);
            Global.setBulletPrice((int)BULLET_TYPE.BulletPoison, 300);
            Global.setBulletPrice((int)BULLET_TYPE.BulletKw, 300);
            Global.setBulletPrice((int)BULLET_TYPE.BulletIce, 300);

            // Sale counts use the same BULLET_TYPE index, set separately from prices.
            Global.setBulletSellNum((int)BULLET_TYPE.BulletBoom, 200);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletCrit, 300);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletPenetration, 250);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletLightning, 150);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletPoison, 80);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletKw, 400);
            Global.setBulletSellNum((int)BULLET_TYPE.BulletIce, 300);
            //加载数据


            PlayerData.mAchiveValues = new int[Global.mAchives.Count];
            // Both achievement arrays are sized from the loaded achievement count before the save
            // is read, so mAchives must already be full. The fresh-save branch likewise depends on
            // mLevelData and mSuiPians being loaded.
            PlayerData.mAchiveValuesKey = new int[Global.mAchives.Count];
            // When loadDataFromFile returns false, a fresh profile is built. The current Global
            // and PlayerData defaults are written to PlayerPrefs and saved, and then the in-memory
            // player state is set to starting values.
            if (PlayerData.loadDataFromFile() == false) {
                PlayerPrefs.SetString("fbshre", Global.mFaceBookShareReward.ToString());
                PlayerPrefs.SetString("fbinvite", Global.mFaceBookinviteReward.ToString());
                PlayerPrefs.SetString("fbWeb", Global.mFaceBookWebReward.ToString());
                PlayerPrefs.SetString("teachequip", PlayerData.mIsTeachEquip.ToString());
                PlayerPrefs.SetString("contral", Global.mAutoContral.ToString());
                PlayerPrefs.SetInt("AdsNum", Global.mAdsNum);
                PlayerPrefs.SetInt("wujinScore", 0);
                PlayerPrefs.Save();

                // Both task-level slots start at -1, with their timers taken from the Global
                // TaskLevel_Delta values.
                PlayerData.mTaskLevelId0 = -1;
                PlayerData.mTaskLevelId1 = -1;
                PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
                PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;

                // Each level position from 0 to count-1 gets three star entries set to 0 and a
                // score of -1. Ten loaded levels, for example, give star keys 0 to 9 and ten
                // scores.
                for (int i = 0; i < Global.mLevelData.Count; i++) {
                    PlayerData.mStarNum.Add(i, new List<int>(3));
                    PlayerData.mStarNum[i].Add(0);
                    PlayerData.mStarNum[i].Add(0);
                    PlayerData.mStarNum[i].Add(0);
                    PlayerData.mLevelScore.Add(-1);
                }
                PlayerData.WujinScore = 0;
                PlayerData.OpenedLevel = 0;
                // The starting inventory is weapon 0 and role 0, with 1000 gold. The weapon and
                // role are then linked both ways: the role's first weapon slot takes the weapon
                // id, and the weapon records that it is used by that role.
                playerWeapon w = PlayerData.addWeapon(0);
                PlayerRole r = PlayerData.addRole(0);
                r.SkillPoint = 0;
                PlayerData.Gold = 1000;
                PlayerData.Diamond = 0;
                PlayerData.ActivityItem = 0;
                PlayerData.HpNum = 1;
                PlayerData.Bomb1 = 2;
                PlayerData.Bomb2 = 2;

                r.mCurUsedWeapon[0] = w.mId;
                w.mIsUsed = true;
                w.mUsedRoleId = r.mRoleId;
                // Achievement progress is zeroed by index, from 0 to count-1, through
                // setAvhiveValue.
                for (int i = 0; i < Global.mAchives.Count; i++) {
                    PlayerData.setAvhiveValue(i, 0);
                }

                // Global.mSuiPians[i] looks entries up by key i, so this loop needs the ids to run
                // from 0 to count-1. A missing key throws KeyNotFoundException.
                for (int i = 0; i < Global.mSuiPians.Count; i++) {
                    PlayerData.setSuiPianNum(Global.mSuiPians[i].mId, 0);
                }
            }

            // readSaleItem runs on both paths, after either the loaded or the fresh profile is in
            // place.
            PlayerData.readSaleItem();
        }




    }
}
