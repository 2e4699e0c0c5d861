/*
 * Holds the multiplayer equipment table as a single persistent instance. Awake keeps the first
 * copy alive across scene loads, destroys later copies, and copies each entry's inspector price
 * and rank into the XOR-encoded Price and Junjie properties. getAiEquip picks a random equipment
 * ID of a given type, checking type through Global.mEquips. getEquipData looks up an entry by its
 * ID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 联机游戏装备属性类
/// </summary>
public class NetEquipData : MonoBehaviour
{
    [Tooltip("多人模式的武器列表")]
    public List<EquipDataInNet> m_Equips = new List<EquipDataInNet>();
    //单例
    [HideInInspector]
    public static NetEquipData s_Instance;
    void Awake()
    {
        if (s_Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // DontDestroyOnLoad only works on root objects, so the object is detached first.
        transform.SetParent(null);
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        for (int i = 0; i < m_Equips.Count; i++)
        {
            // Afterwards Price and Junjie hold the same values as m_price and mJunJie, stored in
            // encoded form.
            m_Equips[i].Price = m_Equips[i].m_price;
            m_Equips[i].Junjie = m_Equips[i].mJunJie;
        }
    }

    /// <summary>
    /// 获取随机装备
    /// </summary>
    /// <param name="type">装备类型</param>
    /// <returns></returns>
    public int getAiEquip(int type)
    {
        List<int> vPickEquips = new List<int>();
        for (int i = 0; i < m_Equips.Count; i++)
        {
            // The type comes from Global.mEquips indexed by m_EquipId, so every ID in the list
            // must be valid there.
            if ((int)Global.mEquips[m_Equips[i].m_EquipId].mEquipTpe == type)
            {
                vPickEquips.Add(m_Equips[i].m_EquipId);
            }
        }
        // At least one entry must match the type; with an empty list, Random.Range(0, 0) returns 0
        // and the indexer throws.
        return vPickEquips[Random.Range(0, vPickEquips.Count)];
    }

    //通过装备ID获取装备数据
    public EquipDataInNet getEquipData(int idx)
    {
        // Negative IDs and IDs with no entry both return null; if IDs repeat, the first match
        // wins.
        if (idx < 0)
        {
            return null;
        }
        for (int i = 0; i < m_Equips.Count; i++)
        {
            if (m_Equips[i].m_EquipId == idx)
            {
                return m_Equips[i];
            }
        }
        return null;
    }

    [System.Serializable]
    public class EquipDataInNet
    {
        [Tooltip("武器ID")]
        public int m_EquipId;
        [Tooltip("增加防御")]
        public float m_Defense;
        [Tooltip("增加血量")]
        public float m_Hp;
        [Tooltip("移动速度影响")]
        public float m_MoveSpdMole;
        [Tooltip("解锁军阶")]
        public int mJunJie;

        [Tooltip("租用价格")]
        public int m_price;

        /// <summary>
        /// Price and Junjie are each kept as a random key plus value XOR key, not as the plain
        /// number.
        /// </summary>
        private int m_priceKey;
        private int m_price2;
        private int mJunJie2;
        private int mJunJieKey;

        public int Price
        {
            get
            {
                return m_priceKey ^ m_price2;
            }
            set
            {
                // The key ranges from 0 to 65534, since the upper bound is excluded, and each set
                // draws a new key; e.g. key 1000 with price 300 stores 708, and the getter returns
                // 1000 ^ 708 = 300.
                m_priceKey = Random.Range(0, 65535);
                m_price2 = m_priceKey ^ value;
            }
        }

        public int Junjie
        {
            get
            {
                return mJunJie2 ^ mJunJieKey;
            }
            set
            {
                mJunJieKey = Random.Range(0, 65535);
                mJunJie2 = mJunJieKey ^ value;
            }
        }
    }
}
