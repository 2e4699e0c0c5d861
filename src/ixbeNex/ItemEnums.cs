namespace ixbeNex
{
    /// <summary>
    /// The shop items (shop.xml ids) that Global offers as timed sales; saved with the sale list.
    /// </summary>
    public enum ENUM_SaleItem
    {
        SaleItem_ShouTao = 8,
        SaleItem_AnZhoubu = 10,
        SaleItem_ZhongJi = 11,
        Sale_LimitPackage = 16,
        SaleItem_ShouQiang = 17,
        Sale_SniverRiflr_max = 23,
        Sale_SniverRiflr = 29,
    }

    /// <summary>
    /// What a rental is (NetRentItem.m_Type): a weapon or an equipment id.
    /// </summary>
    public enum eItemRendType
    {
        ItemRentType_Gun = 0,
        ItemRentType_Equip = 1,
    }

    /// <summary>
    /// The multiplayer armour slots, in the order of PlayerData.m_curMulityUsedEquip.
    /// </summary>
    public enum eEquipTpe
    {
        EEquipTpe_Cap = 0,
        EEquipTpe_Vest,
        EEquipTpe_Gloves,
        EEquipTpe_Trousers,
        EEquipTpe_Boots,
        EEquipTpe_Max,
    }

    /// <summary>
    /// Weapon ids (weapon.xml) rented for the multiplayer loadout.
    /// </summary>
    public enum eGunIDEnuse
    {
        EGunIDEnuse_SCARLight = 20,
        EGunIDEnuse_AN94 = 21,
        EGunIDEnuse_Axe = 22,
    }

    /// <summary>
    /// Equipment ids (equip.xml) of the multiplayer loadout: vest 0-2, cap 3-5, gloves 6-8,
    /// trousers 9-11, boots 12-14; None is the plain cap the slot falls back to.
    /// </summary>
    public enum eEquipIDEnuse
    {
        EEquipIDEnuse_Vest2 = 1,
        EEquipIDEnuse_None = 3,
        EEquipIDEnuse_Cap2 = 4,
        EEquipIDEnuse_Gloves1 = 6,
        EEquipIDEnuse_Gloves2 = 7,
        EEquipIDEnuse_Trousers1 = 9,
        EEquipIDEnuse_Trousers3 = 11,
        EEquipIDEnuse_Boots1 = 12,
        EEquipIDEnuse_Shoes1 = 12,
    }

    /// <summary>
    /// Achievement rows (achivement.xml) for levels opened and companions met.
    /// </summary>
    public enum AchivementType
    {
        localopened = 0,
        companionnum = 21,
    }
}
