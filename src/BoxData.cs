/*
 * Holds box entries authored in the Inspector, in a single persistent instance reachable through
 * s_Instance. Each entry has a price, plus arrays of weapon and equipment ids and weights for
 * three groups. At Start, each entry's authored m_BoxPrice is copied into its masked Price
 * property, so Price reads 0 until Start has run.
 */
using UnityEngine;

public class BoxData : MonoBehaviour {
	[System.Serializable]
	public class DataInfo
	{
		private int m_price;
		private int m_pricekey;
		[Tooltip("宝箱价格")]
		public int m_BoxPrice;
		/// <summary>
		/// Each set draws a new key in 0..65534 and stores value XOR key, and get XORs the two
		/// fields again to recover the value. Example: key 5 and value 100 store 97, and 97 ^ 5
		/// returns 100.
		/// </summary>
		public int Price
		{
			get { return m_price ^ m_pricekey; }
			set { m_pricekey = UnityEngine.Random.Range(0x0000, 0xFFFF); m_price = m_pricekey ^ value; }
		}
        [Tooltip("宝箱A组可掉落的武器")]
        public int[] m_DropWeaponIdxA;
        [Tooltip("宝箱A组可掉落的装备")]
        public int[] m_DropEquipIdxA;
        [Tooltip("宝箱A组掉落类型的概率(第一个是武器，第二个是装备)")]
        public int[] m_DropTypeRdmA;
		[Tooltip("宝箱A组武器掉落概率")]
		public int[]  m_DropWeaponRdmA;
        [Tooltip("宝箱A组装备掉落概率")]
        public int[] m_DropEquipRdmA;

        [Tooltip("宝箱B组可掉落的武器")]
        public int[] m_DropWeaponIdxB;
        [Tooltip("宝箱B组可掉落的装备")]
        public int[] m_DropEquipIdxB;
        [Tooltip("宝箱B组掉落类型的概率(第一个是武器，第二个是装备)")]
        public int[] m_DropTypeRdmB;
        [Tooltip("宝箱B组武器掉落概率")]
        public int[] m_DropWeaponRdmB;
        [Tooltip("宝箱B组装备掉落概率")]
        public int[] m_DropEquipRdmB;

        [Tooltip("宝箱C组可掉落的武器")]
        public int[] m_DropWeaponIdxC;
        [Tooltip("宝箱C组可掉落的装备")]
        public int[] m_DropEquipIdxC;
        [Tooltip("宝箱C组掉落类型的概率(第一个是武器，第二个是装备)")]
        public int[] m_DropTypeRdmC;
        [Tooltip("宝箱C组武器掉落概率")]
        public int[] m_DropWeaponRdmC;
        [Tooltip("宝箱C组装备掉落概率")]
        public int[] m_DropEquipRdmC;

        [Tooltip("宝箱每组掉落的概率")]
		public int[] m_DropGroupRdm = new int[]{ 30, 30, 40 };


        [Tooltip("商店图标")]
        public string mBoxShopIcon;

        [Tooltip("弹框图标")]
        public string mBoxDialogIcon;
    }

	public  DataInfo[] df; 	//Inspector 内容
	public static BoxData s_Instance;

    private void Awake()
    {
        // The first instance wins and survives scene loads, while any later copy destroys its own
        // GameObject and stops here.
        if (s_Instance != null)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        BoxData.s_Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

	void Start () {        
        for (int i = 0; i < df.Length; i++)
		{
			df[i].Price = df[i].m_BoxPrice; 
		}
	}

	void OnGUI ()
	{
	}
}
