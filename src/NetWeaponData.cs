/*
 * Holds the multiplayer weapon table as one instance that survives scene loads. After Awake, price
 * and rank are kept XOR-masked. The class also answers weapon lookups by id and random weapon
 * picks for AI.
 */
using System.Collections.Generic;
using UnityEngine;
public class NetWeaponData : MonoBehaviour {
	[HideInInspector] public static NetWeaponData s_Instance;
	[System.Serializable]
	public class GunDataInNet
	{
        [Tooltip("武器ID")] public int m_WeaponId;
        [Tooltip("伤害值")] public float mDamage;
        [Tooltip("射速")] public float mFireRate;
        [Tooltip("弹夹容量")] public int mBulletNum;
        [Tooltip("上弹时间")] public float mBuletTime;
        [Tooltip("移动影响")] public float mMoveSpdMole;
        [Tooltip("射程")] public float mRange;
		[Tooltip("解锁军阶")] public int mJunJie;
		[Tooltip("租用价格")] public int m_price;
		/// <summary>
		/// Price is stored as m_price2 XOR m_priceKey, and the getter XORs them back, e.g. key 5
		/// and price 300 store 297, and 297 XOR 5 gives 300.
		/// </summary>
		private int m_priceKey;
		private int m_price2;
		private int mJunJie2;
		private int mJunJieKey;


        public int Price
        {
            get
            {
				return m_priceKey^m_price2;
			}
			set
            {
                // A fresh key in 0..65534 is drawn on each set.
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

	[Tooltip("多人模式的武器列表")]public List<GunDataInNet> mWeapons=new List<GunDataInNet>();

	private void Awake()
    {
        // A later instance destroys itself, so the first one keeps s_Instance.
        if (s_Instance!=null)
        {
            Destroy(gameObject);
            return;
        }
        // DontDestroyOnLoad applies only to root objects, hence the unparenting.
        transform.SetParent(null);
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
		// Copies the inspector price and rank into the masked properties.
		for (int i=0;i<mWeapons.Count;i++)
		{
			mWeapons[i].Price=mWeapons[i].m_price;
			mWeapons[i].Junjie=mWeapons[i].mJunJie;
		}
	}


    /// <summary>
    /// Picks uniformly among listed weapons whose Global.mWeapons entry is a handgun; at least one
    /// must exist for the index to be valid.
    /// </summary>
    public int getAIHnadGun()//获取AI模式下的初始化枪
    {
        List<int> handGun = new List<int>();
        for (int i=0;i<mWeapons.Count;i++)
        {
            if (Global.mWeapons[mWeapons[i].m_WeaponId].mGunType==lormeRel.GUN_TYPE.GUN_TYPE_HANDGUN)
            {
                handGun.Add(mWeapons[i].m_WeaponId);
            }
        }
        return handGun[Random.Range(0, handGun.Count)];
    }
    public int getAIOtherGun()//获取AI模式下额外使用的枪支
    {
        List<int> otherGun = new List<int>();
        for (int i=0;i<mWeapons.Count;i++)
        {
            if (Global.mWeapons[mWeapons[i].m_WeaponId].mGunType!=lormeRel.GUN_TYPE.GUN_TYPE_HANDGUN)
            {
                otherGun.Add(mWeapons[i].m_WeaponId);
            }
        }
        return otherGun[Random.Range(0, otherGun.Count)];
    }

    /// <summary>
    /// Linear search returning the first entry with that id, or null.
    /// </summary>
    public GunDataInNet getWeaponData(int wpIdx)
    {
        for (int i=0;i<mWeapons.Count;i++)
        {
            if (mWeapons[i].m_WeaponId==wpIdx)
            {
                return mWeapons[i];
            }
        }
        return null;
    }

}
